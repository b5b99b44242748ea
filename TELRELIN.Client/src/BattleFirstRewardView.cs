/*
 * Shows a one-item reward popup. ShowAni plays the gift tween, fills the icon, atlas and "name xN"
 * label from item data, then reveals the confirm window. Clicking OK runs OnOKHandler and hides
 * the view, so callers set the handler before showing it.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.GameData;

public class BattleFirstRewardView : MonoBehaviour {

	public TweenScale m_TweenGift;
	public UISprite m_Icon;
	public GameObject m_BtnOK;
	public UILabel m_Label;
	public GameObject m_Wnd;

	internal  System.Action OnOKHandler = null;

	// Use this for initialization
	void Start () {

		UIEventListener.Get (m_BtnOK).onClick = OnOKClick;
	}

	internal IEnumerator ShowAni(uint itemID, int num){

		gameObject.SetActive (true);

		m_Wnd.SetActive (false);

		m_TweenGift.ResetToPlay (true);

		_ITEMDATA_ itemData = _GAMEDATA_<uint,_ITEMDATA_>.GetData(itemID);

		m_Icon.atlas = GData.dataLoadManager.LoadAtlas(itemData.pAtlas,false);

		m_Icon.spriteName = itemData.pSprite;

		m_Label.text = itemData.pName + " x" + num;

		// The window appears 0.3 seconds after the tween ends; a 1 second tween gives 1.3 seconds.
		yield return new WaitForSeconds (m_TweenGift.duration+0.3f);

		m_Wnd.SetActive (true);
	}

	void OnOKClick(GameObject go){

		OnOKHandler();

		gameObject.SetActive (false);
	}
}
