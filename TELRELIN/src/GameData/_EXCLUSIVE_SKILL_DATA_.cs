/*
 * Loads exclusive-skill rows keyed by their "id" column, then builds two lookups over them: by
 * equip, hero and skill group to one row, and by equip and hero to every matching row. Both
 * GetData overloads read only these static dictionaries, so Load must run first. Key2Field and
 * Key3Field supply value equality and hashing over their uint ids.
 */
using System.Collections;
using System.Collections.Generic;

/*
 * CLASS : _EXCLUSIVE_SKILL_DATA_
 */
namespace TELRELIN.GameData
{
    public class _EXCLUSIVE_SKILL_DATA_ : _GAMEDATA_<_EXCLUSIVE_SKILL_DATA_>
    {
        public static void Load(List<Hashtable> Data_list)
        {
            // The selector takes the key from the "id" column and returns whether it is nonzero,
            // giving the base Load a key and an accept flag for each row.
            Load(Data_list, (out uint key) =>
            {
                key = GetUInt("id");
                return key != 0;
            });

            // Both indexes are cleared first so a repeated Load drops keys from the previous data.
            m_DatasDict3Field.Clear();
            m_DatasDict2Field.Clear();
            foreach (var data in m_datas)
            {
                var skillData = data.Value;
                Key3Field key3 = new Key3Field(skillData.unEquipXID, skillData.unHeroXID, skillData.SkillGroupID);
                Key2Field key2 = new Key2Field(skillData.unEquipXID, skillData.unHeroXID);
                // If two rows share all three ids, the one enumerated later overwrites the
                // earlier.
                m_DatasDict3Field[key3] = skillData;
                // Rows sharing an equip and hero pair all go into one list, in m_datas enumeration
                // order.
                if (!m_DatasDict2Field.ContainsKey(key2))
                    m_DatasDict2Field[key2] = new List<_EXCLUSIVE_SKILL_DATA_>();
                m_DatasDict2Field[key2].Add(skillData);
            }
        }

        /// <summary>
        /// TryGetValue leaves data null when nothing matches, so callers must handle null.
        /// </summary>
        public static _EXCLUSIVE_SKILL_DATA_ GetData(uint equipXID, uint heroXID, uint skillGroupID)
        {
            _EXCLUSIVE_SKILL_DATA_ data = null;
            m_DatasDict3Field.TryGetValue(new Key3Field(equipXID, heroXID, skillGroupID), out data);
            return data;
        }

        /// <summary>
        /// Gives null, not an empty list, for an unknown pair; a found list is the stored one, so a
        /// caller's changes to it affect later lookups.
        /// </summary>
        public static List<_EXCLUSIVE_SKILL_DATA_> GetData(uint equipXID, uint heroXID)
        {
            List<_EXCLUSIVE_SKILL_DATA_> list = null;
            m_DatasDict2Field.TryGetValue(new Key2Field(equipXID, heroXID), out list);
            return list;
        }
        public static Dictionary<Key3Field, _EXCLUSIVE_SKILL_DATA_> m_DatasDict3Field = new Dictionary<Key3Field, _EXCLUSIVE_SKILL_DATA_>();
        public static Dictionary<Key2Field, List<_EXCLUSIVE_SKILL_DATA_>> m_DatasDict2Field = new Dictionary<Key2Field, List<_EXCLUSIVE_SKILL_DATA_>>();
        public class Key2Field
        {
            public uint EquipID;
            public uint HeroID;

            public Key2Field(uint EquipID, uint HeroID)
            {
                this.EquipID = EquipID;
                this.HeroID = HeroID;
            }
            public bool Equals(Key2Field key)
            {
                return key.EquipID == EquipID &&
                    key.HeroID == HeroID;
            }
            public override bool Equals(object obj)
            {
                return Equals(obj as Key2Field);
            }

            public override int GetHashCode()
            {
                // Starts at 17 and folds each id in with factor 23; uint.GetHashCode is the value
                // itself, so EquipID 1 and HeroID 2 give 17*23+1=392, then 392*23+2=9018.
                int hash = 0x11;
                hash = hash * 23 + EquipID.GetHashCode();
                hash = hash * 23 + HeroID.GetHashCode();
                return hash;
            }
        }

        public class Key3Field : Key2Field
        {
            public uint SkillGroupID;

            public Key3Field(uint EquipID, uint HeroID, uint SkillGroupID) : base(EquipID, HeroID)
            {
                this.SkillGroupID = SkillGroupID;
            }

            public bool Equals(Key3Field key)
            {
                return key.EquipID == EquipID &&
                    key.HeroID == HeroID &&
                    key.SkillGroupID == SkillGroupID;
            }
            public override bool Equals(object obj)
            {
                return Equals(obj as Key3Field);
            }

            public override int GetHashCode()
            {
                // Same fold with the group added last: ids 1, 2, 3 give 9018*23+3=207417.
                int hash = 0x11;
                hash = hash * 23 + EquipID.GetHashCode();
                hash = hash * 23 + HeroID.GetHashCode();
                hash = hash * 23 + SkillGroupID.GetHashCode();
                return hash;
            }
        }

        public uint unHeroXID = GetUInt("hero_xid");
        public uint unEquipXID = GetUInt("equip_xid");
        public uint SkillGroupID = GetUInt("skill_group_xid");
        public float AttackScale = GetFloat("attack_scale", 0.0f);
        public int AttackAdd = GetInt("attack_add");
        public _SKILLDATA_.Effect effect_1 = (_SKILLDATA_.Effect)GetByte("effect_1");
        public float fValue_1 = GetFloat("value_1", 0.0f);
        public float fValue_2 = GetFloat("value_2", 0.0f);
        public float fValue_3 = GetFloat("value_3", 0.0f);
        public float fValue_4 = GetFloat("value_4", 0.0f);
        public _SKILLDATA_.Effect effect_2 = (_SKILLDATA_.Effect)GetByte("effect_2");
        public float fValue_5 = GetFloat("value_5", 0.0f);
        public float fValue_6 = GetFloat("value_6", 0.0f);
        public float fValue_7 = GetFloat("value_7", 0.0f);
        public float fValue_8 = GetFloat("value_8", 0.0f);
        public string stComment = GetString("comment");
    }
}
