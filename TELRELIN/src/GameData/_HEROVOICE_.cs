/*
 * Turns one record's talk and vtalk columns into two lookup tables keyed by number. The field
 * initializers read every column through GetString, and since C# runs field initializers before
 * the constructor body, all of them are filled when the constructor starts. The constructor then
 * adds each non-empty talk string to nowHaveTalks and each non-empty vtalk string to
 * nowHaveVTalks, using the same key for a talk column and its vtalk partner. Nothing else in the
 * class reads or changes the two tables, so their content is fixed once the object is built.
 */
using System;
using System.Collections.Generic;

namespace TELRELIN.GameData
{
    public class _HEROVOICE_ : _GAMEDATA_<_HEROVOICE_>
    {
        /// <summary>
        /// pName is read but never put into either table, so it has no key.
        /// </summary>
        public string pName = GetString("name");
        /// <summary>
        /// Each talk field is followed by its vtalk partner, whose column name differs only in talk
        /// versus vtalk; the constructor gives both fields of a pair the same key.
        /// </summary>
        public string pLoginTalk = GetString("login_talk");
        public string pLoginVTalk = GetString("login_vtalk");
        public string pInstroTalk = GetString("introduction_talk");
        public string pInstroVTalk = GetString("introduction_vtalk");
        public string pPartyTalk = GetString("party_talk");
        public string pPartyVTalk = GetString("party_vtalk");
        public string pBattleStartTalk = GetString("battle_start_talk");
        public string pBattleStartVTalk = GetString("battle_start_vtalk");
        public string pHeroSkillTalk = GetString("hero_skill_talk");
        public string pHeroSkillVTalk = GetString("hero_skill_vtalk");
        public string pWeaponTalk1 = GetString("weapon_talk1");
        public string pWeaponVTalk1 = GetString("weapon_vtalk1");
        public string pWeaponTalk2 = GetString("weapon_talk2");
        public string pWeaponVTalk2 = GetString("weapon_vtalk2");
        public string pDeathTalk = GetString("death_talk");
        public string pDeathVTalk = GetString("death_vtalk");
        public string pWinTalk1 = GetString("win_talk1");
        public string pWinVTalk1 = GetString("win_vtalk1");
        public string pWinTalk2 = GetString("win_talk2");
        public string pWinVTalk2 = GetString("win_vtalk2");
        public string pWinTalk3 = GetString("win_talk3");
        public string pWinVTalk3 = GetString("win_vtalk3");
        public string pLoseTalk = GetString("lose_talk");
        public string pLoseVTalk = GetString("lose_vtalk");
        public string pWeaponChangeTalk = GetString("weapon_change_talk");
        public string pWeaponChangeVTalk = GetString("weapon_change_vtalk");
        public string pExploreStartTalk = GetString("explore_start_talk");
        public string pExploreStartVTalk = GetString("explore_start_vtalk");
        public string pExploreEndTalk = GetString("explore_end_talk");
        public string pExploreEndVTalk = GetString("explore_end_vtalk");
        public string pLevelupTalk = GetString("levelup_talk");
        public string pLevelupVTalk = GetString("levelup_vtalk");
        /// <summary>
        /// The string argument, not the field name, decides which column is read; pInstroTalk and
        /// these pPatro fields read the introduction and patrol columns.
        /// </summary>
        public string pPatroTalk1 = GetString("patrol_talk1");
        public string pPatroVTalk1 = GetString("patrol_vtalk1");
        public string pPatroTalk2 = GetString("patrol_talk2");
        public string pPatroVTalk2 = GetString("patrol_vtalk2");
        public string pPatroTalk3 = GetString("patrol_talk3");
        public string pPatroVTalk3 = GetString("patrol_vtalk3");
        public string pFeelTalk1 = GetString("feel_talk1");
        public string pFeelVTalk1 = GetString("feel_vtalk1");
        public string pFeelTalk2 = GetString("feel_talk2");
        public string pFeelVTalk2 = GetString("feel_vtalk2");
        public string pFeelTalk3 = GetString("feel_talk3");
        public string pFeelVTalk3 = GetString("feel_vtalk3");
        public string pFeelTalk4 = GetString("feel_talk4");
        public string pFeelVTalk4 = GetString("feel_vtalk4");
        public string pFeelTalk5 = GetString("feel_talk5");
        public string pFeelVTalk5 = GetString("feel_vtalk5");

        /// <summary>
        /// Maps a key from 455 to 478 to a non-empty talk string; a key is absent when its column
        /// was null or empty, so ContainsKey tells whether this record has that line.
        /// </summary>
        public Dictionary<uint, string> nowHaveTalks = new Dictionary<uint, string>();

