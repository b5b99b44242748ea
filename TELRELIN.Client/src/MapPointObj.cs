/*
 * Builds one stage entry in a map list from static map data and a difficulty index. It looks up
 * the player's record for that map and difficulty. When no record exists but the unlock
 * prerequisite is met, it makes a placeholder record flagged bFakeData, so the stage can still be
 * entered. The entry shows the AP cost after any matching activity discount, the daily attempt
 * counter and the achievement stars. A click on the entry checks the daily limit and warns about
 * drops whose owned stack is already full before it calls the caller's enter delegate. The detail
 * button calls the optional detail delegate instead.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapPointObj : MonoBehaviour
{
	public delegate void MapPointDetailDelegate(DB_MAP_DATA dbMapData);

	public delegate void MapPointObjDelegate(DB_MAP_DATA dbMapData, MapPointObj thisMapPointObj);

	public UILabel m_Title;

	public UILabel m_Content;

	public UILabel m_DailyBattleNum;

	public UILabel m_AP;

	public UISprite m_Boss;

	public UISprite m_Status;

	public UISprite[] m_Stars = new UISprite[3];

	public GameObject m_StarsObject;

	public GameObject m_Btn;

	public UISprite m_ExclamationMark;

	/// <summary>
	/// Called by EnterStage with the resolved record. It must be non-null when the entry is clicked
	/// with a record present.
	/// </summary>
	public MapPointObj.MapPointObjDelegate m_MapPointObjDelegate;

	public MapPointObj.MapPointDetailDelegate m_MapPointDetailDelegate;

	public _MAPDATA_ m_MapData;

	/// <summary>
	/// Difficulty index. It is used both to pick the AP cost and to match records by
	/// cMapDifficulty.
	/// </summary>
	private byte m_MapDefficult;

	/// <summary>
	/// The player's record for this map and difficulty, or a bFakeData placeholder. It stays null
	/// when the stage is still locked, and a click then shows an alert.
	/// </summary>
	public DB_MAP_DATA m_DBMapData;

	public UISprite m_Lock;

	public void SetMapPointObj(_MAPDATA_ aMapData, byte cDefficult, MapPointObj.MapPointObjDelegate cFunc, MapPointObj.MapPointDetailDelegate cFunc2 = null)
	{
		this.m_DailyBattleNum.text = string.Empty;
		this.m_MapData = aMapData;
		this.m_MapDefficult = cDefficult;
		this.m_MapPointObjDelegate = cFunc;
		this.m_MapPointDetailDelegate = cFunc2;
		if (aMapData != null)
		{
			if (aMapData.bossCutIn)
			{
				if (aMapData.uBoss != 0u)
				{
					this.m_Boss.spriteName = "090709";
				}
				else if (aMapData.uSecBoss != 0u)
				{
					this.m_Boss.spriteName = "090710";
				}
				else
				{
					this.m_Boss.SetActive(false);
				}
			}
			else
			{
				this.m_Boss.SetActive(false);
			}
			// The AP cost comes from a per-difficulty array. An active type-1 activity whose
			// target is this map's area scales it by param3 percent: for example, cost 15 with
			// param3 50 gives 15*50/100 = 7.5, which the int cast truncates to 7.
			int num = aMapData.nCostAP[(int)cDefficult];
			DB_ACTIVITY_DATA dB_ACTIVITY_DATA = GData.PlayerParams.m_Activities.Find((DB_ACTIVITY_DATA data) => data.type == 1 && data.IsActive(GData.ServerTime) && data.target == aMapData.uAreaXID);
			if (dB_ACTIVITY_DATA != null)
			{
				num = (int)((decimal)(num * dB_ACTIVITY_DATA.param3) / new decimal(100));
			}
			this.m_AP.text = "AP " + num;
		}
		// The record must match both map id and difficulty; a record at another difficulty does
		// not count.
		this.m_DBMapData = GData.PlayerParams.m_Maps.Values.FirstOrDefault((DB_MAP_DATA r) => (ulong)r.uMapXID == (ulong)this.m_MapData.id && (ulong)r.cMapDifficulty == (ulong)((long)this.m_MapDefficult));
		if (this.m_DBMapData == null)
		{
			// Unlock rules for a missing record. At difficulty 0, a map with no prerequisite
			// (uPreOpen 0) is open, and otherwise any record of the prerequisite map at any
			// difficulty opens it.
			if (this.m_MapDefficult == 0)
			{
				if (this.m_MapData.uPreOpen == 0u)
				{
					this.m_DBMapData = new DB_MAP_DATA();
					this.m_DBMapData.uMapXID = (uint)this.m_MapData.id;
					this.m_DBMapData.cMapDifficulty = this.m_MapDefficult;
					this.m_DBMapData.bFakeData = true;
				}
				else if (GData.PlayerParams.m_Maps.Values.FirstOrDefault((DB_MAP_DATA r) => (ulong)r.uMapXID == (ulong)this.m_MapData.uPreOpen) != null)
				{
					this.m_DBMapData = new DB_MAP_DATA();
					this.m_DBMapData.uMapXID = (uint)this.m_MapData.id;
					this.m_DBMapData.cMapDifficulty = this.m_MapDefficult;
					this.m_DBMapData.bFakeData = true;
				}
			}
			else
			{
				// At higher difficulties, a map whose id equals its area id needs a record of the
				// area's uLastMap at the previous difficulty. Any other map needs a record of its
				// prerequisite at the same difficulty. If neither holds, m_DBMapData stays null.
				byte cBefDefficult = (byte)(this.m_MapDefficult - 1);
				_MAPAREADATA_ aMapAreaData = _GAMEDATA_<uint, _MAPAREADATA_>.GetData(this.m_MapData.uAreaXID);
				if ((ulong)this.m_MapData.id == (ulong)((long)this.m_MapData.uAreaXID))
				{
					if (GData.PlayerParams.m_Maps.Values.FirstOrDefault((DB_MAP_DATA r) => (ulong)r.uMapXID == (ulong)aMapAreaData.uLastMap && (ulong)r.cMapDifficulty == (ulong)((long)cBefDefficult)) != null)
					{
						this.m_DBMapData = new DB_MAP_DATA();
						this.m_DBMapData.uMapXID = (uint)this.m_MapData.id;
						this.m_DBMapData.cMapDifficulty = this.m_MapDefficult;
						this.m_DBMapData.bFakeData = true;
					}
				}
				else if (GData.PlayerParams.m_Maps.Values.FirstOrDefault((DB_MAP_DATA r) => (ulong)r.uMapXID == (ulong)this.m_MapData.uPreOpen && (ulong)r.cMapDifficulty == (ulong)((long)this.m_MapDefficult)) != null)
				{
					this.m_DBMapData = new DB_MAP_DATA();
					this.m_DBMapData.uMapXID = (uint)this.m_MapData.id;
					this.m_DBMapData.cMapDifficulty = this.m_MapDefficult;
					this.m_DBMapData.bFakeData = true;
				}
			}
			// Every stage without a real record, placeholder or not, gets this status sprite and
			// no star update.
			this.m_Status.spriteName = "090713";
		}
		else
		{
			this.SetAchievementData();
		}
		this.m_Status.MakePixelPerfect();
		this.m_Boss.MakePixelPerfect();
		this.m_Title.text = this.m_MapData.pName;
		if ((int)this.m_MapData.iLimitTimes != 0)
		{
			// Default counter passes (limit, limit) to the format string. It is overwritten below
			// when a record exists.
			this.m_DailyBattleNum.text = string.Format(_STRINGDATA_.GetString((uint)((ushort)2058)), this.m_MapData.iLimitTimes, this.m_MapData.iLimitTimes);
		}
		else
		{
			this.m_DailyBattleNum.text = string.Empty;
		}
		if (this.m_DBMapData != null)
		{
			// While the record's daily reset time is still ahead of server time, the used count
			// applies: limit 5 with nDailyNum 2 passes (3, 5). Once the reset time has passed, the
			// counter shows the full limit again.
			if ((int)this.m_MapData.iLimitTimes != 0 && this.m_DBMapData.lDailyUpTime > GData.ServerTime)
			{
				this.m_DailyBattleNum.text = string.Format(_STRINGDATA_.GetString((uint)((ushort)2058)), this.m_MapData.iLimitTimes - this.m_DBMapData.nDailyNum, this.m_MapData.iLimitTimes);
			}
			else if (this.m_DBMapData.lDailyUpTime <= GData.ServerTime && (int)this.m_MapData.iLimitTimes != 0)
			{
				this.m_DailyBattleNum.text = string.Format(_STRINGDATA_.GetString((uint)((ushort)2058)), this.m_MapData.iLimitTimes, this.m_MapData.iLimitTimes);
			}
		}
		// Assigning onClick replaces any earlier handler, so calling setup again does not stack
		// callbacks.
		UIEventListener.Get(base.gameObject).onClick = new UIEventListener.VoidDelegate(this.ClickMapPointObj);
		UIEventListener.Get(this.m_Btn).onClick = new UIEventListener.VoidDelegate(this.ClickStageDetail);
	}

	/// <summary>
	/// Turns the entry into a plain text row: it shows only the title and content and hides the
	/// stage widgets and detail button.
	/// </summary>
	public void SetData(string stTitle, string stContent)
	{
		this.m_DailyBattleNum.text = string.Empty;
		this.m_Title.text = stTitle;
		this.m_Content.text = stContent;
		this.m_Content.SetActive(true);
		this.m_AP.SetActive(false);
		this.m_Boss.SetActive(false);
		this.m_Status.SetActive(false);
		this.m_StarsObject.SetActive(false);
		this.m_Btn.SetActive(false);
	}

	/// <summary>
	/// Applies an updated record only if it has the same lUID as the current one. It expects
	/// m_DBMapData to be set already.
	/// </summary>
	public void RefreshAchievementData(DB_MAP_DATA dbMapData)
	{
		if (dbMapData != null && dbMapData.lUID == this.m_DBMapData.lUID)
		{
			this.m_DBMapData = dbMapData;
			this.SetAchievementData();
		}
	}

	private void SetAchievementData()
	{
		// Shows at most three stars. If bAchievements has fewer entries, the remaining stars keep
		// their earlier sprite.
		for (int i = 0; i < 3; i++)
		{
			if (i < this.m_DBMapData.bAchievements.Length)
			{
				this.m_Stars[i].spriteName = ((this.m_DBMapData.bAchievements[i] != 0) ? "090721" : "090722");
			}
		}
		// One sprite when every achievement byte is non-zero, including an empty array, and
		// another when any is zero.
		this.m_Status.spriteName = ((!this.m_DBMapData.bAchievements.Any((byte data) => data == 0)) ? "090712" : "090711");
	}

	public void ClickMapPointObj(GameObject obj)
	{
		if (this.m_DBMapData != null)
		{
			// Entry is blocked only when the reset time is still ahead, a daily limit exists and
			// the used count has reached it.
			if (this.m_DBMapData.lDailyUpTime > GData.ServerTime && (int)this.m_MapData.iLimitTimes != 0 && this.m_DBMapData.nDailyNum >= this.m_MapData.iLimitTimes)
			{
				PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(2059u);
				return;
			}
			// Possible droppers are the boss, the secondary boss and every regular monster. Ids
			// with no monster data, such as an unset boss, are skipped.
			List<uint> dropperIds = new List<uint>();
			dropperIds.Add(this.m_MapData.uBoss);
			dropperIds.Add(this.m_MapData.uSecBoss);
			dropperIds.AddRange(this.m_MapData.uMonsters);
			List<DB_ITEM_DATA> fullStacks = new List<DB_ITEM_DATA>();
			using (List<uint>.Enumerator enumerator = dropperIds.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					uint current = enumerator.Current;
					_MONSTERDATA_ monsterData = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(current);
					if (monsterData != null)
					{
						// Drop tables are indexed by the record's difficulty.
						uint[] dropItems = monsterData.aMonsterData[(int)this.m_DBMapData.cMapDifficulty].m_DropItems;
						for (int i = 0; i < dropItems.Length; i++)
						{
							uint _unItemXID = dropItems[i];
							_ITEMDATA_ itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(_unItemXID);
							// Each item id is checked once. An owned item counts as full when its
							// count has reached the item's Stack limit.
							if (itemData != null && fullStacks.Find((DB_ITEM_DATA data) => data.ItemID == _unItemXID) == null)
							{
								DB_ITEM_DATA dB_ITEM_DATA = GData.PlayerParams.m_Items.Values.ToList<DB_ITEM_DATA>().Find((DB_ITEM_DATA data) => (ulong)data.ItemID == (ulong)((long)itemData.id));
								if (dB_ITEM_DATA != null && dB_ITEM_DATA.Num >= (long)((ulong)itemData.Stack))
								{
									fullStacks.Add(dB_ITEM_DATA);
								}
							}
						}
					}
				}
			}
			if (fullStacks.Any<DB_ITEM_DATA>())
			{
				// If any drop is already at its stack limit, the player confirms with those items
				// listed, and entry happens only on confirm.
				PopupWnd.Create(1011u, PopupWnd.MainType.Confirm, PopupWnd.MinorType.UnitsMessage, delegate
				{
					this.EnterStage();
					return true;
				}, null, null).SetUnitsMessageData(fullStacks, 2052u);
			}
			else
			{
				this.EnterStage();
			}
		}
		else
		{
			PopupWnd.Create(3807u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(2022u);
		}
	}

	/// <summary>
	/// Calls the enter delegate without a null check, so cFunc must have been supplied to
	/// SetMapPointObj.
	/// </summary>
	private void EnterStage()
	{
		this.m_MapPointObjDelegate(this.m_DBMapData, this);
	}

	public void ClickStageDetail(GameObject go)
	{
		if (this.m_DBMapData != null && this.m_MapPointDetailDelegate != null)
		{
			this.m_MapPointDetailDelegate(this.m_DBMapData);
		}
	}

	/// <summary>
	/// The lock icon and the status sprite are shown alternately.
	/// </summary>
	public void SetLock(bool isLock)
	{
		this.m_Lock.SetActive(isLock);
		this.m_Status.SetActive(!isLock);
	}
}
