/*
 * Describes one hero row: display assets, enum-coded profession, sex and country, initial
 * equipment and skills, combo partners, stat growth numbers and voice strings. Every field is
 * filled by a base-class reader called in its initializer, and the enum fields are cast directly
 * from stored bytes. Two helpers map the profession to text looked up in _STRINGDATA_ or to an
 * icon name. A third helper parses one semicolon-separated combo entry into ids.
 */
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 寄宿者HEADER YAML 資料表
/// </summary>
namespace TELRELIN.GameData
{
    public class _HERODATA_ : _GAMEDATA_<_HERODATA_>
    {
        /// <summary>
        /// 寄宿者職業ID
        /// </summary>
        public enum ProfessionType : byte
        {
            None=0,
            Saber=1,
            Rider=2,
            Caster=3,
            Priest=4,
            Pope=5,
            Archer =6
        }

        /// <summary>
        /// 寄宿者生別
        /// </summary>
        public enum SexType : byte
        {
            None = 0,
            Boy = 1,
            Girl = 2
        }

        /// <summary>
        /// 寄宿者國家
        /// </summary>
        public enum CountryType : byte
        {
            /// <summary>
            /// Unlike the other enums this one has no None member, so a stored 0 reads as WoCity.
            /// </summary>
            WoCity=0,
            HengCity=1,
            FlowerCtty=2,
            WensnForest=3
        }

        public string pName = GetString("name");
        public string pAtlas = GetString("atlas");
        public string pSprite = GetString("sprite");
        public int    iSize = GetInt("size");
        public int iMoveSpeed = GetInt("move_speed");
        public int iPicHight = GetInt("pic_hight");
        /// <summary>
        /// The second argument is passed as 1 here and for hp, atk and def below, while the other
        /// float columns are read without it.
        /// </summary>
        public float  fScale = GetFloat("scale", 1);
        public int[]  nFacePos = GetIntArray("face_pos");
        /// <summary>
        /// Casts accept any byte, so unknown codes stay unnamed enum values and reach the default
        /// branches of the helpers below.
        /// </summary>
        public CountryType  Country = (CountryType)GetByte("country");
        public SexType  eSexType = (SexType)GetByte("sex");
        public ProfessionType eProfessionType = (ProfessionType)GetByte("profession_type");

        /// <summary>
        /// Professions map to string ids 401–406 in declaration order; None or any unknown code
        /// falls back to 401, the same text as Saber.
        /// </summary>
        public string GetProfessionTypeString()
        {
            switch (eProfessionType)
            {
                case ProfessionType.Saber:
                    return _STRINGDATA_.GetData(401).pString;
                case ProfessionType.Rider:
                    return _STRINGDATA_.GetData(402).pString;
                case ProfessionType.Caster:
                    return _STRINGDATA_.GetData(403).pString;
                case ProfessionType.Priest:
                    return _STRINGDATA_.GetData(404).pString;
                case ProfessionType.Pope:
                    return _STRINGDATA_.GetData(405).pString;
                case ProfessionType.Archer:
                    return _STRINGDATA_.GetData(406).pString;
                default:
                    return _STRINGDATA_.GetData(401).pString;
            }
        }

        /// <summary>
        /// Returns a fixed name per profession; None or an unknown code returns an empty string
        /// rather than a fallback icon.
        /// </summary>
        public string GetProfessionIconName()
        {
            string sAtlasName = "";
            switch (eProfessionType)
            {
                case ProfessionType.Saber:
                    return "Saber1";
                case ProfessionType.Rider:
                    return "Rider1";
                case ProfessionType.Caster:
                    return "Caster1";
                case ProfessionType.Priest:
                    return "Priest1";
                case ProfessionType.Pope:
                    return "Pope1";
                case ProfessionType.Archer:
                    return "Archer1";
                default:
                     break;
            }
            return sAtlasName;
        }
        public uint uInitEquip = GetUInt("init_equip");
        public uint uInitEquip2 = GetUInt("init_equip2");

