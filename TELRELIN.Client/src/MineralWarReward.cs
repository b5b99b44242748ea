/*
 * Shows a mineral war ranking and reward panel for one player. SetData fills the player's stats
 * and hero preview, sorts the player list by contribution or by mineral amount, and splits the top
 * 100 into three bands (ranks 1-10, 11-50 and 51-100). OnClickRankBtn runs for each band button
 * and once at the end of SetData for the first band. It highlights that button, then fills the
 * rank grid with the band's players and the reward grid with one row per rank. Row widgets in
 * m_PlayerRanks and m_RewardObjs are pooled: they are created on first need, hidden on each band
 * switch and reused by index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class MineralWarReward : MonoBehaviour
{
	/// <summary>
	/// Only CityContribution is tested for, so every other value, WorldRank included, takes the
	/// mineral branch in SetData and GetPlayerRankUnit.
	/// </summary>
	public enum RewardType : byte
	{
		CityContribution = 0,
		Mineral = 1,
		WorldRank = 2
	}

	public UILabel m_TitleLabel;

	public UILabel m_PlayerName;

	public UILabel m_Rank;

	public UILabel m_Contribution;

	public UILabel m_Mineral;

	public UILabel m_Plunder;

	public Transform m_HeroTrans;

	public UIGrid m_RankGrid;

	public UIScrollView m_SliderView;

	public UIScrollBar m_Slider;

	public GameObject m_Rank1Btn;

	public GameObject m_Rank11Btn;

	public GameObject m_Rank51Btn;

	public UISprite[] m_BtnBG;

	public UIGrid m_RewardGrid;

	public UIScrollBar m_RewardSlider;

	public UIScrollView m_RewardSliderView;

	public UILabel m_ActivityTime;

	private RewardType m_Type;

	private HeroUnit m_HeroUnit;

	private List<PlayerRank> m_PlayerRanks = new List<PlayerRank>();

	private List<RewardObj> m_RewardObjs = new List<RewardObj>();

	/// <summary>
	/// Band lists, cleared and refilled from the sorted list on every SetData call.
	/// </summary>
	private List<DB_MINERAL_WAR_DATA> m_DBMineralRank1 = new List<DB_MINERAL_WAR_DATA>();

	private List<DB_MINERAL_WAR_DATA> m_DBMineralRank11 = new List<DB_MINERAL_WAR_DATA>();

	private List<DB_MINERAL_WAR_DATA> m_DBMineralRank51 = new List<DB_MINERAL_WAR_DATA>();

	/// <summary>
	/// Reward table rows of the current type; OnClickRankBtn reads nParam1 and nParam2 as the first
	/// and last rank a row covers.
	/// </summary>
	private List<_MINING_AREA_REWARD_> m_AwardXmls = new List<_MINING_AREA_REWARD_>();

	public void SetData(RewardType type, int index, DB_MINERAL_WAR_DATA playerData, List<DB_MINERAL_WAR_DATA> dataList)
	{
		// An empty list returns before any label is touched, so the panel keeps whatever it showed
		// before.
		if (dataList.Count == 0)
		{
			return;
		}
		m_PlayerName.text = playerData.stPlayerName;
		// index is zero-based, so index 4 shows rank 5; -1 leaves the rank label blank.
		if (index != -1)
		{
			m_Rank.text = string.Format(_STRINGDATA_.GetString(10549u), index + 1);
		}
		else
		{
			m_Rank.text = string.Empty;
		}
		m_Type = type;
		m_DBMineralRank1.Clear();
		m_DBMineralRank11.Clear();
		m_DBMineralRank51.Clear();
		List<DB_MINERAL_WAR_DATA> list = new List<DB_MINERAL_WAR_DATA>();
		if (type == RewardType.CityContribution)
		{
			m_TitleLabel.text = _STRINGDATA_.GetString(10548u);
			m_AwardXmls = _GAMEDATA_<_MINING_AREA_REWARD_>.GetDataList().Where((_MINING_AREA_REWARD_ x) => x.eType == _MINING_AREA_REWARD_.Type.ContributionReached).ToList();
			list = dataList.OrderByDescending((DB_MINERAL_WAR_DATA x) => x.nContribution).ToList();
		}
		else
		{
			m_TitleLabel.text = _STRINGDATA_.GetString(10588u);
			m_AwardXmls = _GAMEDATA_<_MINING_AREA_REWARD_>.GetDataList().Where((_MINING_AREA_REWARD_ x) => x.eType == _MINING_AREA_REWARD_.Type.MineralContribution).ToList();
			list = dataList.OrderByDescending((DB_MINERAL_WAR_DATA x) => x.nMineral).ToList();
		}
		m_Mineral.text = string.Format(_STRINGDATA_.GetString(10552u), playerData.nMineral);
		m_Contribution.text = string.Format(_STRINGDATA_.GetString(10550u), playerData.nContribution);
		m_Plunder.text = string.Format(_STRINGDATA_.GetString(10586u), playerData.nPlunder);
		if ((bool)MineralWarWnd.g_Instance && MineralWarWnd.g_Instance.DBActivity != null)
		{
			m_ActivityTime.text = string.Format(_STRINGDATA_.GetString(9003u), MineralWarWnd.g_Instance.DBActivity.date_end.ToString("yyyy/MM/dd HH:mm:ss"));
		}
		else
		{
			m_ActivityTime.text = string.Empty;
		}
		// With 120 sorted entries the bands get 10, 40 and 50 players; entries past position 100
		// are dropped.
		for (int i = 0; i < list.Count; i++)
		{
			if (i < 10)
			{
				m_DBMineralRank1.Add(list[i]);
			}
			else if (i >= 10 && i < 50)
			{
				m_DBMineralRank11.Add(list[i]);
			}
			else if (i >= 50 && i < 100)
			{
				m_DBMineralRank51.Add(list[i]);
			}
		}
		// Removes the previous preview so repeated SetData calls do not stack hero models under
		// m_HeroTrans.
		if (m_HeroUnit != null)
		{
			UnityEngine.Object.Destroy(m_HeroUnit.gameObject);
		}
		// Uses the first party hero whose unique ID is nonzero; with none, no preview is built.
		WineralWarHeroInfo wineralWarHeroInfo = playerData.mineralWarPartyHeroList.FirstOrDefault((WineralWarHeroInfo x) => x.mineralWarHero.lUniqueID != 0L);
		if (wineralWarHeroInfo != null)
		{
			m_HeroUnit = HeroUnit.Create(m_HeroTrans);
			m_HeroUnit.SetData(wineralWarHeroInfo.mineralWarHero);
			m_HeroUnit.SetRankFrameEffect(0.9f);
			m_HeroUnit.ShowRank(wineralWarHeroInfo.mineralWarHero.rank);
		}
		// Assignment replaces any earlier handler, so calling SetData again does not register
		// clicks twice.
		UIEventListener.Get(m_Rank1Btn).onClick = OnClickRankBtn;
		UIEventListener.Get(m_Rank11Btn).onClick = OnClickRankBtn;
		UIEventListener.Get(m_Rank51Btn).onClick = OnClickRankBtn;
		OnClickRankBtn(m_Rank1Btn);
	}

	private void OnClickRankBtn(GameObject obj)
	{
		int num = 0;
		List<DB_MINERAL_WAR_DATA> dataList = new List<DB_MINERAL_WAR_DATA>();
		List<_MINING_AREA_REWARD_> list = new List<_MINING_AREA_REWARD_>();
		// Resets every background to the unselected sprite; m_BtnBG entries 0, 1 and 2 are then
		// highlighted for the 1, 11 and 51 buttons.
		UISprite[] btnBG = m_BtnBG;
		foreach (UISprite uISprite in btnBG)
		{
			uISprite.spriteName = "MineralWar06";
		}
		if (obj == m_Rank1Btn)
		{
			m_BtnBG[0].spriteName = "MineralWar05";
			num = 1;
			dataList = m_DBMineralRank1;
			// Keeps only reward rows whose whole range lies inside ranks 1-10, ordered by id
			// below.
			List<_MINING_AREA_REWARD_> source = m_AwardXmls.FindAll((_MINING_AREA_REWARD_ x) => x.nParam1 >= 1 && x.nParam2 <= 10);
			list = source.OrderBy((_MINING_AREA_REWARD_ x) => x.id).ToList();
		}
		if (obj == m_Rank11Btn)
		{
			m_BtnBG[1].spriteName = "MineralWar05";
			num = 11;
			dataList = m_DBMineralRank11;
			List<_MINING_AREA_REWARD_> source2 = m_AwardXmls.FindAll((_MINING_AREA_REWARD_ x) => x.nParam1 >= 11 && x.nParam2 <= 50);
			list = source2.OrderBy((_MINING_AREA_REWARD_ x) => x.id).ToList();
		}
		if (obj == m_Rank51Btn)
		{
			m_BtnBG[2].spriteName = "MineralWar05";
			num = 51;
			dataList = m_DBMineralRank51;
			List<_MINING_AREA_REWARD_> source3 = m_AwardXmls.FindAll((_MINING_AREA_REWARD_ x) => x.nParam1 >= 51 && x.nParam2 <= 100);
			list = source3.OrderBy((_MINING_AREA_REWARD_ x) => x.id).ToList();
		}
		// Hides every pooled row first, so rows left over from a larger band do not stay visible.
		m_PlayerRanks.ForEach(delegate(PlayerRank x)
		{
			x.SetActive(false);
		});
		m_RewardObjs.ForEach(delegate(RewardObj x)
		{
			x.SetActive(false);
		});
		// num + j is the displayed rank: in the 11 band, j = 0 shows rank 11.
		for (int j = 0; j < dataList.Count; j++)
		{
			GetPlayerRankUnit(j, num, dataList.ElementAtOrDefault(j));
		}
		StartCoroutine(ResetPosition());
		if (list.Count == 0)
		{
			return;
		}
		// For each rank from the band start to the last row's upper bound, the first row by id
		// with nParam2 >= k is used. With rows 1-3 and 4-10, ranks 1-3 get the first row and ranks
		// 4-10 the second, giving 10 reward rows.
		for (int k = num; k <= list.Last().nParam2; k++)
		{
			_MINING_AREA_REWARD_ data = list.FirstOrDefault((_MINING_AREA_REWARD_ x) => k <= x.nParam2);
			if (data != null)
			{
				GetRewardObj(k - num, num, data);
			}
		}
		m_RewardGrid.repositionNow = true;
		m_RewardSliderView.ResetPosition();
		m_RewardSlider.value = 0f;
	}

	private void GetPlayerRankUnit(int index, int firstNum, DB_MINERAL_WAR_DATA data)
	{
		if (data == null)
		{
			return;
		}
		// Rows are filled from index 0 upward, so a newly created widget is appended exactly at
		// that index.
		PlayerRank playerRank = m_PlayerRanks.ElementAtOrDefault(index);
		if (playerRank == null)
		{
			playerRank = PlayerRank.Create(m_RankGrid.transform);
			m_PlayerRanks.Add(playerRank);
		}
		if (m_Type == RewardType.CityContribution)
		{
			playerRank.SetData(PlayerRank.RewardType.CityContribution, firstNum + index, data);
		}
		else
		{
			playerRank.SetData(PlayerRank.RewardType.Mineral, firstNum + index, data);
		}
		playerRank.SetActive(true);
	}

	private void GetRewardObj(int index, int firstNum, _MINING_AREA_REWARD_ data)
	{
		if (data == null)
		{
			return;
		}
		// Same pooling as GetPlayerRankUnit; index is k - num, so it also starts at 0 for each
		// band.
		RewardObj rewardObj = m_RewardObjs.ElementAtOrDefault(index);
		if (rewardObj == null)
		{
			rewardObj = RewardObj.Create(m_RewardGrid.transform);
			m_RewardObjs.Add(rewardObj);
		}
		rewardObj.SetData(firstNum + index, data);
		rewardObj.SetActive(true);
	}

	private IEnumerator ResetPosition()
	{
		// WaitForSeconds resumes no earlier than the next frame, so the rank grid is repositioned
		// after the newly activated rows exist.
		yield return new WaitForSeconds(0.001f);
		m_RankGrid.repositionNow = true;
		m_Slider.value = 0.001f;
		m_SliderView.ResetPosition();
	}
}
