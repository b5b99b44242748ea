// Stand-in for the game's server: the town's secret laboratory.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    public partial class GameServerStandIn
    {
        /// <summary>The laboratory's cost (Val1 item, Val2 count), as LaboratoryWnd reads it.</summary>
        public const uint LabCostId = 13001;

        /// <summary>
        /// The stats a run changes, by their game value rows (LaboratoryWnd's caps, 12001-12007):
        /// each moves by a draw between Val1 and Val2 and stays between 0 and the cap Val5 (the
        /// percent stats in hundredths, as the client divides them).
        /// </summary>
        static readonly M2C_TakeSecretLabResult.ValCatalogues[] s_LabStats =
        {
            M2C_TakeSecretLabResult.ValCatalogues.Atk, M2C_TakeSecretLabResult.ValCatalogues.Def, M2C_TakeSecretLabResult.ValCatalogues.HP,
            M2C_TakeSecretLabResult.ValCatalogues.Crit, M2C_TakeSecretLabResult.ValCatalogues.CritHurt,
            M2C_TakeSecretLabResult.ValCatalogues.Resist, M2C_TakeSecretLabResult.ValCatalogues.Hurt,
        };

        /// <summary>The hero's lab value of that stat; sets it when value is given.</summary>
        static int LabValue(DB_HERO_DATA hero, M2C_TakeSecretLabResult.ValCatalogues stat, int? value = null)
        {
            switch (stat)
            {
                case M2C_TakeSecretLabResult.ValCatalogues.Atk: if (value.HasValue) hero.lab_atk = value.Value; return hero.lab_atk;
                case M2C_TakeSecretLabResult.ValCatalogues.Def: if (value.HasValue) hero.lab_def = value.Value; return hero.lab_def;
                case M2C_TakeSecretLabResult.ValCatalogues.HP: if (value.HasValue) hero.lab_hp = value.Value; return hero.lab_hp;
                case M2C_TakeSecretLabResult.ValCatalogues.Crit: if (value.HasValue) hero.lab_crit = value.Value / 100f; return (int)Math.Round(hero.lab_crit * 100f);
                case M2C_TakeSecretLabResult.ValCatalogues.CritHurt: if (value.HasValue) hero.lab_critHurt = value.Value / 100f; return (int)Math.Round(hero.lab_critHurt * 100f);
                case M2C_TakeSecretLabResult.ValCatalogues.Resist: if (value.HasValue) hero.lab_resist = value.Value / 100f; return (int)Math.Round(hero.lab_resist * 100f);
                default: if (value.HasValue) hero.lab_hurt = value.Value / 100f; return (int)Math.Round(hero.lab_hurt * 100f);
            }
        }

        /// <summary>
        /// Takes the cost and draws the hero's new lab values. The client takes the cost off its
        /// own count when the result comes, so no M2C_Items is sent.
        /// </summary>
        [Handles(ProtocolID.C2M_TakeSecretLab)]
        void TakeSecretLab(Connection c, ProtocolBase request)
        {
            Player p = c.Player;
            DB_HERO_DATA hero = FindHero(p, ((C2M_TakeSecretLab)request).heroUid);
            _GAMEVAL_ cost = _GAMEVAL_.GetData(LabCostId);
            if (hero == null || cost == null || !TakeItem(p, FindItemById(p, (uint)cost.Val1), cost.Val2, new List<DB_ITEM_DATA>()))
            {
                Log("C2M_TakeSecretLab: no hero or too few items");
                return;
            }
            p.Items.RemoveAll(i => i.Num <= 0);
            M2C_TakeSecretLabResult reply = new M2C_TakeSecretLabResult();
            reply.heroUid = hero.lUniqueID;
            List<LabResultInfo> results = new List<LabResultInfo>();
            for (int i = 0; i < s_LabStats.Length; i++)
            {
                _GAMEVAL_ row = _GAMEVAL_.GetData(12001 + (uint)i);
                if (row == null)
                    continue;
                LabResultInfo info = new LabResultInfo();
                info.CType = (byte)s_LabStats[i];
                info.AddVal = ShopGoods.Dice.Next(row.Val1, Math.Max(row.Val1, row.Val2) + 1);
                info.FinalVal = Math.Max(0, Math.Min(row.Val5, LabValue(hero, s_LabStats[i]) + info.AddVal));
                LabValue(hero, s_LabStats[i], info.FinalVal);
                results.Add(info);
            }
            reply.LabResults = results.ToArray();
            Log("C2M_TakeSecretLab: " + hero.lUniqueID + " " + string.Join(",", results.Select(r => r.FinalVal)));
            Send(c, reply);
        }
    }
}