        /// <summary>
        /// Same key range as nowHaveTalks but filled from the vtalk columns on their own: a key can
        /// be present here and absent there, or the reverse.
        /// </summary>
        public Dictionary<uint, string> nowHaveVTalks = new Dictionary<uint, string>();

        /// <summary>
        /// Keys follow field order, from login at 455 to the fifth feel line at 478, 24 in all;
        /// both blocks below must use the same number for a talk column and its vtalk partner, or
        /// one key would return unrelated lines from the two tables.
        /// </summary>
        public _HEROVOICE_()
        {
            // Only null or empty strings are skipped; a string of spaces is kept. Each key is
            // added once to a fresh dictionary, so Add cannot throw here, but reusing a number in
            // a second branch would throw ArgumentException.
            if (pLoginTalk != null && !String.IsNullOrEmpty(pLoginTalk))
                nowHaveTalks.Add(455, pLoginTalk);

            if (pInstroTalk != null && !String.IsNullOrEmpty(pInstroTalk))
                nowHaveTalks.Add(456, pInstroTalk);

            if (pPartyTalk != null && !String.IsNullOrEmpty(pPartyTalk))
                nowHaveTalks.Add(457, pPartyTalk);

            if (pBattleStartTalk != null && !String.IsNullOrEmpty(pBattleStartTalk))
                nowHaveTalks.Add(458, pBattleStartTalk);

            if (pHeroSkillTalk != null && !String.IsNullOrEmpty(pHeroSkillTalk))
                nowHaveTalks.Add(459, pHeroSkillTalk);

            if (pWeaponTalk1 != null && !String.IsNullOrEmpty(pWeaponTalk1))
                nowHaveTalks.Add(460, pWeaponTalk1);

            if (pWeaponTalk2 != null && !String.IsNullOrEmpty(pWeaponTalk2))
                nowHaveTalks.Add(461, pWeaponTalk2);

            // Example: if death_talk holds text and death_vtalk is empty, 462 is added to
            // nowHaveTalks only, and nowHaveVTalks has no 462.
            if (pDeathTalk != null && !String.IsNullOrEmpty(pDeathTalk))
                nowHaveTalks.Add(462, pDeathTalk);

            if (pWinTalk1 != null && !String.IsNullOrEmpty(pWinTalk1))
                nowHaveTalks.Add(463, pWinTalk1);

            if (pWinTalk2 != null && !String.IsNullOrEmpty(pWinTalk2))
                nowHaveTalks.Add(464, pWinTalk2);

            if (pWinTalk3 != null && !String.IsNullOrEmpty(pWinTalk3))
                nowHaveTalks.Add(465, pWinTalk3);

            if (pLoseTalk != null && !String.IsNullOrEmpty(pLoseTalk))
                nowHaveTalks.Add(466, pLoseTalk);

            if (pWeaponChangeTalk != null && !String.IsNullOrEmpty(pWeaponChangeTalk))
                nowHaveTalks.Add(467, pWeaponChangeTalk);

            if (pExploreStartTalk != null && !String.IsNullOrEmpty(pExploreStartTalk))
                nowHaveTalks.Add(468, pExploreStartTalk);

            if (pExploreEndTalk != null && !String.IsNullOrEmpty(pExploreEndTalk))
                nowHaveTalks.Add(469, pExploreEndTalk);

            if (pLevelupTalk != null && !String.IsNullOrEmpty(pLevelupTalk))
                nowHaveTalks.Add(470, pLevelupTalk);

            if (pPatroTalk1 != null && !String.IsNullOrEmpty(pPatroTalk1))
                nowHaveTalks.Add(471, pPatroTalk1);

            if (pPatroTalk2 != null && !String.IsNullOrEmpty(pPatroTalk2))
                nowHaveTalks.Add(472, pPatroTalk2);

            if (pPatroTalk3 != null && !String.IsNullOrEmpty(pPatroTalk3))
                nowHaveTalks.Add(473, pPatroTalk3);

            // The five feel lines take keys 474 to 478 in the order feel_talk1 to feel_talk5.
            if (pFeelTalk1 != null && !String.IsNullOrEmpty(pFeelTalk1))
                nowHaveTalks.Add(474, pFeelTalk1);

            if (pFeelTalk2 != null && !String.IsNullOrEmpty(pFeelTalk2))
                nowHaveTalks.Add(475, pFeelTalk2);

            if (pFeelTalk3 != null && !String.IsNullOrEmpty(pFeelTalk3))
                nowHaveTalks.Add(476, pFeelTalk3);

            if (pFeelTalk4 != null && !String.IsNullOrEmpty(pFeelTalk4))
                nowHaveTalks.Add(477, pFeelTalk4);

            // A new talk column can take the next free key, 479, in both blocks; renumbering an
            // existing key changes what every lookup by that number returns.
            if (pFeelTalk5 != null && !String.IsNullOrEmpty(pFeelTalk5))
                nowHaveTalks.Add(478, pFeelTalk5);


            // The vtalk block repeats the talk block's keys in the same order; keep the two in
            // step when adding or moving an entry.
            if (pLoginVTalk != null && !String.IsNullOrEmpty(pLoginVTalk))
                nowHaveVTalks.Add(455, pLoginVTalk);

            if (pInstroVTalk != null && !String.IsNullOrEmpty(pInstroVTalk))
                nowHaveVTalks.Add(456, pInstroVTalk);

            if (pPartyVTalk != null && !String.IsNullOrEmpty(pPartyVTalk))
                nowHaveVTalks.Add(457, pPartyVTalk);

            if (pBattleStartVTalk != null && !String.IsNullOrEmpty(pBattleStartVTalk))
                nowHaveVTalks.Add(458, pBattleStartVTalk);

            if (pHeroSkillVTalk != null && !String.IsNullOrEmpty(pHeroSkillVTalk))
                nowHaveVTalks.Add(459, pHeroSkillVTalk);

            if (pWeaponVTalk1 != null && !String.IsNullOrEmpty(pWeaponVTalk1))
                nowHaveVTalks.Add(460, pWeaponVTalk1);

            if (pWeaponVTalk2 != null && !String.IsNullOrEmpty(pWeaponVTalk2))
                nowHaveVTalks.Add(461, pWeaponVTalk2);

            if (pDeathVTalk != null && !String.IsNullOrEmpty(pDeathVTalk))
                nowHaveVTalks.Add(462, pDeathVTalk);

            if (pWinVTalk1 != null && !String.IsNullOrEmpty(pWinVTalk1))
                nowHaveVTalks.Add(463, pWinVTalk1);

            if (pWinVTalk2 != null && !String.IsNullOrEmpty(pWinVTalk2))
                nowHaveVTalks.Add(464, pWinVTalk2);

            if (pWinVTalk3 != null && !String.IsNullOrEmpty(pWinVTalk3))
                nowHaveVTalks.Add(465, pWinVTalk3);

            if (pLoseVTalk != null && !String.IsNullOrEmpty(pLoseVTalk))
                nowHaveVTalks.Add(466, pLoseVTalk);

            if (pWeaponChangeVTalk != null && !String.IsNullOrEmpty(pWeaponChangeVTalk))
                nowHaveVTalks.Add(467, pWeaponChangeVTalk);

            if (pExploreStartVTalk != null && !String.IsNullOrEmpty(pExploreStartVTalk))
                nowHaveVTalks.Add(468, pExploreStartVTalk);

            if (pExploreEndVTalk != null && !String.IsNullOrEmpty(pExploreEndVTalk))
                nowHaveVTalks.Add(469, pExploreEndVTalk);

            if (pLevelupVTalk != null && !String.IsNullOrEmpty(pLevelupVTalk))
                nowHaveVTalks.Add(470, pLevelupVTalk);

            if (pPatroVTalk1 != null && !String.IsNullOrEmpty(pPatroVTalk1))
                nowHaveVTalks.Add(471, pPatroVTalk1);

            if (pPatroVTalk2 != null && !String.IsNullOrEmpty(pPatroVTalk2))
                nowHaveVTalks.Add(472, pPatroVTalk2);

            if (pPatroVTalk3 != null && !String.IsNullOrEmpty(pPatroVTalk3))
                nowHaveVTalks.Add(473, pPatroVTalk3);

            if (pFeelVTalk1 != null && !String.IsNullOrEmpty(pFeelVTalk1))
                nowHaveVTalks.Add(474, pFeelVTalk1);

            if (pFeelVTalk2 != null && !String.IsNullOrEmpty(pFeelVTalk2))
                nowHaveVTalks.Add(475, pFeelVTalk2);

            if (pFeelVTalk3 != null && !String.IsNullOrEmpty(pFeelVTalk3))
                nowHaveVTalks.Add(476, pFeelVTalk3);

            if (pFeelVTalk4 != null && !String.IsNullOrEmpty(pFeelVTalk4))
                nowHaveVTalks.Add(477, pFeelVTalk4);

            // Last vtalk entry; after construction each table holds between 0 and 24 entries.
            if (pFeelVTalk5 != null && !String.IsNullOrEmpty(pFeelVTalk5))
                nowHaveVTalks.Add(478, pFeelVTalk5);
        }
    }
}
