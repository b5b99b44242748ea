/*
 * Drives the stage map window, which has three tabs: main-story chapters, limited-time activity
 * areas and world-boss fights. Each tab rebuilds a list of ChapterObj or FightBossObj entries from
 * the _MAPAREADATA_ and _MAPDATA_ tables, filtered by the player's cleared maps and active
 * activities. Picking a chapter fills a list of MapPointObj stages, and picking a stage opens
 * TeamWnd. TeamWnd then calls back into StageDetailApBtnDelegate, which sends C2M_CreateBattle.
 * Boss entries come in asynchronously: SendFightBossArea posts a request, and M2C_GetFightBossInfo
 * handles the reply. The window also shows player level, AP, currency and party hero sprites, and
 * a single OnBackBtn handler steps back through the tabs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.IO;
using System;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class MainMapWnd : BaseWnd
{
	/// <summary>
	/// Single live window; CreateMainMapWnd returns this while it is set instead of loading a
	/// second copy.
	/// </summary>
	public static MainMapWnd g_Instance = null;

	public GameObject m_MainBtn = null;
	public GameObject m_ActivityBtn = null;
	public GameObject m_FightBossBtn = null;
	
	public UILabel m_Title = null;
	public UISprite m_MainFrame = null; //主線
	public UISprite m_ActivityFrame = null; //活動
	public UISprite m_FightBossFrame = null;
	public UISprite m_MapBG = null;
	public GameObject m_BackBtn = null;

	public UILabel m_Chapter = null;
	public UISprite m_Item = null;

	public GameObject m_PointAreaObj = null;	//關卡點的Obj父組件
	public UIScrollView m_PointObjScrollView = null; //關卡點的Obj的UIScrollView
	public UISlider m_PointObjSlider = null; //關卡點的Obj的UIScrollView
	public UIGrid m_PointObjGrid = null; //關卡點的Obj父組件的Grid

	public UISprite m_PointTitleBG = null;

	public GameObject m_ChapterAreaObj = null;	//章節Obj的父組件：chapter in main
	public UIScrollView m_ChapterScrollView = null; //章節Obj的父組件的UIScrollView
	public UIGrid m_ChapterObjGrid = null;	//章節Obj的父組件的Grid


	public GameObject m_PlayerInfoBtn = null;//头像按钮
	public GameObject m_GiftBtn = null;//礼品按钮
	public GameObject m_APFullBtn = null;//补充体力按钮
	public UILabel m_Level = null;//等级
	public UILabel m_AP = null;//体力
	public UILabel m_APTime = null;
	public UILabel m_Point = null;//重铸点数
	public UILabel m_Money = null;//铜钱

	public UISprite m_BossKeyIcon;
	public UILabel m_BossKey;

	//小紅點
	public UILabel m_NewAwardAmountLabel;

	public GameObject m_SetPointBtn = null;//置點按鈕

	/// <summary>
	/// Stage last chosen for battle, set just before TeamWnd is created from a stage or boss click.
	/// </summary>
	public DB_MAP_DATA m_SelectedMapData = null;

	/// <summary>
	/// Hero sprites spawned by SetTeamHeroSD; they are destroyed and rebuilt on each call.
	/// </summary>
	private List<MainHeroSD> m_MainHeroSDs = new List<MainHeroSD>();
	
	[HideInInspector]
	public List<MapPointObj> m_MapPointObjs = new List<MapPointObj>();

	[HideInInspector]
	public List<ChapterObj> m_ChapterObjs = new List<ChapterObj>();

	[HideInInspector]
	public List<FightBossObj> m_FightBossObjs = new List<FightBossObj>();

	private float m_CloseBlackScreemTime = 0.0f;
	private bool nextHeroImage = true;

	/// <summary>
	/// Hero table rows of the last used team, keyed 0..n-1 with no gaps, so ChangeUISpriteAndIndex
	/// can cycle through them by index.
	/// </summary>
	private Dictionary<int, _HERODATA_> m_TeamHeroXmls = new Dictionary<int, _HERODATA_>();

	/// <summary>
	/// Only ever set here, so every MapPointObj built in ChapterObjDelegate receives difficulty 0.
	/// </summary>
	private byte m_MapDefficult = 0;

	#region Jump
	/// <summary>
	/// The jump flags are set by the static To* helpers and read once by Start or
	/// ResetPositionChapterArea, which clear them after use. m_ToFightBossArea also marks the boss
	/// tab as open, and m_ToAttributeArea marks that the attribute-area list is showing; OnBackBtn
	/// checks both.
	/// </summary>
	private bool m_ToNewPoint = false;	//Jump to New Point
	private bool m_ToLastActivityArea = false;	//Jump to Last Activity Area
	private bool m_ToFightBossArea = false;
	private bool m_ToAttributeArea = false;	//Jump to Attribute Area
	#endregion 

	/// <summary>
	/// Boss id stored by FightBossObjDelegate and sent as lActivityBossID in every C2M_CreateBattle
	/// built afterwards.
	/// </summary>
	private long m_FightBosslID = 0;

	/// <summary>
	/// Handle of the running AP countdown, kept so a restart can stop the old coroutine first and
	/// only one updates the labels.
	/// </summary>
	private Coroutine m_CountDownAPTimeCoroutine = null;

	[HideInInspector]
	public StageDetail m_StageDetail;

	public GameObject m_GetAchievementRewardsButton;

	/// <summary>
	/// Loads the prefab, parents it under the main panel and pushes OnBackBtn onto the shared
	/// back-event stack. If a window already exists, none of this runs and the existing instance is
	/// returned.
	/// </summary>
	public static MainMapWnd CreateMainMapWnd(bool isToLastActivityArea = false)
	{
		if ( g_Instance != null )
			return g_Instance;

		g_Instance = GData.dataLoadManager.LoadUI<MainMapWnd>( "THSGUIEx/MapWnd/MainMapWnd", true );
		g_Instance.transform.parent = GData.m_MainPanel.transform;
		g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
		g_Instance.m_MainScreenControll.m_BackEvent.Push( g_Instance.OnBackBtn );

		return g_Instance;
	}

	/// <summary>
	/// Jump Function To New Stage Area.
	/// </summary>
	/// <returns>The new stage area.</returns>
	public static MainMapWnd ToNewStageArea()
	{
		// The flag is set right after loading, in the same frame and before Unity calls Start, so
		// Start and the chapter coroutine see it. If the window already existed, Start has already
		// run, and the flag waits for the next SetMapPointArea.
		MainMapWnd.CreateMainMapWnd(false);
		g_Instance.m_ToNewPoint = true;
		return g_Instance;
	}

	/// <summary>
	/// Jump Function To Last Activity Area.
	/// </summary>
	/// <returns>The last activity area.</returns>
	public static MainMapWnd ToLastActivityArea()
	{
		MainMapWnd.CreateMainMapWnd(false);
		g_Instance.m_ToLastActivityArea = true;
		return g_Instance;
	}

	/// <summary>
	/// To the battle boss.
	/// </summary>
	/// <returns>The battle boss.</returns>
	public static MainMapWnd ToFightBossArea()
	{
		MainMapWnd.CreateMainMapWnd(false);
		g_Instance.m_ToFightBossArea = true;
		return g_Instance;
	}

	/// <summary>
	/// Start sets up the window once, and the order matters. The boss request goes out early so its
	/// reply can reveal m_FightBossBtn. Button handlers are wired next. Then the tab opens: the
	/// activity jump wins over the boss jump, and with neither flag set the main tab opens.
	/// </summary>
	protected override void Start ()
	{
		//標題文字
		m_Title.text = _STRINGDATA_.GetString( 567 );

		StartCoroutine( GData.SetBGM( "01", true ) );

		//先关闭返回主菜单按钮
		m_BackBtn.SetActive(false);
		m_FightBossBtn.SetActive(false);
		// Counts active FIGHT_BOSS activities; when there are none, no boss request is sent and
		// the boss button stays hidden.
		int bosscount = GData.PlayerParams.m_Activities.FindAll(p => p.IsActive(GData.ServerTime) && p.type == (int)DB_ACTIVITY_DATA.FIGHT_BOSS).Count;
		if(bosscount >0){ SendFightBossArea(); }

		UpDateNewTeamHeroIDs();

		LoadSelfData();
		UIEventListener.Get(m_PlayerInfoBtn).onClick = OnClickSelfData;

		UIEventListener.Get(m_GiftBtn).onClick = (GameObject go)=>{
			MailWnd.Create();
		};
		UIEventListener.Get(m_APFullBtn).onClick = (GameObject go)=>{
			// The purchase confirm appears only when AP is below the limit and paid plus free
			// points cover the refill price; otherwise one of two alert popups is shown.
			if( GData.PlayerParams.m_AP < GData.PlayerParams.GetEnergyLimit() )
			{
				// 判断元宝是否够
				if(GData.PlayerParams.GetPoint()+GData.PlayerParams.GetFreePoint() < _PRICEDATA_.GetEnergyResume())
				{
					//"你的元宝不足"
					 PopupWnd.Create( 3006, PopupWnd.MainType.Alert,  PopupWnd.MinorType.Message ).SetMessageData(339);	
				}
				else
				{
					//"确定使用["ffff00ff]"+_PRICEDATA_.GetEnergyResume().ToString()+"元宝[-]购买单位的能量补充卷吗？"
					 PopupWnd.Create( 3006, PopupWnd.MainType.Confirm,  PopupWnd.MinorType.Message, m_MainScreenControll.EnegyResume).SetMessageData( String.Format(_STRINGDATA_.GetString( 509 ), _PRICEDATA_.GetEnergyResume()) );
				}
			}
			else
			{
				//"已经补满了"
				 PopupWnd.Create( 3006, PopupWnd.MainType.Alert,  PopupWnd.MinorType.Message ).SetMessageData(1093);
			}
		};

		UIEventListener.Get(m_MainBtn).onClick = (GameObject go) =>
		{
			OnMainButtonClick();
		};
		UIEventListener.Get(m_ActivityBtn).onClick = (GameObject x) =>
		{
			OnActivityButtonClick();
		};
		UIEventListener.Get(m_FightBossBtn).onClick = (GameObject x) =>
		{
			OnFightBossBtnClick();
		};

	
		// Counts mails that still carry an award and were sent no more than 30 days before server
		// time; the red-dot label is hidden when the count is 0.
		int haveAwardCount = GData.PlayerParams.GetMailHaveAward()
			.FindAll(r=> r.SendTime.AddDays(30) >= GData.ServerTime )
				.Count;
		
		m_NewAwardAmountLabel.text = haveAwardCount.ToString();
		
		UnityEngineExtension.SetActive( m_NewAwardAmountLabel, haveAwardCount > 0 );

		if( m_ToLastActivityArea )
		{
			OnActivityButtonClick();
		}
		else if(m_ToFightBossArea)
		{
			OnFightBossBtnClick();
		}
		else
		{
			OnMainButtonClick();
		}
		
		CheckSetPointActivity();
		UIEventListener.Get(m_SetPointBtn).onClick = OnClickSetPointBtn;

		SetTeamHeroSD();
	}


	/// <summary>
	/// Each tab handler toggles the frames and boss-key widgets, then rebuilds its list. Only the
	/// boss tab leaves m_ToFightBossArea true.
	/// </summary>
	public void OnMainButtonClick()
	{
		//UI調整
		UnityEngineExtension.SetActive( m_MapBG, false );

		m_Title.text = _STRINGDATA_.GetString( 2001 );
		
		UnityEngineExtension.SetActive( m_MainFrame, true );
		UnityEngineExtension.SetActive( m_ActivityFrame, false );
		UnityEngineExtension.SetActive(m_Item, false);
		UnityEngineExtension.SetActive( m_FightBossFrame, false );
		
		UnityEngineExtension.SetActive( m_BossKey, false );
		UnityEngineExtension.SetActive( m_BossKeyIcon, false );

		m_ToFightBossArea = false;
		//UI調整

		SetMapPointArea();
	}

	public void OnActivityButtonClick()
	{

		//UI調整
		UnityEngineExtension.SetActive( m_MapBG, false );
		
		//關鍵字：活動
		m_Title.text = _STRINGDATA_.GetString( 553 );
		
		UnityEngineExtension.SetActive( m_MainFrame, false );
		UnityEngineExtension.SetActive( m_ActivityFrame, true );
		UnityEngineExtension.SetActive( m_FightBossFrame, false );

		UnityEngineExtension.SetActive( m_BossKey, false );
		UnityEngineExtension.SetActive( m_BossKeyIcon, false );

		m_ToFightBossArea = false;
		//UI調整

		SetActivityMapPointArea();
	}

	public void OnFightBossBtnClick()
	{
		
		//UI調整
		UnityEngineExtension.SetActive( m_MapBG, false );
		
		m_Title.text = _STRINGDATA_.GetString( 1733 );
		
		UnityEngineExtension.SetActive( m_MainFrame, false );
		UnityEngineExtension.SetActive( m_ActivityFrame, false );
		UnityEngineExtension.SetActive(m_Item, false);
		UnityEngineExtension.SetActive( m_FightBossFrame, true );

		UnityEngineExtension.SetActive( m_BossKey, true );
		UnityEngineExtension.SetActive( m_BossKeyIcon, true );
		
		m_ToFightBossArea = true;
		//UI調整
		
		SendFightBossArea();
	}

	/// <summary>
	/// Gets the newest area XI.
	/// </summary>
	/// <returns>The newest area XI.</returns>
	public uint GetNewestAreaXID()
	{
		// Finds the first linked main area (uPreArea or uNextArea nonzero) whose uLastMap has no
		// entry in the player's maps. The scan runs over open main areas in id order. Example:
		// areas 1, 2, 3 linked, with the last map of area 1 cleared and that of area 2 not: the
		// loop stops at area 2 with count 2.
		List<_MAPAREADATA_> xmlAreaDatas = _GAMEDATA_<uint, _MAPAREADATA_>.GetDataList()
			.ToList()
				.FindAll(x=> x.type == _MAPAREADATA_.Type.Main && x.cOpen>0)
					.OrderBy(a => a.id)
						.ToList();

		uint newestAreaXID = 0;
		// Number of areas visited, including the one that ended the loop; the adjustment below
		// uses count-2 as the area just before that one.
		int count = 0;
		foreach (_MAPAREADATA_ area in xmlAreaDatas)
		{
			count++;
			if( area.type != _MAPAREADATA_.Type.Main )
				continue;

			if( area.uPreArea != 0 || area.uNextArea != 0)
			{
				if( !GData.PlayerParams.m_Maps.Values.Any( mp=> mp.uMapXID == area.uLastMap ) )
				{
					newestAreaXID = area.id;
					break;
				}
			}
		}

		//都通關的狀況
		if(newestAreaXID == 0)
		{
			_MAPAREADATA_ xmltArea = xmlAreaDatas.LastOrDefault();
			if(xmltArea !=null)
			{
				if(GData.PlayerParams.m_Maps.Values.Any(mp=>mp.uMapXID == xmltArea.uLastMap))
				{
					newestAreaXID = xmltArea.uLastMap;
				}
			}
		}

		// Clamped to 0 so a stop at the first area still reads index 0. In the example, cut is 0
		// (area 1). If area 1 has a nonzero uNextArea and area 2 has a name, 2 is returned
		// unchanged.
		int cut = count - 2 < 0 ? 0 : count - 2;
		if(xmlAreaDatas[cut].uPreArea == 0 && xmlAreaDatas[cut].uNextArea == 0){ return newestAreaXID; }

		if( string.IsNullOrEmpty(xmlAreaDatas[count - 1].pName) || xmlAreaDatas[cut].uNextArea <= 0 )
		{ newestAreaXID = xmlAreaDatas[cut].id; }


		return newestAreaXID;
	}
	
	//戰敗帷幕下降需要知道是哪個DB_MAP_DATA
	public void RefreshAchievementData( DB_MAP_DATA dbMapData )
	{

		//重置章節總覽當中的成就按鈕
		foreach (ChapterObj mapPointObj in m_ChapterObjs)
		{
		
			// Refreshes every chapter's marker, then only the stage record whose lUID matches,
			// plus the open stage detail if there is one.
			mapPointObj.SetExclamationMark();
		}

		MapPointObj thisMapPointObj = m_MapPointObjs.Find( data => data.m_DBMapData.lUID == dbMapData.lUID );

		if(thisMapPointObj != null)
		{
			thisMapPointObj.RefreshAchievementData(dbMapData);
			
			if(m_StageDetail!=null)
			{
				m_StageDetail.RefreshAchievementData( dbMapData );
			}		
		}

		m_GetAchievementRewardsButton.SetActive(false);
	}
	
	/// <summary>
	/// 重開主線頁面的方式，不會刷新當前已選中的章節
	/// </summary>
	public override void Open()
	{
		// With no window, the window is created through HeroRefreshController; otherwise a hidden
		// window is reactivated. In both cases the main screen is unlocked.
		if(g_Instance==null)
		{
			HeroRefreshController.Set(()=>{
				CreateMainMapWnd();
			});
		}
		else if(g_Instance!=null)
		{
			if(!g_Instance.gameObject.activeInHierarchy)
			{
				UnityEngineExtension.SetActive( g_Instance,true);
			}
			
		}
		
		MainScreenControll.SetLock( false );

	}
	
	/// <summary>
	/// Resume this window.
	/// </summary>
	public override void Resume()
	{
		if(g_Instance==null)
		{
			HeroRefreshController.Set(()=>{
				CreateMainMapWnd();
			});
		}
		else if(g_Instance!=null)
		{
			if(!g_Instance.gameObject.activeInHierarchy)
			{
				UnityEngineExtension.SetActive( g_Instance,true);
			}
			
		}
		
		MainScreenControll.SetLock( false );
	}
	
	//清除章節列表與關卡列表
	private void ClearChapterObjects()
	{
		foreach (var obj in m_ChapterObjs) 
		{
			GameObject.Destroy(obj.gameObject);
		}
		m_ChapterObjs.Clear();
				
		foreach (var obj in m_FightBossObjs)
		{
			GameObject.Destroy(obj.gameObject);
		}
		m_FightBossObjs.Clear();
	}
	
	//設置主線關卡點區域
	private void SetMapPointArea()
	{
		// Lists every linked, open main chapter up to the newest reachable one, newest first.
		ClearChapterObjects();

		uint newestAreaXID = GetNewestAreaXID();
		List<_MAPAREADATA_> xmlAreaDatas = _GAMEDATA_<uint, _MAPAREADATA_>.GetDataList()
			.ToList()
				.FindAll(r=> r.id <= newestAreaXID && (r.uPreArea!=0 || r.uNextArea!=0) && r.cOpen>0)
					.OrderByDescending(r=>r.id)
					.ToList();

		int index = 1;
		foreach (_MAPAREADATA_ area in xmlAreaDatas)
		{
			ChapterObj chapterObj = GData.dataLoadManager.LoadUI<ChapterObj>( "THSGUIEx/MapWnd/ChapterObj", true );
			// Zero-padded three-digit names (001, 002, ...) keep string order the same as list
			// order up to 999 entries.
			chapterObj.name = index.ToString("D3");
			chapterObj.transform.parent = m_ChapterObjGrid.transform;
			chapterObj.transform.localPosition = new Vector3(0f, 0f, -10f);
			chapterObj.gameObject.AddComponent( typeof(UIDragScrollView) );
			chapterObj.SetMapPointObj( area, ChapterObjDelegate );
			
			m_ChapterObjs.Add(chapterObj);
			index++;
		}
		
		// The true flag lets ResetPositionChapterArea act on m_ToNewPoint after layout.
		StartCoroutine( ResetPositionChapterArea(true,false) );

	}
	
	//設置活動關卡點區域
	private void SetActivityMapPointArea()
	{
		// Activity and attribute areas are shown only while an active LIMITED_POINT activity
		// targets their area id.
		ClearChapterObjects();

		m_ToAttributeArea = false;
		
		List<_MAPAREADATA_> actAreaDatas = new List<_MAPAREADATA_>();
		List<_MAPAREADATA_> attributeAreaData = new List<_MAPAREADATA_>();

		List<_MAPAREADATA_> xmlAreaDatas = _GAMEDATA_<uint, _MAPAREADATA_>.GetDataList()
			.ToList()
				.FindAll( data=>(data.type == _MAPAREADATA_.Type.Activity || data.type == _MAPAREADATA_.Type.Attribute) && data.cOpen == 1 );

		List<DB_ACTIVITY_DATA> dbActivityDatas = GData.PlayerParams.m_Activities.FindAll(data=>data.type == (int)DB_ACTIVITY_DATA.LIMITED_POINT && data.IsActive(GData.ServerTime));

		foreach (_MAPAREADATA_ mapAreaData in xmlAreaDatas)
		{
			if( dbActivityDatas.Any( data => data.target == mapAreaData.id ) )
			{
				if( mapAreaData.type == _MAPAREADATA_.Type.Activity )
					actAreaDatas.Add( mapAreaData );
				else
					attributeAreaData.Add( mapAreaData );
			}
		}

		int index = 1;
		foreach (_MAPAREADATA_ mapAreaData in actAreaDatas)
		{
			ChapterObj chapterObj = GData.dataLoadManager.LoadUI<ChapterObj>( "THSGUIEx/MapWnd/ChapterObj", true );
			chapterObj.name = "ChapterObjC" + index.ToString("D3");
			chapterObj.transform.parent = m_ChapterObjGrid.transform;
			chapterObj.transform.localPosition = new Vector3(0f, 0f, -10f);
			chapterObj.gameObject.AddComponent( typeof(UIDragScrollView) );
			chapterObj.SetMapPointObj( mapAreaData, ChapterObjDelegate );
			
			m_ChapterObjs.Add(chapterObj);
			index++;
		}

		// All qualifying attribute areas share one entry; clicking it opens
		// SetAttributeMapPointArea instead of a stage list.
		if( attributeAreaData.Count > 0 )
		{
			ChapterObj chapterObj = GData.dataLoadManager.LoadUI<ChapterObj>( "THSGUIEx/MapWnd/ChapterObj", true );
			chapterObj.name = "ChapterObj_Attribute";
			chapterObj.transform.parent = m_ChapterObjGrid.transform;
			chapterObj.transform.localPosition = new Vector3(0f, 0f, -10f);
			chapterObj.gameObject.AddComponent( typeof(UIDragScrollView) );
			chapterObj.SetMapAttributeObj( attributeAreaData, SetAttributeMapPointArea );		
			
			m_ChapterObjs.Add(chapterObj);
		}

		StartCoroutine( ResetPositionChapterArea(false,true) );
	}

	//設置屬性關卡
	private void SetAttributeMapPointArea()
	{
		ClearChapterObjects();
		
		List<_MAPAREADATA_> actAreaDatas = new List<_MAPAREADATA_>();

		List<_MAPAREADATA_> xmlAreaDatas = _GAMEDATA_<uint, _MAPAREADATA_>.GetDataList()
			.ToList()
				.FindAll( data=>( data.type == _MAPAREADATA_.Type.Attribute) && data.cOpen == 1 );
		
		List<DB_ACTIVITY_DATA> dbActivityDatas = GData.PlayerParams.m_Activities.FindAll(data=>data.type == (int)DB_ACTIVITY_DATA.LIMITED_POINT && data.IsActive(GData.ServerTime));
		
		foreach (_MAPAREADATA_ mapAreaData in xmlAreaDatas)
		{
			if( dbActivityDatas.Any( data => data.target == mapAreaData.id ) )
			{
				actAreaDatas.Add( mapAreaData );
			}
		}
		
		int index = 1;
		foreach (_MAPAREADATA_ mapAreaData in actAreaDatas)
		{
			ChapterObj chapterObj = GData.dataLoadManager.LoadUI<ChapterObj>( "THSGUIEx/MapWnd/ChapterObj", true );
			chapterObj.name = "ChapterObjC" + index.ToString("D3");
			chapterObj.transform.parent = m_ChapterObjGrid.transform;
			chapterObj.transform.localPosition = new Vector3(0f, 0f, -10f);
			chapterObj.gameObject.AddComponent( typeof(UIDragScrollView) );
			chapterObj.SetMapPointObj( mapAreaData, ChapterObjDelegate );
			
			m_ChapterObjs.Add(chapterObj);
			index++;
		}
		// Set after the list is built so OnBackBtn knows to return to the attribute list or the
		// activity tab.
		m_ToAttributeArea = true;
		StartCoroutine( ResetPositionChapterArea(false,true) );
	}
	
	private void SendFightBossArea()
	{
		C2M_GetFightBossInfo data = new C2M_GetFightBossInfo();
		MainScreenControll.g_Instance.PostPacket(data);
	}
	
	/// <summary>
	/// Reply to SendFightBossArea. The boss button is hidden first and shown again only if the
	/// first boss's map and area rows exist. A missing row sends an open boss tab back to the main
	/// tab. The list is rebuilt only while the boss tab is open, so a reply received on another tab
	/// just updates the button.
	/// </summary>
	public void M2C_GetFightBossInfo(M2C_GetFightBossInfo data)
	{
		m_FightBossBtn.SetActive(false);

		if(data==null || data.FightBossInfos.Length == 0){ if(m_ToFightBossArea){ OnMainButtonClick(); } return; }
		
		_MAPDATA_ mapdata = _GAMEDATA_<uint, _MAPDATA_>.GetData( data.FightBossInfos[0].bossData.uMapXID );
		if(mapdata==null){ if(m_ToFightBossArea){ OnMainButtonClick(); } return; }

		_MAPAREADATA_ mapAreaData =  _GAMEDATA_<uint, _MAPAREADATA_>.GetData( mapdata.uAreaXID );
		if( mapAreaData == null){ if(m_ToFightBossArea){ OnMainButtonClick(); } return; }

		m_FightBossBtn.SetActive(true);

		if(!m_ToFightBossArea){ return; }

		ClearChapterObjects();
		foreach (MapPointObj mapPointObj in m_MapPointObjs)
		{ Destroy( mapPointObj.gameObject ); }
		m_MapPointObjs.Clear();

		m_Chapter.text = mapAreaData.pName;

		//道具
		int keyNum = 0;
		// The key count is the sum of Num over owned items whose cType is 29.
		GData.PlayerParams.m_Items.ToList().FindAll(x=>x.Value.ItemData.cType==29).ForEach(x=>{keyNum+=x.Value.Num;});
		m_BossKey.text = keyNum.ToString();

		//背景
		if( !string.IsNullOrEmpty( mapAreaData.pAtlas ) )
		{
			m_MapBG.atlas = GData.dataLoadManager.LoadAtlas( mapAreaData.pAtlas );
			m_MapBG.spriteName = "Large";
			m_MapBG.MakePixelPerfect();
			UnityEngineExtension.SetActive( m_MapBG, true );

			m_PointTitleBG.atlas = GData.dataLoadManager.LoadAtlas( mapAreaData.pAtlas );
			m_PointTitleBG.spriteName = "Small";
		}


		List<DB_FIGHTBOSSINFO_DATA>  showBoss=new List<DB_FIGHTBOSSINFO_DATA>();
		//the player's own boss first
		DB_FIGHTBOSSINFO_DATA selfFightBoss=data.FightBossInfos.FirstOrDefault(s=>s.bossData.sPlayerInviteId==GData.PlayerParams.m_pInviteId);
		if(selfFightBoss!=null)		showBoss.Add(selfFightBoss);
		//the other bosses ordered by death time
		var boss=data.FightBossInfos.Where(x=>x.bossData.sPlayerInviteId!=GData.PlayerParams.m_pInviteId).OrderBy( s=>s.bossData.DeathTime ).ToList();
		if(boss.Count>0)		showBoss.AddRange(boss);


		foreach (DB_FIGHTBOSSINFO_DATA fightBossInfoData in showBoss)
		{
			FightBossObj fightBossObj = FightBossObj.Create( m_PointObjGrid.transform );
			fightBossObj.SetData( fightBossInfoData, FightBossObjDelegate );		
			StartCoroutine( fightBossObj.TimeCountdown() );
			m_FightBossObjs.Add(fightBossObj);
		}

		StartCoroutine( ResetPositionPointArea() );
	}
	
	/// <summary>
	/// Waits one frame so newly created children exist before the scroll view and grid are reset.
	/// After that it handles a pending jump. The caller's flag must match the list just built:
	/// new-point jumps only after a main list, last-activity jumps only after an activity list.
	/// </summary>
	IEnumerator ResetPositionChapterArea(bool bNewPointCheck = false, bool bLastActivityAreaCheck = false)
	{
		m_ChapterAreaObj.SetActive(true);
		m_PointAreaObj.SetActive(false);
		
		yield return new WaitForEndOfFrame();
		
		//UI調整
		m_ChapterScrollView.ResetPosition();
		m_ChapterObjGrid.Reposition();
		
		//Jump to New Point Area.
		if(bNewPointCheck && m_ToNewPoint)
		{
			m_ToNewPoint = false;
			
			// LastEnterMapID is written by StageDetailApBtnDelegate; 0 gives no map row and skips
			// the jump.
			uint unLastMapXID = Convert.ToUInt32(PlayerPrefs.GetInt("LastEnterMapID", 0));
			_MAPDATA_ lastMapData = _GAMEDATA_<uint,_MAPDATA_>.GetData(unLastMapXID);
			
			if(lastMapData!=null)
			{
				_MAPAREADATA_ lastMapAreaData = _GAMEDATA_<uint, _MAPAREADATA_>.GetData( lastMapData.uAreaXID );
				if(lastMapAreaData.type == _MAPAREADATA_.Type.Main)
				{
					// Highest map id the player holds across all linked main areas.
					uint newestMapXID = 0;
					_MAPAREADATA_[] areaDatas = _GAMEDATA_<uint, _MAPAREADATA_>.GetDataList()
						.ToList()
							.FindAll( data=>data.type == _MAPAREADATA_.Type.Main && data.cOpen>0 )
								.OrderBy(data=>data.id)
									.ToArray();
					
					foreach( _MAPAREADATA_ areaData in areaDatas )
					{
						if( areaData.uPreArea == 0 && areaData.uNextArea == 0 )
						{ continue; }

						foreach (DB_MAP_DATA item in GData.PlayerParams.m_Maps.Values)
						{
							_MAPDATA_ itemMapData = _GAMEDATA_<uint,_MAPDATA_>.GetData(item.uMapXID);
							if(itemMapData != null && itemMapData.uAreaXID == areaData.id && newestMapXID < itemMapData.id)
							{
								newestMapXID = itemMapData.id;
							}
						}
						
					}

					ChapterObj chapterObj = null;
					// If the last map entered is also the newest one and the last map of its area,
					// and a next area exists, the next chapter opens; otherwise the chapter of the
					// last map opens.
					if( newestMapXID == unLastMapXID && lastMapAreaData.uLastMap == unLastMapXID && lastMapAreaData.uNextArea != 0)
					{
						chapterObj = m_ChapterObjs.Find( r=> r.m_MapAreaXml.id == lastMapAreaData.uNextArea );
					}
					else
					{
						chapterObj = m_ChapterObjs.Find( r=> r.m_MapAreaXml.id == lastMapData.uAreaXID );
					}
					
					if(chapterObj != null)
					{
						chapterObj.ClickMapPointObj(null);

						if(newestMapXID != unLastMapXID)
						{
							// Slider position is index/(count-1). Example: 5 points with the map
							// at index 3 gives 3/4 = 0.75. A missing map gives index -1, a
							// negative value that Mathf.Lerp clamps to 0.
							int lastMapIndex = m_MapPointObjs.FindIndex( x=>x.m_MapData.id == unLastMapXID);
							float mapObjSliderValue_pre = m_MapPointObjs.Count>1 ? (float)lastMapIndex/(m_MapPointObjs.Count-1):0;
							StartCoroutine( ResetSlider(m_PointObjSlider,Mathf.Lerp(0,1,mapObjSliderValue_pre)));
						}
						else
						{
							StartCoroutine( ResetSlider(m_PointObjSlider,0));
						}
					}
				}
			}
		}
		
		//Jump to Last Activity Area.
		if(bLastActivityAreaCheck && m_ToLastActivityArea)
		{
			// Cleared before the calls below; they start new chapter coroutines, and with the flag
			// cleared those do not jump again.
			m_ToLastActivityArea = false;
			
			uint unMapDataXID = Convert.ToUInt32(PlayerPrefs.GetInt("LastEnterMapID", 0));
			_MAPDATA_ mapData = _GAMEDATA_<uint,_MAPDATA_>.GetData(unMapDataXID);
			
			if(mapData != null)
			{
				_MAPAREADATA_ mapAreaData = _GAMEDATA_<uint, _MAPAREADATA_>.GetData( mapData.uAreaXID );
				if(mapAreaData.type == _MAPAREADATA_.Type.Activity && m_ChapterObjs.Count > 0)
				{
					ChapterObjDelegate( mapAreaData );
				}else if(mapAreaData.type == _MAPAREADATA_.Type.Attribute)
				{
					// For an attribute area the activity tab is shown and the attribute list built
					// before the stage list opens, so back navigation has the right state.
					OnActivityButtonClick();
					SetAttributeMapPointArea();
					ChapterObjDelegate( mapAreaData );
				}
				uint unNewestMapXID = 0;
				foreach (DB_MAP_DATA item in GData.PlayerParams.m_Maps.Values)
				{
					_MAPDATA_ itemMapData = _GAMEDATA_<uint,_MAPDATA_>.GetData(item.uMapXID);
					if(itemMapData != null && itemMapData.uAreaXID == mapAreaData.id && unNewestMapXID < itemMapData.id)
					{
						unNewestMapXID = itemMapData.id;
					}
				}
				
				if(unNewestMapXID != unMapDataXID)
				{
					int lastMapIndex = m_MapPointObjs.FindIndex( x=>x.m_MapData.id == unMapDataXID);
					float mapObjSliderValue_pre = m_MapPointObjs.Count > 1 ? (float)lastMapIndex/(m_MapPointObjs.Count-1):0;
					StartCoroutine( ResetSlider(m_PointObjSlider,Mathf.Lerp(0,1,mapObjSliderValue_pre)));
				}
				else
				{
					StartCoroutine( ResetSlider(m_PointObjSlider,0));
				}
			}
		}
	}
	
	/// <summary>
	/// Both areas are hidden for a frame, then the point area is shown and its scroll, grid and
	/// slider are reset.
	/// </summary>
	IEnumerator ResetPositionPointArea()
	{
		//UI調整
		m_ChapterAreaObj.SetActive(false);
		m_PointAreaObj.SetActive(false);
		
		m_GetAchievementRewardsButton.SetActive(false);

		yield return new WaitForEndOfFrame();
		
		m_PointAreaObj.SetActive(true);
		
		
		m_PointObjScrollView.ResetPosition();
		m_PointObjGrid.repositionNow = true;
		
		m_PointObjSlider.value = 0;
		//UI調整
	}
	
	//FightBoss / Open Info
	public void FightBossObjDelegate(FightBossObj aFightBossObj)
	{
		GData.PlayAudioClip( "010b" );
		if(TeamWnd.g_Instance){ return; }

		Action Callback = delegate() 
		{
			m_FightBosslID = aFightBossObj.m_InfoData.bossData.id;
			m_SelectedMapData = aFightBossObj.m_DBMapData;
			TeamWnd.Create(TeamWnd.OpenType.BattleEdit, TeamWnd.ActionMode.FightBoss, aFightBossObj.m_DBMapData, StageDetailApBtnDelegate);
		};

		HeroRefreshController.Set(Callback);
	}

	//進入關卡流程
	public void MapPointObjDelegate( DB_MAP_DATA dbMapData, MapPointObj aMapPointObj)
	{
		GData.PlayAudioClip( "010b" );
		if(TeamWnd.g_Instance){ return; }

		HeroWalk(dbMapData);
	}
	
	//關卡詳情
	public void OpenStageDetail(DB_MAP_DATA dbMapData)
	{


		// The detail view is placed at z -1600 under this window, and its CloseWnd is pushed so
		// the next back press closes it first.
		m_StageDetail = GData.dataLoadManager.LoadUI<StageDetail> ("THSGUIEx/MapWnd/StageDetail", true);
		m_StageDetail.transform.SetParent(transform);
		m_StageDetail.transform.localPosition = new Vector3 (0f, 0f, -1600f);
		m_StageDetail.SetMapData (dbMapData);
		g_Instance.m_MainScreenControll.m_BackEvent.Push (m_StageDetail.CloseWnd);
	}
	
	/// <summary>
	/// Replaces the current boss and stage entries with the maps of one area that pass
	/// MapAlreadyPass, highest id first. World-boss areas request boss data instead of building
	/// stage entries.
	/// </summary>
	public void ChapterObjDelegate( _MAPAREADATA_ mapAreaData )
	{
		

		m_ChapterAreaObj.SetActive(false);
		foreach (FightBossObj fightBossObj in m_FightBossObjs)
		{ Destroy( fightBossObj.gameObject ); }
		m_FightBossObjs.Clear();
		
		foreach (MapPointObj mapPointObj in m_MapPointObjs)
		{ Destroy( mapPointObj.gameObject ); }
		m_MapPointObjs.Clear();
		
		var xmlMapDatas = _GAMEDATA_<uint,_MAPDATA_>.GetDataList()
			.Where( r=> r.uAreaXID == mapAreaData.id 	//區域ID要等於本身
						&& MapAlreadyPass(r) )			//該關卡要顯示
							.OrderByDescending( r=> r.id );	//透過ID值排序
		
		
		//UI調整
		if( mapAreaData != null && mapAreaData.pAtlas != string.Empty )
		{
			m_MapBG.atlas = GData.dataLoadManager.LoadAtlas( mapAreaData.pAtlas );
			m_MapBG.spriteName = "Large";
			m_MapBG.MakePixelPerfect();
			UnityEngineExtension.SetActive( m_MapBG, true );

			m_PointTitleBG.atlas = GData.dataLoadManager.LoadAtlas( mapAreaData.pAtlas );
			m_PointTitleBG.spriteName = "Small";
		}


		m_PointAreaObj.SetActive(true);

		m_Chapter.text = mapAreaData.pName;

		if(mapAreaData.type == _MAPAREADATA_.Type.Main)
		{
			m_Title.text = _STRINGDATA_.GetString( 2001 );
		}
		else
		if( mapAreaData.type == _MAPAREADATA_.Type.ActivityWorldBoss )
		{ 
			m_Title.text = _STRINGDATA_.GetString( 1733 ); 
		}
		else 
		{
			m_Title.text = _STRINGDATA_.GetString( 553 );
		}
		
		//隱藏領成就獎勵btn
		m_GetAchievementRewardsButton.SetActive(false);
			
		//建立關卡，戰鬥boss關卡與一般關卡使用的Prefab是不一樣的
		if( mapAreaData.type == _MAPAREADATA_.Type.ActivityWorldBoss )
		{
			SendFightBossArea();
		}
		else
		{
			foreach (_MAPDATA_ mapData in xmlMapDatas)
			{
				MapPointObj mapPointObj = GData.dataLoadManager.LoadUI<MapPointObj>( "THSGUIEx/MapWnd/MapPointObj", true );
				mapPointObj.transform.parent = m_PointObjGrid.transform;
				mapPointObj.transform.localPosition = new Vector3(0f, 0f, -10f);
				mapPointObj.gameObject.AddComponent( typeof(UIDragScrollView) );
				mapPointObj.SetMapPointObj( mapData, m_MapDefficult, MapPointObjDelegate, OpenStageDetail);
				m_MapPointObjs.Add(mapPointObj);
			}
			
			//狀態
			//----------------------------------
			if(!string.IsNullOrEmpty( mapAreaData.stItemSprite ))
			{
				// The item icon is shown only when the area names a sprite; the sprite comes from
				// the Item1 atlas.
				UIAtlas ia =  GData.dataLoadManager.LoadAtlas( "Data/ICON/Item1/Item1" );
				if( ia != null )
				{
					m_Item.atlas = ia;
					m_Item.spriteName = mapAreaData.stItemSprite;
					m_Item.MakePixelPerfect();
				}
				UnityEngineExtension.SetActive( m_Item, true );
			}else{ UnityEngineExtension.SetActive(m_Item, false); }
			
			//----------------------------------
			m_PointObjGrid.repositionNow = true;
			StartCoroutine( ResetSlider(m_PointObjSlider,0));
			
		}
	}
	
	/// <summary>
	/// Setting the value after the frame ends lets the grid finish laying out first.
	/// </summary>
	IEnumerator ResetSlider( UISlider obj,
	                         float mapPointObjSliderValueToSet)
	{
		yield return new WaitForEndOfFrame();
		obj.value = mapPointObjSliderValueToSet;
	}
	
	//判斷是否通關
	private bool MapAlreadyPass(_MAPDATA_ map)
	{
		// A map is visible when its uPreOpen map appears in the player's maps, or when uPreOpen is
		// 0.
		bool  result = false;
		uint preMapXid = map.uPreOpen;
			if(GData.PlayerParams.m_Maps.Values.ToList().Any(r=>r.uMapXID==preMapXid )) {result=true;}
			if(GData.PlayerParams.m_Maps.Values.ToList().Any(r=>r.uMapXID==map.id) &&  GData.PlayerParams.m_Maps.Values.ToList().Any(r=>r.uMapXID==preMapXid )){ result=true;}
			if(map.uPreOpen==0){ result=true;} //一開始就打開
		return result;
		
	}
	
	/// <summary>
	/// Heros walking.
	/// </summary>
	/// <param name="dbMapData">Map data.</param>
	private void HeroWalk( DB_MAP_DATA dbMapData )
	{
		Action Callback = delegate()
		{ 
			m_SelectedMapData = dbMapData;
			TeamWnd.Create(TeamWnd.OpenType.BattleEdit, TeamWnd.ActionMode.Main, dbMapData, StageDetailApBtnDelegate); 
		};

		HeroRefreshController.Set(Callback);
	}

	/// <summary>
	/// Battle entry point called by TeamWnd. An empty selection falls back to the heroes of party
	/// iParty, and any chosen hero on exploration cancels with an alert. The map id is saved for
	/// the jump helpers. The battle request is sent at once, or after DialogWnd when the pre-battle
	/// talk is not yet in the player's dialog list.
	/// </summary>
	public void StageDetailApBtnDelegate(DB_MAP_DATA dbMapData, List<long> heroUIDs, int iParty, string supInviteID = "", C2M_CreateBattle.BattleType cBattleType = C2M_CreateBattle.BattleType.SELF_BATTLE)
	{
		//檢查：當沒選中英雄時，會使用離開本次隊伍配置的最後一名英雄
		if(heroUIDs.Count==0)
		{
			GData.PlayerParams.GetHerosByParty(iParty)
				.Values
					.ToList()
						.ForEach(r=> heroUIDs.Add(r.lUniqueID) );
		}	

		foreach( var heroUID in heroUIDs )
		{
			DB_HERO_DATA db_hero_data = new DB_HERO_DATA();
			if( GData.PlayerParams.m_Heros.TryGetValue( heroUID, out db_hero_data ) )
			{
				if( GData.PlayerParams.IsExploreHero( db_hero_data.lUniqueID))
				{
					//"你不能出战正出刀在探险的英雄！"
					PopupWnd.Create( 3006, PopupWnd.MainType.Alert,  PopupWnd.MinorType.Message ).SetMessageData(7028);	
					return;
				}
			}
		}

		_MAPDATA_ aMapData = _GAMEDATA_<uint,_MAPDATA_>.GetData( dbMapData.uMapXID );
		if( aMapData == null )
		{ return; }

		PlayerPrefs.SetInt( "LastEnterMapID", Convert.ToInt32( dbMapData.uMapXID ) );

		Action Callback = delegate() 
		{
			C2M_CreateBattle createBattle = new C2M_CreateBattle();
			createBattle.cBattleType = (byte)cBattleType;
			createBattle.lMapUID = dbMapData.lUID;
			createBattle.uMapID = dbMapData.uMapXID;
			createBattle.cMapDifficulty = dbMapData.cMapDifficulty;
			createBattle.cParty = iParty;
			createBattle.aHeroUIDs = heroUIDs.ToArray();
			createBattle.sSupportInviteID = supInviteID;
			// FriendLocation defaults to 5 when never saved.
			createBattle.nFriendLocation = PlayerPrefs.GetInt("FriendLocation",5);
			createBattle.lActivityBossID = m_FightBosslID;
			MainScreenControll.g_Instance.SendCreateBattle(createBattle);

		};

		if(TutorialWnd.g_Instance != null)
		{ TutorialWnd.g_Instance.m_SupInviteID = supInviteID; }

		//首次進入檢查有沒有劇情
		if(aMapData.uPreBattleTalk != 0)
		{
			//是否已看過劇情
			DB_DIALOG_DATA dbDialog = GData.PlayerParams.m_DBDialogDataList.Find( x => x.unXmlID == aMapData.uPreBattleTalk ) as DB_DIALOG_DATA;
			if( dbDialog != null )
			{
				Callback();
			}
			else
			{
				DialogWnd.Create(aMapData.uPreBattleTalk, Callback);
			}
		}
		else
		{
			Callback();
		}
	}
	
	/// <summary>
	/// Handles the back key one level at a time. The TeamWnd branch closes it, with a confirm when
	/// no slot has a hero. The boss tab and the chapter list close this window. The stage list
	/// returns to the chapter list, and the attribute list returns to the activity tab. Every
	/// branch that keeps the window open pushes OnBackBtn again, so the next back press comes here.
	/// </summary>
	public void OnBackBtn(GameObject obj)
	{
		MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive (true);
		MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive (true);

		TeamWnd teamWnd = TeamWnd.g_Instance;
		if((teamWnd != null))
		{
			if(!teamWnd.m_cuiTeamHeroList.Any(data => data.m_dbHeroData != null))
			{
				PopupWnd.Function func = ()=>
				{
					DestroyImmediate(teamWnd.gameObject);
					return true;
				};
				
				PopupWnd.Create( 3006, PopupWnd.MainType.Confirm,  PopupWnd.MinorType.Message, func).SetMessageData(2064);
			}
			else
			{
				DestroyImmediate(teamWnd.gameObject);
			}
			m_MainScreenControll.m_BackEvent.Push (OnBackBtn);
		}
		else if(m_ToFightBossArea)
		{
			Back();
			DestroyImmediate(gameObject);
		}
		else
		if( m_PointAreaObj != null && m_PointAreaObj.activeSelf )
		{
			m_PointAreaObj.SetActive(false);			
			m_Chapter.text = string.Empty;
			m_ChapterAreaObj.SetActive(true);
			m_MainScreenControll.m_BackEvent.Push (OnBackBtn);
			
			if( m_ToAttributeArea )
			{
				SetAttributeMapPointArea();
			}

			UnityEngineExtension.SetActive( m_MapBG, false );

			m_Title.text = _STRINGDATA_.GetString( 567 );
		}
		else if( m_ToAttributeArea )
		{
			OnActivityButtonClick();
			m_MainScreenControll.m_BackEvent.Push (OnBackBtn);
		}
		else 
		if( m_ChapterAreaObj != null && m_ChapterAreaObj.activeSelf )
		{
			Back();
			DestroyImmediate(gameObject);
		}
	}

	//依照設置的隊列紀錄下來
	public void UpDateNewTeamHeroIDs()
	{
		m_TeamHeroXmls.Clear();

		int index = GData.PlayerParams.GetLastUseTeamIndex();
		// ElementAtOrDefault yields 0 when the team index is past acParty's end, so such heroes
		// count as outside the team.
		List<DB_HERO_DATA> dbheroBufferList = GData.PlayerParams.m_Heros.Values.ToList()
			.Where( dbhero => dbhero.HeroData != null && dbhero.acParty.ElementAtOrDefault(index) != 0 )
				.ToList(); //避免id=0時產生的面部
	
		for(int i = 0;i<dbheroBufferList.Count;i++)
		{
			m_TeamHeroXmls.Add(i, dbheroBufferList[i].HeroData);
		}
	}

	//Summon main hero
	public void SetTeamHeroSD()
	{
		foreach (MainHeroSD heroSd in m_MainHeroSDs)
		{
			Destroy( heroSd.gameObject );
		}
		m_MainHeroSDs.Clear();
		
		int index = GData.PlayerParams.GetLastUseTeamIndex();
		List<DB_HERO_DATA> dbHeroList = GData.PlayerParams.m_Heros.Values.ToList()
				.Where( dbhero => dbhero.HeroData != null && dbhero.acParty.ElementAtOrDefault(index) != 0 )
				.ToList();
		int count = 0;

		foreach (DB_HERO_DATA dbHero in dbHeroList)
		{
			if(null == dbHeroList) continue;
			// count stops growing at 4, so at most four sprites are made, parked at
			// (-2048,-2048,500) until SetSDPosition places them.
			if (count > 3) continue;
			MainHeroSD isHero = GData.dataLoadManager.LoadUI<MainHeroSD>("THSGUIEx/MainScreen/MainHeroSD", true);

			isHero.SetData(dbHero, MainHeroSD.SDType.MainMap);
			isHero.transform.parent = (this.gameObject as GameObject).transform;
			isHero.transform.localPosition = new Vector3(-2048, -2048, 500);

			m_MainHeroSDs.Add(isHero);
			count++;
		}
		//检查当前界面是否显式中,避免協程錯誤
		if(gameObject.activeSelf){
			StartCoroutine(SetMainHeroSDPosition());
		}else//否則就直接設置位置
		{
			SetSDPosition();
		}
	}

	private IEnumerator SetMainHeroSDPosition()
	{
		yield return new WaitForEndOfFrame();
		SetSDPosition();
	}

	private void SetSDPosition()
	{
		int index = GData.PlayerParams.GetLastUseTeamIndex();
		foreach (MainHeroSD hero in m_MainHeroSDs)
		{
			// Party slots 1 to 4 each get a fixed spot; any other value leaves the sprite at its
			// parked position.
			switch (hero.m_DBhero.acParty.ElementAtOrDefault(index))
			{
			case 1:
				hero.transform.localPosition = new Vector3 (-500f, 75f, -60f);
				break;
			case 2:
				hero.transform.localPosition = new Vector3 (-250f, 75f, -80f);
				break;
			case 3:
				hero.transform.localPosition = new Vector3 (-370f, -175f, -70f);
				break;
			case 4:
				hero.transform.localPosition = new Vector3 (-120f, -175f, -50f);
				break;
			}
		}
	}

	//主英雄：右鍵setting出來的那個英雄
	public bool SetTeamHeroIcon(int key, UISprite pic)
	{
		_HERODATA_ xml = null;
		if( m_TeamHeroXmls.TryGetValue( key, out xml ) == false )
			return false;

		pic.atlas = GData.dataLoadManager.LoadAtlas("Data/MERC/face/" + xml.id + "/face");
		pic.spriteName = "large-1";
		pic.MakePixelPerfect();

		//UI調整：根據圖片寬度定位
		float widthTemp = xml.nFacePos[0] - (pic.width/2f);
		float localXPosition = -300f - widthTemp;
		//UI調整
		pic.transform.localPosition = new Vector3(localXPosition, pic.transform.localPosition.y, pic.transform.localPosition.z);

		if(gameObject.activeSelf && pic.atlas != null)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Moves index to the next key present in m_TeamHeroXmls, wrapping from max-1 to 0, and stops
	/// at the start index if none is found. Example: max 4, index 2, keys {0,1}: 3 is missing, 0 is
	/// found, so index becomes 0.
	/// </summary>
	public void ChangeUISpriteAndIndex(ref int index, int max, ref UISprite pic)
	{
		_HERODATA_ xml = null;
		int noChange = index;
		do
		{
			if(index == max - 1)
				index = 0;
			else
				index = index + 1;

		} while (index != noChange && !m_TeamHeroXmls.TryGetValue( index, out xml ) );

	}
	
	public void LoadSelfData()
	{
		m_Level.text = GData.PlayerParams.m_iLevel.ToString();
		m_Point.text = GData.GetValueToString( GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint() );
		m_AP.text = GData.PlayerParams.GetTotalAP().ToString() + "/"+GData.PlayerParams.GetEnergyLimit().ToString();
		if(GData.PlayerParams.GetTotalAP() >= GData.PlayerParams.GetEnergyLimit())
		{
			m_APTime.text = "00:00";
		}else
		{
			// Both values are in ticks, and 1800000000 ticks is 180 seconds. Example: last AP gain
			// 60 s ago gives 120 s left, shown as 02:00. Math.Max keeps the tick count
			// non-negative, which DateTime requires.
			m_APTime.text = new DateTime(Math.Max(0L, GData.PlayerParams.m_lLastAPTime + 1800000000L - GData.ServerTime.Ticks)).ToString("mm:ss");
		}
		if(m_CountDownAPTimeCoroutine != null)
			StopCoroutine(m_CountDownAPTimeCoroutine);
		m_CountDownAPTimeCoroutine = StartCoroutine(CountDownAPTime());
		m_Money.text = GData.GetValueToString( GData.PlayerParams.m_lMoney );		
	}

	private IEnumerator CountDownAPTime()
	{
		// Refreshes once a second and ends as soon as AP reaches the limit, leaving the last text
		// in place.
		while(GData.PlayerParams.GetTotalAP() < GData.PlayerParams.GetEnergyLimit())
		{
			m_APTime.text = new DateTime(Math.Max(0L, GData.PlayerParams.m_lLastAPTime + 1800000000L - GData.ServerTime.Ticks)).ToString("mm:ss");
			m_AP.text = GData.PlayerParams.GetTotalAP().ToString() + "/"+GData.PlayerParams.GetEnergyLimit().ToString();
			yield return new WaitForSeconds(1);
		}
	}
	
	public void OnClickSelfData(GameObject go)
	{
		if( MyDataDetail.g_Instance != null )
			return;

		MyDataDetail data = MyDataDetail.Create();
		// Forces the detail panel to z -1820 and pushes m_DisAbleObj[7] to z -300.
		data.transform.localPosition = new Vector3( data.transform.localPosition.x, data.transform.localPosition.y, -1820f );
		data.SetData();

		if(MainScreenControll.g_Instance != null)
		{
			Vector3 tempPos = MainScreenControll.g_Instance.m_DisAbleObj[7].transform.localPosition;
			MainScreenControll.g_Instance.m_DisAbleObj[7].transform.localPosition = new Vector3(tempPos.x, tempPos.y, -300f);
		}
	}
	
	//檢查活動狀態： 置點
	//在IF內部做了：啟用或關閉置點按鈕，或是可以透過反回傳值去啟用或關閉
	public bool CheckSetPointActivity()
	{
		//置點活動列表
		List<DB_ACTIVITY_DATA> activityList = GData.PlayerParams.m_Activities.FindAll(data=>(data.IsActive(GData.ServerTime))
		                                                                                 	&& ( data.type == (int)DB_ACTIVITY_DATA.SET_POINT ));
		//是否有開啟的置點活動
		m_SetPointBtn.SetActive(activityList.Count > 0);
		
		// Each call starts another timer for the next SET_POINT start.
		StartCoroutine( TimingOpenSetPointBtn() );
		
		return activityList.Count > 0;
	}
	
	public void SetCountDownAPTime()
	{
		if(m_CountDownAPTimeCoroutine != null)
			StopCoroutine(m_CountDownAPTimeCoroutine);
		m_CountDownAPTimeCoroutine = StartCoroutine(CountDownAPTime());
	}

	
	/// <summary>
	/// Waits until the soonest future SET_POINT activity begins, then re-checks, which in turn
	/// schedules the next one. Example: a start 90 s away gives a 90 s wait.
	/// </summary>
	private IEnumerator TimingOpenSetPointBtn()
	{
		//找出最近的置點活動
		DB_ACTIVITY_DATA activityData = GData.PlayerParams.m_Activities
			.FindAll(data=>(data.type == (int)DB_ACTIVITY_DATA.SET_POINT)&&( data.date_start > GData.ServerTime ))
				.OrderBy(data=>data.date_start)
					.FirstOrDefault();
		if( activityData == null )
			yield break;
		
		TimeSpan timing = activityData.date_start - GData.ServerTime;
		
		yield return new WaitForSeconds((float)timing.TotalSeconds);
		
		CheckSetPointActivity();
	}

	private void OnClickSetPointBtn(GameObject obj)
	{
		// Re-checks at click time, so an activity that has just ended shows an alert instead of
		// sending a request.
		if( CheckSetPointActivity() == false )
		{
			//"当前没有置点活动开启哦~"
			PopupWnd.Create( 3006, PopupWnd.MainType.Alert,  PopupWnd.MinorType.Message ).SetMessageData(9010);
			return;
		}

		C2M_GetSetPointActivity getActivity = new C2M_GetSetPointActivity();
		MainScreenControll.g_Instance.PostPacket( getActivity );
	}
	
	private void SendGetAchievementRewards( uint unMapAreaXID )
	{


	}

	public void ResetAwardAmount()
	{
		// Same 30-day count as Start, for refreshing the red dot after mail changes.
		int haveAwardCount = GData.PlayerParams.GetMailHaveAward()
			.FindAll(r=> r.SendTime.AddDays(30) >= GData.ServerTime )
				.Count;
		
		m_NewAwardAmountLabel.text = haveAwardCount.ToString();
		
		UnityEngineExtension.SetActive( m_NewAwardAmountLabel, haveAwardCount > 0 );
	}

	public void UpdateHeroSDEquip()
	{
		foreach(MainHeroSD heroSD in m_MainHeroSDs)
		{
			heroSD.UpdateEquip();
		}
	}
}
