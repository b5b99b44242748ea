/*
 * Loads tutorial step rows keyed by id and indexes them by group and by how each group starts.
 * Load must run before the lookups. It fills the base table, rebuilds m_GroupList in the order
 * GetDataList yields rows, then rebuilds m_StartList from each group's first step. The lookups
 * return a group's steps, its first step, the step after a given id, or the highest group ID for a
 * start type.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace TELRELIN.GameData
{
	public class _TUTORIAL_ : _GAMEDATA_<_TUTORIAL_>
	{
		/// <summary>
		/// Steps sharing uGroupID form one tutorial sequence; Load groups them by this value.
		/// </summary>
		public uint uGroupID = GetUInt("group_id");
		public string pSendMessage = GetString("send_message");
		public StartType startType = (StartType)GetByte("start_type");
		public ActType actType = (ActType)GetByte("act_type");
		public string pAtlas = GetString("atlas");
		public string pPic = GetString("pic");
		public float fPicPosX = GetFloat("pic_posx");
		public float fPicPosY = GetFloat("pic_posy");
		public string pText = GetString("text");
		public float fTextPosX = GetFloat("text_posx");
		public float fTextPosY = GetFloat("text_posy");
		public SDState sdState = (SDState)GetByte("sd_state");
		public ArrowType arrowType = (ArrowType)GetByte("arrow_type");
		/// <summary>
		/// auto_arrow counts only when it is exactly 1, while slt_click and black below are on for
		/// any nonzero byte.
		/// </summary>
		public bool bAutoArrow = GetByte("auto_arrow") == 1;
		public float fArrowPosX = GetFloat("arrow_posx");
		public float fArrowPosY = GetFloat("arrow_posy");
		public float fSltPosX = GetFloat("slt_posx");
		public float fSltPosY = GetFloat("slt_posy");
		public int nSltW = GetInt("slt_w");
		public int nSltH = GetInt("slt_h");
		public bool bSltClick = GetByte("slt_click") > 0;
		public bool bBlack = GetByte("black") > 0;
		public string pVPack = GetString("vpack");
		public string pVoice = GetString("voice");
		public uint[] uDialogID = GetUIntArray("dialog_id");

		public static void Load(List<Hashtable> Data_list)
		{
			Load(Data_list, delegate(out uint key)
			{
				// Rows whose id reads as 0 are rejected as keys.
				key = GetUInt("id", 0);
				return key != 0;
			});
			// Both indexes are cleared and rebuilt, so calling Load again replaces them rather
			// than adding to them.
			m_GroupList.Clear();
			foreach (_TUTORIAL_ data in GetDataList())
			{
				if (data == null)
					continue;
				if (m_GroupList.ContainsKey(data.uGroupID))
				{
					if (m_GroupList[data.uGroupID] == null)
						m_GroupList[data.uGroupID] = new List<_TUTORIAL_>();
				}
				else
				{
					m_GroupList.Add(data.uGroupID, new List<_TUTORIAL_>());
				}
				// Steps are appended in load order, and that order is what GetGroupStart and
				// GetNextTutorial treat as the step sequence.
				m_GroupList[data.uGroupID].Add(data);
			}
			m_StartList.Clear();
			foreach (var item in m_GroupList)
			{
				if (item.Value.Count == 0)
					continue;
				// A group's start type comes from its first step only; start types on later steps
				// are ignored.
				_TUTORIAL_ data = item.Value[0];
				if (m_StartList.ContainsKey(data.startType))
				{
					if (m_StartList[data.startType] == null)
						m_StartList[data.startType] = new List<uint>();
				}
				else
				{
					m_StartList.Add(data.startType, new List<uint>());
				}
				m_StartList[data.startType].Add(item.Key);
			}
		}

		#region 自定义函数
		static readonly Dictionary<uint, List<_TUTORIAL_>> m_GroupList = new Dictionary<uint, List<_TUTORIAL_>>();
		static readonly Dictionary<StartType, List<uint>> m_StartList = new Dictionary<StartType, List<uint>>();
		public static _TUTORIAL_[] GetGroupList(uint uGroupID)
		{
			if (m_GroupList.ContainsKey(uGroupID))
			{
				// ToArray hands the caller a copy, so changing it does not alter the index.
				return m_GroupList[uGroupID].ToArray();
			}
			return new _TUTORIAL_[0];
		}
		public static _TUTORIAL_ GetGroupStart(uint uGroupID)
		{
			if (m_GroupList.ContainsKey(uGroupID))
			{
				if (m_GroupList[uGroupID].Count > 0)
				{
					return m_GroupList[uGroupID][0];
				}
			}
			return null;
		}
		/// <summary>
		/// Returns null when the group is unknown, uID is not in it, or uID is its last step. For
		/// example, steps [5, 6, 7] and uID 6 give step 7.
		/// </summary>
		public static _TUTORIAL_ GetNextTutorial(uint uGroupID, uint uID)
		{
			if (m_GroupList.ContainsKey(uGroupID))
			{
				List<_TUTORIAL_> list = m_GroupList[uGroupID];
				int index = list.FindIndex(r => r.id == uID);
				if (index >= 0)
				{
					if (index + 1 < list.Count)
					{
						return list[index + 1];
					}
					return null;
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the highest group ID registered for the start type, or 0 when there is none;
		/// groups 1, 2 and 6 starting on CREATE_ROLE give 6.
		/// </summary>
		public static uint GetStartMaxGroupID(StartType tarType)
		{
			if (m_StartList.ContainsKey(tarType))
			{
				if (m_StartList[tarType].Count > 0)
				{
					return m_StartList[tarType].Max();
				}
			}
			return 0;
		}

		public enum ActType : byte
		{
			NONE = 0,
			NORMAL = 1,
			DIALOG = 2,
			CHAPTER = 3,
			PLAYER = 4,
		}

		public enum ArrowType : byte
		{
			None = 0,
			Up = 1,
			Down = 2,
			Left = 3,
			Right = 4,
		}

		public enum SDState : byte
		{
			None = 0,
			Stay = 1,
			Move = 2,
			Atk = 3,
			Hurt = 4,
			Cast = 5,
		}

		public enum StartType : byte
		{
			NONE = 0,
			CREATE_ROLE = 1,
			UI_WND = 2,
		}

		public enum TGroup : uint
		{
			None = 0,
			_1_FirstLogin = 1,
			_2_TeachDrawHero = 2,
			_3_HeroUpLevel = 3,
			_4_TeachDrawEquip = 4,
			_5_TeachChangeEquip = 5,
			_6_FirstBattle = 6,

			_10001_TeamWnd = 10001,
			_10003_HeroWnd = 10003,
			_10004_HeroRankUpWnd = 10004,
			_10005_HeroExceedWnd = 10005,
			_10006_EquipWnd = 10006,
			_10007_EquipMergeWnd = 10007,
			_10008_EquipUpdateElementWnd = 10008,
			_10009_EquipRankUpWnd = 10009,
			_10010_EquipSellWnd = 10010,
			_10011_FriendWndList = 10011,
			_10012_FriendWndApply = 10012,
			_10013_FriendWndInvite = 10013,
			_10014_ShopWnd = 10014,
			_10015_QuestWnd = 10015,
			_10016_MailWnd = 10016,
			_10017_TownWnd = 10017,
			_10018_LibraryWnd = 10018,
			_10019_Hostel = 10019,
			_10020_GoldChainWnd = 10020,
			_10021_LaboratoryWnd = 10021,
			_10022_ExploreWnd = 10022,
			_10023_CocWnd = 10023,
			_10024_GuildMain = 10024,
			_10025_PVPWnd = 10025,
		}
		#endregion
	}
}
