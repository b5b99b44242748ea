/*
 * Expandable announcement banner built from one DB_GOVERNMENT_DATA record. GovenmentWnd creates it
 * with Create, fills it with SetData and passes it a tap callback. Each tap toggles between
 * collapsed and expanded, swaps which child objects show, refits the BoxCollider, then calls that
 * callback so the window can move the banners below. The inner button reads pUrl: a web address
 * opens outside the game, a known keyword opens a main-screen window, and either case then closes
 * the announcement, menu and setting windows.
 */
using UnityEngine;
using System;
using System.Linq;

using TELRELIN.Network.Protocols.GameClient.GameServer;

public class BannerLargeObj : MonoBehaviour {
	public UISprite  m_BannerPic;
	public UILabel   m_BannerLabel;
	/// <summary>
	/// Objects shown when expanded and the record has no pUrl; m_HaveBtnObjs is the set used when
	/// pUrl is set.
	/// </summary>
	public GameObject[] m_NoBtnObjs = new GameObject[9];
	public GameObject[] m_HaveBtnObjs = new GameObject[14];
	private DB_GOVERNMENT_DATA m_iBannerData;
	public GameObject m_BG1;
	public GameObject m_BG2;
	public GameObject m_BG3;
	public UILabel    m_Title;
	public UILabel    m_Context;
	public GameObject m_GOBtn;

	public bool   m_Switch;
	/// <summary>
	/// Set by Click from pUrl; GovenmentWnd.BannerLargeAct reads it to choose how far the following
	/// banners move.
	/// </summary>
	public bool   m_HaveBtnFlag = false;
	
	//-- Controller --//
	public Action<BannerLargeObj> m_ClickAction;
	private GovenmentWnd m_GovenmentWnd;

	public UISprite m_NewSprite;
	public static BannerLargeObj Create(GovenmentWnd wnd,Transform tParent)
	{
		BannerLargeObj bObj = GData.dataLoadManager.LoadUI<BannerLargeObj>("THSGUIEx/MenuWnd/BannerLargeObj");
		bObj.transform.parent = tParent;
		bObj.transform.localPosition = Vector3.zero;
		// Kept so that a successful button navigation can close this window.
		bObj.m_GovenmentWnd = wnd;
		return bObj;
	}
	
	void Start () 
	{		
		UIEventListener.Get(this.gameObject).onClick = Click;
		UIEventListener.Get(m_GOBtn).onClick = (x) =>{OnBannerButtonClick();};
	}
	
	void Click(GameObject obj)
	{
		// m_Switch true means expanded; BG1 is visible only while collapsed.
		m_Switch = !m_Switch;
		m_BG1.SetActive(!m_Switch);
		if(string.IsNullOrEmpty(m_iBannerData.pUrl))
		{
			m_HaveBtnFlag = false;
			m_NoBtnObjs.ToList().ForEach(r => r.SetActive(m_Switch));
		}
		else
		{
			m_HaveBtnFlag = true;
			m_HaveBtnObjs.ToList().ForEach(r => r.SetActive(m_Switch));
		}
		// Runs after the objects are toggled, because the collider is sized from whichever
		// background is active at that moment.
		ResetBoxCollider();
		m_Title.text = m_iBannerData.title;
		m_Context.text = m_iBannerData.content;
		// Called last so the callback sees the new m_Switch and m_HaveBtnFlag values.
		if(m_ClickAction != null)
			m_ClickAction(this);
	}

	private void OnBannerButtonClick()
	{	
		if(string.IsNullOrEmpty(m_iBannerData.pUrl)) return;
		// Any pUrl containing http is treated as a web address; every other value must match one
		// of the keywords below.
		if(m_iBannerData.pUrl.Contains("http"))
		{
			Application.OpenURL(m_iBannerData.pUrl);
		}
		else
		{
			MainScreenControll MC = MainScreenControll.g_Instance;
			switch(m_iBannerData.pUrl)
			{
				case "Hero":
					MC.HeroOnClick(null);
					break;
				case "Equip":
					MC.EquipOnClick(null);
					break;
				case "Shop":
					MC.ShopOnClick(null);
					break;
				case "Draw":
					MC.DrawOnClick(null);
					break;
				case "Town":
					MC.TownOnClick(null);
					break;
                case "Stage":
                    MC.OpenMainStageWindow(false, true);
				break;
				// An unknown keyword returns here, so the windows below stay open.
				default:
					return;
			}
		}

		// Reached only after a URL was opened or a keyword matched.
		if(m_GovenmentWnd != null)
			m_GovenmentWnd.OnBannerLargeBackBtn(null);

		if(MenuWnd.g_Instance != null)
			MenuWnd.g_Instance.Close();

		if(SettingWnd.g_Instance != null)
			GameObject.Destroy(SettingWnd.g_Instance.gameObject);
	}

	private void ResetBoxCollider()
	{
		var boxCollider = gameObject.GetComponent<BoxCollider>();
		if (boxCollider == null)
			return;

		var position = Vector3.zero;
		var weight =0;
		var height = 0;
		// The first active background among BG1, BG2 and BG3 wins; if none is active, the collider
		// is centered at the origin with zero size.
		if (m_BG1.activeSelf )
		{
			position = new Vector3(m_BG1.transform.localPosition.x, m_BG1.transform.localPosition.y, 0);
			weight = m_BG1.GetComponent<UISprite>().width;
			height = m_BG1.GetComponent<UISprite>().height;
		}
		else if(m_BG2.activeSelf)
		{
			position = new Vector3(m_BG2.transform.localPosition.x, m_BG2.transform.localPosition.y, 0);
			weight = m_BG2.GetComponent<UISprite>().width;
			height = m_BG2.GetComponent<UISprite>().height;
		}
		else if(m_BG3.activeSelf)
		{
			position = new Vector3(m_BG3.transform.localPosition.x, m_BG3.transform.localPosition.y, 0);
			weight = m_BG3.GetComponent<UISprite>().width;
			height = m_BG3.GetComponent<UISprite>().height;
		}

		boxCollider.center = new Vector3(position.x,position.y,0);
		boxCollider.size = new Vector3(weight, height, 0);
	}

	public void SetData(DB_GOVERNMENT_DATA iBannerData,Action<BannerLargeObj> aClick)
	{
		m_iBannerData = iBannerData;
		// Every SetData starts the banner collapsed, so the first tap expands it.
		m_Switch = false;
		m_ClickAction = aClick;
		m_BannerPic.atlas = GData.dataLoadManager.LoadAtlas("Data/announcement/announcement");
		// Falls back to sprite "1" when the atlas has no sprite named after uPic, for example uPic
		// 7 with no sprite "7".
		if(m_BannerPic.atlas.GetSprite(m_iBannerData.uPic.ToString()) != null)
            m_BannerPic.spriteName = m_iBannerData.uPic.ToString();
		else
			m_BannerPic.spriteName = "1";

		// For a new activity record, shows the new marker and stores the record id under the
		// Government key.
		if(GData.PlayerParams.IsNewActivityGovernment(iBannerData))
		{
			UnityEngineExtension.SetActive(m_NewSprite,true);
			GData.PlayerParams.SetTempData("Government",iBannerData.id.ToString());
		}
	}
}
