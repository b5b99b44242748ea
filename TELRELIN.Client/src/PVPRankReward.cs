/*
 * Implements a singleton PVP ranking window. It shows the player's own hero, rank, score and wins,
 * a ranking list for one of three rank tabs, and the reward table for that tab. Create builds the
 * shared instance or returns the existing one, and registers ClearWnd as a back action. SetDate
 * must then be called with the server's rank data. It groups players into ranks and picks the
 * reward table from the activity type. It ends by opening the first tab through OnClickRankBtn,
 * which rebuilds the rank rows, reuses pooled reward rows, and repositions the rank list after a
 * short delay in ResetPosition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class PVPRankReward : BaseWnd
{
	/// <summary>
	/// Holds the shared window; while it is set, Create hands it back instead of loading a second
	/// copy.
	/// </summary>
	public static PVPRankReward g_Instance;

	public Transform m_HeroTrans;

	public UILabel m_playerName;

	public UILabel m_Rank;

	public UILabel m_Integral;

	public UILabel m_Wins;

	public UIGrid m_RankGrid;

	public UIScrollView m_RankSliderView;

	public UIScrollBar m_RankSlider;

	public GameObject m_Rank1Btn;

	public GameObject m_Rank11Btn;

	public GameObject m_Rank51Btn;

	/// <summary>
	/// Holds the background sprites of the three tab buttons, in the order rank 1, rank 11, rank
	/// 51, and OnClickRankBtn indexes them 0 to 2.
	/// </summary>
	public UISprite[] m_BtnBG;

	public UIGrid m_RewardGrid;

	public UIScrollBar m_RewardSlider;

	public UIScrollView m_RewardSliderView;

	[Space(30f)]
	public UILabel m_ActivityTime;

	/// <summary>
	/// Holds the rank rows for the current tab; they are destroyed and rebuilt on every tab change.
	/// </summary>
	private List<PVPPlayerRank> m_PlayerRanks = new List<PVPPlayerRank>();

	/// <summary>
	/// Pools the reward rows; rows are hidden on a tab change and reused by index, so the pool only
	/// grows.
	/// </summary>
	private List<PVPRewardObj> m_RewardObjs = new List<PVPRewardObj>();

	private List<DB_PVP_DATA> m_DBPVPRank1 = new List<DB_PVP_DATA>();

	private List<DB_PVP_DATA> m_DBPVPRank11 = new List<DB_PVP_DATA>();

	private List<DB_PVP_DATA> m_DBPVPRank51 = new List<DB_PVP_DATA>();

	private List<_PVP_REWARD_> m_AwardXmls = new List<_PVP_REWARD_>();

	private HeroUnit m_HeroUnit;

	private byte m_ActivityType = 36;

	/// <summary>
	/// Maps a rank number to every player sharing that score; SetDate fills it with ranks 1, 2, 3
	/// and so on, in descending score order.
	/// </summary>
	private SortedList<int, List<DB_PVP_DATA>> m_RankDatas = new SortedList<int, List<DB_PVP_DATA>>();

	public static PVPRankReward Create(Transform parentTransform)
	{
		if (g_Instance != null)
		{
			return g_Instance;
		}
		g_Instance = GData.dataLoadManager.LoadUI<PVPRankReward>("THSGUIEx/PVPWnd/PVPRankReward");
		g_Instance.transform.SetParent(parentTransform);
		g_Instance.transform.localPosition = new Vector3(0f, 0f, -500f);
		g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
		// Pushing ClearWnd onto the back stack lets the main screen's back action destroy this
		// window.
		g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.ClearWnd);
		return g_Instance;
	}

	public void SetDate(M2C_GetPVPAllRank data)
	{
		// Null data, an unknown activity or a missing hero destroys the window rather than showing
		// partial content.
		if (data == null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		DB_ACTIVITY_DATA dB_ACTIVITY_DATA = GData.PlayerParams.m_Activities.Find((DB_ACTIVITY_DATA x) => x.id == data.PlayerData.uActivityID);
		if (dB_ACTIVITY_DATA == null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		DB_HERO_DATA dB_HERO_DATA = null;
		// Uses the first PVP hero sent by the server; when it is absent or has a zero unique id,
		// the player's own hero with the first id in lHeroUID1s is looked up instead.
		if (data.PlayerData.PVPHeroList1s.ElementAtOrDefault(0) == null || data.PlayerData.PVPHeroList1s[0].PVPHero.lUniqueID == 0L)
		{
			if (!GData.PlayerParams.m_Heros.TryGetValue(data.PlayerData.lHeroUID1s.ElementAtOrDefault(0), out dB_HERO_DATA))
			{
				UnityEngine.Object.Destroy(base.gameObject);
				return;
			}
		}
		else
		{
			dB_HERO_DATA = data.PlayerData.PVPHeroList1s[0].PVPHero;
		}
		// Destroys the previous portrait so repeated calls don't stack units under m_HeroTrans.
		if (m_HeroUnit != null)
		{
			UnityEngine.Object.Destroy(m_HeroUnit.gameObject);
		}
		m_HeroUnit = HeroUnit.Create(m_HeroTrans);
		m_HeroUnit.SetData(dB_HERO_DATA);
		m_HeroUnit.SetRankFrameEffect(0.7f);
		m_HeroUnit.GetComponent<BoxCollider>().enabled = false;
		m_DBPVPRank1.Clear();
		m_DBPVPRank11.Clear();
		m_DBPVPRank51.Clear();
		m_RankDatas.Clear();
		// Ranks are dense: tied scores share a number and the next lower score takes the following
		// one. Example: scores 100, 100, 90 give m_RankDatas[1] with two entries and
		// m_RankDatas[2] with one.
		List<DB_PVP_DATA> dataPVPs = data.PVPDatas.OrderByDescending((DB_PVP_DATA x) => x.nScore).ToList();
		int num;
		// The loop ends once every entry has been moved into a group, since each pass removes at
		// least the entry read by First.
		for (num = 1; dataPVPs.Count > 0; num++)
		{
			// m_RankDatas is cleared above, so no place is taken yet and each group gets the next
			// number.
			if (m_RankDatas.ContainsKey(num))
			{
				continue;
			}
			int nScore = dataPVPs.First().nScore;
			List<DB_PVP_DATA> list = dataPVPs.FindAll((DB_PVP_DATA x) => x.nScore == nScore);
			if (list.Count <= 0)
			{
				continue;
			}
			DB_PVP_DATA dB_PVP_DATA = list.Find((DB_PVP_DATA x) => x.lAID == data.PlayerData.lAID);
			if (dB_PVP_DATA != null)
			{
				// The player's rank is written back into the message only when their account id is
				// in a group; otherwise it keeps its prior value.
				data.nRank = num;
			}
			m_RankDatas.Add(num, list);
			list.ForEach(delegate(DB_PVP_DATA x)
			{
				dataPVPs.Remove(x);
			});
		}
		// flag is true when the player has played no matches. The rank then shows "---", while
		// score and wins show "---" only when they are also zero.
		bool flag = data.PlayerData.nWin + data.PlayerData.nLose <= 0;
		m_playerName.text = data.PlayerData.Name;
		m_Rank.text = ((data.nRank == 0 || flag) ? string.Format(_STRINGDATA_.GetString(1749u), " ---") : string.Format(_STRINGDATA_.GetString(1749u), data.nRank));
		m_Integral.text = ((data.PlayerData.nScore == 0 && flag) ? string.Format(_STRINGDATA_.GetString(1750u), " ---") : string.Format(_STRINGDATA_.GetString(1750u), data.PlayerData.nScore));
		m_Wins.text = ((data.PlayerData.nWin == 0 && flag) ? string.Format(_STRINGDATA_.GetString(1751u), " ---") : string.Format(_STRINGDATA_.GetString(1751u), data.PlayerData.nWin));
		m_ActivityTime.text = string.Format(_STRINGDATA_.GetString(9003u), dB_ACTIVITY_DATA.date_end.ToString("yyyy/MM/dd HH:mm:ss"));
		m_ActivityType = dB_ACTIVITY_DATA.type;
		// Activity type 36 uses the ScoreRank1V1 reward table and 37 the ScoreRank3V3 table; any other type
		// keeps the previous list.
		if (m_ActivityType == 36)
		{
			m_AwardXmls = _GAMEDATA_<uint, _PVP_REWARD_>.GetDataList().ToList().FindAll((_PVP_REWARD_ x) => x.eType == _PVP_REWARD_.Type.ScoreRank1V1).ToList();
		}
		else if (m_ActivityType == 37)
		{
			m_AwardXmls = _GAMEDATA_<uint, _PVP_REWARD_>.GetDataList().ToList().FindAll((_PVP_REWARD_ x) => x.eType == _PVP_REWARD_.Type.ScoreRank3V3).ToList();
		}
		UIEventListener.Get(m_Rank1Btn).onClick = OnClickRankBtn;
		UIEventListener.Get(m_Rank11Btn).onClick = OnClickRankBtn;
		UIEventListener.Get(m_Rank51Btn).onClick = OnClickRankBtn;
		OnClickRankBtn(m_Rank1Btn);
	}

	/// <summary>
	/// Rebuilds both lists for the clicked tab: rank rows for rank numbers starting at firstNum,
	/// and reward rows for the reward entries whose range fits that tab.
	/// </summary>
	private void OnClickRankBtn(GameObject obj)
	{
		int firstNum = 0;
		List<_PVP_REWARD_> list = new List<_PVP_REWARD_>();
		UISprite[] btnBG = m_BtnBG;
		// Resets every tab background to the unselected sprite; only the clicked tab then gets the
		// selected one.
		foreach (UISprite uISprite in btnBG)
		{
			uISprite.spriteName = "MineralWar06";
		}
		m_RewardObjs.ForEach(delegate(PVPRewardObj x)
		{
			UnityEngineExtension.SetActive(x, false);
		});
		m_PlayerRanks.ForEach(delegate(PVPPlayerRank x)
		{
			UnityEngine.Object.Destroy(x.gameObject);
		});
		m_PlayerRanks.Clear();
		if (obj == m_Rank1Btn)
		{
			m_BtnBG[0].spriteName = "MineralWar05";
			firstNum = 1;
			// Keeps the rewards whose nParam1..nParam2 range lies within 1..10, in id order; the
			// row-filling loop below relies on that order also being rank order.
			list = (from x in m_AwardXmls.FindAll((_PVP_REWARD_ x) => x.nParam1 >= 1 && x.nParam2 <= 10)
				orderby x.id
				select x).ToList();
			// Each member of a tie group gets a row under the group's rank number, so several rows
			// can carry the same number.
			for (int i = 0; i < 10; i++)
			{
				if (m_RankDatas.ContainsKey(firstNum + i))
				{
					List<DB_PVP_DATA> dataPVPs = new List<DB_PVP_DATA>();
					dataPVPs = m_RankDatas[firstNum + i];
					foreach (DB_PVP_DATA rankData in dataPVPs)
					{
						GetPlayerRankUnit(i, firstNum, rankData);
					}
				}
			}
		}
		if (obj == m_Rank11Btn)
		{
			m_BtnBG[1].spriteName = "MineralWar05";
			firstNum = 11;
			list = (from x in m_AwardXmls.FindAll((_PVP_REWARD_ x) => x.nParam1 >= 11 && x.nParam2 <= 50)
				orderby x.id
				select x).ToList();
			for (int j = 0; j < 40; j++)
			{
				if (m_RankDatas.ContainsKey(firstNum + j))
				{
					List<DB_PVP_DATA> dataPVPs2 = new List<DB_PVP_DATA>();
					dataPVPs2 = m_RankDatas[firstNum + j];
					foreach (DB_PVP_DATA rankData in dataPVPs2)
					{
						GetPlayerRankUnit(j, firstNum, rankData);
					}
				}
			}
		}
		if (obj == m_Rank51Btn)
		{
			m_BtnBG[2].spriteName = "MineralWar05";
			firstNum = 51;
			list = (from x in m_AwardXmls.FindAll((_PVP_REWARD_ x) => x.nParam1 >= 51 && x.nParam2 <= 100)
				orderby x.id
				select x).ToList();
			// With firstNum 51, this loop reads keys 51 through 150.
			for (int k = 0; k < 100; k++)
			{
				if (m_RankDatas.ContainsKey(firstNum + k))
				{
					List<DB_PVP_DATA> dataPVPs3 = new List<DB_PVP_DATA>();
					dataPVPs3 = m_RankDatas[firstNum + k];
					foreach (DB_PVP_DATA rankData in dataPVPs3)
					{
						GetPlayerRankUnit(k, firstNum, rankData);
					}
				}
			}
		}
		// Runs after rows were created or destroyed, so the grid lays out the current rows.
		StartCoroutine(ResetPosition());
		// With no reward entries for this tab, the reward rows stay hidden and the reward grid is
		// not repositioned.
		if (list.Count == 0)
		{
			return;
		}
		// Builds one reward row per rank place, from firstNum up to the end of the last entry's
		// range. Each place uses the first entry whose range reaches it. Example: entries ending
		// at 1, 3 and 10 give place 1 the first entry, places 2 and 3 the second, and places 4 to
		// 10 the third.
		for (int l = firstNum; l <= list.Last().nParam2; l++)
		{
			_PVP_REWARD_ pVP_REWARD_ = list.FirstOrDefault((_PVP_REWARD_ x) => l <= x.nParam2);
			if (pVP_REWARD_ != null)
			{
				// The row index is the place's offset within the tab, so pooled row n shows place
				// firstNum + n.
				GetRewardObj(l - firstNum, firstNum, pVP_REWARD_);
			}
		}
		m_RewardGrid.repositionNow = true;
		m_RewardSliderView.ResetPosition();
		m_RewardSlider.value = 0f;
	}

	/// <summary>
	/// Rank rows are not pooled: each call creates a new row under m_RankGrid and records it so the
	/// next tab change can destroy it.
	/// </summary>
	private void GetPlayerRankUnit(int index, int firstNum, DB_PVP_DATA data)
	{
		if (data != null)
		{
			PVPPlayerRank pVPPlayerRank = PVPPlayerRank.Create(m_RankGrid.transform);
			pVPPlayerRank.SetData(firstNum + index, data);
			UnityEngineExtension.SetActive(pVPPlayerRank, true);
			m_PlayerRanks.Add(pVPPlayerRank);
		}
	}

	/// <summary>
	/// Reuses the pooled reward row at this index, or creates one on demand, then shows it.
	/// </summary>
	private void GetRewardObj(int index, int firstNum, _PVP_REWARD_ data)
	{
		if (data != null)
		{
			PVPRewardObj pVPRewardObj = m_RewardObjs.ElementAtOrDefault(index);
			if (pVPRewardObj == null)
			{
				pVPRewardObj = PVPRewardObj.Create(m_RewardGrid.transform);
				m_RewardObjs.Add(pVPRewardObj);
			}
			pVPRewardObj.SetData(firstNum + index, data);
			UnityEngineExtension.SetActive(pVPRewardObj, true);
		}
	}

	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, so waiting before the reposition keeps
	/// destroyed rank rows out of the layout; the slider is then set near its start.
	/// </summary>
	private IEnumerator ResetPosition()
	{
		yield return new WaitForSeconds(0.001f);
		m_RankGrid.repositionNow = true;
		m_RankSlider.value = 0.001f;
		m_RankSliderView.ResetPosition();
	}

	/// <summary>
	/// Called through the back stack with the pressed object, which it ignores.
	/// </summary>
	public void ClearWnd(GameObject obj)
	{
		if (base.gameObject != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
