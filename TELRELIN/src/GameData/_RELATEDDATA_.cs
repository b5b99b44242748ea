/*
 * Loads hero-pair rows and indexes each pair in both directions, so m_RelatedData[a][b] and
 * m_RelatedData[b][a] give the same passive skill. The index is cleared and rebuilt on each Load.
 */
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;


namespace TELRELIN.GameData
{
    public class _RELATEDDATA_ : _GAMEDATA_<_RELATEDDATA_>
    {
        public static Dictionary<uint, Dictionary<uint, uint>> m_RelatedData = new Dictionary<uint, Dictionary<uint, uint>>();
        public static new void Load(List<Hashtable> Data_list)
        {
            Load(Data_list, (out uint key) => (key = GetUInt("id", 0)) != 0);
            m_RelatedData.Clear();
            foreach (_RELATEDDATA_ _RelatedData in m_datas.Values)
            {
                if (!m_RelatedData.ContainsKey(_RelatedData.uHeroA))
                {
                    m_RelatedData.Add(_RelatedData.uHeroA, new Dictionary<uint, uint>());
                }
                // For a row with hero_a 5, hero_b 9 and passive_skill 300, both [5][9] and [9][5]
                // become 300; a later row for the same pair overwrites both entries.
                m_RelatedData[_RelatedData.uHeroA][_RelatedData.uHeroB] = _RelatedData.uPassiveSkill;

                if (!m_RelatedData.ContainsKey(_RelatedData.uHeroB))
                {
                    m_RelatedData.Add(_RelatedData.uHeroB, new Dictionary<uint, uint>());
                }
                m_RelatedData[_RelatedData.uHeroB][_RelatedData.uHeroA] = _RelatedData.uPassiveSkill;
            }
        }
        public uint uHeroA = GetUInt("hero_a");

        public uint uHeroB = GetUInt("hero_b");

        public uint uPassiveSkill = GetUInt("passive_skill");

    }
}