        public int nEnergyMax1 = GetInt("energy_max");
        public int nEnergyMax2 = GetInt("energy_max_2");
        public byte cInitRank = GetByte("init_rank");
        public byte cMaxRank = GetByte("max_rank");
        public string stTownAttackEffect = GetString("town_attack_effect");
        public byte cGrowUpFormula = GetByte("grow_up_formula");
        public uint uNormalAttack = GetUInt("normal_attack");
        public uint uNormalAttack2 = GetUInt("normal_attack2");
        public uint uHeroSkill = GetUInt("hero_skill");
        public uint uHeroSkill2 = GetUInt("hero_skill_2");
        public uint uHeroBuff = GetUInt("hero_buff");
        /// <summary>
        /// Both combo arrays are read through the array helpers with a count of 1.
        /// </summary>
        public uint[] uComboS = GetUIntToArray("combo", 1);
        public string[] pComboHeroS = GetStringToArray("combohero", 1);

        /// <summary>
        /// Indices at or past the array length return an empty array instead of throwing.
        /// </summary>
        public uint[] GetComboHeroS(int nIndex)
        {
            if (!(pComboHeroS.Length > nIndex))
                return new uint[0];

            // Each entry is split on ';' and every piece that parses as uint is kept in order, the
            // rest dropped; "101;x;205" yields 101 and 205, and an empty entry yields an empty
            // array.
            string[] arrString = pComboHeroS[nIndex].Split(';');
            List<uint> arrInt = new List<uint>();

            for (int iIndex = 0; iIndex < arrString.Length; iIndex++)
            {
                uint uValue;
                if (uint.TryParse(arrString[iIndex], out uValue))
                    arrInt.Add(uValue);
            }

            return arrInt.ToArray();
        }
        


        public float fHP = GetFloat("hp", 1f);
        public float fATK = GetFloat("atk", 1f);
        public float fDEF = GetFloat("def", 1f);

        /// <summary>
        /// Each stat comes as an initial, add and finally triple; nothing in this class combines
        /// them.
        /// </summary>
        public float fHPInitial = GetFloat("hp_initial");
        public float fHPAdd = GetFloat("hp_add");
        public float fHPFinally = GetFloat("hp_finally");

        public float fATKInitial = GetFloat("atk_initial");
        public float fATKAdd = GetFloat("atk_add");
        public float fATKFinally = GetFloat("atk_finally");

        public float fDEFInitial = GetFloat("def_initial");
        public float fDEFAdd = GetFloat("def_add");
        public float fDEFFinally = GetFloat("def_finally");

        public float fCritInitial = GetFloat("crit_initial");					//暴擊
        public float fCritAdd = GetFloat("crit_add");
        public float fCritFinally = GetFloat("crit_finally");

        public float fCritHurtInitial = GetFloat("crit_hurt_initial");			//暴擊傷害
        public float fCritHurtAdd = GetFloat("crit_hurt_add");
        public float fCritHurtFinally = GetFloat("crit_hurt_finally");

        public float fResistInitial = GetFloat("resist_initial");
        public float fResistAdd = GetFloat("resist_add");
        public float fResistFinally = GetFloat("resist_finally");
        public int nResistNum = GetInt("resist_number");		//抗X屬性
        public float  fHurtInitial = GetFloat("hurt_initial");
        public float fHurtAdd = GetFloat("hurt_add");
        public float fHurtFinally = GetFloat("hurt_finally");
        public float fResistCrit = GetFloat("resist_crit");	//抗暴擊

        public uint unDrawDialogXID = GetUInt("draw_dialog");
        public string pCV = GetString("cv");

        public string pVoice_BattleEnd = GetString("voice_battleend");
        public string pVoice_Draw = GetString("voice_draw");
        public string pVoice_Skill = GetString("voice_skill");
        public string pVoice_WeaponSkill = GetString("voice_wpskill");
        public string pVoice_LevelUp = GetString("voice_levelup");

        public string pComment = GetString("comment");
    }
}
