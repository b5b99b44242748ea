/*
 * Simple banner entry that only reports an integer id. Create instantiates the prefab under a
 * parent, SetData stores the id and callback and writes a fixed label, and a tap passes the id to
 * the callback if one is set.
 */
using UnityEngine;
using System;

public class BannerObj : MonoBehaviour {
    public UISprite  m_BannerPic;
    public UILabel   m_BannerLabel;
	
	//-- Controller --//
    private int  m_iBannerID;
	public Action<int>    m_ClickAction;

    public static BannerObj Create(Transform tParent)
    {
        BannerObj bObj = GData.dataLoadManager.LoadUI<BannerObj>("THSGUIEx/MenuWnd/BannerObj");
        bObj.transform.parent = tParent;
        bObj.transform.localPosition = Vector3.zero;
        return bObj;
    }
    
    void Start () 
    {		
        UIEventListener.Get(this.gameObject).onClick = Click;
    }
    
    void Click(GameObject obj)
    {
        if(m_ClickAction != null)
            m_ClickAction(m_iBannerID);
    }
    
    public void SetData(int iBannerID,Action<int>  aClick)
    {
        m_iBannerID = iBannerID;
        m_ClickAction = aClick;
        m_BannerLabel.text = "- BANNER -";
    }
}
