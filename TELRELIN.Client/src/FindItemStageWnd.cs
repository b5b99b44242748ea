/*
 * Shows where a chosen item can be obtained. It walks the item-to-monster and monster-to-map
 * tables, keeps only the stages the player can enter now, and lists them as rows in a grid,
 * followed by fixed info rows. CreateFindItemStageWnd makes one shared instance and registers its
 * back handler; Start then runs Init before SetItemList, because SetItemList reads the item unit
 * that Init builds. Clicking a stage row goes through a typed delegate to HeroWalk, which opens a
 * team window; that window calls StageDetailApBtnDelegate to send the battle request and close the
 * related windows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class FindItemStageWnd : BaseWnd
{
	/// <summary>
	/// Shared instance, set by CreateFindItemStageWnd and returned by later calls to it.
	/// </summary>
	public static FindItemStageWnd g_Instance;
	private ItemUnit m_MainItemUnit;
	public GameObject m_ItemUnitTrans;
	public UILabel m_ItemNameLabel;
	public UILabel m_ItemCommonLabel;
	public UIGrid m_MapPointObjGrid;
	[HideInInspector]
	public List<MapPointObj> m_MapPointObjs = new List<MapPointObj>();
	/// <summary>
	/// Item id given at creation. Zero makes ItemUnitClick do nothing, so the name and comment
	/// labels stay empty.
	/// </summary>
	private uint m_BeSelectItemUnit;
	public UIScrollView m_ItemUnitScrollView;
	public UISlider m_Slider;
	public StageDetail m_StageDetail;
	public UILabel m_ItemNoStage;

	/// <summary>
	/// When an instance already exists it is returned as is, and the new iItemID is ignored.
	/// Otherwise the window is loaded under the main panel and its OnBackBtn is pushed onto the
	/// main screen's back-event stack.
	/// </summary>
	public static FindItemStageWnd CreateFindItemStageWnd(uint iItemID)
	{
		if(g_Instance != null)
		{
			return g_Instance;
		}

		g_Instance = GData.dataLoadManager.LoadUI<FindItemStageWnd>("THSGUIEx/ItemWnd/FindItemStageWnd", true);
		g_Instance.transform.parent = GData.m_MainPanel.transform;
		g_Instance.transform.localPosition = new Vector3(0, 0, -1000);
		g_Instance.m_BeSelectItemUnit = iItemID;
		g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
		g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);

		return g_Instance;
	}

	/// <summary>
	/// Builds a map id to difficulty list for every stage that drops the item and that the player
	/// can open. SortedList keeps the rows in ascending map id order. A map with missing map or
	/// area data, or one that fails the open check, is skipped. An item with no group entry gives
	/// an empty list.
	/// </summary>
	private SortedList<uint, List<uint>> GetOutPutList(uint unItemXID)
	{
		var listSorted = new SortedList<uint, List<uint>>();

		var listMonster = new List<uint>();
		if(_MONSTERDATA_.g_ItemGroup.TryGetValue(unItemXID,out listMonster))
		{
			foreach(var _monster in listMonster)
			{
				// Each group entry packs the monster id and the difficulty into one number, for
				// example 12343 gives monster 1234 at difficulty 3.
				uint unDif = _monster % 10;
				uint unMonsterXID = _monster / 10;
				var map = new List<uint>();

				if(!_MAPDATA_.g_MonsterIndex.TryGetValue(unMonsterXID,out map))
				{
					continue;
				}

				foreach(var _map in map)
				{
					_MAPDATA_ mapData = _GAMEDATA_<uint,_MAPDATA_>.GetData(_map);
					if(mapData == null)
					{
						continue;
					}

					_MAPAREADATA_ aMapAreaData = _GAMEDATA_<uint,_MAPAREADATA_>.GetData(mapData.uAreaXID);
					if(aMapAreaData == null)
					{
						continue;
					}

					// Area types that none of the branches below handle leave bOpen false, so
					// their maps are dropped.
					bool bOpen = false;
					if(aMapAreaData.type == _MAPAREADATA_.Type.Activity || aMapAreaData.type == _MAPAREADATA_.Type.Attribute)
					{
						// Activity and Attribute areas also need a nonzero last map and an
						// activity of type 1 that is active at server time and targets this area.
						if(aMapAreaData.uLastMap == 0)
						{
							continue;
						}

						var aActiveData = GData.PlayerParams.m_Activities.Find(data=>data.type == 1 && data.IsActive(GData.ServerTime) && data.target == aMapAreaData.id);
						if(aActiveData == null)
						{
							continue;
						}

						// A uPreOpen of 0 means no prerequisite. Otherwise the player needs a map
						// record with the prerequisite map id.
						if(mapData.uPreOpen == 0)
						{
							bOpen = true;
						}
						else if(GData.PlayerParams.m_Maps.Values.FirstOrDefault(r=>r.uMapXID == mapData.uPreOpen) != null)
						{
							bOpen = true;
						}
					}
					else if(aMapAreaData.type == _MAPAREADATA_.Type.FightTogether)
					{
						if(mapData.uPreOpen == 0)
						{
							bOpen = true;
						}
						else if(GData.PlayerParams.m_Maps.Values.FirstOrDefault(r=>r.uMapXID == mapData.uPreOpen) != null)
						{
							bOpen = true;
						}
					}
					else if(aMapAreaData.type == _MAPAREADATA_.Type.Main || aMapAreaData.type == _MAPAREADATA_.Type.Support)
					{
						// Difficulty 1 of Main and Support areas uses the same prerequisite rule
						// as the other area types.
						if(unDif == 1)
						{
							if(mapData.uPreOpen == 0)
							{
								bOpen = true;
							}
							else if(GData.PlayerParams.m_Maps.Values.FirstOrDefault(r=>r.uMapXID == mapData.uPreOpen) != null)
							{
								bOpen = true;
							}
						}
						else
						{
							// For a higher difficulty, unDif 3 gives cBefDefficult 1. The area's
							// first map, whose id equals the area id, checks the area's last map
							// at that value. Other maps check their prerequisite map at unDif-1,
							// here 2.
							byte cBefDefficult = (byte)(unDif - 1 - 1);
							if(mapData.id == mapData.uAreaXID)
							{
								if(GData.PlayerParams.m_Maps.Values.FirstOrDefault(r=>(r.uMapXID == aMapAreaData.uLastMap && r.cMapDifficulty == cBefDefficult)) != null)
								{
									bOpen = true;
								}
							}
							else
							{
								if(GData.PlayerParams.m_Maps.Values.FirstOrDefault(r=>(r.uMapXID == mapData.uPreOpen && r.cMapDifficulty == (unDif-1))) != null)
								{
									bOpen = true;
								}
							}
						}
					}
					else if(aMapAreaData.type == _MAPAREADATA_.Type.Favorite)
					{
						// Favorite areas use the usual prerequisite check. In addition, the player
						// must own the first required hero with a feeling at least the first
						// required value, or at least 0 when none is listed. An area that lists no
						// required hero never opens.
						if(mapData.uPreOpen == 0)
						{
							if(aMapAreaData.aNeedHero.Length > 0)
							{
								var aDBHeroData = GData.PlayerParams.m_Heros.Values.FirstOrDefault(r=>r.heroID == aMapAreaData.aNeedHero[0]);
								if(aDBHeroData != null && aDBHeroData.level >= 0)
								{
									int iFelling = aMapAreaData.aNeedHeroFeel.Length > 0 ? aMapAreaData.aNeedHeroFeel[0] : 0;
									if(aDBHeroData.nFeeling >= iFelling)
									{
										bOpen = true;
									}
								}
							}
						}
						else if(GData.PlayerParams.m_Maps.Values.FirstOrDefault(r=>r.uMapXID == mapData.uPreOpen) != null)
						{
							if(aMapAreaData.aNeedHero.Length > 0)
							{
								var aDBHeroData = GData.PlayerParams.m_Heros.Values.FirstOrDefault(r=>r.heroID == aMapAreaData.aNeedHero[0]);
								if(aDBHeroData != null && aDBHeroData.level >= 0)
								{
									int iFelling = aMapAreaData.aNeedHeroFeel.Length > 0 ? aMapAreaData.aNeedHeroFeel[0] : 0;
									if(aDBHeroData.nFeeling >= iFelling)
									{
										bOpen = true;
									}
								}
							}
						}
					}

					if( ! bOpen )
					{
						continue;
					}

					// A map reached through several monsters or entries keeps each difficulty
					// once.
					if(listSorted.ContainsKey(_map))
					{
						if( ! listSorted[_map].Contains(unDif) )
						{
							listSorted[_map].Add(unDif);
						}
					}
					else
					{
						var list = new List<uint>();
						list.Add(unDif);
						listSorted.Add(_map,list);
					}
				}
			}
		}

		return listSorted;
	}

	protected override void Start()
	{
		Init();
		SetItemList();
	}

	/// <summary>
	/// Creates the main item icon at the anchor and clears both labels; ItemUnitClick fills them
	/// later from the item data.
	/// </summary>
	protected override void Init()
	{
		m_MainItemUnit = ItemUnit.Create(m_ItemUnitTrans.transform);
		m_MainItemUnit.transform.localPosition = Vector3.zero;

		_ITEMDATA_ itemData = _GAMEDATA_<uint,_ITEMDATA_>.GetData(m_BeSelectItemUnit);
		if(itemData != null)
		{
			m_MainItemUnit.SetData(itemData);
		}

		m_ItemNameLabel.text = string.Empty;
		m_ItemCommonLabel.text = string.Empty;
	}

	private void SetItemList()
	{
		// Detaching right after the destroy call takes the old rows off the grid's transform at
		// once, so they are not laid out with the new rows.
		m_MapPointObjGrid.DestroyChildrenObjects();
		m_MapPointObjGrid.transform.DetachChildren();

		// The loaded object serves only as the source that each row is copied from.
		var mapPointObj = GData.dataLoadManager.LoadUI<MapPointObj>("THSGUIEx/MapWnd/MapPointObj", true);
		var mapPointObjTemplate = mapPointObj;

		var listSorted = GetOutPutList(m_BeSelectItemUnit);

		foreach(var data in listSorted)
		{
			var mapData = _GAMEDATA_<uint,_MAPDATA_>.GetData(data.Key);
			if(mapData == null) continue;

			var mapAreaData = _GAMEDATA_<uint,_MAPAREADATA_>.GetData(mapData.uAreaXID);
			if(mapAreaData == null) continue;

			// Each row is copied from the loaded prefab, not from the row before it.
			mapPointObj = Object.Instantiate(mapPointObjTemplate) as MapPointObj;

			DB_MAP_DATA dbMapData = new DB_MAP_DATA();
			dbMapData.uMapXID = mapData.id;
			dbMapData.bFakeData = true;
			// Activity, Attribute, Favorite and FightTogether rows use difficulty 0. Main and
			// Support rows use the highest open difficulty minus one: {1,3} gives 2. Any other
			// area type adds no row.
			if(mapAreaData.type == _MAPAREADATA_.Type.Activity || mapAreaData.type == _MAPAREADATA_.Type.Attribute || mapAreaData.type == _MAPAREADATA_.Type.Favorite || mapAreaData.type == _MAPAREADATA_.Type.FightTogether )
			{
				dbMapData.cMapDifficulty = 0;
			}
			else if(mapAreaData.type == _MAPAREADATA_.Type.Main || mapAreaData.type == _MAPAREADATA_.Type.Support)
			{
				dbMapData.cMapDifficulty = (byte)(data.Value.Max()-1);
			}
			else
			{
				continue;
			}

			mapPointObj.name = "MapPointObjA" + mapData.id.ToString("D6");
			mapPointObj.transform.SetParent(m_MapPointObjGrid.transform);
			mapPointObj.transform.localPosition = Vector3.zero;
			// UIDragScrollView lets a drag that starts on a row scroll the list.
			mapPointObj.gameObject.AddComponent<UIDragScrollView>();

			// Picks the click handler by area type; Attribute and Activity areas choose by area
			// number. Other numbers get no SetMapPointObj call, yet the row is still added to the
			// list.
			switch(mapAreaData.type)
			{
				case _MAPAREADATA_.Type.Main:
					mapPointObj.SetMapPointObj(mapData, dbMapData.cMapDifficulty, NormalStageCreateDelegate, OpenStageDetail);
					break;
				case _MAPAREADATA_.Type.Support:
					mapPointObj.SetMapPointObj(mapData, dbMapData.cMapDifficulty, SupportTypeDelegate, OpenStageDetail);
					break;
				case _MAPAREADATA_.Type.FightTogether:
					mapPointObj.SetMapPointObj(mapData, dbMapData.cMapDifficulty, FightTogetherTypeDelegate, OpenStageDetail);
					break;
				case _MAPAREADATA_.Type.Attribute:
				case _MAPAREADATA_.Type.Activity:
					switch(mapAreaData.number)
					{
						case _MAPAREADATA_.Number.One:
							mapPointObj.SetMapPointObj(mapData, dbMapData.cMapDifficulty, ActivityOneTypeDelegate, OpenStageDetail);
							break;
						case _MAPAREADATA_.Number.Three:
							mapPointObj.SetMapPointObj(mapData, dbMapData.cMapDifficulty, ActivitySupportTypeDelegate, OpenStageDetail);
							break;
						case _MAPAREADATA_.Number.Eight:
							mapPointObj.SetMapPointObj(mapData, dbMapData.cMapDifficulty, ActivityFightTogetherTypeDelegate, OpenStageDetail);
							break;
					}
					break;
				case _MAPAREADATA_.Type.Favorite:
					mapPointObj.SetMapPointObj(mapData, dbMapData.cMapDifficulty, FavoriteTypeDelegate, OpenStageDetail);
					break;
				default:
					break;
			}

			m_MapPointObjs.Add(mapPointObj);
		}

		// This info row is added whatever the search found, after all stage rows.
		mapPointObj = Object.Instantiate(mapPointObjTemplate) as MapPointObj;
		mapPointObj.name = "MapPointObjB";
		mapPointObj.transform.SetParent(m_MapPointObjGrid.transform);
		mapPointObj.transform.localPosition = Vector3.zero;
		mapPointObj.gameObject.AddComponent<UIDragScrollView>();
		mapPointObj.SetData(_STRINGDATA_.GetString(2548),_STRINGDATA_.GetString(2549));
		m_MapPointObjs.Add(mapPointObj);

		if(m_MainItemUnit != null)
		{
			_ITEMDATA_ itemData = m_MainItemUnit.m_ItemXml;
			if(itemData != null)
			{
				// Adds a row when any commodity of article type 1 refers to this item.
				if(_GAMEDATA_<uint,_COMMODITY_DATA_>.GetDataList().Any(data=>(data.articleTypeValue == 1 && data.articleXID == itemData.id)))
				{
					mapPointObj = Object.Instantiate(mapPointObjTemplate) as MapPointObj;
					mapPointObj.name = "MapPointObjC";
					mapPointObj.transform.SetParent(m_MapPointObjGrid.transform);
					mapPointObj.transform.localPosition = Vector3.zero;
					mapPointObj.gameObject.AddComponent<UIDragScrollView>();
					mapPointObj.SetData(_STRINGDATA_.GetString(2550),_STRINGDATA_.GetString(2551));
					m_MapPointObjs.Add(mapPointObj);
				}

				// Adds a row when any explore entry yields this item.
				if(_GAMEDATA_<uint,_EXPLOREDATA_>.GetDataList().ToList().Exists(data=>(data.GetItemID == itemData.id)))
				{
					mapPointObj = Object.Instantiate(mapPointObjTemplate) as MapPointObj;
					mapPointObj.name = "MapPointObjC";
					mapPointObj.transform.SetParent(m_MapPointObjGrid.transform);
					mapPointObj.transform.localPosition = Vector3.zero;
					mapPointObj.gameObject.AddComponent<UIDragScrollView>();
					mapPointObj.SetData(_STRINGDATA_.GetString(2552),_STRINGDATA_.GetString(2553));
					m_MapPointObjs.Add(mapPointObj);
				}
			}
		}

		m_MapPointObjGrid.repositionNow = true;

		// With two rows or fewer the scroll view is reset to its start position.
		if(m_MapPointObjs.Count <= 2)
		{
			m_ItemUnitScrollView.ResetPosition();
		}

		if(m_BeSelectItemUnit != 0)
		{
			ItemUnitClick(m_BeSelectItemUnit);
		}

		m_ItemNoStage.SetActive(m_MapPointObjs.Count <= 0);
	}

	/// <summary>
	/// Each typed delegate below forwards to MapPointObjDelegate with the action mode that matches
	/// its area type.
	/// </summary>
	private void NormalStageCreateDelegate(DB_MAP_DATA aDBMapData, MapPointObj aMapPointObj)
	{
		MapPointObjDelegate(TeamWnd.ActionMode.Main, aDBMapData, aMapPointObj);
	}
	
	private void SupportTypeDelegate(DB_MAP_DATA aDBMapData, MapPointObj aMapPointObj)
	{
		MapPointObjDelegate(TeamWnd.ActionMode.Support, aDBMapData, aMapPointObj);
	}

	private void FightTogetherTypeDelegate(DB_MAP_DATA aDBMapData, MapPointObj aMapPointObj)
	{
		MapPointObjDelegate(TeamWnd.ActionMode.FightTogether, aDBMapData, aMapPointObj);
	}

	private void ActivityOneTypeDelegate(DB_MAP_DATA aDBMapData, MapPointObj aMapPointObj)
	{
		MapPointObjDelegate(TeamWnd.ActionMode.ActivitySingel, aDBMapData, aMapPointObj);
	}
	
	private void ActivitySupportTypeDelegate(DB_MAP_DATA aDBMapData, MapPointObj aMapPointObj)
	{
		MapPointObjDelegate(TeamWnd.ActionMode.ActivitySupport, aDBMapData, aMapPointObj);
	}

	private void ActivityFightTogetherTypeDelegate(DB_MAP_DATA aDBMapData, MapPointObj aMapPointObj)
	{
		MapPointObjDelegate(TeamWnd.ActionMode.ActivityFightTogether, aDBMapData, aMapPointObj);
	}

	/// <summary>
	/// Favorite rows skip MapPointObjDelegate. They open the team window in FeelEdit mode with the
	/// Main action mode, and they stop early if the map, the area or a required hero is missing.
	/// The team window is placed at z -600.
	/// </summary>
	private void FavoriteTypeDelegate(DB_MAP_DATA dbMapData, MapPointObj aMapPointObj)
	{
		var mapData = _GAMEDATA_<uint,_MAPDATA_>.GetData(dbMapData.uMapXID);
		if(mapData == null) return;

		var mapAreaData = _GAMEDATA_<uint,_MAPAREADATA_>.GetData(mapData.uAreaXID);
		if(mapAreaData == null) return;

		if(mapAreaData.aNeedHero.Length <= 0) return;
	
		System.Action loadActionSet = (()=>{
			var aTeamWnd = TeamWnd.Create(TeamWnd.OpenType.FeelEdit,TeamWnd.ActionMode.Main,dbMapData,StageDetailApBtnDelegate);
			g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
			gameObject.SetActive(false);
			aTeamWnd.transform.localPosition = new Vector3(0, 0, -600);
		});

		HeroRefreshController.Set(loadActionSet, true);	
	}

	/// <summary>
	/// Shows the item's name and comment and records the id as the current selection. A zero or
	/// unknown id leaves everything unchanged.
	/// </summary>
	private void ItemUnitClick(uint itemid)
	{
		if(itemid == 0)
		{
			return;
		}

		_ITEMDATA_ itemData = _GAMEDATA_<uint,_ITEMDATA_>.GetData(itemid);
		if(itemData == null) return;

		m_MainItemUnit.SetData(itemData);

		m_ItemNameLabel.text = itemData.pName;
		m_ItemCommonLabel.text = itemData.pComment;
		m_BeSelectItemUnit = itemid;
	}

	/// <summary>
	/// Closes any open team window and shows this window again.
	/// </summary>
	private void OnClickTeamBack()
	{
		if(TeamWnd.g_Instance != null)
		{
			Object.Destroy(TeamWnd.g_Instance.gameObject);
		}

		gameObject.SetActive(true);
	}

	/// <summary>
	/// Back goes first to an open team window, then to the item window, then to the library window.
	/// Otherwise the main screen is closed when other back handlers remain on the stack and opened
	/// when the stack is empty, and this window is destroyed.
	/// </summary>
	private void OnBackBtn(GameObject obj)
	{
		if(TeamWnd.g_Instance != null)
		{
			Object.Destroy(TeamWnd.g_Instance.gameObject);
			gameObject.SetActive(true);
		}
		else if(ItemWnd.g_Instance != null)
		{
			Back();
			ItemWnd.g_Instance.SetActive(true);
			Object.Destroy(gameObject);
		}
		else if(LibraryWnd.g_Instance != null)
		{
			LibraryWnd.g_Instance.SetActive(true);
			Object.Destroy(gameObject);
		}
		else
		{
			Back();
			if(MainScreenControll.g_Instance.m_BackEvent.Count > 0)
			{
				m_MainScreenControll.CloseMainScreen();
			}
			else
			{
				m_MainScreenControll.OpenMainScreen();
			}
			Object.Destroy(gameObject);
		}
	}

	/// <summary>
	/// Plays the click sound and returns while a team window exists, so repeated clicks do not open
	/// a second team window.
	/// </summary>
	public void MapPointObjDelegate(TeamWnd.ActionMode actionMode, DB_MAP_DATA dbMapData, MapPointObj aMapPointObj)
	{
		GData.PlayAudioClip("010b", null);

		if(TeamWnd.g_Instance) return;

		HeroWalk(actionMode,dbMapData,aMapPointObj);
	}

	/// <summary>
	/// The team window is created in BattleEdit mode. This window is hidden rather than destroyed,
	/// so OnBackBtn can show it again.
	/// </summary>
	private void HeroWalk(TeamWnd.ActionMode actionMode, DB_MAP_DATA dbMapData, MapPointObj aMapPointObj)
	{
		System.Action loadActionSet = (()=>{
			TeamWnd.Create(TeamWnd.OpenType.BattleEdit,actionMode,dbMapData,StageDetailApBtnDelegate);
			g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
			gameObject.SetActive(false);
		});
		
		HeroRefreshController.Set(loadActionSet, true);	
	}

	/// <summary>
	/// An empty heroUIDs list is filled in place from the given party. Unknown hero ids are
	/// skipped. If any listed hero is on exploration, an alert is shown and no battle is sent.
	/// FriendLocation defaults to 5 when the pref is not set.
	/// </summary>
	public void StageDetailApBtnDelegate(DB_MAP_DATA dbMapData, List<long> heroUIDs, int iParty, string supInviteID = "",  C2M_CreateBattle.BattleType cBattleType = C2M_CreateBattle.BattleType.SELF_BATTLE)
	{
		if(heroUIDs.Count == 0)
		{
			GData.PlayerParams.GetHerosByParty(iParty).Values.ToList().ForEach(r=>{
				heroUIDs.Add(r.lUniqueID);
			});
		}

		foreach (var unHeroUID in heroUIDs)
		{
			DB_HERO_DATA aTargetHeroNetData = new DB_HERO_DATA();
            bool hasTarget = GData.PlayerParams.m_Heros.TryGetValue(unHeroUID, out aTargetHeroNetData);		
			if(hasTarget == false)
			{
				continue;
			}
			
			if(GData.PlayerParams.IsExploreHero(aTargetHeroNetData.lUniqueID))
			{
				PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(7028);
				return;
			}
		}

		var mapData = _GAMEDATA_<uint,_MAPDATA_>.GetData(dbMapData.uMapXID);
		if(mapData == null) return;

		// The battle request is built inside a closure so that it can run right away or after the
		// pre-battle dialog.
		System.Action loadActionSet = (()=>{
			C2M_CreateBattle battleData = new C2M_CreateBattle();
			battleData.cBattleType = (byte)cBattleType;
			battleData.lMapUID = dbMapData.lUID;
			battleData.uMapID = dbMapData.uMapXID;
			battleData.cMapDifficulty = dbMapData.cMapDifficulty;
			battleData.cParty = iParty;
			battleData.aHeroUIDs = heroUIDs.ToArray();
			battleData.sSupportInviteID = supInviteID;
			battleData.nFriendLocation = PlayerPrefs.GetInt("FriendLocation",5);
			MainScreenControll.g_Instance.SendCreateBattle(battleData);
		});

		// The closure runs at once when the map has no pre-battle talk or the player already has
		// that dialog on record. Otherwise DialogWnd receives it and runs it later.
		if(mapData.uPreBattleTalk != 0)
		{
			var aDialogData = GData.PlayerParams.m_DBDialogDataList.Find(x=>x.unXmlID == mapData.uPreBattleTalk);
			if(aDialogData != null)
			{
				loadActionSet();
			}
			else
			{
				DialogWnd.Create(mapData.uPreBattleTalk,loadActionSet, true);
			}
		}
		else
		{
			loadActionSet();
		}

		// After starting the battle, the related windows are closed. When the item window is
		// open, it is shown again and this window is closed too.
		DelectWnd();
		// With a team window open, this call destroys it and shows this window. Without one, it
		// takes the other back paths.
		OnBackBtn(null);
		if(ItemWnd.g_Instance != null)
		{
			Back();
			ItemWnd.g_Instance.SetActive(true);
			Object.Destroy(gameObject);
		}
	}

	/// <summary>
	/// Destroys each listed window that is open; TownMain is removed through its own DestroyObject.
	/// </summary>
	private void DelectWnd()
	{
		if(SelectEquipWnd.g_Instance != null)
		{
			Object.Destroy(SelectEquipWnd.g_Instance.gameObject);
		}

		if(EquipRankUpWnd.g_Instance != null)
		{
			Object.Destroy(EquipRankUpWnd.g_Instance.gameObject);
		}

		if(EquipUpdateElementWnd.g_Instance != null)
		{
			Object.Destroy(EquipUpdateElementWnd.g_Instance.gameObject);
		}

		if(EquipDisintegrationWnd.g_Instance != null)
		{
			Object.Destroy(EquipDisintegrationWnd.g_Instance.gameObject);
		}

		if(SelectHeroWnd.g_Instance != null)
		{
			Object.Destroy(SelectHeroWnd.g_Instance.gameObject);
		}

		if(HeroExceedWnd.g_Instance != null)
		{
			Object.Destroy(HeroExceedWnd.g_Instance.gameObject);
		}

		if(HeroRankUpWnd.g_Instance != null)
		{
			Object.Destroy(HeroRankUpWnd.g_Instance.gameObject);
		}
		
		if(TownMain.g_Instance != null)
		{
			TownMain.g_Instance.DestroyObject();
		}

		if(LibraryWnd.g_Instance != null)
		{
			Object.Destroy(LibraryWnd.g_Instance.gameObject);
		}
	}

	/// <summary>
	/// Each call loads a new stage detail as a child at z -1600, replaces the stored reference and
	/// pushes the new window's CloseWnd onto the back stack.
	/// </summary>
	public void OpenStageDetail(DB_MAP_DATA dbMapData)
	{
		m_StageDetail = GData.dataLoadManager.LoadUI<StageDetail>("THSGUIEx/MapWnd/StageDetail",true);
		m_StageDetail.transform.parent = gameObject.transform;
		m_StageDetail.transform.localPosition = new Vector3(0,0,-1600);
		m_StageDetail.SetMapData(dbMapData);
		g_Instance.m_MainScreenControll.m_BackEvent.Push(m_StageDetail.CloseWnd);
	}

	/// <summary>
	/// Finds the row by map UID. The open stage detail is refreshed only when a matching row
	/// exists.
	/// </summary>
	public void RefreshAchievementData(DB_MAP_DATA dbMapData)
	{
		var mapPointObj = m_MapPointObjs.Find(data=>data.m_DBMapData.lUID == dbMapData.lUID);
		if(mapPointObj != null)
		{
			mapPointObj.RefreshAchievementData(dbMapData);
			if(m_StageDetail != null)
			{
				m_StageDetail.RefreshAchievementData(dbMapData);
			}
		}
	}
}
