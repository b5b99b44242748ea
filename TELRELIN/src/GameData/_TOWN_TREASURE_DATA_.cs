/*
 * Holds treasure monster rows with their stats, skill, drops and selection rate, and picks one row
 * at random for a player level. Thresholds from a _GAMEVAL_ entry choose a difficulty tier, and a
 * row is then chosen from that tier using the rows' nRate values.
 */
#define UNITY

using System.Collections.Generic;
using System.Linq;
using System.Data;


namespace TELRELIN.GameData
{
    public class _TOWN_TREASURE_DATA_ : _GAMEDATA_<_TOWN_TREASURE_DATA_>
    {
        public enum SkillType : byte
        {
            None = 0,
            AddDefense = 1,
            ReduceAttack = 2,
            Heal = 3,
            Invincible = 4,
        }

        public uint unMonsterXID = _GAMEDATA_<uint, _TOWN_TREASURE_DATA_>.GetUInt("monster_xid");
        public byte bDifficulty = _GAMEDATA_<uint, _TOWN_TREASURE_DATA_>.GetByte("difficulty");
        public int nHP = _GAMEDATA_<uint, _TOWN_TREASURE_DATA_>.GetInt("hp");
        public int nDefense = _GAMEDATA_<uint, _TOWN_TREASURE_DATA_>.GetInt("defense");
        public byte bSkillType = _GAMEDATA_<uint, _TOWN_TREASURE_DATA_>.GetByte("skill_type");
        public int nSkillParameter = _GAMEDATA_<uint, _TOWN_TREASURE_DATA_>.GetInt("skill_parameter");
        public float fSkillProbability = _GAMEDATA_<uint, _TOWN_TREASURE_DATA_>.GetFloat("skill_probability");
        public uint unItemID = _GAMEDATA_<uint, _TOWN_TREASURE_DATA_>.GetUInt("item");
        public uint unEquipID = _GAMEDATA_<uint, _TOWN_TREASURE_DATA_>.GetUInt("equip");
        public int nRate = _GAMEDATA_<uint, _TOWN_TREASURE_DATA_>.GetInt("rate");
        public int nAmount = _GAMEDATA_<uint, _TOWN_TREASURE_DATA_>.GetInt("amount");

        public static _TOWN_TREASURE_DATA_ GetRandomDataByPlayerLevel(byte level)
        {
            List<_TOWN_TREASURE_DATA_> nums = new List<_TOWN_TREASURE_DATA_>();
            _GAMEVAL_ gameVal = _GAMEDATA_<uint, _GAMEVAL_>.GetData(14106u);
            if (gameVal != null)
            {
                // Thresholds are tested from Val3 down, so the highest one reached wins: with Val1
                // 10, Val2 20 and Val3 30, level 25 draws from difficulty 2, and level 5 matches
                // none and gets null.
                if (level >= gameVal.Val3) nums = _GAMEDATA_<uint, _TOWN_TREASURE_DATA_>.GetDataList().ToList().FindAll(data => data.bDifficulty == 3);
                else if (level >= gameVal.Val2) nums = _GAMEDATA_<uint, _TOWN_TREASURE_DATA_>.GetDataList().ToList().FindAll(data => data.bDifficulty == 2);
                else if (level >= gameVal.Val1) nums = _GAMEDATA_<uint, _TOWN_TREASURE_DATA_>.GetDataList().ToList().FindAll(data => data.bDifficulty == 1);

                // The rate array is built from nums in the same order, so the index returned by
                // CumulativeDistribution maps straight back to a row.
                if (nums.Any())
                    return nums[Utility.CumulativeDistribution(nums.Select(data => data.nRate).ToArray())];
            }
            // Also returned when the _GAMEVAL_ entry is missing.
            return null;
        }
    }
}
