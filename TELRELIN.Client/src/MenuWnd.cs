/*
 * Main menu with one tappable SettingObj per SettingType, plus two hidden sub-panels: one for a
 * continue code and one for claiming an item by card number. CreateMenuWnd keeps a single instance
 * in g_Instance. Start wires the buttons and calls SetData, which rebuilds the grid; each entry
 * reports back to SettingAction, which opens the matching window or panel. Five server types
 * disable the continue-code feature, leaving its buttons unwired and its entry out of the grid.
 * The OK buttons send packets through MainScreenControll.g_Instance.
 */
using UnityEngine;
using System;
using TELRELIN;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class MenuWnd : MonoBehaviour
{
	/// <summary>
	/// Set only by CreateMenuWnd.
	/// </summary>
	public static MenuWnd g_Instance = null;
	public GameObject m_BlackBtn;
	public UIGrid m_SettingObjGrid;
	//-- ContinueCodeWnd --//
	public GameObject m_ContinueCodeWnd;
	public GameObject m_ContinueCodeWndBackBtn;
	public GameObject m_ContinueCodeWndBlackBtn;
	public GameObject m_ContinueCodeWndOKBtn;
	public GameObject m_ContinueCodeWndClearBtn;
	public UILabel m_ContinueCodeWndInviteCode;
	public UIInput m_ContinueCodeWndPassword;
	//-- GetVitemWnd --//
	public GameObject m_GetVitemWnd;
	public GameObject m_GetVitemWndBackBtn;
	public GameObject m_GetVitemWndBlackBtn;
	public GameObject m_GetVitemWndOKBtn;
	public GameObject m_GetVitemWndClearBtn;
	public UIInput m_GetVitemWndCardNo;

	public GameObject m_SetObjs;
	public GameObject m_ContinueCodeObjs;
	public GameObject m_GetVItemObjs;
	//-- Controller --//
	private System.Action m_BackAction;


	/// <summary>
	/// Entries are added to the grid in this order; EndNum is only the count used as the loop
	/// bound.
	/// </summary>
	public enum SettingType
	{
		Government,
		ItemBag,
		Friend,
		LoginBoard,
		ContuneLoginBoard,
		Help,
		ContuneCode,
		GetVitem,
		Set,
		FBShare,
		Developer,
		EndNum,
	}

	public static MenuWnd CreateMenuWnd(Transform parent,System.Action aBackAction)
	{
		// Returns the existing menu instead of loading a second one. Once the menu is destroyed,
		// Unity's overloaded == makes the stale reference compare as null, so a new one is loaded.
		if(g_Instance != null)
			return g_Instance;
		g_Instance = GData.dataLoadManager.LoadUI<MenuWnd>("THSGUIEx/MenuWnd/MenuWnd");
		g_Instance.transform.parent = GData.m_MainPanel.transform;
		g_Instance.transform.localPosition = new Vector3(0f, 0f, -1100f);
		g_Instance.m_BackAction = aBackAction;
		return g_Instance;
	}

	void Start()
	{
		UIEventListener.Get(m_BlackBtn).onClick = OnBackBtn;

		//-- ContinueCodeWnd ---------------//
		switch(GData.g_ServerType)
		{
			// STORYV2IOS, STORYV2GOOGLE and every unlisted server type fall to default and wire
			// the continue-code panel; the five types listed after it leave those buttons without
			// handlers.
			case Utility.ServerType.STORYV2IOS:
			case Utility.ServerType.STORYV2GOOGLE:
			default:
				UIEventListener.Get(m_ContinueCodeWndBackBtn).onClick = OnContinueCodeWndBackBtn;
				UIEventListener.Get(m_ContinueCodeWndBlackBtn).onClick = OnContinueCodeWndBackBtn;
				UIEventListener.Get(m_ContinueCodeWndOKBtn).onClick = OnContinueCodeWndOKBtn;
				UIEventListener.Get(m_ContinueCodeWndClearBtn).onClick = (x)=>{ m_ContinueCodeWndPassword.value = string.Empty; };
				break;
			case Utility.ServerType.STORYV2GOOGLE_TW:
			case Utility.ServerType.STORYV2GOOGLE_JP:
			case Utility.ServerType.STORYV2GOOGLE_US:
			case Utility.ServerType.STORYV2ASIAIOS:
			case Utility.ServerType.STORYV2ASIAGOOGLE_TW:
				break;
		}

		//-- GetVitemWnd ---------------//
		UIEventListener.Get(m_GetVitemWndBackBtn).onClick = OnGetVitemWndBackBtn;
		UIEventListener.Get(m_GetVitemWndBlackBtn).onClick = OnGetVitemWndBackBtn;
		UIEventListener.Get(m_GetVitemWndOKBtn).onClick = OnGetVitemWndOKBtn;
		UIEventListener.Get(m_GetVitemWndClearBtn).onClick = (x)=>{ m_GetVitemWndCardNo.value = string.Empty; };
		// Masks the card number as it is typed.
		m_GetVitemWndCardNo.inputType = UIInput.InputType.Password;
	
		//-------------- SetData ----------//
		SetData();
	}

	private void SetData()
	{
		if (MainScreenControll.g_Instance != null)
		{
			// Sets the visibility of three main-screen objects by fixed index each time the menu
			// is built.
			MainScreenControll.g_Instance.m_DisAbleObj[3].SetActive(false);
			MainScreenControll.g_Instance.m_DisAbleObj[1].SetActive(true);
			MainScreenControll.g_Instance.m_DisAbleObj[2].SetActive(false);
		}
		for(int i = 0 ; i < this.m_SettingObjGrid.transform.childCount ; ++i)
		{
			Destroy(this.m_SettingObjGrid.transform.GetChild(i).gameObject);
		}
		
		// Destroy only takes effect at frame end, so DetachChildren takes the old entries out of
		// the grid now, before the new entries are added and repositioned.
		m_SettingObjGrid.transform.DetachChildren();

		//-- SettingObj --//
		for (int i = 0 ; i < (int)SettingType.EndNum ; ++i )
		{
			// Walks every SettingType below EndNum, eleven values. ContuneCode is skipped for the
			// same five server types as in Start, and FBShare is skipped unless isUseGameBossSDK
			// is set.
			if(i == (int)SettingType.ContuneCode)
			{
				switch(GData.g_ServerType)
				{
					case Utility.ServerType.STORYV2IOS:
					case Utility.ServerType.STORYV2GOOGLE:
					default:
						break;
					case Utility.ServerType.STORYV2GOOGLE_TW:
					case Utility.ServerType.STORYV2GOOGLE_JP:
					case Utility.ServerType.STORYV2GOOGLE_US:
					case Utility.ServerType.STORYV2ASIAIOS:
					case Utility.ServerType.STORYV2ASIAGOOGLE_TW:
						continue;
				}
			}

            if (i == (int)SettingType.FBShare)
            {
                if (!GData.isUseGameBossSDK)
                    continue;
            }

			SettingObj settingobj = SettingObj.Create(m_SettingObjGrid.transform);
			settingobj.gameObject.AddComponent<UIDragScrollView>();
			settingobj.SetData((SettingType)i,this.SettingAction);
		}
		// Asks the NGUI grid to lay out the new children.
		m_SettingObjGrid.repositionNow = true;

		StartCoroutine(GData.ShowDialogEffect(m_SetObjs));
	}

	private void SettingAction(SettingType settingType)
	{
		switch(settingType)
		{
			// Opens a new announcement window under the main panel and fills it at once with Load.
			case SettingType.Government:
				GovenmentWnd governmentwnd = GData.dataLoadManager.LoadUI<GovenmentWnd>("THSGUIEx/MenuWnd/GovenmentWnd");
				if(governmentwnd != null)
				{
					governmentwnd.transform.parent = GData.m_MainPanel.transform;
					governmentwnd.m_MainScreenControll = MainScreenControll.g_Instance;
					governmentwnd.Load();
				}
				break;
			case SettingType.ItemBag:
				if(MainScreenControll.g_Instance != null)
				{
					// ItemBag and Friend hand off to MainScreenControll. The new window is stored
					// hidden as m_NextWnd with LOAD_NEXT_WND. The current window is asked to
					// Leave, or NextStep runs directly when there is none. The menu is then
					// hidden, not destroyed.
					MainScreenControll.g_Instance.m_NextWnd = ItemWnd.CreateItemWnd(null);
					MainScreenControll.g_Instance.m_NextWnd.transform.parent = MainScreenControll.g_Instance.transform;
					MainScreenControll.g_Instance.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
					UnityEngineExtension.SetActive(MainScreenControll.g_Instance.m_NextWnd,false);
					if(MainScreenControll.g_Instance.m_NowWnd != null)
					{
						MainScreenControll.g_Instance.m_NowWnd.Leave();
					}
					else
					{
						MainScreenControll.g_Instance.NextStep();
					}
					gameObject.SetActive(false);
				}
				break;
			case SettingType.Friend:
				if(MainScreenControll.g_Instance != null)
				{
					MainScreenControll.g_Instance.m_NextWnd = FriendWnd.Create();
					MainScreenControll.g_Instance.m_NextWnd.transform.parent = MainScreenControll.g_Instance.transform;
					MainScreenControll.g_Instance.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
					UnityEngineExtension.SetActive(MainScreenControll.g_Instance.m_NextWnd,false);
					if(MainScreenControll.g_Instance.m_NowWnd != null)
					{
						MainScreenControll.g_Instance.m_NowWnd.Leave();
					}
					else
					{
						MainScreenControll.g_Instance.NextStep();
					}
					gameObject.SetActive(false);
				}

				break;
			case SettingType.LoginBoard:
				// The login boards open only when LoadUI returns an object.
				MonthLoginControl monthlogincontrol = GData.dataLoadManager.LoadUI<MonthLoginControl>("THSGUIEx/MainScreen/MonthLogin");
				if(monthlogincontrol!= null)
				{
					monthlogincontrol.transform.parent = GData.m_MainPanel.transform;
					monthlogincontrol.m_MainScreenControl = MainScreenControll.g_Instance;
					monthlogincontrol.Open(null,false);
				}
				break;
			case SettingType.ContuneLoginBoard:
				ContinueLogin continuelogin = GData.dataLoadManager.LoadUI<ContinueLogin>("THSGUIEx/MainScreen/ContinueLogin");
				if(continuelogin!= null)
				{
					continuelogin.transform.parent = GData.m_MainPanel.transform;
					continuelogin.Open(null);
				}
				break;
			case SettingType.Help:
				HelpWnd.Create(this.transform);
				break;
			case SettingType.ContuneCode:
				// Only server types that fall to default show the continue-code panel, with the
				// invite id filled in and the password emptied.
				switch(GData.g_ServerType)
				{
					case Utility.ServerType.STORYV2IOS:
					case Utility.ServerType.STORYV2GOOGLE:
					default:
						m_ContinueCodeWnd.SetActive(true);
						StartCoroutine(GData.ShowDialogEffect(m_ContinueCodeObjs));
						m_ContinueCodeWndInviteCode.text = GData.PlayerParams.m_pInviteId;
						m_ContinueCodeWndPassword.value = string.Empty;
						break;
					case Utility.ServerType.STORYV2GOOGLE_TW:
					case Utility.ServerType.STORYV2GOOGLE_JP:
					case Utility.ServerType.STORYV2GOOGLE_US:
					case Utility.ServerType.STORYV2ASIAIOS:
					case Utility.ServerType.STORYV2ASIAGOOGLE_TW:
						break;

				}
				break;
			case SettingType.GetVitem:
				// Clears any earlier card number each time the panel opens.
				m_GetVitemWnd.SetActive(true);
				StartCoroutine(GData.ShowDialogEffect(m_GetVItemObjs));

				m_GetVitemWndCardNo.value = string.Empty;
				break;
			case SettingType.Set:
				if(MainScreenControll.g_Instance != null)
				{
					MainScreenControll.g_Instance.OpenSettingWindow();
				}
				break;
            // FBShare and Developer entries have no action here.
            case SettingType.FBShare:
                break;
			case SettingType.Developer:
				
				break;
		}
	}

	public void SetSettingObjsExclamationMark()
	{
		// Refreshes each entry's marker, then the main-screen marker at index 0, shown when there
		// is new item or new government data. MainScreenControll.g_Instance must be set, since it
		// is used without a check.
		var list = m_SettingObjGrid.GetComponentsInChildren<SettingObj>();

		foreach(var item in list)
		{
			item.SetExclamationMark();
		}

		UnityEngineExtension.SetActive(MainScreenControll.g_Instance.m_ExclamationMarkSprites[0],
		                               GData.PlayerParams.IsHaveNewItemData() || GData.PlayerParams.IsHaveNewActivityGovernmentData());
	}


	void OnBackBtn(GameObject obj)
	{
		// The back action runs before the menu is destroyed.
		if(m_BackAction != null)
			m_BackAction();

		Close();
	}
	
	public void Close()
	{
		Destroy(this.gameObject);
	}

	private void OnContinueCodeWndOKBtn(GameObject obj)
	{
		// Empty or filtered input returns silently, with no message.
		if(m_ContinueCodeWndPassword.value == string.Empty || TELRELIN.GameData._STRINGDATA_.IsFilterWord(m_ContinueCodeWndPassword.value))
			return;
		
		C2M_ProduceContinueCode c2m_ProduceContinueCode = new C2M_ProduceContinueCode();
		// Sends an MD5 of the password's bytes in Encoding.Default rather than the text itself;
		// the field is not cleared after sending.
		c2m_ProduceContinueCode.Password = Utility.MD5(System.Text.Encoding.Default.GetBytes(m_ContinueCodeWndPassword.value));
		MainScreenControll.g_Instance.PostPacket(c2m_ProduceContinueCode);
	}
	
	private void OnContinueCodeWndBackBtn(GameObject obj)
	{ 
		m_ContinueCodeWnd.SetActive(false);

	}
	
	private void OnGetVitemWndOKBtn(GameObject obj)
	{
		if(m_GetVitemWndCardNo.value == string.Empty || TELRELIN.GameData._STRINGDATA_.IsFilterWord(m_GetVitemWndCardNo.value))
			return;
		
		C2M_GetVItemForCardNo c2m_GetVItemForCardNo = new C2M_GetVItemForCardNo();
		c2m_GetVItemForCardNo.pCardno = m_GetVitemWndCardNo.value;	    
		MainScreenControll.g_Instance.PostPacket(c2m_GetVItemForCardNo);	 
		// Clears the card number after posting, so a second tap with no new input returns early.
		m_GetVitemWndCardNo.value = string.Empty;
	}
	
	private void OnGetVitemWndBackBtn(GameObject obj)
	{ 
		m_GetVitemWnd.SetActive(false);
	}
}
