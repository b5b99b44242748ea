/*
 * Shows one hero in a window with four tabs chosen by mark buttons: stats and skills, voice lines,
 * two equipment slots, and the feeling page with gifts and enhancement tiers. setHeroData is the
 * central refresh. It looks the hero up again in GData.PlayerParams by unique ID, fills the shared
 * header, and fills only the tab whose root object is active. It then refreshes the feeling,
 * enhancement and not-owned state. Skill upgrades, equipment changes, slot swaps and gifts are
 * posted as C2M packets through MainScreenControll, and HeroSwitchEquipRecv and
 * ShowHeroGetGiftAnim redraw from the hero data passed to them. Navigation runs through
 * MainScreenControll's back-event stack, next-window steps and horizontal paging, and GetBaseWnd
 * feeds that paging with extra instances for neighbouring heroes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;


/// <summary>
/// The window's state is split into four tab roots: m_DetailObj, m_VoiceObj, m_WeaponObj and
/// m_FeelWnd. At most one of them is made active by OnClickMark, and setHeroData branches on which
/// one is active, so a tab's labels are only current while that tab is shown.
/// </summary>
public class HeroDetailWnd : BaseWnd
{
	/// <summary>
	/// The last instance created by CreateHeroDetailWnd or CreateHeroDetailWndForTutor. Open and
	/// Resume use it to decide whether to create or reactivate. CreateHeroDetailWnd(true)
	/// overwrites it, so during horizontal paging it refers to the newest page, not necessarily the
	/// visible one.
	/// </summary>
	public static HeroDetailWnd g_Instance = null;
	public GameObject m_DetailObj = null;
	public UIScrollView m_DetailScroll = null;
	public GameObject m_VoiceObj = null;
	public UIScrollView m_VoiceScroll = null;
	public GameObject m_WeaponObj = null;
	public UISprite m_HeroRankBG = null;
	public UISprite m_HeroRankFrame = null;
	public UISprite m_HeroJob = null;
	public UISprite m_HeroDetailSD = null;
	public UISprite m_HeroMask = null;
	public GameObject m_MarksObject = null;
	/// <summary>
	/// The tab buttons, indexed 0 to 3 as detail, voice, weapon and feeling, matching m_MarkFrameS
	/// by position. OnClickMark compares the clicked object against these entries by index, so the
	/// inspector order must stay aligned with the four tab roots.
	/// </summary>
	public GameObject[] m_MarkObjs = null;
	public UISprite[] m_MarkFrameS = null;

	public GameObject m_RankUpBtn = null;
	public GameObject m_ExceedBtn = null;

	public GameObject m_BG = null;

	public HeroInfo m_MainHeroInfo = null;
	public UILabel m_HeroHP = null;
	public UILabel m_SDHeroHP = null;
	public UILabel m_HeroATK = null;
	public UILabel m_SDHeroATK = null;
	public UILabel m_HeroDEF = null;
	public UILabel m_SDHeroDEF = null;
	public UILabel m_HeroSPD = null;
	public UILabel m_HeroRange = null;
	public UILabel m_HeroHEAL = null;
	public UILabel m_HeroCrit = null;
	public UILabel m_HeroCritHurt = null;
	public UILabel m_HeroResist = null;
	public UILabel m_HeroHurt = null;
	public UILabel m_SDHeroHEAL = null;

	public GameObject m_HEALObj = null;
	public GameObject m_SDHeroHEALObj = null;

	public UISprite[] m_HeroExceedIcons = null;
	public UISprite m_HeroExpIcon = null;
	public UILabel m_HeroLevel = null;
	public UILabel m_HeroExpVal = null;
	public UILabel m_Level = null;

	[Header("skill")]
	public UILabel[] m_SkillName = null;
	public UILabel[] m_SkillComment = null;
	public UISprite[] m_SkillIcons = null;

	public GameObject m_Skill_1_UpgradeButton = null;
	public GameObject m_Skill_2_UpgradeButton = null;
	public UILabel m_Skill_1_UpgradeCostLabel = null;
	public UILabel m_Skill_2_UpgradeCostLabel = null;
	public UISprite m_Skill_1_UpgradeIcon = null;
	public UISprite m_Skill_2_UpgradeIcon = null;

	[SerializeField]
	private UILabel m_ExclusiveSkill1 = null;
	[SerializeField]
	private UILabel m_ExclusiveSkill2 = null;

	public UISprite m_ComboHeroBG = null;
	public Transform[] m_ComboHeroTrans = null;
	public UILabel[] m_ComboSkillName = null;
	public UILabel[] m_ComboComment = null;
	public GameObject[] m_ComboHeroObj = null;
	public Transform m_ComboHeroSkill = null;
	public UILabel m_SelfDetail = null;
	public UIGrid m_VoiceBtnGrid = null;
	public GameObject m_Content = null;
	public GameObject m_IntroSelfObj = null;
	public UILabel m_VoiceDetail = null;

  public Transform m_WeaponObjHeroSD = null;
  public UILabel m_WeaponHeroAtkTitle = null;
  public UILabel m_WeaponHeroAtk = null;
  public UILabel m_WeaponHeroDef = null;
  public GameObject m_StrengthWeaponBtn = null;
	public GameObject m_ChangeWeaponBtn = null;
	[SerializeField]
	private GameObject m_ExchangeWeaponsBtn = null;
	public UILabel m_WeaponName = null;
	[SerializeField]
	private UILabel m_EquipATKStr = null;
	[SerializeField]
	private UILabel m_EquipATK = null;
	[SerializeField]
	private UILabel m_EquipDEF = null;
	[SerializeField]
	private UILabel m_EquipCrit = null;
	[SerializeField]
	private UILabel m_EquipCritHurt = null;
	[SerializeField]
	private UILabel m_EquipResist = null;
	[SerializeField]
	private UILabel m_EquipHurt = null;
	[SerializeField]
	private UILabel m_EquipSPD = null;

	/// <summary>
	/// Unique IDs of the equipment chosen for slots 0 and 1. setHeroData seeds them from the hero's
	/// current gear. OnChangEquipFinish overwrites one with a new pick, and onClickWeaponChange
	/// compares it with lEquipUIDs to decide whether a packet is needed.
	/// </summary>
	private long m_Weapon1UID = 0;
	private long m_Weapon2UID = 0;

	public Transform m_HeroEquipTrans1 = null;
	public Transform m_HeroEquipTrans2 = null;
  
	[HideInInspector]
	public EquipUnit m_WeaponUint1 = null;
	[HideInInspector]
	public EquipUnit m_WeaponUint2 = null;
	[HideInInspector]
	public MainHeroSD m_SmallHeroEquipAttachObj = null;

	private List<HeroUnit> m_ComboHeroUints = new List <HeroUnit>();
	private List<HeroDetailVoiceBtn> m_VoiceBtn = new List<HeroDetailVoiceBtn>();
	/// <summary>
	/// A snapshot of the hero list taken from the selector when a hero is picked. GetBaseWnd
	/// indexes into it to build neighbouring pages for horizontal paging.
	/// </summary>
	private List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA> m_DBHeroList = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA>();

	/// <summary>
	/// The hero currently displayed. It is replaced by setHeroData, OnClickSelectHeroToEquip and
	/// HeroSwitchEquipRecv, and nearly every handler reads it without a null check once a hero has
	/// been set.
	/// </summary>
	protected TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA m_Hero = null;

	//equip new
	[HideInInspector]
	[System.NonSerialized]
	public SelectEquip m_SelectEquip = null;
	[HideInInspector]
	public GameObject m_WndObj = null;
	[HideInInspector]
	public Action m_BackAction = null;
	[HideInInspector]
	public PopupWnd m_CheckEquip = null;
	[HideInInspector]
	public EquipUnit m_SelectWeaponUint = null;

	public BoxCollider[] m_InfoObj = new BoxCollider[3];

	//explain
	public GameObject m_InfoBtn = null;
	public GameObject m_HelpBnt = null;
	public GameObject m_Explain = null;
	public GameObject m_ExplainOkBtn = null;
	public GameObject m_ExplainMask = null;

	//SelectHero
	[HideInInspector]
	[System.NonSerialized]
	public SelectHero m_SelectHero = null;

	//关联英雄
	private Dictionary<uint, uint> m_RelateData = null;

	[HideInInspector]
	public _EQUIPDATA_ m_ChangeEquip = null;

	//feelWnd
	private GameObject m_EffectObj = null;
	public GameObject m_FeelWnd = null;
	public GameObject m_FeelObj = null;
	public GameObject m_EnhanceObj = null;
	public UIScrollView m_EnhanceSliderView = null;
	public UIGrid m_EnhanceGrid = null;
	public GameObject m_EnhanceCache = null;
	public GameObject m_FeelAddBtn = null;
	public UILabel m_FeelPercentNum = null;
	public UILabel m_NowFeelNum = null;
	public UILabel m_NextFeelNum = null;
	public UILabel m_FeelPercentage = null;
	public UISprite m_FeelBarL = null;
  
	//feel gift
	public GameObject m_HeroFeelObj = null;
	public GameObject m_FeelGift = null;
  public GameObject m_GiftMask = null;
  public UIScrollView m_FeelSliderView = null;
	public UIScrollView m_FeelGiftSliderView = null;
	private const int m_GiftLimit = 10;
	public UIGrid m_GiftGrid = null;
	public UIScrollView m_GiftScrollView = null;
	public GameObject m_BackFeelBtn = null;
	public GameObject m_GetGiftShow = null;
	public GameObject m_GetGiftMask = null;
	public UISprite m_GiftHero = null;
	public UILabel m_GiftFeelHearLabela = null;
	public UISprite m_GiftBarL = null;
	public UILabel m_GiftFeelNum = null;
	public UILabel m_GiftFeelPreNum = null;
	public UILabel m_GiftFeelPercentage = null;

	private List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA> m_GiftItems = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA>();
  /// <summary>
  /// Gift item widgets cloned into m_GiftGrid by InitFeelItems. They are destroyed and rebuilt on
  /// every call, so the list only ever holds the current gift set.
  /// </summary>
  private List<ItemUnit> m_FeelItemUnits = new List<ItemUnit>();

	public UILabel m_DrawLabel = null;

	[Header("money")]
	[SerializeField]
	private GameObject m_MoneyObj = null;

	[SerializeField]
	private UILabel m_OwnedMoney = null;

	void Awake()
	{
		Init();
	}

	/// <summary>
	/// Wires all button and drag handlers after the base start. When TeamWnd is picking a friend,
	/// the voice, weapon and feeling tabs (marks 1 to 3) are hidden, which leaves only the detail
	/// tab for a friend's hero.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		foreach (GameObject obj in m_MarkObjs)
		{
			UIEventListener.Get(obj).onClick = OnClickMark;
		}
		if (TeamWnd.g_Instance != null && TeamWnd.g_Instance.m_SelectFriend != null)
		{
			m_MarkObjs[1].SetActive(false);
			m_MarkObjs[2].SetActive(false);
			m_MarkObjs[3].SetActive(false);
		}

		UIEventListener.Get(m_RankUpBtn).onClick = OnRankUpBtn;
		UIEventListener.Get(m_ExceedBtn).onClick = OnExceedBtn;
		UIEventListener.Get(m_HelpBnt).onClick = OnClickHelpBnt;
		UIEventListener.Get(m_ExplainOkBtn).onClick = OnClickExplainOkBtn;
		UIEventListener.Get(m_ExplainMask).onClick = OnClickExplainOkBtn;

		// Each upgrade button passes its slot number, 1 or 2, which OnClickSkillUpgradeButton maps
		// to the first or second hero skill.
		UIEventListener.Get(m_Skill_1_UpgradeButton).onClick = (_u) =>
		{
			OnClickSkillUpgradeButton(1);
		};
		UIEventListener.Get(m_Skill_2_UpgradeButton).onClick = (_u) =>
		{
			OnClickSkillUpgradeButton(2);
		};

		// The feeling and enhancement panels route press and drag to shared handlers. This lets a
		// horizontal swipe page between heroes while a vertical drag scrolls the panel.
		UIEventListener.Get(m_FeelObj).onDrag += this.OnFeelDrag;
		UIEventListener.Get(m_EnhanceObj).onDrag += this.OnFeelDrag;
		UIEventListener.Get(m_FeelObj).onPress += this.OnFeelPress;
		UIEventListener.Get(m_EnhanceObj).onPress += this.OnFeelPress;

		UIEventListener.Get(m_StrengthWeaponBtn).onClick = (_u) => { this.OpenEquipMerge(); };
		UIEventListener.Get(m_ChangeWeaponBtn).onClick = (_u) => { this.SelectWeapon(m_SelectWeaponUint); };
		UIEventListener.Get(m_ExchangeWeaponsBtn).onClick = (_u) => { this.OnExchangeWeaponBtnOnClick(); };

		m_OwnedMoney.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);
	}

  /// <summary>
  /// Skill IDs are laid out consecutively per level. The current level's row is base ID plus level
  /// minus 1, and an upgrade needs the row at ID plus 1 to exist. For example, base 5000 at level 3
  /// gives 5002, and 5003 must be present. If the level has already reached the rank's limit, alert
  /// 438 is shown instead of the upgrade dialog.
  /// </summary>
  private void OnClickSkillUpgradeButton(byte index)
  {
		if (m_Hero == null || m_Hero.HeroData == null || (index != 1 && index != 2))
    {
      return;
    }

		uint skillID = (index == 1) ? ((uint)m_Hero.HeroData.uHeroSkill + m_Hero.bSkill_1_Level - 1) : ((uint)m_Hero.HeroData.uHeroSkill2 + m_Hero.bSkill_2_Level - 1);
		
    _SKILLDATA_ heroSkill = _GAMEDATA_<uint, _SKILLDATA_>.GetData(skillID);
    if (heroSkill == null)
    {
      return;
    }

    _SKILLDATA_ heroSkillNext = _GAMEDATA_<uint, _SKILLDATA_>.GetData(skillID + 1);
    if (heroSkillNext == null)
    {
      return;
    }

    int maxLevel = _GAMEVAL_.GetHeroSkillLevelUpgradeLimit(m_Hero.rank);

    if ((index == 1 && m_Hero.bSkill_1_Level >= maxLevel)
      || (index == 2 && m_Hero.bSkill_2_Level >= maxLevel))
    {
      PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(438);
      return;
    }

    // Runs when the upgrade dialog is confirmed. The dialog's entered value is parsed as a byte
    // target level. If the player's money is below GetUpgradeCost for that level, alert 451 is
    // shown. Otherwise the request goes to the server and the local hero is not changed here. A
    // value that does not parse sends nothing.
    PopupWnd.Function func = delegate ()
    {
      byte targetLevel;
      if (byte.TryParse(PopupWnd.g_Instance.m_Value, out targetLevel))
      {
        if (GData.PlayerParams.m_lMoney < heroSkill.GetUpgradeCost(targetLevel))
        {
          PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(451);
        }
        else
        {
          C2M_HeroSkillLevelUp heroSkillLevelUpPacket = new C2M_HeroSkillLevelUp();
          heroSkillLevelUpPacket.heroUID = m_Hero.lUniqueID;
          heroSkillLevelUpPacket.index = index;
          heroSkillLevelUpPacket.targetLevel = targetLevel;
          MainScreenControll.g_Instance.PostPacket(heroSkillLevelUpPacket);
        }
      }
      return true;
    };

    PopupWnd.Create(1009, PopupWnd.MainType.Confirm, PopupWnd.MinorType.SkillUpgrade, func, null, null).SetSkillUpgradeData(skillID, maxLevel);
	}

	/// <summary>
	/// The order of these checks decides where Back returns to. The context windows MainMapWnd,
	/// Probability, PVP or Explore, Hostel and MineralWar are tested first. Next comes an open
	/// equipment selector, which is closed alone, then TeamWnd. Only after those does the window go
	/// back to the hero selector. The later branches fall through to the shared tail, which
	/// destroys this window when MakeHeroWnd or LibraryWnd exists and then always calls
	/// OnHorizontalBackBtn.
	/// </summary>
	public void OnBackBtn(GameObject obj)
	{
		if (MainMapWnd.g_Instance != null)
		{
			this.Back();

			MainMapWnd.g_Instance.gameObject.SetActive(true);

			if (TeamWnd.g_Instance != null)
			{
				TeamWnd.g_Instance.gameObject.SetActive(true);

				if (TeamWnd.g_Instance.m_SelectHero != null)
				{
					m_MainScreenControll.OnBackEvent(null);
				}
				if (TeamWnd.g_Instance.m_SelectFriend != null)
				{
					TeamWnd.g_Instance.m_SelectFriend.gameObject.SetActive(true);
				}
			}
			return;
		}
		else if (Probability.g_Instance != null)
		{
			GameObject.Destroy(this.gameObject);

			Probability.g_Instance.SetActive(true);
			Probability.g_Instance.SetDisAbleObj(false);
			return;
		}
		else if (PVPWnd.g_Instance != null || ExploreWnd.g_Instance != null)
		{
			if (m_BackAction != null)
			{
				m_BackAction();
			}
			GameObject.Destroy(this.gameObject);
			return;
		}
		else if (Hostel.g_Instance != null)
		{
			if (TeamWnd.g_Instance != null)
			{
				TeamWnd.g_Instance.gameObject.SetActive(true);

				if (TeamWnd.g_Instance.m_SelectHero != null)
				{
					m_MainScreenControll.OnBackEvent(null);
				}
				if (TeamWnd.g_Instance.m_SelectFriend != null)
				{
					TeamWnd.g_Instance.m_SelectFriend.gameObject.SetActive(true);
				}

				GameObject.Destroy(this.gameObject);
			}
			return;
		}
		else if (MineralWarWnd.g_Instance != null)
		{
			if (TeamWnd.g_Instance != null)
			{
				TeamWnd.g_Instance.gameObject.SetActive(true);

				if (TeamWnd.g_Instance.m_SelectHero != null)
				{
					m_MainScreenControll.OnBackEvent(null);
				}
				if (TeamWnd.g_Instance.m_SelectFriend != null)
				{
					TeamWnd.g_Instance.m_SelectFriend.gameObject.SetActive(true);
				}
				GameObject.Destroy(this.gameObject);
			}
			return;
		}
		else if (m_SelectEquip != null && m_SelectEquip.gameObject.activeSelf)
		{
			m_SelectEquip.SetActive(false);
			return;
		}
		else if (TeamWnd.g_Instance != null)
		{
			this.Back();

			TeamWnd.g_Instance.gameObject.SetActive(true);

			if (TeamWnd.g_Instance.m_SelectHero != null)
			{
				m_MainScreenControll.OnBackEvent(null);
			}
			return;
		}
		else if (MakeHeroWnd.g_Instance == null && LibraryWnd.g_Instance == null
			&& m_SelectHero != null && !m_SelectHero.gameObject.activeSelf)
		{
			CloseContent();
			SelectMainHero(null);
			m_SelectHero.ResetFragmentUnit();

			if (m_MainScreenControll.m_bHorizontal)
			{
				m_MainScreenControll.OnHorizontalPageBtnClose();
				m_MainScreenControll.m_BackEvent.Push(m_MainScreenControll.HorizontalBack[1]);
			}
			else
			{
				m_MainScreenControll.m_BackEvent.Push(new MainScreenControll.BackEvent(g_Instance.OnBackBtn));
			}
			return;
		}
		else if (m_BackAction != null)
		{
			m_BackAction();
		}
		else if (m_WndObj != null)
		{
			m_WndObj.SetActive(true);

			if (MakeHeroWnd.g_Instance &&
				MakeHeroWnd.g_Instance.gameObject == m_WndObj)
			{
				m_WndObj.SendMessage("BackFromHeroDetail");
			}
		}
		else
		{
			this.Back();
			GameObject.Destroy(this.gameObject);
		}
		if (MakeHeroWnd.g_Instance != null || LibraryWnd.g_Instance != null)
		{
      GameObject.Destroy(this.gameObject);
    }

		m_MainScreenControll.OnHorizontalBackBtn();
	}

	/// <summary>
	/// With no instance, creation is handed to HeroRefreshController.Set as a callback. With an
	/// inactive instance, it is simply reactivated. The screen lock is released in both cases.
	/// </summary>
	public override void Open()
	{
		if (g_Instance == null)
		{
			HeroRefreshController.Set(() =>
			{
				CreateHeroDetailWnd();
			});
		}
		else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
		{
			g_Instance.SetActive(true);
		}
		MainScreenControll.SetLock(false);
	}

	/// <summary>
	/// Like Open, but a reactivated instance also reloads its hero from PlayerParams by unique ID.
	/// Changes made while the window was hidden, such as rank-up or exceed, are then drawn. A hero
	/// no longer in the list leaves the old display as it was.
	/// </summary>
	public override void Resume()
	{
		if (g_Instance == null)
		{
			HeroRefreshController.Set(() =>
			{
				CreateHeroDetailWnd();
			});
		}
		else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
		{
			g_Instance.SetActive(true);
			TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA hero;
			if (GData.PlayerParams.m_Heros.TryGetValue(g_Instance.m_Hero.lUniqueID, out hero))
			{
				setHeroData(hero, true);
			}
		}
		MainScreenControll.SetLock(false);
	}

	/// <summary>
	/// Hands control to the equipment window by queuing it as MainScreenControll's next window and
	/// hiding this one. The next step then loads it.
	/// </summary>
	public void OnEquipBtn(GameObject obj)
	{
		HeroEquipWnd heroEquipWnd = HeroEquipWnd.CreateHeroEquipWnd();
		heroEquipWnd.SetMainHero(m_Hero);
		heroEquipWnd.m_OpenSelect = false;
		m_MainScreenControll.m_NextWnd = heroEquipWnd;
		m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
		m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;

		gameObject.SetActive(false);
		m_MainScreenControll.NextStep();
	}

	/// <summary>
	/// While the rank-up tutorial flag is set, the tutorial path through the main screen is used.
	/// Otherwise the rank-up window for this hero is queued through HeroRefreshController, the same
	/// way the equipment window is.
	/// </summary>
	public void OnRankUpBtn(GameObject obj)
	{
		if (GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.HeroRankUpWnd) != 0)
		{
			m_MainScreenControll.BackToMainScreen(null);
			m_MainScreenControll.OpenHeroRankUpWnd();
		}
		else
		{
			Action func = () =>
			{
				HeroRankUpWnd heroRankUpWnd = HeroRankUpWnd.CreateHeroRankUpWnd();
				heroRankUpWnd.SetData(m_Hero.lUniqueID);
				heroRankUpWnd.m_OpenSelect = false;
				m_MainScreenControll.m_NextWnd = heroRankUpWnd;
				m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
				m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;

				gameObject.SetActive(false);
				m_MainScreenControll.NextStep();
			};
			HeroRefreshController.Set(func);
		}
	}

	/// <summary>
	/// Follows the same pattern as OnRankUpBtn, for the exceed window.
	/// </summary>
	public void OnExceedBtn(GameObject obj)
	{
		if (GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.HeroExceedWnd) != 0)
		{
			m_MainScreenControll.BackToMainScreen(null);
			m_MainScreenControll.OpenHeroExceedWnd();
		}
		else
		{
			Action func = () =>
			{
				HeroExceedWnd heroExceedWnd = HeroExceedWnd.CreateHeroExceedWnd();
				heroExceedWnd.SetData(m_Hero);
				heroExceedWnd.m_OpenSelect = false;
				m_MainScreenControll.m_NextWnd = heroExceedWnd;
				m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
				m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;

				gameObject.SetActive(false);
				m_MainScreenControll.NextStep();
			};
			HeroRefreshController.Set(func);
		}
	}

	/// <summary>
	/// Hides every tab and frame, then shows the one whose mark matches the clicked object. It then
	/// redraws through setHeroData, because only the active tab's contents are filled there. An
	/// object matching no mark leaves all tabs hidden.
	/// </summary>
	public void OnClickMark(GameObject obj)
	{
		foreach (UISprite pic in m_MarkFrameS)
		{
			pic.gameObject.SetActive(false);
		}
		m_DetailObj.SetActive(false);
		m_VoiceObj.SetActive(false);
		m_WeaponObj.SetActive(false);
		m_FeelWnd.SetActive(false);

		if (obj == m_MarkObjs[0])
		{
			m_MarkFrameS[0].gameObject.SetActive(true);
			m_DetailObj.SetActive(true);
		}
		if (obj == m_MarkObjs[1])
		{
			m_MarkFrameS[1].gameObject.SetActive(true);
			m_VoiceObj.SetActive(true);
		}
		if (obj == m_MarkObjs[2])
		{
			m_MarkFrameS[2].SetActive(true);
			m_WeaponObj.SetActive(true);
		}
		if (obj == m_MarkObjs[3])
		{
			m_MarkFrameS[3].gameObject.SetActive(true);
			m_FeelWnd.SetActive(true);
		}
		setHeroData(m_Hero);
	}

	/// <summary>
	/// Only one voice button is highlighted at a time. Any running playback coroutine is stopped
	/// before a new one starts, so clips and captions from earlier clicks cannot overlap.
	/// </summary>
	private void OnClickVoice(HeroDetailVoiceBtn btn)
	{
		m_VoiceBtn.ForEach(pic => pic.SetPic(false));
		btn.SetPic(true);
		if (m_ShowVoiceDetailCoroutine != null)
		{
			StopCoroutine(m_ShowVoiceDetailCoroutine);
		}
		m_ShowVoiceDetailCoroutine = StartCoroutine(ShowVoiceDetail(btn.pTalk, btn.pVTalk));
	}

	private void OnPressVoice(bool bFlag)
	{
		m_MainScreenControll.OnPressBaseWnd(null, bFlag);
	}

	/// <summary>
	/// Any drag closes the caption and voice. A horizontal delta over 10 pixels is passed on as a
	/// page swipe. Otherwise a vertical delta over 5 pixels scrolls the active text panel, and
	/// smaller movements are ignored.
	/// </summary>
	private void OnDragVoice(Vector2 delta)
	{
		CloseContent();

		if (delta.x > 10f || delta.x < -10f)
		{
			m_MainScreenControll.OnDragBaseWnd(null, delta);
		}
		else if (delta.y > 5f || delta.y < -5f)
		{
			DetailDragEvent(delta.y);
		}
	}

	private void OnVoiceObjPress(GameObject obj, bool bFlag)
	{
		OnPressVoice(bFlag);
	}

	private void OnVoiceObjDrag(GameObject obj, Vector2 delta)
	{
		OnDragVoice(delta);
	}

	private Coroutine m_ShowVoiceDetailCoroutine = null;

	/// <summary>
	/// Clicking the line that is already showing skips straight to CloseContent, so a second click
	/// acts as a toggle. For a new line, the caption is set first. Then one frame passes before the
	/// clip is loaded, and the caption stays for the clip's length plus one second before closing.
	/// With no clip, warnings are logged and the caption closes at once.
	/// </summary>
	private IEnumerator ShowVoiceDetail(string stTalk, string stVoice)
	{
		if (m_CurrentTalk != stTalk)
		{
			m_CurrentTalk = stTalk;

			GData.StopVoice();

			m_VoiceDetail.text = stTalk;
			m_Content.SetActive(true);

			yield return new WaitForEndOfFrame();

			AudioClip clip = GData.dataLoadManager.LoadAudioClip(stVoice);
			if (clip != null)
			{
				GData.PlayVoice(clip);
				yield return new WaitForSeconds(clip.length + 1.0f);
			}
			else
			{
				Debug.LogWarning("Hero ID : " + m_Hero.heroID + " AudioClip is Null.");
				Debug.LogWarning("AudioClip Path : " + stVoice);
			}
		}
		CloseContent();
		yield break;
	}

	private string m_CurrentTalk = string.Empty;

	/// <summary>
	/// Resets m_CurrentTalk so the next click on any line counts as new. It also stops playback,
	/// clears the caption and all highlights, and ends any pending coroutine.
	/// </summary>
	public void CloseContent()
	{
		m_CurrentTalk = string.Empty;
		GData.StopVoice();

		m_VoiceDetail.text = string.Empty;
		m_Content.SetActive(false);
		m_VoiceBtn.ForEach(pic => pic.SetPic(false));
		if (m_ShowVoiceDetailCoroutine != null)
		{
			StopCoroutine(m_ShowVoiceDetailCoroutine);
		}
	}

	/// <summary>
	/// Long-press state for the weapon slots. OnWeaponPress writes these fields and Update reads
	/// them, opening the equipment detail after one second of holding.
	/// </summary>
	private bool m_IsPressingWeapon = false;
	private float m_PressingWeaponTime = 0;
	private GameObject m_OnPressObj = null;

	/// <summary>
	/// Marks the clicked slot as selected and fills the weapon tab's comparison labels. Magic-book
	/// equipment, with the Book growth formula, shows cure ability in place of attack. Bonuses are
	/// appended in green with a plus sign when non-negative and in red otherwise. The sign test
	/// always uses nAttack, even when cure ability is shown.
	/// </summary>
	private void OnClickWeaponButton(EquipUnit equipUnit)
	{
		if (equipUnit == null)
		{
			return;
		}

		m_SelectWeaponUint = equipUnit;

		m_WeaponHeroAtkTitle.text = string.Empty;
		m_WeaponHeroAtk.text = string.Empty;
		m_WeaponHeroDef.text = string.Empty;
		m_WeaponName.text = string.Empty;

		TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA dbequip = equipUnit.m_DBEquipData;

		if (dbequip == null)
		{
			return;
		}

		_EQUIPDATA_ equip = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(dbequip.uEquipID);
		if (equip == null)
		{
			return;
		}

		m_WeaponUint1.m_SelectObj.SetActive(equipUnit == m_WeaponUint1);
		m_WeaponUint2.m_SelectObj.SetActive(equipUnit == m_WeaponUint2);
		bool isAbility = equip.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.Book;

		m_WeaponHeroAtkTitle.text = isAbility
			? _STRINGDATA_.GetString(480) //治疗量：
			: _STRINGDATA_.GetString(423);//攻击力：;

		m_WeaponHeroAtk.text = isAbility
			? m_Hero.GetSageCureAbility().ToString()
			: m_Hero.nAttack.ToString();

		m_WeaponHeroDef.text = m_Hero.nDefense.ToString();

		if (dbequip != null)
		{
			string strAttack = isAbility 
				? dbequip.GetMagicBookCureAbility().ToString()
				: dbequip.nAttack.ToString();

			if (dbequip.nAttack >= 0)
			{
				m_WeaponHeroAtk.text += "[00D473](+" + strAttack + ")[-]";
			}
			else
			{
				m_WeaponHeroAtk.text += "[D40000]" + strAttack + "[-]";
			}

			if (dbequip.nDefense >= 0)
			{
				m_WeaponHeroDef.text += "[00D473](+" + dbequip.nDefense + ")[-]";
			}
			else
			{
				m_WeaponHeroDef.text += "[D40000]" + dbequip.nDefense + "[-]";
			}
		}

		m_WeaponName.text = equip.pName + " LV." + dbequip.cLevel;

		// Crit damage and damage are stored as multipliers, and only the part above 1 is shown as
		// a percent. For example, 1.25 becomes "25.00" and 0.9 becomes "0". Crit and resist are
		// plain fractions: 0.153 becomes "15.30%".
		string crithurt = ((dbequip.fCritHurt - 1) > 0) ? ((dbequip.fCritHurt - 1) * 100).ToString("0.00") : "0";
		string hurt = ((dbequip.fHurt - 1) > 0) ? ((dbequip.fHurt - 1) * 100).ToString("0.00") : "0";

		m_EquipATKStr.text = m_WeaponHeroAtkTitle.text;
		m_EquipATK.text = isAbility 
			? dbequip.GetMagicBookCureAbility().ToString()
			: dbequip.nAttack.ToString();

		m_EquipDEF.text = dbequip.nDefense.ToString();
		m_EquipCrit.text = (dbequip.fCrit * 100).ToString("0.00") + "%";
		m_EquipCritHurt.text = crithurt + "%";
		m_EquipResist.text = (dbequip.fResist * 100).ToString("0.00") + "%";
		m_EquipHurt.text = hurt + "%";
		m_EquipSPD.text = equip.fAttackSpeed.ToString();
	}

	/// <summary>
	/// Opens the equipment selector for one slot, listing owned gear that passes FindEquipMatch.
	/// Items with the same template ID as the other slot's gear are left out, and since uEquipID is
	/// a template ID, every copy of that template is excluded. Nothing opens while MakeHeroWnd
	/// exists.
	/// </summary>
	public void SelectWeapon(EquipUnit equipUnit)
	{
		if (MakeHeroWnd.g_Instance != null)
		{
			return;
		}

		uint skipEuipID = 0;

		if (equipUnit == m_WeaponUint1)
		{
			skipEuipID = m_WeaponUint2.m_DBEquipData.uEquipID;
		}
		else if (equipUnit == m_WeaponUint2)
		{
			skipEuipID = m_WeaponUint1.m_DBEquipData.uEquipID;
		}

		List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA> haveEquips = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA>();
		foreach (var data in GData.PlayerParams.m_Equips.Values)
		{
			if (FindEquipMatch(data) && data.uEquipID != skipEuipID)
			{
				haveEquips.Add(data);
			}
		}

		//排序
		OrderObject.EquipOrderType equipOrderType = OrderObject.EquipOrderType.All;
		int equipType = -1;
		switch (m_Hero.HeroData.eProfessionType)
		{
			case _HERODATA_.ProfessionType.Saber:
				equipOrderType = OrderObject.EquipOrderType.HeroWarrior;
				break;
			case _HERODATA_.ProfessionType.Rider:
				equipOrderType = OrderObject.EquipOrderType.HeroKnight;
				break;
			case _HERODATA_.ProfessionType.Caster:
				equipOrderType = OrderObject.EquipOrderType.HeroMaster;
				break;
			case _HERODATA_.ProfessionType.Priest:
				equipOrderType = OrderObject.EquipOrderType.HeroSage;
				break;
			case _HERODATA_.ProfessionType.Pope:
				equipOrderType = OrderObject.EquipOrderType.HeroBishop;
				break;
			case _HERODATA_.ProfessionType.Archer:
				equipOrderType = OrderObject.EquipOrderType.HeroArcher;
				break;
		}

		// The selector is created once and reused. Its close button is pushed onto the back stack,
		// and the slot's confirm handler is chosen by which unit was passed in. The left and right
		// page buttons are hidden while it is open.
		if (m_SelectEquip == null)
		{
			m_SelectEquip = SelectEquip.Create(SelectEquip.CreateType.None, this.transform, new Vector3(0, 0, -300), 1, haveEquips);
		}
		m_SelectEquip.SelectEquipList(equipOrderType);
		m_SelectEquip.SelectEquipList((OrderObject.EquipParamType)equipType, true);
		m_SelectEquip.m_TipText.text = _STRINGDATA_.GetString(3023) + "\n" + _STRINGDATA_.GetString(3030);
		m_SelectEquip.m_LastWnd = this.gameObject;
		m_SelectEquip.OnClose += CloseSelectEquip;
		g_Instance.m_MainScreenControll.m_BackEvent.Push(m_SelectEquip.ClickClose);

		if (equipUnit == m_WeaponUint1)
		{
			m_SelectEquip.OnClickChangeEquip = OnClickSelectFirstEquip;
		}
		if (equipUnit == m_WeaponUint2)
		{
			m_SelectEquip.OnClickChangeEquip = OnClickSelectSecondEquip;
		}

		m_MainScreenControll.m_LeftHorizontalBtn.SetActive(false);
		m_MainScreenControll.m_RightHorizontalBtn.SetActive(false);
	}

	/// <summary>
	/// Destroys the selector. In horizontal mode the page buttons are restored: left when the index
	/// is above 0, right when the index is at most the total index.
	/// </summary>
	private void CloseSelectEquip()
	{
		GameObject.Destroy(m_SelectEquip.gameObject);

		if (m_MainScreenControll.m_bHorizontal)
		{
			m_MainScreenControll.m_LeftHorizontalBtn.SetActive(m_MainScreenControll.HorizontalIndex > 0);
			m_MainScreenControll.m_RightHorizontalBtn.SetActive(m_MainScreenControll.HorizontalIndex <= m_MainScreenControll.HorizontalTotalIndex);
		}
	}

	/// <summary>
	/// An item is offered only if all three checks pass: it is not exclusive to another hero (0
	/// means no exclusive hero), its profession equals the hero's, and no owned hero, this one
	/// included, has it in either slot. An item with no table data is rejected first.
	/// </summary>
	private bool FindEquipMatch(TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA equip)
	{
		bool isMatch = true;

		if (equip.EquipData == null)
		{
			return false;
		}

		if (equip.EquipData.uExclusiveHero != 0
			&& equip.EquipData.uExclusiveHero != m_Hero.heroID)
		{
			isMatch = false;
		}

		if ((byte)equip.EquipData.eProfessionType != (byte)m_Hero.HeroData.eProfessionType)
		{
			isMatch = false;
		}
		bool isSame = GData.PlayerParams.m_Heros.Values.Any(data => data.lEquipUIDs[0] == equip.lUniqueID || data.lEquipUIDs[1] == equip.lUniqueID);
		if (isSame)
		{
			isMatch = false;
		}
		return isMatch;
	}

	/// <summary>
	/// Builds a confirmation that compares the slot-0 gear with the pick. Attack is shown as cure
	/// ability for books. When the old and new kinds differ, the new value gets its own label, for
	/// example "Attack 120 -&gt; Cure 90". Nothing is shown if the slot is empty. On No, the
	/// handler is re-attached so the selector stays usable.
	/// </summary>
	public void OnClickSelectFirstEquip(SelectEquip obj, EquipUnit Equip)
	{
		TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA select = Equip.m_DBEquipData;
		if (select == null)
		{
			return;
		}

		string str = string.Empty;
		DB_EQUIP_DATA dbEquip;

		GData.PlayerParams.m_Equips.TryGetValue(m_Hero.lEquipUIDs[0], out dbEquip);
		if (dbEquip == null)
		{
			return;
		}

		string txtAttack = _STRINGDATA_.GetString(480);//治疗量
		string txtPhysicalAttack = _STRINGDATA_.GetString(423);//攻击力

		bool isEquipReplaceSkill = dbEquip.EquipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.Book;
		bool isAbility = select.EquipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.Book;

		string originEquipName = isEquipReplaceSkill ? txtAttack : txtPhysicalAttack;
		string originAttack = (isEquipReplaceSkill ? dbEquip.GetMagicBookCureAbility() : dbEquip.nAttack).ToString();
		string selectedAttack = (isAbility ? select.GetMagicBookCureAbility() : select.nAttack).ToString();
		string nameTip = string.Empty;

		if (isEquipReplaceSkill != isAbility)
		{
			nameTip = (isAbility ? txtAttack : txtPhysicalAttack) + " ";
		}
		
		str += originEquipName + " " + originAttack + " -> " + nameTip + selectedAttack + "\n";
		str += _STRINGDATA_.GetString(424) + " " + dbEquip.nDefense + " -> " + select.nDefense + "\n";
		str += _STRINGDATA_.GetString(479);

		PopupWnd.Function YPopup = () =>
		{
			OnChangEquipFinish(0, select);
			return true;
		};

		PopupWnd.Function NPopup = () =>
		{
			m_SelectEquip.OnClickChangeEquip = OnClickSelectFirstEquip;
			return true;
		};

		m_CheckEquip = PopupWnd.Create(3006, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, YPopup, NPopup, null);
		m_CheckEquip.SetMessageData(str);
	}

	/// <summary>
	/// The slot-1 counterpart of OnClickSelectFirstEquip. It reads lEquipUIDs[1] and confirms
	/// through OnChangEquipFinish(1).
	/// </summary>
	public void OnClickSelectSecondEquip(SelectEquip obj, EquipUnit Equip)
	{
		TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA select = Equip.m_DBEquipData;
		if (select == null)
		{
			return;
		}

		string str = string.Empty;
		DB_EQUIP_DATA dbEquip;

		GData.PlayerParams.m_Equips.TryGetValue(m_Hero.lEquipUIDs[1], out dbEquip);
		if (dbEquip == null)
		{
			return;
		}

		string txtAttack = _STRINGDATA_.GetString(480);//治疗量
		string txtPhysicalAttack = _STRINGDATA_.GetString(423);//攻击力

		bool isEquipReplaceSkill = dbEquip.EquipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.Book;
		bool isAbility = select.EquipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.Book;
		
		string originEquipName = isEquipReplaceSkill ? txtAttack : txtPhysicalAttack;

		string originAttack = (isEquipReplaceSkill ? dbEquip.GetMagicBookCureAbility() : dbEquip.nAttack).ToString();
		string selectedAttack = (isAbility ? select.GetMagicBookCureAbility() : select.nAttack).ToString();
		string nameTip = string.Empty;

		if (isEquipReplaceSkill != isAbility)
		{
			nameTip = (isAbility ? txtAttack : txtPhysicalAttack) + " ";
		}

		str += originEquipName + " " + originAttack + " -> " + nameTip + selectedAttack + "\n";
		str += _STRINGDATA_.GetString(424) + " " + dbEquip.nDefense + " -> " + select.nDefense + "\n";
		str += _STRINGDATA_.GetString(479);

		PopupWnd.Function YPopup = () =>
		{
			OnChangEquipFinish(1, select);
			return true;
		};

		PopupWnd.Function NPopup = () =>
		{
			m_SelectEquip.OnClickChangeEquip = OnClickSelectSecondEquip;
			return true;
		};

		PopupWnd.Create(3006, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, YPopup, NPopup, null).SetMessageData(str);
	}

	/// <summary>
	/// Records the pick for the given slot, where 0 is the first slot and any other value the
	/// second. Both flags become true only when the new unique ID differs from the slot's current
	/// one. In that case the weapon-change voice plays, the selector is destroyed, the change is
	/// sent, and the selector's back handler is popped. Re-picking the same item leaves the
	/// selector open.
	/// </summary>
	public void OnChangEquipFinish(int index, TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA dbEquipData)
	{
		if (dbEquipData == null)
		{
			return;
		}

		bool isSame1 = false;
		bool isSame2 = false;

		if (index == 0)
		{
			m_Weapon1UID = dbEquipData.lUniqueID;

			isSame1 = !(m_Hero.lEquipUIDs[0] == m_Weapon1UID);
		}
		else
		{
			m_Weapon2UID = dbEquipData.lUniqueID;

			isSame2 = !(m_Hero.lEquipUIDs[1] == m_Weapon2UID);
		}

		if (isSame1 || isSame2)
		{
			_HEROVOICE_ voice = _GAMEDATA_<uint, _HEROVOICE_>.GetData(m_Hero.heroID);
			if (voice != null)
			{
				GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(voice.pWeaponChangeVTalk));
			}

			GameObject.Destroy(m_SelectEquip.gameObject);

			onClickWeaponChange(isSame1);
			m_MainScreenControll.m_BackEvent.Pop();
		}

		if (m_MainScreenControll.m_bHorizontal)
		{
			m_MainScreenControll.m_LeftHorizontalBtn.SetActive(m_MainScreenControll.HorizontalIndex > 0);
			m_MainScreenControll.m_RightHorizontalBtn.SetActive(m_MainScreenControll.HorizontalIndex <= m_MainScreenControll.HorizontalTotalIndex);
		}
		else
		{
			m_MainScreenControll.OnHorizontalPageBtnClose();
		}
	}

	/// <summary>
	/// Posts C2M_HeroEquip only when the stored pick differs from the hero's slot. The local hero
	/// data is not changed here.
	/// </summary>
	private void onClickWeaponChange(bool bFirstWeapon = true)
	{
		if (bFirstWeapon)
		{
			if (m_Hero.lEquipUIDs[0] != m_Weapon1UID)
			{
				C2M_HeroEquip heroEquip = new C2M_HeroEquip();
				heroEquip.lEquipHero = m_Hero;
				heroEquip.nIndex = 0;
				heroEquip.lEquipID = m_Weapon1UID;
				MainScreenControll.g_Instance.PostPacket(heroEquip);
			}
		}
		else
		{
			if (m_Hero.lEquipUIDs[1] != m_Weapon2UID)
			{
				C2M_HeroEquip heroEquip = new C2M_HeroEquip();
				heroEquip.lEquipHero = m_Hero;
				heroEquip.nIndex = 1;
				heroEquip.lEquipID = m_Weapon2UID;
				MainScreenControll.g_Instance.PostPacket(heroEquip);
			}
		}
	}

	/// <summary>
	/// Clears the detail-tab labels and skill icons. Awake and every failed lookup in setHeroData
	/// call it, so a missing hero or table row leaves an empty display rather than stale values.
	/// </summary>
	protected override void Init()
	{
		base.Init();

		m_HeroHP.text = string.Empty;
		m_HeroATK.text = string.Empty;
		m_HeroDEF.text = string.Empty;
		m_HeroSPD.text = string.Empty;
		m_HeroHEAL.text = string.Empty;
		m_HeroRange.text = string.Empty;
		m_SDHeroHEAL.text = string.Empty;
		m_HeroCrit.text = string.Empty;
		m_HeroCritHurt.text = string.Empty;
		m_HeroResist.text = string.Empty;
		m_HeroHurt.text = string.Empty;

		for (int index = 0; index < m_SkillName.Length; index++)
		{
			m_SkillName[index].text = string.Empty;
		}
		for (int index = 0; index < m_SkillComment.Length; index++)
		{
			m_SkillComment[index].text = string.Empty;
		}
		m_SkillIcons[0].atlas = null;
		m_SkillIcons[1].atlas = null;
		m_SkillIcons[0].spriteName = string.Empty;
		m_SkillIcons[1].spriteName = string.Empty;

		foreach (UILabel pic in m_ComboComment)
		{
			pic.text = string.Empty;
		}
		foreach (UILabel pic in m_ComboSkillName)
		{
			pic.text = string.Empty;
		}

		m_HEALObj.SetActive(false);
		m_SDHeroHEALObj.SetActive(false);
	}

	/// <summary>
	/// Enables or disables the info colliders. Handlers are removed before they are added so
	/// repeated calls never stack duplicate drag or press callbacks.
	/// </summary>
	public void SetScroll(bool bSet)
	{
		foreach (BoxCollider obj in m_InfoObj)
		{
			obj.enabled = bSet;
			UIEventListener.Get(obj.gameObject).onDrag -= this.OnVoiceObjDrag;
			UIEventListener.Get(obj.gameObject).onDrag += this.OnVoiceObjDrag;
			UIEventListener.Get(obj.gameObject).onPress -= this.OnVoiceObjPress;
			UIEventListener.Get(obj.gameObject).onPress += this.OnVoiceObjPress;
		}
	}

	/// <summary>
	/// Slot widgets are created on first use and reset afterwards. Click handlers are reassigned
	/// each time, and press events feed the long-press timer.
	/// </summary>
	private void CreateEquipUnits()
	{
		if (m_WeaponUint1 != null)
		{
			m_WeaponUint1.ResetData();
		}
		else
		{
			m_WeaponUint1 = EquipUnit.Create(m_HeroEquipTrans1);
		}
		m_WeaponUint1.m_ClickFunc = OnClickWeaponButton;
		m_WeaponUint1.SetActive(true);

		if (m_WeaponUint2 != null)
		{
			m_WeaponUint2.ResetData();
		}
		else
		{
			m_WeaponUint2 = EquipUnit.Create(m_HeroEquipTrans2);
		}
		m_WeaponUint2.m_ClickFunc = OnClickWeaponButton;
		m_WeaponUint2.SetActive(true);

		UIEventListener.Get(m_WeaponUint1).onPress = OnWeaponPress;
		UIEventListener.Get(m_WeaponUint2).onPress = OnWeaponPress;
	}

	/// <summary>
	/// When equip1 or equip2 is passed in, it overrides the hero's own gear for display. For a null
	/// argument, the hero's gear is used, or the hero's initial equipment from the table if the
	/// slot is empty. Heroes with a non-zero unique ID must still be in PlayerParams, and the
	/// stored copy replaces the argument. A unique ID of 0 is displayed as given, for example a
	/// hero the player does not own.
	/// </summary>
	public void setHeroData(TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA dbHeroData, bool isResetPosition = true,
		TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA equip1 = null,
		TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA equip2 = null)
	{
		if (dbHeroData == null)
		{
			Init();
			return;
		}

		if (dbHeroData.lUniqueID != 0 && !GData.PlayerParams.m_Heros.TryGetValue(dbHeroData.lUniqueID, out dbHeroData))
		{
			Init();
			return;
		}

		m_Hero = dbHeroData;

		var heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_Hero.heroID);
		if (heroData == null)
		{
			Init();
			return;
		}

		// The scroll positions are reset by default. Passing false keeps the scroll offset across
		// a refresh of the same hero.
		if (isResetPosition)
		{
			m_DetailScroll.ResetPosition();
			m_VoiceScroll.ResetPosition();
		}

		m_Explain.SetActive(false);

		if (m_Hero.lUniqueID != 0)
		{
			GData.PlayerParams.MarkNewHero(m_Hero.lUniqueID);
		}

		m_HeroRankBG.spriteName = m_Hero.GetRankBigBGName();
		m_HeroRankFrame.spriteName = m_Hero.GetRankBigFrameName();
		m_HeroJob.spriteName = heroData.GetProfessionIconName();

		if (m_EffectObj != null)
		{
			GameObject.Destroy(m_EffectObj);
		}
		// Rank 6 adds a frame effect. The previous effect is destroyed first, so switching heroes
		// never leaves more than one.
		if (m_Hero.rank == 6)
		{
			m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Rank6", m_HeroRankFrame.transform, 0, new Vector3(0, 0, -10), null, null, "Main");
		}

		// GetHeroSetEquip's result is indexed by slot, and a null entry means an empty slot.
		// m_Weapon1UID and m_Weapon2UID are only re-seeded here for slots that hold real gear.
		TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA[] equips = GData.PlayerParams.GetHeroSetEquip(m_Hero);
		_EQUIPDATA_ weapon1XMLData;
		if (equip1 == null)
		{
			equip1 = equips[0];
			if (equip1 != null)
			{
				m_Weapon1UID = equip1.lUniqueID;
				weapon1XMLData = equip1.EquipData;
				if (weapon1XMLData == null)
				{
					Init();
					return;
				}
			}
			else
			{
				weapon1XMLData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(heroData.uInitEquip);
			}
		}
		else
		{
			weapon1XMLData = equip1.EquipData;
		}
		_EQUIPDATA_ weapon2XMLData;
		if (equip2 == null)
		{
			equip2 = equips[1];
			if (equip2 != null)
			{
				m_Weapon2UID = equip2.lUniqueID;
				weapon2XMLData = equip2.EquipData;
				if (weapon2XMLData == null)
				{
					Init();
					return;
				}
			}
			else
			{
				weapon2XMLData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(heroData.uInitEquip2);
			}
		}
		else
		{
			weapon2XMLData = equip2.EquipData;
		}

		m_MainHeroInfo.SetData(m_Hero);

		string heroSDPath = "Data/MERC/face/" + m_Hero.heroID + "/face";
		m_HeroDetailSD.atlas = GData.dataLoadManager.LoadAtlas(heroSDPath);
		m_HeroDetailSD.spriteName = "small-1";
		m_HeroDetailSD.MakePixelPerfect();

		var isSage = heroData.eProfessionType == _HERODATA_.ProfessionType.Priest;

		m_SDHeroHP.text = m_Hero.nHP.ToString();
		m_SDHeroATK.text = m_Hero.nAttack.ToString();
		m_SDHeroDEF.text = m_Hero.nDefense.ToString();
		m_SDHeroHEAL.text = isSage ? m_Hero.GetSageCureAbility().ToString() : string.Empty;
		m_SDHeroHEALObj.SetActive(isSage);

		// Detail tab. The cure label is filled for every hero, but its row is shown only for
		// Priest heroes.
		if (m_DetailObj.activeSelf)
		{
			string crithurt = ((m_Hero.fCritHurt - 1) > 0) ? ((m_Hero.fCritHurt - 1) * 100).ToString("0.00") : "0";
			string hurt = ((m_Hero.fHurt - 1) > 0) ? ((m_Hero.fHurt - 1) * 100).ToString("0.00") : "0";

			m_HeroHP.text = m_Hero.nHP.ToString();
			m_HeroATK.text = m_Hero.nAttack.ToString();
			m_HeroDEF.text = m_Hero.nDefense.ToString();
			m_HeroSPD.text = heroData.iMoveSpeed.ToString();
			m_HeroHEAL.text = m_Hero.GetSageCureAbility().ToString();
			m_HeroCrit.text = (m_Hero.fCrit * 100).ToString("0.00") + "%";
			m_HeroCritHurt.text = crithurt + "%";
			m_HeroResist.text = (m_Hero.fResist * 100).ToString("0.00") + "%";
			m_HeroHurt.text = hurt + "%";

			m_HEALObj.SetActive(isSage);

			m_HeroRange.text = m_Hero.nFeeling + "/" + _GAMEDATA_<uint, _GAMEVAL_>.GetData(_GAMEVAL_.HeroFeelLimitId).Val1;

			// Exceed levels are grouped by threes, one icon per group. For nExceed 4, the index is
			// (4-1)/3 = 1, so icons 0 and 1 are lit with colours for exceed 1 and 4. For nExceed
			// 0, integer division gives 0, so the extra nExceed check keeps every icon unlit.
			int exceedIndex = (m_Hero.nExceed - 1) / 3;
			for (int i = 0; i < m_HeroExceedIcons.Length; i++)
			{
				if (i <= exceedIndex && m_Hero.nExceed != 0)
				{
					m_HeroExceedIcons[i].spriteName = "090522";
					m_HeroExceedIcons[i].color = GData.PlayerParams.GetExceedColor(i * 3 + 1);
				}
				else
				{
					m_HeroExceedIcons[i].spriteName = "090508";
					m_HeroExceedIcons[i].color = Color.white;
				}
			}
			m_HeroExpIcon.fillAmount = _EXPDATA_.g_HeroExp.GetExpRate(m_Hero.level, m_Hero.exp);
			// Below level 100, the level is shown against the hero's cap and otherwise as "Max".
			// The exp label shows the total exp for the next level minus current exp.
			m_HeroLevel.text = m_Hero.level < 100 ? m_Hero.level + "/" + m_Hero.GetLevelLimit() : "Max";
			m_HeroExpVal.text = "Next " + (_EXPDATA_.g_HeroExp.GetExp(m_Hero.level + 1) - m_Hero.exp);
			m_Level.text = "LV." + m_Hero.level;

			_SKILLDATA_ heroSkill = _GAMEDATA_<uint, _SKILLDATA_>.GetData(heroData.uHeroSkill + m_Hero.bSkill_1_Level - 1);
			_SKILLDATA_ heroSkill2 = _GAMEDATA_<uint, _SKILLDATA_>.GetData(heroData.uHeroSkill2 + m_Hero.bSkill_2_Level - 1);
			_PASSIVESKILLDATA_ heroBuff = _GAMEDATA_<uint, _PASSIVESKILLDATA_>.GetData(heroData.uHeroBuff);

			// Exclusive skill text depends on the weapon: the slot last selected on the weapon
			// tab, or slot 1's template when none was picked.
			uint weaponXMLID = (m_SelectWeaponUint == null) ? ((_GAMEDATA_<_EQUIPDATA_>)weapon1XMLData).id : m_SelectWeaponUint.m_DBEquipData.uEquipID;
			_EXCLUSIVE_SKILL_DATA_ exclusiveSkill1 = (heroSkill == null) ? null : _EXCLUSIVE_SKILL_DATA_.GetData(weaponXMLID, dbHeroData.heroID, heroSkill.uSkillGroup);
			_EXCLUSIVE_SKILL_DATA_ exclusiveSkill2 = (heroSkill2 == null) ? null : _EXCLUSIVE_SKILL_DATA_.GetData(weaponXMLID, dbHeroData.heroID, heroSkill2.uSkillGroup);

			m_ExclusiveSkill1.text = (exclusiveSkill1 == null) ? string.Empty : exclusiveSkill1.stComment;
			m_ExclusiveSkill2.text = (exclusiveSkill2 == null) ? string.Empty : exclusiveSkill2.stComment;
			m_SkillName[0].text = (heroSkill == null) ? string.Empty : heroSkill.pName;
			m_SkillName[1].text = (heroSkill2 == null) ? string.Empty : heroSkill2.pName;
			m_SkillName[2].text = (heroBuff == null) ? string.Empty : heroBuff.pName;

			m_Skill_1_UpgradeCostLabel.text = heroSkill == null ? string.Empty : heroSkill.nUpgradeCost.ToString();
			m_Skill_2_UpgradeCostLabel.text = heroSkill2 == null ? string.Empty : heroSkill2.nUpgradeCost.ToString();

			// At the rank's skill-level cap, the upgrade icon turns gray. The button stays visible
			// so a tap explains the cap, except at rank 6, where the button is hidden.
			int maxLevel = _GAMEVAL_.GetHeroSkillLevelUpgradeLimit(m_Hero.rank);

			if (m_Hero.bSkill_1_Level >= maxLevel)
			{
				m_Skill_1_UpgradeIcon.color = Color.gray;
				m_Skill_1_UpgradeButton.SetActive(m_Hero.rank != 6);
			}
			else
			{
				m_Skill_1_UpgradeIcon.color = Color.white;
				m_Skill_1_UpgradeButton.SetActive(true);
			}

			if (m_Hero.bSkill_2_Level >= maxLevel)
			{
				m_Skill_2_UpgradeIcon.color = Color.gray;
				m_Skill_2_UpgradeButton.SetActive(m_Hero.rank != 6);
			}
			else
			{
				m_Skill_2_UpgradeIcon.color = Color.white;
				m_Skill_2_UpgradeButton.SetActive(true);
			}

			m_SkillComment[0].text = (heroSkill == null) ? string.Empty : heroSkill.pDetail;
			m_SkillComment[1].text = (heroSkill2 == null) ? string.Empty : heroSkill2.pDetail;
			m_SkillComment[2].text = (heroBuff == null) ? string.Empty : heroBuff.sExplanation;

			m_SkillIcons[0].atlas = GData.dataLoadManager.LoadAtlas("Data/ICON/Skill1/Skill1");
			m_SkillIcons[1].atlas = GData.dataLoadManager.LoadAtlas("Data/ICON/Skill1/Skill1");
			m_SkillIcons[0].spriteName = (heroSkill == null) ? string.Empty : heroSkill.pSprite;
			m_SkillIcons[1].spriteName = (heroSkill2 == null) ? string.Empty : heroSkill2.pSprite;

			// The passive skill's trigger condition picks its icon, and unknown conditions use the
			// same icon as No.
			switch (heroBuff.cCondition)
			{
				case _PASSIVESKILLDATA_.ConditionType.No:
					m_SkillIcons[2].spriteName = "Skill_No";
					break;
				case _PASSIVESKILLDATA_.ConditionType.Hp:
					m_SkillIcons[2].spriteName = "Skill_Hp";
					break;
				case _PASSIVESKILLDATA_.ConditionType.WaveAddHp:
					m_SkillIcons[2].spriteName = "Skill_WaveAddHp";
					break;
				case _PASSIVESKILLDATA_.ConditionType.Bonus:
					m_SkillIcons[2].spriteName = "Skill_Bonus";
					break;
				case _PASSIVESKILLDATA_.ConditionType.AttDis:
					m_SkillIcons[2].spriteName = "Skill_AttDis";
					break;
				case _PASSIVESKILLDATA_.ConditionType.AttrLessenHurt:
					m_SkillIcons[2].spriteName = "Skill_AttrLessenHurt";
					break;
				default:
					m_SkillIcons[2].spriteName = "Skill_No";
					break;
			}

			// All combo rows are moved back under the detail root and hidden, then up to three
			// related heroes are laid out again. The background height grows 130 per row from 435
			// for one row. Two rows give 565, and no related heroes gives 435 - 130 = 305.
			int index = 0;
			m_ComboHeroObj.ToList().ForEach(obj => { obj.SetActive(false); obj.transform.parent = m_DetailObj.transform; });
			if (_RELATEDDATA_.m_RelatedData.TryGetValue(((_GAMEDATA_<_HERODATA_>)heroData).id, out m_RelateData) && m_RelateData != null)
			{
				foreach (var pair in m_RelateData)
				{
					SetComboHero(pair.Key, index);
					index++;
				}
			}
			m_ComboHeroBG.height = 435 + 130 * (index - 1);
		}
		else if (m_VoiceObj.activeSelf)
		{
			m_SelfDetail.text = heroData.pComment;
			m_IntroSelfObj.transform.localPosition = new Vector3(7.14f, 61.92f, -2);

			_HEROVOICE_ voiceXMLData = _GAMEDATA_<uint, _HEROVOICE_>.GetData(m_Hero.heroID);
			List<uint> Types = new List<uint>();

			if (m_Hero.lUniqueID != 0)
			{
				foreach (var pair in voiceXMLData.nowHaveTalks)
				{
					if (!Types.Contains(pair.Key))
					{
						Types.Add(pair.Key);
					}
				}
				foreach (var pair in voiceXMLData.nowHaveVTalks)
				{
					if (!Types.Contains(pair.Key))
					{
						Types.Add(pair.Key);
					}
				}
			}
			else
			{
				Types.Add(456);
			}

			// Old buttons are destroyed and the list is rebuilt, so the list only ever holds the
			// current hero's lines.
			foreach (HeroDetailVoiceBtn pic in m_VoiceBtn)
			{
				if (pic != null)
				{
					GameObject.Destroy(pic.gameObject);
				}
			}
			m_VoiceBtn.Clear();

			foreach (var type in Types)
			{
				string talk;
				string Vtalk;
				voiceXMLData.nowHaveTalks.TryGetValue(type, out talk);
				voiceXMLData.nowHaveVTalks.TryGetValue(type, out Vtalk);

				HeroDetailVoiceBtn vBtn = HeroDetailVoiceBtn.Create(m_VoiceBtnGrid.transform);
				vBtn.SetData(type, talk, Vtalk);
				vBtn.m_ClickFunc += OnClickVoice;
				vBtn.m_DragFunc += OnDragVoice;
				vBtn.m_PressFunc += OnPressVoice;
				vBtn.transform.localScale = Vector3.one;
				m_VoiceBtn.Add(vBtn);
			}

			m_VoiceBtnGrid.repositionNow = true;
		}
		else if (m_WeaponObj.activeSelf)
		{
			CreateEquipUnits();

			if (equip1 == null)
			{
				SetEquipUnitData(m_WeaponUint1, weapon1XMLData);
			}
			else
			{
				SetEquipUnitData(m_WeaponUint1, equip1);
			}
			if (equip2 == null)
			{
				SetEquipUnitData(m_WeaponUint2, weapon2XMLData);
			}
			else
			{
				SetEquipUnitData(m_WeaponUint2, equip2);
			}

			// The previously selected slot is kept across refreshes, and slot 1 is the default.
			if (m_SelectWeaponUint == null)
			{
				OnClickWeaponButton(m_WeaponUint1);
			}
			else
			{
				OnClickWeaponButton(m_SelectWeaponUint);
			}

			if (m_SmallHeroEquipAttachObj == null)
			{
				m_SmallHeroEquipAttachObj = GData.dataLoadManager.LoadUI("THSGUIEx/MainScreen/MainHeroSD", true) as MainHeroSD;
			}
			
			m_SmallHeroEquipAttachObj.SetData(m_Hero, MainHeroSD.SDType.HeroDetailWeapon);
			m_SmallHeroEquipAttachObj.m_BaseJobIcon.SetActive(false);
			m_SmallHeroEquipAttachObj.m_HeroName.SetActive(false);
			m_SmallHeroEquipAttachObj.m_HeroLevel.SetActive(false);

			GameMainObject.InitTransform(m_WeaponObjHeroSD.transform, m_SmallHeroEquipAttachObj.transform);
		}

		// These run whichever tab is active, so the feeling and enhancement panels and the
		// not-owned restrictions always track m_Hero.
		ShowFeelInfo();
		SetAbilityEnhanceInfo();
		SetNotGetHero();
	}

	/// <summary>
	/// Both overloads fill the widget, then hide its holder and show the exclusive-skill icon when
	/// the equipment has an exclusive skill for this hero.
	/// </summary>
	private void SetEquipUnitData(EquipUnit equipUnit, TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA dbEquip)
	{
		equipUnit.SetData(dbEquip);
		SetEquipUnitData(equipUnit, dbEquip.uEquipID);
	}

	private void SetEquipUnitData(EquipUnit equipUnit, _EQUIPDATA_ equipXML)
	{
		equipUnit.SetData(equipXML);
		SetEquipUnitData(equipUnit, equipXML.id);
	}

	private void SetEquipUnitData(EquipUnit equipUnit, uint equipID)
	{
		equipUnit.m_HolderObject.SetActive(false);
		equipUnit.m_ExclusiveSkillIcon.SetActive(_EXCLUSIVE_SKILL_DATA_.GetData(equipID, m_Hero.heroID) != null);
	}

	public void UpdateOwnedMoney()
	{
		m_OwnedMoney.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);
	}

	/// <summary>
	/// A hero missing from PlayerParams can only be viewed. The money display, the weapon and
	/// feeling tabs, and the skill upgrade buttons are hidden.
	/// </summary>
	private void SetNotGetHero()
	{
		if (!GData.PlayerParams.m_Heros.ContainsKey(m_Hero.lUniqueID))
		{
			m_MoneyObj.SetActive(false);
			m_MarkObjs[2].SetActive(false);
			m_MarkObjs[3].SetActive(false);

			m_Skill_1_UpgradeButton.SetActive(false);
			m_Skill_2_UpgradeButton.SetActive(false);

			SetScroll(true);
		}
	}

	/// <summary>
	/// Fills combo row index, 0 to 2, with a related hero. A lookup failure or index 3 or more
	/// leaves the row hidden. The hero widget is created on first use for that index and reused
	/// after. It is drawn white if the player owns any hero of that template and gray otherwise.
	/// The row is placed 130 units lower per index under m_ComboHeroSkill.
	/// </summary>
	private void SetComboHero(uint heroXID, int index)
	{
		if (m_RelateData == null)
		{
			return;
		}

		if (index >= 3)
		{
			return;
		}

		var heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(heroXID);

		if (heroData == null)
		{
			return;
		}

		// ElementAtOrDefault returns null past the end, so a row beyond the current count gets a
		// new widget appended. This relies on rows being filled in order from 0.
		if (m_ComboHeroUints.ElementAtOrDefault(index) == null)
		{
			HeroUnit hero = HeroUnit.Create(m_ComboHeroTrans[index]);
			hero.transform.localPosition = Vector3.zero;
			m_ComboHeroUints.Add(hero);
		}

		m_ComboHeroUints[index].SetData(heroData, true);

		var sprite = m_ComboHeroUints[index].GetComponentsInChildren<UISprite>();
		if (GData.PlayerParams.m_Heros.Any(d => d.Value.heroID == heroXID))
		{
			foreach (var b in sprite)
			{
				b.color = Color.white;
			}
		}
		else
		{
			foreach (var b in sprite)
			{
				b.color = Color.gray;
			}
		}

		uint heroPassiveskillID = 0;
		if (m_RelateData.TryGetValue(heroXID, out heroPassiveskillID))
		{
			_PASSIVESKILLDATA_ passiveskill = _GAMEDATA_<uint, _PASSIVESKILLDATA_>.GetData(heroPassiveskillID);
			if (passiveskill != null)
			{
				m_ComboSkillName[index].text = passiveskill.pName;
				m_ComboComment[index].text = passiveskill.sExplanation;
			}
		}

		m_ComboHeroObj[index].transform.parent = m_ComboHeroSkill.transform;
		m_ComboHeroObj[index].transform.localPosition = new Vector3(0, -130 * index, -14f);
		m_ComboHeroObj[index].SetActive(true);
	}

	/// <summary>
	/// Returns the existing instance unless CanRepeat is set, in which case a new window is loaded
	/// and becomes g_Instance. The new window's OnBackBtn is pushed onto the back stack, its labels
	/// are cleared, and its scroll colliders are enabled.
	/// </summary>
	public static HeroDetailWnd CreateHeroDetailWnd(bool CanRepeat = false, bool bOpenInfoScrool = true)
	{
		if (g_Instance != null && !CanRepeat)
		{
			return g_Instance;
		}

		g_Instance = GData.dataLoadManager.LoadUI("THSGUIEx/HeroWnd/HeroDetailWnd", true) as HeroDetailWnd;
		g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, -400);
		g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
		g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
		g_Instance.Init();
		g_Instance.SetScroll(true);

		return g_Instance;
	}

	/// <summary>
	/// 创建HeroDetailWnd   特为  TutorHeroInfoScene 使用
	/// </summary>
	public static HeroDetailWnd CreateHeroDetailWndForTutor()
	{
		// Unlike CreateHeroDetailWnd, this pushes no back event and sits at a deeper z of -500.
		if (g_Instance != null)
		{
			return g_Instance;
		}

		g_Instance = GData.dataLoadManager.LoadUI("THSGUIEx/HeroWnd/HeroDetailWnd", true) as HeroDetailWnd;
		g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, -500);
		g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
		g_Instance.Init();
		g_Instance.SetScroll(true);

		return g_Instance;
	}

	/// <summary>
	/// Creates the hero selector on first use, sorted by the saved HeroOrder preference, or
	/// reactivates it. The click handler is detached before it is attached so it is registered
	/// exactly once.
	/// </summary>
	public void SelectMainHero(GameObject obj)
	{
		if (m_SelectHero == null)
		{
			m_SelectHero = SelectHero.Create(SelectHero.CreateType.HeroDetail, this.transform, new Vector3(0, 0, -300), 1,
				(OrderObject.HeroOrderType)PlayerPrefs.GetInt("HeroOrder"));
		}
		else if (!m_SelectHero.gameObject.activeSelf)
		{
			m_SelectHero.SetActive(true);
		}

		m_SelectHero.OnClickItem -= this.OnClickSelectHero;
		m_SelectHero.OnClickItem += this.OnClickSelectHero;
		m_SelectHero.m_LastWnd = this.gameObject;
		m_SelectHero.UpDataHeroUnit();
	}

	/// <summary>
	/// Opens the hero selector to pick a wearer for the given equipment. The job filter icons are
	/// locked and the list is narrowed to the equipment's profession and exclusive hero. The click
	/// handler is swapped to OnClickSelectHeroToEquip.
	/// </summary>
	public void EquipChangeToSelectHero(_EQUIPDATA_ data)
	{
		m_ChangeEquip = data;

		if (m_SelectHero == null)
		{
			m_SelectHero = SelectHero.Create(SelectHero.CreateType.HeroDetail, this.transform, new Vector3(0, 0, -300), 1,
				(OrderObject.HeroOrderType)PlayerPrefs.GetInt("HeroOrder"));
		}
		else if (!m_SelectHero.gameObject.activeSelf)
		{
			m_SelectHero.SetActive(true);
		}
		m_SelectHero.m_LastWnd = this.gameObject;
		m_SelectHero.OnClickItem -= OnClickSelectHeroToEquip;
		m_SelectHero.OnClickItem += OnClickSelectHeroToEquip;

		m_SelectHero.m_ChangeExclusiveID = data.uExclusiveHero;

		foreach (UISprite pic in m_SelectHero.m_JobIcon)
		{
			pic.GetComponent<BoxCollider>().enabled = false;
		}

		switch (data.eProfessionType)
		{
			case _EQUIPDATA_.ProfessionType.Saber:
				m_SelectHero.SelectHeroList(OrderObject.HeroOrderType.Saber);
				break;
			case _EQUIPDATA_.ProfessionType.Rider:
				m_SelectHero.SelectHeroList(OrderObject.HeroOrderType.Rider);
				break;
			case _EQUIPDATA_.ProfessionType.Caster:
				m_SelectHero.SelectHeroList(OrderObject.HeroOrderType.Caster);
				break;
			case _EQUIPDATA_.ProfessionType.Priest:
				m_SelectHero.SelectHeroList(OrderObject.HeroOrderType.Priest);
				break;
			case _EQUIPDATA_.ProfessionType.Pope:
				m_SelectHero.SelectHeroList(OrderObject.HeroOrderType.Pope);
				break;
			case _EQUIPDATA_.ProfessionType.Archer:
				m_SelectHero.SelectHeroList(OrderObject.HeroOrderType.Archer);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Plays the hero's intro voice when a voice row exists, then shows the hero.
	/// </summary>
	public void ClickHeroFormMainScreen(TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA dbhero)
	{
		if (dbhero == null)
		{
			return;
		}
		_HEROVOICE_ voicedate = _GAMEDATA_<uint, _HEROVOICE_>.GetData(dbhero.heroID);
		if (voicedate != null)
		{
			GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(voicedate.pInstroVTalk));
		}

		setHeroData(dbhero);
	}
	/// <summary>
	/// The header is drawn at once and the selector hidden. The rest is deferred through
	/// HeroRefreshController: the intro voice, a snapshot of the selector's list, horizontal paging
	/// opened at the hero's index, and a redraw. If the hero is not in the snapshot, paging is
	/// skipped but the redraw still runs.
	/// </summary>
	public void OnClickSelectHero(SelectHero obj, HeroUnit Hero)
	{
		DB_HERO_DATA select;
		if (!GData.PlayerParams.m_Heros.TryGetValue(Hero.m_DBHeroData.lUniqueID, out select))
		{
			return;
		}

		m_HeroRankBG.spriteName = select.GetRankBigBGName();
		m_HeroRankFrame.spriteName = select.GetRankBigFrameName();
		m_HeroJob.spriteName = select.HeroData.GetProfessionIconName();
		setHeroData(select);
		obj.SetActive(false);

		Action act = () =>
		 {
			 PlayHeroInstroVoice();

			 m_DBHeroList.Clear();
			 m_DBHeroList.AddRange(m_SelectHero.m_DBHeroDataList);
			 int wndIdx = m_DBHeroList.IndexOf(select);

			 m_MainScreenControll.HorizontalBack[1] = OnBackBtn;
			 if (wndIdx != -1)
			 {
				 m_MainScreenControll.OpenHorizontalWnd(wndIdx, m_DBHeroList.Count, this, this.GetBaseWnd);
			 }

			 setHeroData(select);
		 };

		HeroRefreshController.Set(act);
	}

	public void PlayHeroInstroVoice()
	{
		if (m_Hero != null)
		{
			_HEROVOICE_ data = _GAMEDATA_<uint, _HEROVOICE_>.GetData(m_Hero.heroID);
			if (data != null)
			{
				GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(data.pInstroVTalk));
			}
		}
	}

	/// <summary>
	/// Shows the picked hero directly on the weapon tab, because OnClickMark on mark 2 redraws
	/// through setHeroData.
	/// </summary>
	public void OnClickSelectHeroToEquip(SelectHero obj, HeroUnit Hero)
	{
		DB_HERO_DATA select;
		if (!GData.PlayerParams.m_Heros.TryGetValue(Hero.m_DBHeroData.lUniqueID, out select))
		{
			return;
		}

		m_Hero = select;
		OnClickMark(m_MarkObjs[2]);
		obj.SetActive(false);
	}

	private void OnClickHelpBnt(GameObject obj)
	{
		m_Explain.SetActive(true);
	}
	private void OnClickExplainOkBtn(GameObject obj)
	{
		m_Explain.SetActive(false);
	}

	/// <summary>
	/// Page factory for horizontal paging. Each page is a new window showing m_DBHeroList[index].
	/// Its automatic back event is popped and replaced by a HorizontalBack entry, and its selector
	/// is created but hidden. An index past the list returns null.
	/// </summary>
	public BaseWnd GetBaseWnd(int index, int wndIdx)
	{
		if (index >= m_DBHeroList.Count)
		{
			return null;
		}

		HeroDetailWnd heroDetailWnd = CreateHeroDetailWnd(true, false);
		m_MainScreenControll.m_BackEvent.Pop();

		heroDetailWnd.setHeroData(m_DBHeroList[index]);
		m_MainScreenControll.HorizontalBack[wndIdx] = heroDetailWnd.OnBackBtn;
		heroDetailWnd.SelectMainHero(null);
		heroDetailWnd.m_SelectHero.SetActive(false);

		return heroDetailWnd;
	}

	/// <summary>
	/// Manual scroll for the detail and voice panels. The delta is negated and scaled, so dragging
	/// down by 100 pixels scrolls by -0.5 on detail and -0.4 on voice.
	/// </summary>
	public void DetailDragEvent(float deltaY)
	{
		if (m_DetailObj.activeInHierarchy)
		{
			m_DetailScroll.Scroll(deltaY * -0.005f);
		}
		else if (m_VoiceObj.activeInHierarchy)
		{
			m_VoiceScroll.Scroll(deltaY * -0.004f);
		}
	}

	private void OnFeelPress(GameObject obj, bool bFlag)
	{
		m_MainScreenControll.OnPressBaseWnd(null, bFlag);
	}

	/// <summary>
	/// Swipes over 10 pixels horizontally page between heroes. Vertical moves over 5 pixels scroll
	/// the enhancement list when the source has an EnhanceCache component, or otherwise the feeling
	/// views. Drags from the gift mask do not scroll.
	/// </summary>
	private void OnFeelDrag(GameObject obj, Vector2 delta)
	{
		if (delta.x > 10f || delta.x < -10f)
		{
			m_MainScreenControll.OnDragBaseWnd(null, delta);
		}
		else if (delta.y > 5f || delta.y < -5f)
		{
			EnhanceCache info = obj.GetComponent<EnhanceCache>();
			if (info != null)
			{
				EnhanceDragEvent(delta.y);
			}
			else if (obj != m_GiftMask)
			{
				FeelDragEvent(delta.y);
			}
		}
	}

	public void FeelDragEvent(float deltaY)
	{
		if (m_HeroFeelObj.activeInHierarchy)
		{
			m_FeelSliderView.Scroll(deltaY * (-0.003f));
		}
		if (m_FeelGift.activeInHierarchy)
		{
			m_FeelGiftSliderView.Scroll(deltaY * (-0.003f));
		}
	}

	public void EnhanceDragEvent(float deltaY)
	{
		if (m_EnhanceObj.activeInHierarchy)
		{
			m_EnhanceSliderView.Scroll(deltaY * (-0.003f));
		}
	}

	/// <summary>
	/// The gift screen is only swapped out for the feeling page when the gift animation is not
	/// showing. The next tier is the lowest-ID enhancement whose threshold exceeds current feeling.
	/// The percent is clamped to 0..1: feeling 250 against a limit of 1000 gives "25%", "25/100"
	/// and a quarter-filled bar.
	/// </summary>
	private void ShowFeelInfo()
	{
		if (m_Hero == null)
		{
			return;
		}

		if (!m_GetGiftShow.activeSelf)
		{
			m_HeroFeelObj.SetActive(true);
			m_FeelGift.SetActive(false);
		}

		var data = _GAMEDATA_<uint, _FEELENHANCE_>.GetDataList();
		_FEELENHANCE_ nextData = data.OrderBy(x => x.id).FirstOrDefault(x => x.nFeel > m_Hero.nFeeling);

		decimal curPercent = (decimal)m_Hero.nFeeling / (decimal)(TELRELIN.GameData._GAMEDATA_<uint, _GAMEVAL_>.GetData(_GAMEVAL_.HeroFeelLimitId).Val1);
		curPercent = curPercent < 0 ? 0 : curPercent > 1 ? 1 : curPercent;
		m_FeelPercentNum.text = curPercent.ToString("0%");
		m_FeelPercentage.text = Math.Round((curPercent * 100), 0) + "/100";
		m_NowFeelNum.text = string.Format(_STRINGDATA_.GetString(3868), m_Hero.nFeeling);
		m_NextFeelNum.SetActive(nextData != null);
		m_NextFeelNum.text = nextData != null ? string.Format(_STRINGDATA_.GetString(3869), nextData.nFeel - m_Hero.nFeeling) : _STRINGDATA_.GetString(3861);
		m_FeelBarL.fillAmount = (float)curPercent;

		// Handlers are assigned with "=" rather than "+=", so calling this on every refresh never
		// stacks duplicates.
		UIEventListener.Get(m_FeelAddBtn).onClick = this.InitFeelItems;
		m_FeelAddBtn.GetComponent<UIEventListener>().onPress = this.OnFeelPress;
		m_FeelAddBtn.GetComponent<UIEventListener>().onDrag = this.OnFeelDrag;

		UIEventListener.Get(m_GiftMask).onPress = this.OnFeelPress;
		m_GiftMask.GetComponent<UIEventListener>().onDrag = OnFeelDrag;

		UIEventListener.Get(m_GetGiftMask).onClick = OnClickGetGiftMask;
	}
	/// <summary>
	/// Set by ReachedFeel: how many feeling thresholds are reached and how many bonus stats are
	/// already non-zero.
	/// </summary>
	private int m_ReachedCount = 0;
	private int m_CompleteCount = 0;
	private bool m_IsCanEnhance = false;
	private int m_EnhanceType = 0;

	private List<bool> m_ReachedFlag = new List<bool>();

	/// <summary>
	/// Counts how many of the four thresholds in the BADFEELINGINFO1 row the hero has reached, and
	/// how many of the four feeling bonuses, HP, attack, defence and energy, are above zero.
	/// </summary>
	private void ReachedFeel()
	{
		if (m_Hero == null)
		{
			return;
		}

		m_ReachedFlag.Clear();
		_GAMEVAL_ gameVal = _GAMEDATA_<uint, _GAMEVAL_>.GetData(_GAMECONST_.GAMEVAL_TYPE.BADFEELINGINFO1);
		m_ReachedFlag.Add(m_Hero.nFeeling >= gameVal.Val1);
		m_ReachedFlag.Add(m_Hero.nFeeling >= gameVal.Val2);
		m_ReachedFlag.Add(m_Hero.nFeeling >= gameVal.Val3);
		m_ReachedFlag.Add(m_Hero.nFeeling >= gameVal.Val4);
		m_ReachedCount = m_ReachedFlag.FindAll(x => { bool y = true; return (x == y); }).Count;

		List<bool> completeFlag = new List<bool>();
		completeFlag.Add(m_Hero.nFeel_Hp > 0);
		completeFlag.Add(m_Hero.nFeel_Atk > 0);
		completeFlag.Add(m_Hero.nFeel_Def > 0);
		completeFlag.Add(m_Hero.nFeel_Energy > 0);
		m_CompleteCount = completeFlag.FindAll(x => { bool y = true; return (x == y); }).Count;
	}

	private bool IsDefine()
	{
		return true;
	}

	/// <summary>
	/// Prompts when more thresholds are reached than bonuses are filled in. The message shows the
	/// highest reached threshold, because each later true flag overwrites stPercent. For example,
	/// with Val1 and Val2 reached, Val2 is shown.
	/// </summary>
	public void CheckReachedFeel()
	{
		ReachedFeel();

		if (m_ReachedCount != 0 && m_CompleteCount < m_ReachedCount)
		{
			string stPercent = string.Empty;
			_GAMEVAL_ gameVal = _GAMEDATA_<uint, _GAMEVAL_>.GetData(_GAMECONST_.GAMEVAL_TYPE.BADFEELINGINFO1);
			if (m_ReachedFlag[0])
			{
				stPercent = gameVal.Val1.ToString();
			}
			if (m_ReachedFlag[1])
			{
				stPercent = gameVal.Val2.ToString();
			}
			if (m_ReachedFlag[2])
			{
				stPercent = gameVal.Val3.ToString();
			}
			if (m_ReachedFlag[3])
			{
				stPercent = gameVal.Val4.ToString();
			}
			PopupWnd CT = PopupWnd.Create(3849, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, IsDefine, null, null);
			CT.SetMessageData(string.Format(_STRINGDATA_.GetString(3850), m_Hero.HeroData.pName, stPercent));
		}
	}

	/// <summary>
	/// Creates one tier widget per enhancement row on the first call. Later calls, where the list
	/// length equals the row count, update each widget in place by matching its data ID. A hero not
	/// set shows feeling 0.
	/// </summary>
	public void SetAbilityEnhanceInfo()
	{
		var data = _GAMEDATA_<uint, _FEELENHANCE_>.GetDataList();
		foreach (var tmpp in data)
		{
			if (m_EnhanceCacheList.Count == data.Count)
			{
				EnhanceCache nextCostScript = m_EnhanceCacheList.Find(r => r.GetDataID() == tmpp.id);
				if (nextCostScript == null)
				{
					Debug.Log("Not Find copyobj : " + tmpp.id);
					continue;
				}
				if (m_Hero != null)
				{
					nextCostScript.SetData(m_Hero.nFeeling, tmpp.id);
				}
				else
				{
					nextCostScript.SetData(0, tmpp.id);
				}
			}
			else
			{
				EnhanceCache nextCostScript = GameObject.Instantiate(m_EnhanceCache).GetComponent<EnhanceCache>();
				GameMainObject.InitTransform(m_EnhanceGrid.transform, nextCostScript.transform);
				nextCostScript.SetActive(true);
				if (m_Hero != null)
				{
					nextCostScript.SetData(m_Hero.nFeeling, tmpp.id);
				}
				else
				{
					nextCostScript.SetData(0, tmpp.id);
				}
				UIEventListener.Get(nextCostScript.gameObject).onPress = this.OnFeelPress;
				UIEventListener.Get(nextCostScript.gameObject).onDrag = this.OnFeelDrag;
				m_EnhanceCacheList.Add(nextCostScript);
			}
		}
		m_EnhanceGrid.repositionNow = true;
	}

	private List<EnhanceCache> m_EnhanceCacheList = new List<EnhanceCache>();

	/// <summary>
	/// Collects owned gift and hero-fragment items with a positive count, sorted by item ID, in
	/// four passes. First come items whose uParam3[0] is this hero. Next come items with no uParam3
	/// hero, ordered by uParam1[0] descending. Then come items listing the hero in uParam2, and
	/// finally everything left. The Contains checks keep each item listed once, and the first two
	/// passes cannot overlap because uParam3[0] is non-zero in one and zero in the other.
	/// </summary>
	private List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA> GetGiftItems()
	{
		if (m_Hero == null)
		{
			return new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA>();
		}
		var returnData = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA>();

		List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA> itemDatas = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA>();
		foreach (TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA dbItem in GData.PlayerParams.m_Items.Values)
		{
			if (dbItem.ItemData == null)
			{
				continue;
			}
			if (dbItem.Num > 0)
			{
				if (dbItem.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.GIFT ||
					dbItem.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.HERO_FRAGMENT)
				{
					itemDatas.Add(dbItem);
				}
			}
		}

		uint heroID = ((_GAMEDATA_<_HERODATA_>)m_Hero.HeroData).id;
		itemDatas.Sort((x, y) => x.ItemID.CompareTo(y.ItemID));

		returnData.AddRange(itemDatas.FindAll(x =>
		{
			return x.ItemData.uParam3.ElementAtOrDefault(0) != 0
			&& x.ItemData.uParam3[0] == heroID;
		}));

		returnData.AddRange(itemDatas.FindAll(x =>
		{
			return x.ItemData.uParam3.ElementAtOrDefault(0) == 0; }
		).OrderByDescending(x => x.ItemData.uParam1[0]).ToList());

		returnData.AddRange(itemDatas.FindAll(x =>
		{
			return Array.Exists(x.ItemData.uParam2, y => y == ((_GAMEDATA_<_HERODATA_>)this.m_Hero.HeroData).id)
			&& !returnData.Contains(x);
		}));

		returnData.AddRange(itemDatas.FindAll(x =>
		{
			return !returnData.Contains(x);
		}));

		return returnData;
	}

	/// <summary>
	/// DestroyImmediate removes the old widgets at once, so Reposition later in this call does not
	/// see them. A hero already at the feeling limit gets alert 3861, and no gift items gets 6112.
	/// Otherwise a template widget is cloned once per item and then destroyed.
	/// </summary>
	private void InitFeelItems(GameObject obj)
	{
		foreach (ItemUnit item in m_FeelItemUnits)
		{
			GameObject.DestroyImmediate(item.gameObject);
		}
		m_FeelItemUnits.Clear();

		if (m_Hero.nFeeling >= (TELRELIN.GameData._GAMEDATA_<uint, _GAMEVAL_>.GetData(_GAMEVAL_.HeroFeelLimitId).Val1))
		{
			PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(3861);
			return;
		}

		m_GiftItems = GetGiftItems();
		if (m_GiftItems.Count <= 0)
		{
			PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(6112);
			return;
		}

		m_HeroFeelObj.SetActive(false);
		m_FeelGift.SetActive(true);

		ItemUnit cacheUnit = ItemUnit.Create(transform);
		cacheUnit.transform.parent = transform;

		float itemUnitScale = 0.9f;

		foreach (var data in m_GiftItems)
		{
			if (data == null || data.ItemData == null)
			{
				continue;
			}
			ItemUnit copyItem = GameObject.Instantiate(cacheUnit.gameObject).GetComponent<ItemUnit>();
			copyItem.transform.parent = m_GiftGrid.transform;
			copyItem.transform.localPosition = Vector3.zero;
			copyItem.transform.localScale = new Vector3(itemUnitScale, itemUnitScale, 1);
			copyItem.GetComponent<BoxCollider>().size = new Vector3(180f, 180f, 1);
			copyItem.SetData(data);
			copyItem.gameObject.GetComponent<UIEventListener>().onClick = OnClickFeelItemUnit;
			copyItem.gameObject.GetComponent<UIEventListener>().onPress = OnFeelPress;
			copyItem.gameObject.GetComponent<UIEventListener>().onDrag = OnFeelDrag;
			copyItem.gameObject.GetComponent<UIDragScrollView>().enabled = false;
			copyItem.SetRankFrameEffect(0.9f);
			m_FeelItemUnits.Add(copyItem);
		}
		GameObject.Destroy(cacheUnit.gameObject);

		m_GiftGrid.Reposition();
		m_GiftScrollView.ResetScrollbars();
		UIEventListener.Get(m_BackFeelBtn).onClick = OnClickBackFeelBtn;
	}

	/// <summary>
	/// The dialog's value is the amount to give. Items listing this hero in uParam2 add uParam1[0]
	/// each, and others add 1. If the result would exceed the limit, for example 950 + 20 × 5 =
	/// 1050 against 1000, a second confirm (3846) is required before sending. A value that does not
	/// parse sends nothing.
	/// </summary>
	private void OnClickFeelItemUnit(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		ItemUnit unit = obj.GetComponent<ItemUnit>();
		if (unit == null || unit.m_DBItem == null)
		{
			return;
		}

		PopupWnd.Function BtnYes = () =>
		{
			if (PopupWnd.g_Instance != null)
			{
				int nAmount;
				if (int.TryParse(PopupWnd.g_Instance.m_Value, out nAmount))
				{
					int hearScaleValue = (int)(Array.Exists(unit.m_DBItem.ItemData.uParam2, x => x == m_Hero.heroID)
						? unit.m_DBItem.ItemData.uParam1[0] : 1);
					if (m_Hero.nFeeling + hearScaleValue * nAmount > TELRELIN.GameData._GAMEDATA_<uint, _GAMEVAL_>.GetData(_GAMEVAL_.HeroFeelLimitId).Val1)
					{
						PopupWnd.Function BtnSureFunc = () =>
						{
							SendGift(unit.m_DBItem, nAmount);
							return true;
						};
						PopupWnd.Create(3006, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, BtnSureFunc, null, null).SetMessageData(3846);
						return true;
					}

					SendGift(unit.m_DBItem, nAmount);
				}
			}
			return true;
		};
		PopupWnd.Create(2554, PopupWnd.MainType.Confirm, PopupWnd.MinorType.FeelItem, BtnYes, null, null).SetFeelItemData(m_Hero, unit.m_DBItem);
	}

	/// <summary>
	/// Posts the gift request, and a null item or zero amount sends nothing.
	/// </summary>
	private void SendGift(TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA data, int num)
	{
		if (data == null || num == 0)
		{
			return;
		}

		C2M_SendGiftItem sendGift = new C2M_SendGiftItem();
		sendGift.lHeroUID = m_Hero.lUniqueID;
		sendGift.lItemUID = data.lUniqueID;
		sendGift.nAmount = num;
		MainScreenControll.g_Instance.PostPacket(sendGift);
	}

	/// <summary>
	/// Must run before m_Hero is replaced. The old percent comes from m_Hero, and the new one from
	/// the data passed in. The counters show old and new feeling, then setHeroData and
	/// InitFeelItems refresh the view. After 0.5 s the bar animates from old to new.
	/// </summary>
	public IEnumerator ShowHeroGetGiftAnim(M2C_SendGiftItem data)
	{
		if (data == null)
		{
			yield break;
		}
		decimal curPercent1 = (decimal)m_Hero.nFeeling / (decimal)(TELRELIN.GameData._GAMEDATA_<uint, _GAMEVAL_>.GetData(_GAMEVAL_.HeroFeelLimitId).Val1);
		curPercent1 = curPercent1 < 0 ? 0 : curPercent1 > 1 ? 1 : curPercent1;
		m_GiftBarL.fillAmount = (float)curPercent1;

		m_GetGiftShow.SetActive(true);
		HeroFeelSuccess();
		m_GiftFeelNum.text = m_Hero.nFeeling.ToString();
		m_GiftFeelPreNum.text = data.dbHeroData.nFeeling.ToString();

		decimal curPercent = (decimal)data.dbHeroData.nFeeling / (decimal)(TELRELIN.GameData._GAMEDATA_<uint, _GAMEVAL_>.GetData(_GAMEVAL_.HeroFeelLimitId).Val1);
		curPercent = curPercent < 0 ? 0 : curPercent > 1 ? 1 : curPercent;
		m_GiftFeelHearLabela.text = curPercent.ToString("0%");
		m_GiftFeelPercentage.text = Math.Round((curPercent * 100), 0) + "/100";

		setHeroData(data.dbHeroData);
		InitFeelItems(null);

		yield return new WaitForSeconds(0.5f);
		StartCoroutine(ShowGiftBarLAnim((float)curPercent1, (float)curPercent));
	}

	/// <summary>
	/// Fills by 0.001 per step with at least 0.01 s between steps, so going from 0.25 to 0.30 takes
	/// about 50 steps. The loop runs while the value is at or below the target, so it ends slightly
	/// past it.
	/// </summary>
	public IEnumerator ShowGiftBarLAnim(float oldPercent, float newPercent)
	{
		float percent = oldPercent;
		m_GiftBarL.fillAmount = percent;
		while (percent <= newPercent)
		{
			percent += 0.001f;
			m_GiftBarL.fillAmount = percent;
			yield return new WaitForSeconds(0.01f);
		}
	}

	/// <summary>
	/// Loads the large face sprite and shifts it horizontally so the hero's face position,
	/// nFacePos[0], lines up after centring on the sprite's width.
	/// </summary>
	private void HeroFeelSuccess()
	{
		if (m_Hero == null)
		{
			return;
		}

		string headPath = "Data/MERC/face/" +  m_Hero.heroID + "/face";
		m_GiftHero.atlas = GData.dataLoadManager.LoadAtlas(headPath);
		m_GiftHero.spriteName = "large-1";
		m_GiftHero.MakePixelPerfect();
		m_GiftHero.transform.localPosition = new Vector3(m_Hero.HeroData.nFacePos[0] - m_GiftHero.width / 2f, m_GiftHero.transform.localPosition.y, m_GiftHero.transform.localPosition.z);
	}

	private void OnClickGetGiftMask(GameObject obj)
	{
		m_GetGiftShow.SetActive(false);
	}

	private void OnClickBackFeelBtn(GameObject obj)
	{
		m_HeroFeelObj.SetActive(true);
		m_FeelGift.SetActive(false);
	}

	/// <summary>
	/// Records which slot is held and when. Releasing clears both, which cancels the long press
	/// before Update fires.
	/// </summary>
	private void OnWeaponPress(GameObject obj, bool state)
	{
		m_OnPressObj = state ? obj : null;
		m_IsPressingWeapon = state;
		if (m_IsPressingWeapon)
		{
			m_PressingWeaponTime = Time.time;
		}
	}

	/// <summary>
	/// Fires once per press: the flag is cleared before opening, so holding longer does not reopen
	/// the detail.
	/// </summary>
	private void Update()
	{
		if (m_IsPressingWeapon && Time.time - m_PressingWeaponTime > 1)
		{
			m_IsPressingWeapon = false;
			OpenEquipDetail();
		}
	}

	/// <summary>
	/// Selects the pressed slot, then queues the equipment detail window in front with page buttons
	/// hidden. They come back through BackFromEquipDetail.
	/// </summary>
	private void OpenEquipDetail()
	{
		EquipUnit equipUnit = null;
		if (m_OnPressObj == m_WeaponUint1.gameObject)
		{
			equipUnit = m_WeaponUint1;
		}
		else if (m_OnPressObj == m_WeaponUint2.gameObject)
		{
			equipUnit = m_WeaponUint2;
		}

		OnClickWeaponButton(equipUnit);

		EquipDetailWnd equipDetailWnd = EquipDetailWnd.Create(false);
		equipDetailWnd.transform.localPosition = new Vector3(0, 0, -1000);
		equipDetailWnd.SetData(equipUnit.m_DBEquipData);
		equipDetailWnd.m_BackAction = BackFromEquipDetail;
		equipDetailWnd.m_HeroDetailWndOpen = true;
		m_MainScreenControll.m_NextWnd = equipDetailWnd;
		m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
		m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;

		m_MainScreenControll.m_LRHorizontalBtns.SetActive(false);

		m_MainScreenControll.NextStep();
	}

	private void BackFromEquipDetail()
	{
		m_MainScreenControll.m_LRHorizontalBtns.SetActive(true);
	}

	/// <summary>
	/// Opens the merge window for the selected slot's equipment and hides this window and the page
	/// buttons until BackFromEquipMerge runs.
	/// </summary>
	private void OpenEquipMerge()
	{
		EquipMergeWnd equipMergeWnd = EquipMergeWnd.CreateEquipMergeWnd();
		equipMergeWnd.transform.localPosition = new Vector3(0, 0, -1000);
		equipMergeWnd.SetData(m_SelectWeaponUint.m_DBEquipData);
		equipMergeWnd.m_BackAction = BackFromEquipMerge;
		equipMergeWnd.m_OnlyBackAction = true;
		m_MainScreenControll.m_NextWnd = equipMergeWnd;
		m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
		m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;

		m_MainScreenControll.m_LRHorizontalBtns.SetActive(false);

		this.gameObject.SetActive(false);
		m_MainScreenControll.NextStep();
	}

	/// <summary>
	/// The merge may have changed the equipment, so the selected slot is reloaded from the hero's
	/// current gear before its labels are redrawn and the window is shown again.
	/// </summary>
	private void BackFromEquipMerge()
	{
		DB_EQUIP_DATA[] equips = GData.PlayerParams.GetHeroSetEquip(m_Hero);

		DB_EQUIP_DATA equipData = null;
		if (m_SelectWeaponUint == m_WeaponUint1)
		{
			equipData = equips[0];
		}
		else if (m_SelectWeaponUint == m_WeaponUint2)
		{
			equipData = equips[1];
		}

		m_SelectWeaponUint.SetData(equipData);
		m_SelectWeaponUint.ShowHolder(false);

		OnClickWeaponButton(m_SelectWeaponUint);

		this.gameObject.SetActive(true);

		m_MainScreenControll.m_LRHorizontalBtns.SetActive(true);
	}

	/// <summary>
	/// Asks the server to swap the hero's two slots. The display changes only in
	/// HeroSwitchEquipRecv.
	/// </summary>
	private void OnExchangeWeaponBtnOnClick()
	{
		C2M_HeroSwitchEquip heroSwitchEquip = new C2M_HeroSwitchEquip();
		heroSwitchEquip.HeroID = m_Hero.lUniqueID;
		MainScreenControll.g_Instance.PostPacket(heroSwitchEquip);
	}

	/// <summary>
	/// Takes the hero data passed in as the new m_Hero and redraws both slots in their swapped
	/// order. The previously selected slot widget stays selected, so it now shows the other item.
	/// The small hero model is created and placed if missing, then refreshed.
	/// </summary>
	public void HeroSwitchEquipRecv(DB_HERO_DATA dbHero)
	{
		m_Hero = dbHero;
		DB_EQUIP_DATA[] equips = GData.PlayerParams.GetHeroSetEquip(m_Hero);

		SetEquipUnitData(m_WeaponUint1, equips[0]);
		SetEquipUnitData(m_WeaponUint2, equips[1]);
			
		OnClickWeaponButton(m_SelectWeaponUint);

		if (m_SmallHeroEquipAttachObj == null)
		{
			m_SmallHeroEquipAttachObj = GData.dataLoadManager.LoadUI("THSGUIEx/MainScreen/MainHeroSD", true) as MainHeroSD;

			GameMainObject.InitTransform(m_WeaponObjHeroSD.transform, m_SmallHeroEquipAttachObj.transform);
		}
		m_SmallHeroEquipAttachObj.SetData(m_Hero, MainHeroSD.SDType.HeroDetailWeapon);
	}
    
	/// <summary>
	/// An empty or null string hides the label. Otherwise the label is shown with the text.
	/// </summary>
	public void SetDrawLabel(string strDraw)
	{
		if (string.IsNullOrEmpty(strDraw))
		{
			m_DrawLabel.SetActive(false);
		}
		else
		{
			m_DrawLabel.SetActive(true);
			m_DrawLabel.text = strDraw;
		}
	}
}
