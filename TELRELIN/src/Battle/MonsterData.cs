/*
 * Holds a monster's combat stats and its drop, rank, probability, AI and buff id lists, parsed
 * from ';'-separated strings in the constructor. A null or empty list string gives an empty array,
 * while the numeric stats are stored as given.
 */
using System;

namespace TELRELIN.Battle
{
    public class MonsterData
    {
        public int m_Hp;
        public int m_Atk;
        public int m_Def;
        public int m_HitTime;
        public float m_AttackSpeed;
        public int m_MinAttackDis;
        public int m_AttackRange;
        public byte m_AttributesType;

        public uint m_NormalAttack;
        public uint[] m_DropItems = new uint[0];
        public int[] m_DropItemProbs = new int[0];
        public uint[] m_DropEquips = new uint[0];
        public int[] m_EquipRanks = new int[0];
        public int[] m_DropEquipProbs = new int[0];
        public uint[] m_AIs = new uint[0];
        public uint[] m_Buffs = new uint[0];

        public MonsterData(string dropItems, string dropItemProbs, string dropEquips,string equipRanks, string dropEquipProbs, 
            int hp, int atk, int def, string hitTime,string attackSpeed,
            int minAttackDis,int attackRange, byte attributesType,uint normalAttack,
            string ais, string buffs)
        {
            // The IsNullOrEmpty checks mean the parsing helpers never receive null.
            m_DropItems = String.IsNullOrEmpty(dropItems) ? new uint[0] : GetUintArrayData(dropItems);
            m_DropItemProbs = string.IsNullOrEmpty(dropItemProbs) ? new int[0] : GetIntArrayData(dropItemProbs);
            m_DropEquips = String.IsNullOrEmpty(dropEquips) ? new uint[0] : GetUintArrayData(dropEquips);
            m_EquipRanks = string.IsNullOrEmpty(equipRanks) ? new int[0] : GetIntArrayData(equipRanks);
            m_DropEquipProbs = string.IsNullOrEmpty(dropEquipProbs) ? new int[0] : GetIntArrayData(dropEquipProbs);
			m_Hp = hp;
			m_Atk = atk;
			m_Def = def;
            // Convert.ToSingle parses with the current culture, so the decimal separator depends
            // on the machine. A null string gives 0, and an empty one throws.
            m_AttackSpeed = Convert.ToSingle(attackSpeed);
            // Only "" is mapped to 0 here, but null also gives 0 because Convert.ToInt32 returns 0
            // for a null string.
            m_HitTime = hitTime != "" ? Convert.ToInt32(hitTime) : 0 ;
            m_MinAttackDis = minAttackDis;
            m_AttackRange = attackRange;
            m_AttributesType = attributesType;
            m_NormalAttack = normalAttack;
            m_AIs = String.IsNullOrEmpty(ais) ? new uint[0] : GetUintArrayData(ais);
            m_Buffs = String.IsNullOrEmpty(buffs) ? new uint[0] : GetUintArrayData(buffs);
        }

        /// <summary>
        /// Example: "101;;102;" gives [101, 102] because empty pieces are dropped, and ";;" gives
        /// an empty array. A piece such as "-1" or "a" throws from Convert.ToUInt32.
        /// </summary>
        private uint[] GetUintArrayData(string aData)
        {
            string[] str = aData.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (str.Length == 0)
                return new uint[0];
            uint[] dropItems = new uint[str.Length];
            for (int i = 0; i < str.Length; i++)
            {
                dropItems[i] = Convert.ToUInt32(str[i]);
            }
            return dropItems;
        }

        /// <summary>
        /// Same parsing as GetUintArrayData but into int, so negative values such as "-5" are
        /// accepted.
        /// </summary>
        private int[] GetIntArrayData(string aData)
        {
            string[] str = aData.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (str.Length == 0)
                return new int[0];
            int[] dropItems = new int[str.Length];
            for (int i = 0; i < str.Length; i++)
            {
                dropItems[i] = Convert.ToInt32(str[i]);
            }
            return dropItems;
        }
    }
}
