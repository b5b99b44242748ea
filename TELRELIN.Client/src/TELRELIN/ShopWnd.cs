/*
 * Runs the shop's draw (lottery) screen as a single instance attached to the main screen. SetData
 * collects the active draw activities and builds one page tab per activity. Selecting a tab
 * restyles the buy buttons, computes the one-draw and ten-draw prices (including any active
 * discount) and starts a three-second rotation through that activity's recommended hero, equip or
 * item. A buy click reads the price back from the price labels, asks for confirmation in a popup
 * and posts a draw request. The server's M2C_DrawCard reply then opens a result window and
 * destroys this one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN
{
	/// <summary>
	/// The recommend panel's displayed object is kept in m_DBHeroData, m_DBEquipData or
	/// m_DBItemData; each recommend coroutine sets one of them and clears the other two, so the
	/// detail click can tell which kind is showing.
	/// </summary>
	public class ShopWnd : BaseWnd
	{
		/// <summary>
		/// The one live shop window; Create replaces any earlier instance, and Open and Resume
		/// rebuild it through Create when it is null.
		/// </summary>
		public static ShopWnd g_Instance = null;
		/// <summary>
		/// Active draw activities, sorted by target id in SetData; prices, draw requests and the
		/// date label are all looked up here.
		/// </summary>
		private List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA> m_DBActivityList = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA>();
		/// <summary>
		/// The draw definitions for m_DBActivityList, in the same order, with activities that have
		/// no definition left out; one page tab is built per entry.
		/// </summary>
		private List<_DRAWACTIVITY_> m_DrawActivityXmls = new List<_DRAWACTIVITY_>();
		[HideInInspector]
		public GameObject m_LastWnd;
		public UISprite m_ActivityIcon;
		public UILabel m_ActivityTitle;
		public UISprite[] m_ExclamationMarkSprites;
		public UISprite m_TitleBG;
		public UISprite m_CoinSpriteOne;
		public UISprite m_CoinSpriteTen;
		public UILabel m_CoinOneLabel;
		public UILabel m_CoinTenLabel;
		public UILabel m_OneOFFLabel;
		public UILabel m_TenOFFLabel;
		public UILabel m_OneDiscountCountLabel;
		public UILabel m_TenDiscountCountLabel;
		public GameObject m_Left;
		public GameObject m_Basic;
		public GameObject m_Rank;
		public UISprite m_HPSprite;
		public GameObject m_PhotoObj;
		public UISprite m_Photo;
		public UISprite m_PhotoBG;
		public UISprite m_PhotoFrame;
		public UISprite m_HeroJob;
		public GameObject m_SDIcon;
		public UISprite m_SDIconSprite;
		public GameObject m_HEALObject;
		public UILabel m_HEALLabel;
		public UILabel m_HPLabel;
		public UISprite m_ATKSprite;
		public UILabel m_ATKLabel;
		public UILabel m_DEFLabel;
		public UISprite[] m_RankStar;
		public UILabel m_RecommedObjName;
		public GameObject m_PagePointObj;
		public UIGrid m_PagePointGrid;
		public UISprite[] m_PagePoint;
		public UISprite m_Attackange;
		public UILabel m_AttackangeLabel;
		public GameObject m_Item;
		public UISprite m_ItemFrame;
		public UISprite m_ItemBG;
		public UISprite m_ItemIcon;
		public UILabel m_ItemName;
		public UILabel m_ItemComment;
		public UIGrid m_PageGrid;
		public GameObject m_LotteryOne;
		public UISprite m_LotteryOneBG;
		public GameObject m_LotteryTen;
		public UISprite m_LotteryTenBG;
		public UILabel m_LotteryTenLabel;
		public GameObject m_ProbabilityBtn;
		public GameObject m_NoteBtn;
		public GameObject m_StorePointBtn;
		/// <summary>
		/// Index of the selected page in PageObjList; the lottery buttons, Swap and the recommend
		/// arrows all read the current page through it.
		/// </summary>
		private int m_ShopPageIndex;
		public List<ShopPageObj> PageObjList = new List<ShopPageObj>();
		public GameObject m_LeftBtnPage;
		public GameObject m_RightBtnPage;
		public GameObject m_CoinInfo;
		public GameObject m_Money;
		public GameObject m_Friend;
		public UILabel m_FriendLabel;
		public UILabel m_MoneyLabel;
		public UILabel m_PointLabel;
		public GameObject m_OnlyPointCoin;
		public UILabel m_PayPointLabel;
		public UILabel m_FreePointLabel;
		public UILabel m_ActivityTime;
		/// <summary>
		/// Shop atlas, loaded once in SetData and reused for the title, coin, button and
		/// placeholder sprites.
		/// </summary>
		private UIAtlas m_ShopUI;
		private UIAtlas m_Atlas1;
		/// <summary>
		/// Position in the current page's recommend list; it wraps in Swap and is clamped by the
		/// arrow buttons.
		/// </summary>
		private int m_RecommedIndex;
		private TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA m_DBHeroData;
		private TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA m_DBEquipData;
		private TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA m_DBItemData;
		/// <summary>
		/// Frame particle effect for a rank 6 hero or an exceed equip; it is destroyed before each
		/// new recommend so that effects do not pile up.
		/// </summary>
		private GameObject m_EffectObj;
		public GameObject m_Exchange;
		public UILabel m_ExchangeLabel;
		public GameObject m_LotteryItem;
		public GameObject m_DrawMagnifierBtn;
		public GameObject m_RecommedLeftBtn;
		public GameObject m_RecommedRightBtn;
		[HideInInspector]
		public HeroEquipAttach m_HeroEquipAttachObj;
		/// <summary>
		/// Slide-in tween of the stats panel; each new recommend plays it backwards before the
		/// panel is moved to its start position again.
		/// </summary>
		private TweenPosition m_TweenBasic;
		private AwardInformation m_AwardInformation;
		/// <summary>
		/// Long-press state read by Update; m_PressingTime holds the moment the press began.
		/// </summary>
		private bool m_IsPressing;
		private float m_PressingTime;
		/// <summary>
		/// Seeds the press timestamp so Update has a valid reference time from the first frame.
		/// </summary>
		private void Awake()
		{
			m_PressingTime = Time.time;
		}
		/// <summary>
		/// Starts background music track "06" looping as the window comes up.
		/// </summary>
		protected override void Start()
		{
			StartCoroutine(GData.SetBGM("06", true));
		}
		/// <summary>
		/// Order matters: any old instance is destroyed first, the prefab is loaded and parented
		/// under the main screen, the back handler is pushed onto the main screen's back stack, and
		/// only then does SetData fill the window.
		/// </summary>
		public static ShopWnd Create()
		{
			if (g_Instance != null)
			{
				DestroyImmediate(g_Instance.gameObject);
			}
			// The tutorial is started only when no tutorial window already exists; the flag tells
			// it whether the shop step has been seen.
			if (TutorialWnd.g_Instance == null)
			{
				TutorialWnd.RunTutorial(GData.PlayerParams.CheckTutorFlag(TELRELIN.Network.Protocols.GameClient.GameServer.C2M_SendTutorFlag.TUTOR_FLAG.ShopWnd));
			}
			g_Instance = GData.dataLoadManager.LoadUI<ShopWnd>("THSGUIEx/ShopWnd/ShopWnd");
			g_Instance.transform.parent = MainScreenControll.g_Instance.transform;
			g_Instance.transform.localPosition = Vector3.zero;
			g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
			g_Instance.m_MainScreenControll.m_BackEvent.Push(new MainScreenControll.BackEvent(g_Instance.OnBackBtn));
			g_Instance.SetData();
			return g_Instance;
		}
		/// <summary>
		/// Holding the press for more than one second opens the detail view once; clearing the flag
		/// first keeps it from firing again on later frames.
		/// </summary>
		private void Update()
		{
			if (m_IsPressing && Time.time - m_PressingTime > 1.0f)
			{
				m_IsPressing = false;
				OnClickAwardObj();
			}
		}
		/// <summary>
		/// Open and Resume behave the same: they create the window if needed, otherwise reactivate
		/// a hidden one, and then unlock the main screen.
		/// </summary>
		public override void Open()
		{
			if (g_Instance == null)
			{
				Create();
			}
			else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
			{
				g_Instance.gameObject.SetActive(true);
			}
			MainScreenControll.SetLock(false);
		}
		public override void Resume()
		{
			if (g_Instance == null)
			{
				Create();
			}
			else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
			{
				g_Instance.gameObject.SetActive(true);
			}
			MainScreenControll.SetLock(false);
		}
		/// <summary>
		/// Loads atlases, builds the page tabs, selects the first one and wires every button; the
		/// lottery buttons resolve the current page when clicked, not when wired.
		/// </summary>
		public void SetData()
		{
			m_ShopUI = GData.dataLoadManager.LoadAtlas("Atlas/ShopUI/ShopUI");
			m_Atlas1 = GData.dataLoadManager.LoadAtlas("Atlas/Atlas1");
			// Keeps only DRAW-type activities that are active at the current server time, ordered
			// by target so the tab order is stable between openings.
			m_DBActivityList = GData.PlayerParams.m_Activities.FindAll((TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA data) => data.type == (int)TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA.DRAW && data.IsActive(GData.ServerTime)).OrderBy(x => x.target).ToList();
			foreach (TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA data in m_DBActivityList)
			{
				_DRAWACTIVITY_ xml = _DRAWACTIVITY_.GetData(data.target);
				// An activity whose target has no draw definition gets no tab.
				if (xml != null)
				{
					m_DrawActivityXmls.Add(xml);
				}
			}
			m_ActivityTitle.text = string.Empty;
			MakeShopPageObj();
			// Selecting the first tab applies its coin style and prices and starts the recommend
			// rotation.
			OnClickShopPageObj(PageObjList.ElementAtOrDefault(0));
			m_RecommedIndex = 0;
			CancelInvoke();
			// Auto-rotates the recommend panel every 3 seconds, starting almost at once;
			// CancelInvoke first makes sure only one timer runs.
			InvokeRepeating("Swap", 0.001f, 3f);
			// The rotation starts at index 0, so the left arrow starts hidden.
			m_RecommedLeftBtn.SetActive(false);
			// The YX server types hide the store-point button; every other server type, including
			// unlisted ones via default, shows it and wires it to the charge window.
			switch (GData.g_ServerType)
			{
				case Utility.ServerType.TEST_SERVER:
				case Utility.ServerType.DEVELOPE_SERVER:
				case Utility.ServerType.PRIVILIX_TEST_SERVER:
				case Utility.ServerType.PRIVILIX_TEST_SERVER2:
				case Utility.ServerType.GAME_EXIT_SERVER:
				case Utility.ServerType.DS_TEST_SERVER:
				case Utility.ServerType.EVTANIX_SERVICE_SERVER:
				case Utility.ServerType.EVTANIX_TEST_SERVER:
				default:
					m_StorePointBtn.SetActive(true);
					UIEventListener.Get(m_StorePointBtn).onClick = delegate(GameObject x)
					{
						ChargeWnd chargeWnd = ChargeWnd.CreateChargeWnd();
						if (g_Instance == null)
						{
							MainScreenControll.g_Instance.SetNextWindow(chargeWnd);
							gameObject.SetActive(false);
						}
					};
					break;
				case Utility.ServerType.YX_SERVER:
				case Utility.ServerType.YX_TEST_SERVER:
					m_StorePointBtn.SetActive(false);
					break;
			}
			UIEventListener.Get(m_NoteBtn).onClick = delegate(GameObject x) { ClickNote(); };
			UIEventListener.Get(m_RecommedLeftBtn).onClick = delegate(GameObject x) { StartCoroutine(WaitClick(m_RecommedLeftBtn)); };
			UIEventListener.Get(m_RecommedRightBtn).onClick = delegate(GameObject x) { StartCoroutine(WaitClick(m_RecommedRightBtn)); };
			UIEventListener.Get(m_DrawMagnifierBtn).onClick = delegate(GameObject x) { OnClickAwardObj(); };
			m_ActivityIcon.atlas = GData.dataLoadManager.LoadAtlas("Atlas/ShopActivityUI/ShopActivity");
			UIEventListener.Get(m_ProbabilityBtn).onClick = delegate(GameObject x) { SendGetDrawProbability(); };
			// The one, ten and item buttons send the current page's definition with a count of 1,
			// 10 and 1.
			UIEventListener.Get(m_LotteryOne).onClick = delegate(GameObject x) { SendLottery(PageObjList[m_ShopPageIndex].m_Xml, 1); };
			UIEventListener.Get(m_LotteryTen).onClick = delegate(GameObject x) { SendLottery(PageObjList[m_ShopPageIndex].m_Xml, 10); };
			UIEventListener.Get(m_LotteryItem).onClick = delegate(GameObject x) { SendLottery(PageObjList[m_ShopPageIndex].m_Xml, 1); };
		}
		/// <summary>
		/// Maps a hero rank to its draw label: 5, 4 and 3 take strings 3040, 3041 and 3042; any
		/// other rank gives an empty label.
		/// </summary>
		private string GetDrawLable(byte rank)
		{
			if (rank == 5)
				return _STRINGDATA_.GetString(3040);
			if (rank == 4)
				return _STRINGDATA_.GetString(3041);
			if (rank == 3)
				return _STRINGDATA_.GetString(3042);
			return string.Empty;
		}
		/// <summary>
		/// Exactly one of the hero and equip records must be set; the detail window is handed to
		/// the main screen as the next window, and this window is hidden rather than destroyed so
		/// it can come back.
		/// </summary>
		private void OpenDetailWindow()
		{
			if (m_DBHeroData != null && m_DBEquipData == null)
			{
				HeroDetailWnd heroDetailWnd = HeroDetailWnd.CreateHeroDetailWnd(false, true);
				heroDetailWnd.transform.SetParent(transform);
				// The z of -1000 puts the detail window in front of the shop while it is still
				// parented here, before the main screen reparents it.
				heroDetailWnd.transform.localPosition = new Vector3(0f, 0f, -1000f);
				heroDetailWnd.setHeroData(m_DBHeroData, true, null, null);
				heroDetailWnd.SetDrawLabel(GetDrawLable(m_DBHeroData.rank));
				m_MainScreenControll.m_NextWnd = heroDetailWnd;
				m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
				m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
				gameObject.SetActive(false);
				m_MainScreenControll.NextStep();
			}
			else if (m_DBHeroData == null && m_DBEquipData != null)
			{
				EquipDetailWnd equipDetailWnd = EquipDetailWnd.Create(false);
				equipDetailWnd.transform.SetParent(transform);
				equipDetailWnd.transform.localPosition = new Vector3(0f, 0f, -1000f);
				equipDetailWnd.SetData(m_DBEquipData);
				m_MainScreenControll.m_NextWnd = equipDetailWnd;
				m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
				m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
				gameObject.SetActive(false);
				m_MainScreenControll.NextStep();
			}
		}
		/// <summary>
		/// Heroes and equips open a full detail window; items open an AwardInformation popup
		/// instead, replacing any popup already shown; with nothing recommended, any open popup is
		/// closed.
		/// </summary>
		private void OnClickAwardObj()
		{
			if (m_DBHeroData != null)
			{
				OpenDetailWindow();
			}
			else if (m_DBEquipData != null)
			{
				OpenDetailWindow();
			}
			else if (m_DBItemData != null)
			{
				if (m_AwardInformation != null)
				{
					Destroy(m_AwardInformation.gameObject);
				}
				m_AwardInformation = AwardInformation.Create(transform);
				// A z of -1820 draws the popup in front of the shop content.
				m_AwardInformation.transform.localPosition = new Vector3(0f, 0f, -1820f);
				AwardInformation.GetRewardType type = AwardInformation.GetRewardType.Item;
				m_AwardInformation.SetData(type, m_DBItemData.ItemID, m_DBItemData.ItemData.cRank, 0);
			}
			else if (m_AwardInformation != null)
			{
				Destroy(m_AwardInformation.gameObject);
			}
		}
		/// <summary>
		/// Refreshes every currency label, then shows only the panel that fits the coin type: point
		/// draws show the paid and free point split, while money and reputation draws show the coin
		/// panel with just their currency visible.
		/// </summary>
		private void ShowCoin(_DRAWACTIVITY_.CoinType coinType)
		{
			m_FriendLabel.text = GData.GetValueToString(GData.PlayerParams.GetFriendPoint());
			m_MoneyLabel.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);
			// The combined point label is paid points plus free points, for example 120 paid and
			// 30 free show 150.
			m_PointLabel.text = GData.GetValueToString(GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint());
			m_PayPointLabel.text = GData.GetValueToString(GData.PlayerParams.GetPoint());
			m_FreePointLabel.text = GData.GetValueToString(GData.PlayerParams.GetFreePoint());
			if (coinType == _DRAWACTIVITY_.CoinType.PayPoint || coinType == _DRAWACTIVITY_.CoinType.FreePoint)
			{
				m_CoinInfo.SetActive(false);
				m_OnlyPointCoin.SetActive(true);
			}
			else
			{
				m_CoinInfo.SetActive(true);
				m_Money.SetActive(coinType == _DRAWACTIVITY_.CoinType.Money);
				m_Friend.SetActive(coinType == _DRAWACTIVITY_.CoinType.Reputation);
				m_OnlyPointCoin.SetActive(false);
			}
		}
		private bool EnegyResume()
		{
			C2M_EnergyResume productInfo = new C2M_EnergyResume();
			MainScreenControll.g_Instance.PostPacket(productInfo);
			return true;
		}
		private void MakePagePoint(List<int> dataList)
		{
			Vector3 pos = m_PagePointObj.transform.localPosition;
			if (dataList.Count == 0)
			{
				for (int i = 0; i < m_PagePoint.Length; i++)
				{
					m_PagePoint[i].SetActive(false);
				}
				m_PagePoint[0].SetActive(true);
				m_PagePointObj.transform.localPosition = new Vector3(0f, pos.y, pos.z);
				return;
			}
			for (int i = 0; i < m_PagePoint.Length; i++)
			{
				if (i < dataList.Count)
				{
					m_PagePoint[i].SetActive(true);
					UIEventListener.Get(m_PagePoint[i].gameObject).onClick = SwapActivityRecommed;
				}
				else
					m_PagePoint[i].SetActive(false);
			}
			m_PagePointGrid.repositionNow = true;
			m_PagePointObj.transform.localPosition = new Vector3(-(12 * (dataList.Count - 1)), pos.y, pos.z);
		}
		/// <summary>
		/// Timer step for the recommend rotation: it advances the index and wraps to 0 after the
		/// last entry, so with three entries the order is 0, 1, 2, 0.
		/// </summary>
		private void Swap()
		{
			_DRAWACTIVITY_ objData = PageObjList[m_ShopPageIndex].m_Xml;
			// count2 is the last valid index; with an empty list it is -1, the index resets to 0
			// and SwapActivityRecommed finds no entry.
			int count2 = objData.GetRecommendInfos().Count - 1;
			if (m_RecommedIndex >= count2)
				m_RecommedIndex = 0;
			else
				m_RecommedIndex++;
			// A null sender means no arrow was pressed, so SwapActivityRecommed shows the current
			// index without moving it.
			SwapActivityRecommed(null);
		}
		/// <summary>
		/// A manual arrow press moves the panel at once, then restarts the timer with a full
		/// 3-second delay so the auto-rotation does not jump right after the user's choice.
		/// </summary>
		private IEnumerator WaitClick(GameObject obj)
		{
			SwapActivityRecommed(obj);
			CancelInvoke();
			InvokeRepeating("Swap", 3f, 3f);
			yield return new WaitForSeconds(1.8f);
		}
		/// <summary>
		/// Applies an arrow move (clamped at both ends, not wrapped), updates arrow visibility, and
		/// starts the recommend coroutine for the entry type at the current index.
		/// </summary>
		private void SwapActivityRecommed(GameObject obj)
		{
			_DRAWACTIVITY_ objData = PageObjList[m_ShopPageIndex].m_Xml;
			int count2 = objData.GetRecommendInfos().Count - 1;
			if (obj == m_RecommedRightBtn)
			{
				if (m_RecommedIndex >= count2)
					m_RecommedIndex = count2;
				else
					m_RecommedIndex++;
			}
			if (obj == m_RecommedLeftBtn)
			{
				if (m_RecommedIndex <= 0)
					m_RecommedIndex = 0;
				else
					m_RecommedIndex--;
			}
			// The left arrow shows only past the first entry and the right arrow only before the
			// last.
			m_RecommedLeftBtn.SetActive(m_RecommedIndex > 0);
			m_RecommedRightBtn.SetActive(m_RecommedIndex < count2);
			_DRAWACTIVITY_.RecommendInfo recommendinfo = objData.GetRecommendInfos().ElementAtOrDefault(m_RecommedIndex);
			if (recommendinfo == null)
			{
				return;
			}
			switch (recommendinfo.eRecommendType)
			{
				case _DRAWACTIVITY_.RecommendType.Hero:
					{
						_HERODATA_ mHero = _HERODATA_.GetData(recommendinfo.uRecommendID);
						if (mHero == null)
						{
							return;
						}
						// Unity cannot start a coroutine on an inactive object, so the panel is
						// refreshed only while the window is active.
						if (gameObject.activeSelf)
						{
							StartCoroutine(RecommedHero(mHero));
						}
					}
					break;
				case _DRAWACTIVITY_.RecommendType.Equip:
					{
						_EQUIPDATA_ mEquip = _EQUIPDATA_.GetData(recommendinfo.uRecommendID);
						if (mEquip == null)
						{
							return;
						}
						if (gameObject.activeSelf)
						{
							StartCoroutine(RecommedEquip(mEquip));
						}
					}
					break;
				case _DRAWACTIVITY_.RecommendType.Item:
					{
						_ITEMDATA_ mItem = _ITEMDATA_.GetData(recommendinfo.uRecommendID);
						if (mItem == null)
						{
							return;
						}
						if (gameObject.activeSelf)
						{
							StartCoroutine(RecommedItem(mItem));
						}
					}
					break;
			}
		}
		/// <summary>
		/// Resets the panel and then builds a sample hero at its initial rank and maximum level to
		/// fill the stats. After a short fade and slide, the SD model is revealed once the
		/// 0.4-second tween ends; a null hero shows the placeholder sprite instead.
		/// </summary>
		private IEnumerator RecommedHero(_HERODATA_ hero = null)
		{
			if (m_HeroEquipAttachObj != null)
			{
				DestroyImmediate(m_HeroEquipAttachObj.gameObject);
			}
			if (m_TweenBasic != null)
			{
				m_TweenBasic.Play(false);
			}
			m_Left.SetActive(true);
			m_Item.SetActive(false);
			// The stats panel is parked at x 113 and later tweened to x 26, which makes it slide
			// in from the right.
			m_Basic.transform.localPosition = new Vector3(113f, -76f, -15f);
			m_Basic.SetActive(false);
			m_SDIcon.SetActive(false);
			m_HPSprite.atlas = m_Atlas1;
			m_HPSprite.spriteName = "HP";
			m_HPSprite.SetActive(true);
			m_HPLabel.SetActive(true);
			m_Attackange.SetActive(false);
			m_AttackangeLabel.SetActive(false);
			m_Photo.SetActive(true);
			if (hero == null)
			{
				m_SDIconSprite.SetActive(true);
				m_Photo.atlas = m_ShopUI;
				m_Photo.spriteName = "0235";
				m_Photo.MakePixelPerfect();
				m_Photo.transform.localPosition = Vector3.zero;
			}
			else
			{
				byte mRank = hero.cInitRank;
				TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA dataSet = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA();
				dataSet.heroID = hero.id;
				dataSet.rank = mRank;
				// Level is set to the limit for the rank, so the shown HP, attack and defense are
				// the maximum values for that rank.
				dataSet.level = (byte)dataSet.GetLevelLimit();
				byte mSkillLv = (byte)_GAMEVAL_.GetHeroSkillLevelUpgradeLimit(dataSet.rank);
				// Ranks 5, 4 and 3 override the table skill level with 25, 20 and 15; other ranks
				// keep the _GAMEVAL_ limit.
				if (dataSet.rank == 5)
					mSkillLv = (byte)25;
				else if (dataSet.rank == 4)
					mSkillLv = (byte)20;
				else if (dataSet.rank == 3)
					mSkillLv = (byte)15;
				dataSet.bSkill_1_Level = mSkillLv;
				dataSet.bSkill_2_Level = mSkillLv;
				// The shown hero becomes the object the detail click opens; the equip and item
				// records are cleared.
				m_DBHeroData = dataSet;
				m_DBEquipData = null;
				m_DBItemData = null;
				m_PhotoBG.atlas = GData.dataLoadManager.LoadAtlas("Atlas/HeroBaseUI2/HeroBaseUI2");
				m_PhotoBG.spriteName = dataSet.GetRankBigBGName();
				m_PhotoFrame.atlas = GData.dataLoadManager.LoadAtlas("Atlas/HeroBaseUI/HeroBaseUI");
				m_PhotoFrame.spriteName = dataSet.GetRankBigFrameName();
				if (m_EffectObj != null)
					DestroyImmediate(m_EffectObj);
				// Only rank 6 heroes get the animated big-frame effect, scaled to 0.85 just below.
				if (dataSet.rank == 6)
				{
					m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Rank6", m_PhotoFrame.transform, 0f, new Vector3(0f, 0f, -10f));
				}
				SetRankFrameEffect(0.85f);
				// Alpha starts at 0 so the TweenAlpha below fades the new portrait in over half a
				// second.
				m_Photo.alpha = 0f;
				// The face atlas path is built from the hero id, for example id 1203 loads
				// "Data/MERC/face/1203/face".
				string facePath = "Data/MERC/face/" + hero.id + "/" + "face";
				m_Photo.atlas = GData.dataLoadManager.LoadAtlas(facePath);
				m_Photo.spriteName = "small-1";
				m_Photo.MakePixelPerfect();
				m_Photo.transform.localScale = new Vector3(0.8f, 0.75f, 1f);
				m_Photo.transform.localPosition = Vector3.zero;
				m_HeroJob.atlas = GData.dataLoadManager.LoadAtlas("Atlas/Atlas_Battle");
				m_HeroJob.spriteName = hero.GetProfessionIconName();
				MakeHeroSD(hero);
				TweenAlpha.Begin(m_Photo.gameObject, 0.5f, 1f);
				// Priests also show a heal value; the heal object is hidden for every other
				// profession.
				bool isMagicBook = dataSet.HeroData.eProfessionType == _HERODATA_.ProfessionType.Priest;
				m_RecommedObjName.text = hero.pName;
				m_HPLabel.text = dataSet.nHP.ToString();
				m_HEALObject.SetActive(isMagicBook);
				m_HEALLabel.text = isMagicBook ? dataSet.GetSageCureAbility().ToString() : string.Empty;
				m_ATKSprite.spriteName = "ATK";
				m_ATKSprite.MakePixelPerfect();
				m_ATKLabel.text = dataSet.nAttack.ToString();
				m_ATKLabel.transform.localPosition = new Vector3(-39f, -179f, -1f);
				m_DEFLabel.text = dataSet.nDefense.ToString();
				// Lights one star per rank, for example rank 4 lights stars 0 to 3.
				for (int i = 0; i < m_RankStar.Length; i++)
				{
					if (i < dataSet.rank)
						m_RankStar[i].SetActive(true);
					else
						m_RankStar[i].SetActive(false);
				}
				m_Basic.SetActive(true);
				m_TweenBasic = TweenPosition.Begin(m_Basic, 0.4f, new Vector3(26f, -76f, -16f));
				yield return new WaitForSeconds(0.4f);
				// The SD model is revealed only after the slide-in has finished.
				m_SDIcon.SetActive(true);
			}
		}
		/// <summary>
		/// Same flow as the hero version for a sample equip at maximum level; the HP row and SD
		/// model are not used, and a null equip shows the placeholder sprite.
		/// </summary>
		private IEnumerator RecommedEquip(_EQUIPDATA_ equip = null)
		{
			if (m_HeroEquipAttachObj != null)
			{
				DestroyImmediate(m_HeroEquipAttachObj.gameObject);
			}
			if (m_TweenBasic != null)
			{
				m_TweenBasic.Play(false);
			}
			m_Left.SetActive(true);
			m_Item.SetActive(false);
			m_Basic.transform.localPosition = new Vector3(113f, -76f, -15f);
			m_Basic.SetActive(false);
			m_SDIcon.SetActive(false);
			m_HPSprite.SetActive(false);
			m_HPLabel.SetActive(false);
			m_Attackange.SetActive(false);
			m_AttackangeLabel.SetActive(false);
			if (equip == null)
			{
				m_Photo.SetActive(true);
				m_Photo.atlas = m_ShopUI;
				m_Photo.spriteName = "0236";
				m_Photo.MakePixelPerfect();
				m_Photo.transform.localPosition = new Vector3(0f, 96f, 0f);
			}
			else
			{
				byte mRank = equip.cInitRank;
				TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA dataSet = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA();
				dataSet.uEquipID = equip.id;
				dataSet.cRank = mRank;
				dataSet.cLevel = dataSet.GetMaxEquipLevel();
				m_DBHeroData = null;
				m_DBEquipData = dataSet;
				m_DBItemData = null;
				m_HeroJob.atlas = GData.dataLoadManager.LoadAtlas("Atlas/Atlas_Battle");
				m_HeroJob.spriteName = equip.GetEquipIconName();
				m_PhotoBG.atlas = GData.dataLoadManager.LoadAtlas("Atlas/ItemBaseUI/ItemBaseUI");
				m_PhotoBG.spriteName = dataSet.GetEelmentBigBGName();
				m_PhotoFrame.atlas = GData.dataLoadManager.LoadAtlas("Atlas/ItemBaseUI2/ItemBaseUI2");
				m_PhotoFrame.spriteName = dataSet.GetRankBigFrameName();
				if (m_EffectObj != null)
				{
					DestroyImmediate(m_EffectObj);
				}
				// A rank 5 exceed equip gets the rank 6 frame effect; any other exceed equip gets
				// the exceed effect, and non-exceed equips get none.
				if (dataSet.cRank == 5 && dataSet.bExceedFlag)
				{
					m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Rank6", m_PhotoFrame.transform, 0f, new Vector3(0f, 0f, -10f));
				}
				else if (dataSet.bExceedFlag)
				{
					m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Exceed", m_PhotoFrame.transform, 0f, new Vector3(0f, 0f, -10f));
				}
				SetRankFrameEffect(0.85f);
				m_Photo.alpha = 0f;
				m_Photo.atlas = GData.dataLoadManager.LoadAtlas(equip.pFaceAtlas);
				m_Photo.spriteName = equip.GetEquipSpriteName(equip.cInitRank);
				m_Photo.MakePixelPerfect();
				m_Photo.transform.localPosition = new Vector3(-2f, -107f, 0f);
				TweenAlpha.Begin(m_Photo.gameObject, 1f, 1f);
				// A grow-up formula of 5 marks a magic book: the attack slot then shows the HEAL
				// icon and cure value, shifted to x -30 to fit.
				bool isMagicBook = dataSet.EquipData.cGrowUpFormula == 5;
				m_RecommedObjName.text = equip.pName;
				m_HEALObject.SetActive(false);
				m_ATKSprite.spriteName = isMagicBook ? "HEAL" : "ATK";
				m_ATKSprite.MakePixelPerfect();
				m_ATKLabel.text = isMagicBook ? dataSet.GetMagicBookCureAbility().ToString() : dataSet.nAttack.ToString();
				m_ATKLabel.transform.localPosition = isMagicBook ? new Vector3(-30f, -179f, -1f) : new Vector3(-39f, -179f, -1f);
				m_DEFLabel.text = dataSet.nDefense.ToString();
				for (int i = 0; i < m_RankStar.Length; i++)
				{
					if (i < dataSet.cRank)
						m_RankStar[i].SetActive(true);
					else
						m_RankStar[i].SetActive(false);
				}
				m_Basic.SetActive(true);
				m_TweenBasic = TweenPosition.Begin(m_Basic, 0.4f, new Vector3(26f, -76f, -15f));
				yield return new WaitForSeconds(0.4f);
			}
		}
		/// <summary>
		/// Switches the left area to the item card; a null item leaves the panel as it was. Items
		/// have no tween, so the coroutine ends at once.
		/// </summary>
		private IEnumerator RecommedItem(_ITEMDATA_ item = null)
		{
			if (item != null)
			{
				if (m_HeroEquipAttachObj != null)
				{
					DestroyImmediate(m_HeroEquipAttachObj.gameObject);
				}
				m_Left.SetActive(false);
				m_Item.SetActive(true);
				TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA dataSet = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA();
				dataSet.ItemID = item.id;
				m_DBHeroData = null;
				m_DBEquipData = null;
				m_DBItemData = dataSet;
				UIAtlas iconAtlas = GData.dataLoadManager.LoadAtlas(item.pAtlas);
				if (iconAtlas != null)
				{
					m_ItemIcon.atlas = iconAtlas;
					m_ItemIcon.spriteName = item.pSprite;
					m_ItemIcon.MakePixelPerfect();
				}
				// The background defaults to BGBig_Null; items of type 26 take an element
				// background chosen by the first value of uParam2.
				m_ItemFrame.spriteName = dataSet.GetRankBigFrameName();
				m_ItemBG.spriteName = "BGBig_Null";
				if (item.cType == 26)
				{
					m_ItemBG.spriteName = GData.PlayerParams.GetEelmentBigBGName((byte)item.uParam2[0]);
				}
				m_ItemName.text = item.pName;
				m_ItemComment.text = item.pComment;
			}
			yield break;
		}
		/// <summary>
		/// Replaces any earlier SD model with the hero's, puts it on the Main layer so it renders
		/// with this UI, and attaches it under the SD icon 60 units lower.
		/// </summary>
		private void MakeHeroSD(_HERODATA_ hero)
		{
			if (m_HeroEquipAttachObj != null)
			{
				DestroyImmediate(m_HeroEquipAttachObj.gameObject);
			}
			m_SDIconSprite.SetActive(false);
			m_HeroEquipAttachObj = HeroEquipAttach.CreateSD();
			m_HeroEquipAttachObj.AddHeroSDObj(hero.id, 0, 0, 0);
			m_HeroEquipAttachObj.SetStay();
			NGUITools.SetLayer(m_HeroEquipAttachObj.gameObject, LayerMask.NameToLayer("Main"));
			GameMainObject.InitTransform(m_SDIcon.transform, m_HeroEquipAttachObj.transform, new Vector3(0f, -60f, 0f));
		}
		/// <summary>
		/// Restyles the window for a newly selected draw. All coroutines and the rotation timer are
		/// stopped first so no earlier recommend coroutine keeps drawing into the panel, and then
		/// the rotation restarts at index 0.
		/// </summary>
		private void ChangeSellType(_DRAWACTIVITY_ xml)
		{
			if (xml == null)
				return;
			StopAllCoroutines();
			CancelInvoke();
			CheckNewDrawActivityData();
			m_RecommedIndex = 0;
			InvokeRepeating("Swap", 0.01f, 3f);
			if (!string.IsNullOrEmpty(xml.pAtlas))
				m_ActivityIcon.atlas = GData.dataLoadManager.LoadAtlas(xml.pAtlas);
			// A draw without its own sprite falls back to sprite "0000".
			m_ActivityIcon.spriteName = string.IsNullOrEmpty(xml.pSprite) ? "0000" : xml.pSprite;
			// Defaults before the switch: the one and ten buttons are shown, while the item button
			// and exchange label are hidden.
			m_LotteryOne.SetActive(true);
			m_LotteryTen.SetActive(true);
			m_LotteryItem.SetActive(false);
			m_Exchange.SetActive(false);
			switch (xml.eCoinType)
			{
				case _DRAWACTIVITY_.CoinType.PayPoint:
				case _DRAWACTIVITY_.CoinType.FreePoint:
					m_TitleBG.atlas = m_ShopUI;
					m_TitleBG.spriteName = "shop009";
					m_CoinSpriteOne.SetActive(true);
					m_CoinSpriteTen.SetActive(true);
					m_CoinSpriteOne.atlas = m_ShopUI;
					// When the player holds an exchange item for this coin type, the one-draw
					// button shows the exchange sprite and the label states the item name and
					// count; the ten-draw button keeps the normal coin sprite.
					DB_ITEM_DATA itemData = GData.PlayerParams.GetChangeItem(xml.eCoinType);
					if (itemData != null && itemData.Num > 0)
					{
						m_CoinSpriteOne.spriteName = "90005";
						m_Exchange.SetActive(true);
						m_ExchangeLabel.text = string.Format(_STRINGDATA_.GetString(3039), itemData.ItemData.pName, itemData.Num);
					}
					else
					{
						m_CoinSpriteOne.spriteName = "shop005";
					}
					m_CoinSpriteTen.atlas = m_ShopUI;
					m_CoinSpriteTen.spriteName = "shop005";
					m_LotteryOneBG.atlas = m_ShopUI;
					m_LotteryOneBG.spriteName = "0238";
					m_LotteryTenBG.atlas = m_ShopUI;
					m_LotteryTenBG.spriteName = "0239";
					m_LotteryTenLabel.text = _STRINGDATA_.GetString(3505);
					break;
				case _DRAWACTIVITY_.CoinType.Money:
					m_TitleBG.atlas = m_ShopUI;
					m_TitleBG.spriteName = "shop010";
					m_CoinSpriteOne.SetActive(true);
					m_CoinSpriteTen.SetActive(true);
					m_CoinSpriteOne.atlas = m_ShopUI;
					DB_ITEM_DATA itemData2 = GData.PlayerParams.GetChangeItem(xml.eCoinType);
					if (itemData2 != null && itemData2.Num > 0)
					{
						m_CoinSpriteOne.spriteName = "90006";
						m_Exchange.SetActive(true);
						m_ExchangeLabel.text = string.Format(_STRINGDATA_.GetString(3039), itemData2.ItemData.pName, itemData2.Num);
					}
					else
					{
						m_CoinSpriteOne.spriteName = "shop004";
					}
					m_CoinSpriteTen.atlas = m_ShopUI;
					m_CoinSpriteTen.spriteName = "shop004";
					m_LotteryOneBG.atlas = m_ShopUI;
					m_LotteryOneBG.spriteName = "shop012";
					m_LotteryTenBG.atlas = m_ShopUI;
					m_LotteryTenBG.spriteName = "shop011";
					m_LotteryTenLabel.text = string.Format(_STRINGDATA_.GetString(3540), 10);
					break;
				case _DRAWACTIVITY_.CoinType.Reputation:
					m_TitleBG.atlas = m_ShopUI;
					m_TitleBG.spriteName = "shop010";
					m_CoinSpriteOne.SetActive(true);
					m_CoinSpriteTen.SetActive(true);
					m_CoinSpriteOne.atlas = m_ShopUI;
					DB_ITEM_DATA itemData3 = GData.PlayerParams.GetChangeItem(xml.eCoinType);
					if (itemData3 != null && itemData3.Num > 0)
					{
						m_CoinSpriteOne.spriteName = "90007";
						m_Exchange.SetActive(true);
						m_ExchangeLabel.text = string.Format(_STRINGDATA_.GetString(3039), itemData3.ItemData.pName, itemData3.Num);
					}
					else
					{
						m_CoinSpriteOne.spriteName = "shop006";
					}
					m_CoinSpriteTen.atlas = m_ShopUI;
					m_CoinSpriteTen.spriteName = "shop006";
					m_LotteryOneBG.atlas = m_ShopUI;
					m_LotteryOneBG.spriteName = "shop012";
					m_LotteryTenBG.atlas = m_ShopUI;
					m_LotteryTenBG.spriteName = "shop011";
					m_LotteryTenLabel.text = string.Format(_STRINGDATA_.GetString(3540), 10);
					break;
				// Item-paid draws use a single item button instead of the one and ten buttons, and
				// show no coin sprites.
				case _DRAWACTIVITY_.CoinType.Item:
					m_TitleBG.atlas = m_ShopUI;
					m_TitleBG.spriteName = "shop010";
					m_CoinSpriteOne.SetActive(false);
					m_CoinSpriteTen.SetActive(false);
					m_LotteryOne.SetActive(false);
					m_LotteryTen.SetActive(false);
					m_LotteryItem.SetActive(true);
					break;
			}
			m_ActivityTitle.text = xml.pTitle;
			// Prices are set last because SetPriceText reads the activity list and the player's
			// exchange items, not the sprites set above.
			SetPriceText(xml);
		}
		/// <summary>
		/// Computes and displays the one and ten prices in three steps: a table base price,
		/// activity overrides, then at most one discount. SendLottery later parses these labels, so
		/// they must be current before any buy click.
		/// </summary>
		private void SetPriceText(_DRAWACTIVITY_ xml)
		{
			if (xml == null)
				return;
			_PRICEDATA_ price = new _PRICEDATA_();
			// Draw types 1 to 4 use price rows 1 to 4, types 5 and 6 use rows 11 and 12; any other
			// type keeps the new empty price object.
			switch (xml.eDrawType)
			{
				case _DRAWACTIVITY_.DrawType.DrawType_1:
					price = _PRICEDATA_.GetData(1);
					break;
				case _DRAWACTIVITY_.DrawType.DrawType_2:
					price = _PRICEDATA_.GetData(2);
					break;
				case _DRAWACTIVITY_.DrawType.DrawType_3:
					price = _PRICEDATA_.GetData(3);
					break;
				case _DRAWACTIVITY_.DrawType.DrawType_4:
					price = _PRICEDATA_.GetData(4);
					break;
				case _DRAWACTIVITY_.DrawType.DrawType_5:
					price = _PRICEDATA_.GetData(11);
					break;
				case _DRAWACTIVITY_.DrawType.DrawType_6:
					price = _PRICEDATA_.GetData(12);
					break;
			}
			m_OneOFFLabel.SetActive(false);
			m_TenOFFLabel.SetActive(false);
			int mOnePrice = 0;
			int mTenPrice = 0;
			bool isDiscount = false;
			int discountCount = 0;
			if (price != null)
			{
				switch (xml.eCoinType)
				{
					case _DRAWACTIVITY_.CoinType.PayPoint:
					case _DRAWACTIVITY_.CoinType.FreePoint:
						mOnePrice = price.Point;
						break;
					case _DRAWACTIVITY_.CoinType.Money:
						mOnePrice = price.Money;
						break;
					case _DRAWACTIVITY_.CoinType.Reputation:
						mOnePrice = price.Reputation;
						break;
					case _DRAWACTIVITY_.CoinType.Item:
						mOnePrice = 1;
						break;
				}
				// The base ten price is ten times the one price, for example 300 becomes 3000;
				// nonzero activity prices below replace either value on its own.
				mTenPrice = mOnePrice * 10;
				TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA activity = m_DBActivityList.FirstOrDefault(x => x.target == xml.id);
				if (activity != null)
				{
					if (activity.DrawOnePrice != 0)
					{
						mOnePrice = activity.DrawOnePrice;
					}
					if (activity.DrawTenPrice != 0)
					{
						mTenPrice = activity.DrawTenPrice;
					}
				}
				TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA drawDiscountPercentActivity = null;
				TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA drawFixedDisCountActivity = null;
				drawDiscountPercentActivity = GData.PlayerParams.m_Activities.Find(data => data.type == (int)TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA.DRAW_DISCOUNT_A && data.param0 == (int)xml.eDrawType);
				// Discount A wins when present for a non-item draw: the price is usage count times
				// param1 plus param3, with at least 1. For example, usage 2, param1 50 and param3
				// 100 give 200 for one draw and 2000 for ten, with param2 minus 2 uses left. Once
				// A's uses run out no other discount applies.
				if (drawDiscountPercentActivity != null && xml.eCoinType != _DRAWACTIVITY_.CoinType.Item)
				{
					TELRELIN.Network.Protocols.GameClient.GameServer.DB_DRAW_ACTIVITY_DATA drawActivityData = GetDrawActivityData(drawDiscountPercentActivity.id);
					if (drawActivityData.nUsageCount < drawDiscountPercentActivity.param2)
					{
						isDiscount = true;
						mOnePrice = drawActivityData.nUsageCount * drawDiscountPercentActivity.param1 + drawDiscountPercentActivity.param3;
						if (mOnePrice < 1)
							mOnePrice = 1;
						mTenPrice = mOnePrice * 10;
						discountCount = drawDiscountPercentActivity.param2 - drawActivityData.nUsageCount;
					}
				}
				else
				{
					// Item-paid draws are never discounted; this branch also covers an A discount
					// on an item draw.
					if (xml.eCoinType != _DRAWACTIVITY_.CoinType.Item)
					{
						drawFixedDisCountActivity = GData.PlayerParams.m_Activities.Find(data => data.type == (int)TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA.DRAW_DISCOUNT_B && data.param0 == (int)xml.eDrawType);
						if (drawFixedDisCountActivity != null)
						{
							TELRELIN.Network.Protocols.GameClient.GameServer.DB_DRAW_ACTIVITY_DATA drawActivityData = GetDrawActivityData(drawFixedDisCountActivity.id);
							if (drawActivityData.nUsageCount < drawFixedDisCountActivity.param2)
							{
								isDiscount = true;
								// Discount B takes param1 percent of the current prices: 300 with
								// param1 80 gives 240, and 3000 gives 2400. Only the one price is
								// raised to at least 1.
								mOnePrice = mOnePrice * drawFixedDisCountActivity.param1 / 100;
								if (mOnePrice < 1)
									mOnePrice = 1;
								mTenPrice = mTenPrice * drawFixedDisCountActivity.param1 / 100;
								m_OneOFFLabel.text = drawFixedDisCountActivity.param1 + "%OFF";
								m_OneOFFLabel.SetActive(true);
								m_TenOFFLabel.text = drawFixedDisCountActivity.param1 + "%OFF";
								m_TenOFFLabel.SetActive(true);
								discountCount = drawFixedDisCountActivity.param2 - drawActivityData.nUsageCount;
							}
						}
						else
						{
							// Discount C is checked only when no B activity exists, and it sets a
							// fixed one price param1 with ten times that for ten draws.
							drawDiscountPercentActivity = GData.PlayerParams.m_Activities.Find(data => data.type == (int)TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA.DRAW_DISCOUNT_C && data.param0 == (int)xml.eDrawType);
							if (drawDiscountPercentActivity != null)
							{
								TELRELIN.Network.Protocols.GameClient.GameServer.DB_DRAW_ACTIVITY_DATA drawActivityData = GetDrawActivityData(drawDiscountPercentActivity.id);
								if (drawActivityData.nUsageCount < drawDiscountPercentActivity.param2)
								{
									isDiscount = true;
									mOnePrice = drawDiscountPercentActivity.param1;
									mTenPrice = mOnePrice * 10;
									discountCount = drawDiscountPercentActivity.param2 - drawActivityData.nUsageCount;
								}
							}
						}
					}
				}
			}
			TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA itemData = GData.PlayerParams.GetChangeItem(xml.eCoinType);
			// Discounted prices are shown in red with the [FF0000] color tag over a white base,
			// plus a remaining-uses label; otherwise they are plain black. An owned exchange item
			// always shows a single-draw price of 1.
			if (isDiscount)
			{
				m_CoinOneLabel.color = Color.white;
				if (itemData != null && itemData.Num > 0)
				{
					m_CoinOneLabel.text = "[FF0000]1";
				}
				else
				{
					m_CoinOneLabel.text = "[FF0000]" + mOnePrice;
				}
				m_OneDiscountCountLabel.text = string.Format(_STRINGDATA_.GetString(3508), discountCount);
				m_OneDiscountCountLabel.SetActive(true);
				m_CoinTenLabel.color = Color.white;
				m_CoinTenLabel.text = "[FF0000]" + mTenPrice;
				m_TenDiscountCountLabel.text = string.Format(_STRINGDATA_.GetString(3508), discountCount);
				m_TenDiscountCountLabel.SetActive(true);
			}
			else
			{
				m_CoinOneLabel.color = Color.black;
				if (itemData != null && itemData.Num > 0)
				{
					m_CoinOneLabel.text = "1";
				}
				else
				{
					m_CoinOneLabel.text = mOnePrice.ToString();
				}
				m_OneDiscountCountLabel.SetActive(false);
				m_CoinTenLabel.color = Color.black;
				m_CoinTenLabel.text = mTenPrice.ToString();
				m_TenDiscountCountLabel.SetActive(false);
			}
		}
		/// <summary>
		/// Returns the player's usage record for the activity, or a new record for this account and
		/// activity when none exists; the new record is not added to the list.
		/// </summary>
		private TELRELIN.Network.Protocols.GameClient.GameServer.DB_DRAW_ACTIVITY_DATA GetDrawActivityData(uint unActivityID)
		{
			TELRELIN.Network.Protocols.GameClient.GameServer.DB_DRAW_ACTIVITY_DATA data = GData.PlayerParams.m_dbDrawActivityDataList.Find(delegate(TELRELIN.Network.Protocols.GameClient.GameServer.DB_DRAW_ACTIVITY_DATA activityData)
			{
				return activityData.unActivityID == unActivityID;
			});
			if (data == null)
			{
				data = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_DRAW_ACTIVITY_DATA();
				data.lAccountID = GData.PlayerParams.m_lLoginID;
				data.unActivityID = unActivityID;
			}
			return data;
		}
		/// <summary>
		/// The first two markers follow IsCanDraw(false) and the last two IsCanDraw(true), so the
		/// sprite array needs at least four entries.
		/// </summary>
		private void CheckNewDrawActivityData()
		{
			m_ExclamationMarkSprites[0].SetActive(GData.PlayerParams.IsCanDraw(false));
			m_ExclamationMarkSprites[1].SetActive(GData.PlayerParams.IsCanDraw(false));
			m_ExclamationMarkSprites[2].SetActive(GData.PlayerParams.IsCanDraw(true));
			m_ExclamationMarkSprites[3].SetActive(GData.PlayerParams.IsCanDraw(true));
		}
		/// <summary>
		/// Clears the old tabs and clones one tab per draw definition from a loaded template. The
		/// loop index is passed as the tab's page index, so a tab's m_PageIndex matches its
		/// position in PageObjList. The template itself is destroyed once cloning is done.
		/// </summary>
		private void MakeShopPageObj()
		{
			ShopPageObj[] pageObjs = m_PageGrid.GetComponentsInChildren<ShopPageObj>();
			foreach (ShopPageObj mChild in pageObjs)
			{
				DestroyImmediate(mChild);
			}
			PageObjList.Clear();
			ShopPageObj pageObj = GData.dataLoadManager.LoadUI<ShopPageObj>("THSGUIEx/ShopWnd/ShopPageObj");
			for (int i = 0; i < m_DrawActivityXmls.Count; i++)
			{
				if (m_DrawActivityXmls.ElementAtOrDefault(i) == null)
				{
					continue;
				}
				ShopPageObj mPageObj = Instantiate(pageObj) as ShopPageObj;
				mPageObj.transform.parent = m_PageGrid.transform;
				mPageObj.SetData(i, m_DrawActivityXmls[i]);
				mPageObj.OnClick += OnClickShopPageObj;
				PageObjList.Add(mPageObj);
			}
			Destroy(pageObj.gameObject);
			m_PageGrid.repositionNow = true;
		}
		/// <summary>
		/// Deselects every tab, selects this one, and applies its prices, coin panel and recommend
		/// rotation.
		/// </summary>
		public void OnClickShopPageObj(ShopPageObj obj)
		{
			foreach (ShopPageObj objItem in PageObjList)
			{
				objItem.OnCancel();
			}
			m_ShopPageIndex = obj.m_PageIndex;
			obj.OnSelect();
			ChangeSellType(obj.m_Xml);
			ShowCoin(obj.m_Xml.eCoinType);
			TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA Activity = m_DBActivityList.ElementAtOrDefault(m_ShopPageIndex);
			if (Activity != null)
			{
				// The start and end dates are shown only for point-paid draws; other coin types
				// hide the date label.
				if (obj.m_Xml.eCoinType == _DRAWACTIVITY_.CoinType.PayPoint || obj.m_Xml.eCoinType == _DRAWACTIVITY_.CoinType.FreePoint)
				{
					m_ActivityTime.text = string.Format(_STRINGDATA_.GetString(3550), Activity.date_start.ToString("yyyy/MM/dd"), Activity.date_end.ToString("yyyy/MM/dd"));
					m_ActivityTime.SetActive(true);
				}
				else
				{
					m_ActivityTime.SetActive(false);
				}
			}
			m_PageGrid.repositionNow = true;
		}
		private void OnClickChangeShopPage(GameObject obj)
		{
			int maxCount = PageObjList.Count - 1;
			if (obj == m_LeftBtnPage && m_ShopPageIndex > 0)
			{
				m_ShopPageIndex--;
			}
			if (obj == m_RightBtnPage && m_ShopPageIndex < maxCount)
			{
				m_ShopPageIndex++;
			}
			OnClickShopPageObj(PageObjList.ElementAtOrDefault(m_ShopPageIndex));
		}
		/// <summary>
		/// Builds and confirms a draw of 1 or 10 for the given definition. Nothing happens without
		/// a matching active activity. The draw type and activity target are captured by the
		/// confirm callback, which posts C2M_DrawCard only when the popup is submitted.
		/// </summary>
		public void SendLottery(_DRAWACTIVITY_ xml, int number)
		{
			if (xml == null)
			{
				return;
			}
			TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA activity = m_DBActivityList.FirstOrDefault(x => x.target == xml.id);
			if (activity == null)
			{
				return;
			}
			byte drawType = (byte)TELRELIN.Network.Protocols.GameClient.GameServer.C2M_DrawCard.Colume.ONE_DRAW_1;
			uint targetID = 0;
			string message = string.Empty;
			TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA itemData = GData.PlayerParams.GetChangeItem(xml.eCoinType);
			int iOnePrice = 0;
			// The cost shown in the confirm popup is parsed from the price label with the red
			// color tag removed, so it matches exactly what SetPriceText displayed; unparsable
			// text gives 0.
			int.TryParse((number == 1 ? m_CoinOneLabel.text : m_CoinTenLabel.text).Replace("[FF0000]", string.Empty), out iOnePrice);
			// Combines the draw type with the count: one gives the ONE_DRAW column and anything
			// else the TEN_DRAW column; an unlisted type keeps ONE_DRAW_1.
			switch (xml.eDrawType)
			{
				case _DRAWACTIVITY_.DrawType.DrawType_1:
					if (number == 1)
						drawType = (byte)TELRELIN.Network.Protocols.GameClient.GameServer.C2M_DrawCard.Colume.ONE_DRAW_1;
					else
						drawType = (byte)TELRELIN.Network.Protocols.GameClient.GameServer.C2M_DrawCard.Colume.TEN_DRAW_1;
					break;
				case _DRAWACTIVITY_.DrawType.DrawType_2:
					if (number == 1)
						drawType = (byte)TELRELIN.Network.Protocols.GameClient.GameServer.C2M_DrawCard.Colume.ONE_DRAW_2;
					else
						drawType = (byte)TELRELIN.Network.Protocols.GameClient.GameServer.C2M_DrawCard.Colume.TEN_DRAW_2;
					break;
				case _DRAWACTIVITY_.DrawType.DrawType_3:
					if (number == 1)
						drawType = (byte)TELRELIN.Network.Protocols.GameClient.GameServer.C2M_DrawCard.Colume.ONE_DRAW_3;
					else
						drawType = (byte)TELRELIN.Network.Protocols.GameClient.GameServer.C2M_DrawCard.Colume.TEN_DRAW_3;
					break;
				case _DRAWACTIVITY_.DrawType.DrawType_4:
					if (number == 1)
						drawType = (byte)TELRELIN.Network.Protocols.GameClient.GameServer.C2M_DrawCard.Colume.ONE_DRAW_4;
					else
						drawType = (byte)TELRELIN.Network.Protocols.GameClient.GameServer.C2M_DrawCard.Colume.TEN_DRAW_4;
					break;
				case _DRAWACTIVITY_.DrawType.DrawType_5:
					if (number == 1)
						drawType = (byte)TELRELIN.Network.Protocols.GameClient.GameServer.C2M_DrawCard.Colume.ONE_DRAW_5;
					else
						drawType = (byte)TELRELIN.Network.Protocols.GameClient.GameServer.C2M_DrawCard.Colume.TEN_DRAW_5;
					break;
				case _DRAWACTIVITY_.DrawType.DrawType_6:
					if (number == 1)
						drawType = (byte)TELRELIN.Network.Protocols.GameClient.GameServer.C2M_DrawCard.Colume.ONE_DRAW_6;
					else
						drawType = (byte)TELRELIN.Network.Protocols.GameClient.GameServer.C2M_DrawCard.Colume.TEN_DRAW_6;
					break;
			}
			// Picks the popup's cost id (501 for both point types, 511 for money, 521 for
			// reputation), a sound and a message; a single draw made with an owned exchange item
			// uses that item's id as the cost instead.
			switch (xml.eCoinType)
			{
				case _DRAWACTIVITY_.CoinType.PayPoint:
					targetID = 501;
					if (number == 1)
					{
						if (itemData != null && itemData.Num > 0)
						{
							targetID = itemData.ItemData.id;
						}
						GData.PlayAudioClip("013b");
						message = _STRINGDATA_.GetString(3504);
					}
					else
					{
						GData.PlayAudioClip("013c");
						// Point ten-draws show "10+1" in the message, while money and reputation
						// show 10.
						message = string.Format(_STRINGDATA_.GetString(3540), "10+1");
					}
					break;
				case _DRAWACTIVITY_.CoinType.FreePoint:
					targetID = 501;
					if (number == 1)
					{
						if (itemData != null && itemData.Num > 0)
						{
							targetID = itemData.ItemData.id;
						}
						GData.PlayAudioClip("013b");
						message = _STRINGDATA_.GetString(3504);
					}
					else
					{
						GData.PlayAudioClip("013c");
						message = string.Format(_STRINGDATA_.GetString(3540), "10+1");
					}
					break;
				case _DRAWACTIVITY_.CoinType.Money:
					{
						targetID = 511;
						if (number == 1)
						{
							if (itemData != null && itemData.Num > 0)
							{
								targetID = itemData.ItemData.id;
							}
							GData.PlayAudioClip("013a");
							message = _STRINGDATA_.GetString(3504);
						}
						else
						{
							GData.PlayAudioClip("013c");
							message = string.Format(_STRINGDATA_.GetString(3540), 10);
						}
					}
					break;
				case _DRAWACTIVITY_.CoinType.Reputation:
					{
						targetID = 521;
						if (number == 1)
						{
							if (itemData != null && itemData.Num > 0)
							{
								targetID = itemData.ItemData.id;
							}
							GData.PlayAudioClip("013a");
							message = _STRINGDATA_.GetString(3504);
						}
						else
						{
							GData.PlayAudioClip("013c");
							message = string.Format(_STRINGDATA_.GetString(3540), 10);
						}
					}
					break;

				// Item-paid draws need the exchange item: the popup cost becomes 1 or 10 of it.
				// Without it, an alert names the item taken from game value 20251 and no request
				// is sent.
				case _DRAWACTIVITY_.CoinType.Item:
					if (itemData != null && itemData.Num > 0)
					{
						targetID = itemData.ItemID;
						if (number == 1)
						{
							iOnePrice = 1;
							GData.PlayAudioClip("013a");
							message = _STRINGDATA_.GetString(3504);
						}
						else
						{
							iOnePrice = 10;
							GData.PlayAudioClip("013c");
							message = string.Format(_STRINGDATA_.GetString(3540), 10);
						}
					}
					else
					{
						_GAMEVAL_ gameVal = _GAMEVAL_.GetData(20251);
						if (gameVal == null)
						{
							return;
						}
						_ITEMDATA_ itemxml = _ITEMDATA_.GetData((uint)gameVal.Val5);
						if (itemxml == null)
						{
							return;
						}
						string text = string.Format(_STRINGDATA_.GetString(3548), itemxml.pName);
						PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(text);
						return;
					}
					break;
			}
			PopupWnd.Function onSubmit = delegate()
			{
				// count starts at 1 when no popup is open; if the popup value is not a number,
				// int.TryParse sets it to 0.
				int count = 1;
				if (PopupWnd.g_Instance != null)
				{
					int.TryParse(PopupWnd.g_Instance.m_Value, out count);
				}
				TELRELIN.Network.Protocols.GameClient.GameServer.C2M_DrawCard product = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_DrawCard();
				product.uTarget = activity.target;
				product.DrawType = drawType;
				product.nItemExchangeNum = count;
				MainScreenControll.g_Instance.PostPacket(product);
				return true;
			};
			// Item draws let the player choose an exchange amount in the popup, from 1 up to 10;
			// other draws show a cost confirmation, and paid points also show the point type.
			if (xml.eCoinType == _DRAWACTIVITY_.CoinType.Item)
				PopupWnd.Create(2566, PopupWnd.MainType.Confirm, PopupWnd.MinorType.ItemExchange, onSubmit).SetItemExchangeData(itemData, 1, 10);
			else
			{
				PopupWnd mpopupWnd = PopupWnd.Create(3006, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Cost, onSubmit);
				mpopupWnd.SetCostData(targetID, iOnePrice, 3521, message);
				if (xml.eCoinType == _DRAWACTIVITY_.CoinType.PayPoint)
				{
					mpopupWnd.ShowPointCoinType(true);
				}
			}
		}
		/// <summary>
		/// Handles the draw result from the server. A result with no heroes, change items, equips
		/// or items is ignored. Otherwise a loading screen is shown, the result window picked by
		/// the definition's show type becomes the next window, the player's data is reloaded, three
		/// main-screen objects are hidden, and this window is destroyed.
		/// </summary>
		public void M2C_DrawCard(M2C_DrawCard recvparam)
		{
			if (recvparam.heros.Length == 0 && recvparam.ChangeItems.Length == 0 && recvparam.DrawEquips.Length == 0 && recvparam.DrawItems.Length == 0)
			{
				return;
			}
			NowLoading.CreateNowLoading(10f, GData.gameMainObject);
			_DRAWACTIVITY_ xml = _DRAWACTIVITY_.GetData(recvparam.uTarget);
			if (xml == null)
			{
				return;
			}
			switch (xml.eShowType)
			{
				case _DRAWACTIVITY_.ShowType.Show1:
					m_MainScreenControll.m_NextWnd = MakeHeroWnd.Create();
					m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
					MakeHeroWnd.g_Instance.SetData(recvparam);
					m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
					m_MainScreenControll.NextStep();
					break;
				case _DRAWACTIVITY_.ShowType.Show2:
					m_MainScreenControll.m_NextWnd = MakeItemWnd.Create(recvparam);
					m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
					m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
					m_MainScreenControll.NextStep();
					break;
			}
			if (MainScreenControll.g_Instance != null)
			{
				MainScreenControll.g_Instance.LoadSelfData();
				MainScreenControll.g_Instance.m_DisAbleObj[3].SetActive(false);
				MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(false);
				MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(false);
			}
			DestroyImmediate(gameObject);
		}
		/// <summary>
		/// Requests draw odds for the selected tab, checking the hero, equip and item probability
		/// flags in that order and sending only the first nonzero one. The Probability window opens
		/// only when a request was sent.
		/// </summary>
		public void SendGetDrawProbability()
		{
			ShopPageObj obj = PageObjList.ElementAtOrDefault(m_ShopPageIndex);
			if (obj == null)
			{
				return;
			}
			_DRAWACTIVITY_ xml = obj.m_Xml;
			if (xml == null)
			{
				return;
			}
			TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA drawActivityData = m_DBActivityList.FirstOrDefault(x => x.target == xml.id);
			if (drawActivityData == null)
			{
				return;
			}
			if (drawActivityData.DrawHeroProb != 0)
			{
				TELRELIN.Network.Protocols.GameClient.GameServer.C2M_GetDrawInfo data = new C2M_GetDrawInfo();
				data.DrawActivityID = xml.id;
				MainScreenControll.g_Instance.PostPacket(data);
			}
			else if (drawActivityData.DrawEquipProb != 0)
			{
				TELRELIN.Network.Protocols.GameClient.GameServer.C2M_GetDrawEquipInfo data = new C2M_GetDrawEquipInfo();
				data.DrawActivityID = xml.id;
				MainScreenControll.g_Instance.PostPacket(data);
			}
			else if (drawActivityData.DrawItemProb != 0)
			{
				TELRELIN.Network.Protocols.GameClient.GameServer.C2M_GetDrawItemInfo data = new C2M_GetDrawItemInfo();
				data.DrawActivityID = xml.id;
				MainScreenControll.g_Instance.PostPacket(data);
			}
			else
			{
				return;
			}
			Probability.ProbabilityCreate(drawActivityData);
		}
		/// <summary>
		/// Opens the note window as the next screen and hides the shop so it can be shown again
		/// later.
		/// </summary>
		public void ClickNote()
		{
			NoteWnd noteWnd = NoteWnd.Create();
			m_MainScreenControll.m_NextWnd = noteWnd;
			m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
			m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
			gameObject.SetActive(false);
			m_MainScreenControll.NextStep();
		}
		/// <summary>
		/// Scales every particle system under the frame effect uniformly; it does nothing when no
		/// effect exists.
		/// </summary>
		public void SetRankFrameEffect(float objScale)
		{
			if (m_EffectObj == null)
				return;
			ParticleSystem[] PScomponent = m_EffectObj.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem mPS in PScomponent)
			{
				mPS.transform.localScale = new Vector3(objScale, objScale, objScale);
			}
		}
		/// <summary>
		/// While a result window exists, back reopens the shop through the main screen; otherwise
		/// it goes back and destroys this window.
		/// </summary>
		public void OnBackBtn(GameObject obj)
		{
			if (MakeHeroWnd.g_Instance != null || MakeItemWnd.g_Instance != null)
			{
				MainScreenControll.g_Instance.OpenShopWnd();
			}
			else
			{
				Back();
				DestroyImmediate(gameObject);
			}
		}
		private void PressAwardObj(GameObject obj, bool state)
		{
			if (state)
			{
				m_IsPressing = true;
				m_PressingTime = Time.time;
			}
			else
			{
				m_IsPressing = false;
			}
		}
		/// <summary>
		/// Used by the tutorial to click the second page tab, so at least two tabs must exist.
		/// </summary>
		public void TutorialClickShopPageObj()
		{
			PageObjList[1].TutorialClickShopPageObj();
		}
	}
}
