/*
 * Announcement window that lists BannerLargeObj entries in a vertical scroll grid. Load rebuilds
 * the list from the player's government records with bType 3. When there are none, it uses eight
 * generated records instead. Each banner gets BannerLargeAct as its tap callback, so expanding or
 * collapsing one shifts every banner after it. The back buttons and a banner's navigation button
 * destroy the window after refreshing the menu's exclamation marks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using TELRELIN.Network.Protocols.GameClient.GameServer;


public class GovenmentWnd : BaseWnd
{
	public static GovenmentWnd g_Instance = null;
	public GameObject m_BannerLargeBackBtn;
	public GameObject m_BannerLargeBlackBtn;
	public GameObject m_BannerLargeObjGrid;
	public UIScrollView m_BannerLargeScrollView;

	public GameObject m_OtherObjs;
	
	private List<BannerLargeObj> m_BannerLargeObjs = new List<BannerLargeObj>();
	
	//-- Controller --//
	protected override void Start () 
	{
		// Static handle to the open window; OnDestroy clears it.
		g_Instance = this;

		UIEventListener.Get(m_BannerLargeBackBtn).onClick = OnBannerLargeBackBtn;
		UIEventListener.Get(m_BannerLargeBlackBtn).onClick = OnBannerLargeBackBtn;
		
		StartCoroutine(GData.ShowDialogEffect(m_OtherObjs));
	}

    protected override void OnDestroy()
    {
        g_Instance = null;
    }
	
	/// <summary>
	/// Also called by BannerLargeObj with a null argument after it navigates away.
	/// </summary>
	public void OnBannerLargeBackBtn(GameObject go)
	{
		if(MenuWnd.g_Instance != null)
			MenuWnd.g_Instance.SetSettingObjsExclamationMark();

		Destroy(gameObject);
	}
	
	private void BannerLargeAct(BannerLargeObj iBannerLarge)
	{
		var flag = false;
		List<BannerLargeObj> tList = new List<BannerLargeObj>();
		// Collects the banners after the tapped one, in list order. flag is set after the check,
		// so the tapped banner itself is excluded, and a banner not in the list yields an empty
		// list.
		for(int i = 0 ;i < m_BannerLargeObjs.Count ; ++i)
		{
			if(flag)
			{
				tList.Add(m_BannerLargeObjs[i]);
			}
			if(m_BannerLargeObjs[i] == iBannerLarge)
			{
				flag = true;
			}
		}

        // Height change on expand: 220 with a button, 177 without. Example: banners sit at 0, -165
        // and -330; expanding the first one with a button moves the others to -385 and -550, and
        // collapsing it moves them back.
        var offset = iBannerLarge.m_HaveBtnFlag ? 220 : 177;

		foreach(var item in tList)
		{
			if(iBannerLarge.m_Switch)
			{
			    item.transform.localPosition -= new Vector3(0,offset,0);
			}
			else
			{
			    item.transform.localPosition += new Vector3(0,offset,0);
			}
		}
	}
	
	public void Load()
	{
		foreach(var item in m_BannerLargeObjs)
		{
			// DestroyImmediate removes old banners at once rather than at frame end, so they are
			// gone before the new ones are created.
			DestroyImmediate(item.gameObject);
		}
		m_BannerLargeObjs.Clear();

		//公告來源
		List<DB_GOVERNMENT_DATA> Govenments = GData.PlayerParams.m_GovernmentList.Values.ToList().FindAll(data => data.bType == 3);
		if(Govenments.Count == 0)
		{
			Govenments.AddRange(SetTextGovernmentDatas());
		}

		// Each banner sits 165 units below the previous one, starting at 0.
		var nPos = 0.0f;
		foreach(var item in Govenments)
		{
			BannerLargeObj bannerLargeObj = BannerLargeObj.Create(this,m_BannerLargeObjGrid.transform);
			// Lets drags that start on a banner scroll the surrounding NGUI scroll view.
			bannerLargeObj.gameObject.AddComponent<UIDragScrollView>();
			bannerLargeObj.transform.localPosition = new Vector3(0,nPos,0);
			bannerLargeObj.SetData(item,BannerLargeAct);
			m_BannerLargeObjs.Add(bannerLargeObj);
			nPos -= 165f;
		}
	}

	private List<DB_GOVERNMENT_DATA> SetTextGovernmentDatas()
	{
		// Builds eight records with ids 9 to 16. pUrl is empty for the first two, then Hero,
		// Equip, Shop, Draw, Town and Stage. uPic cycles 1, 2, 3, and end dates run from 3 to 10
		// days after today.
		List<DB_GOVERNMENT_DATA> tList = new List<DB_GOVERNMENT_DATA>();

		for(int i = 0 ; i < 8 ; i++)
		{
			var pUrlParam = string.Empty;

			switch(i)
			{
				case 0:
					pUrlParam = string.Empty;
					break;
				case 1:
					pUrlParam = string.Empty;
					break;
				case 2:
					pUrlParam = "Hero";
					break;
				case 3:
					pUrlParam = "Equip";
					break;
				case 4:
					pUrlParam = "Shop";
					break;
				case 5:
					pUrlParam = "Draw";
					break;
				case 6:
					pUrlParam = "Town";
					break;
				case 7:
					pUrlParam = "Stage";
					break;
			}
			
			DB_GOVERNMENT_DATA govermentData = new DB_GOVERNMENT_DATA();
			
			govermentData.id = i + 9;
			govermentData.date = DateTime.Today;
			govermentData.bType = 3;
			govermentData.title = " 公告測試_" + pUrlParam + " " + (i + 1);
			govermentData.content = " 公告測試_" + (i+1) + "公告內容字公告內容字公告內容字公告內容字公告內容字公告內容字公告內容字公告內容字公告內容字公告內容字公告內容字公告內容字公告內容字公告內容字公告內容字公告內容字公告內容字公告內容字";
			govermentData.uPic = (uint)(i%3 + 1);
			govermentData.lStartTime = DateTime.Today;
			govermentData.lEndTime = DateTime.Today.AddDays( 3 + i );
			govermentData.pUrl = pUrlParam;
			govermentData.sort = i;
			
			tList.Add (govermentData);
		}
		
		return tList;
	}
}
