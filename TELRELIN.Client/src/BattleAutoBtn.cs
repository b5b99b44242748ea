/*
 * Toggles automatic spell casting in battle, saving the choice in PlayerPrefs under "BattleAuto"
 * and showing it on the button sprite.
 */
using UnityEngine;

public class BattleAutoBtn : MonoBehaviour {

	public UISprite m_BG;
	public BattleMainUI m_BattleMainUI;
	bool isOn;

	// Use this for initialization
	void Awake () {
	
		// In tutorial group 1 the collider is disabled, so clicks never reach OnClick.
		if (TutorialWnd.g_Instance != null && TutorialWnd.g_Instance.TutorialXML.uGroupID == 1) {
			GetComponent<BoxCollider>().enabled = false;
		}
	}

	void OnEnable(){

		// Defaults to off when nothing is saved.
		isOn = PlayerPrefs.GetInt("BattleAuto",0) == 1;

		Set ();
	}
	
	void OnClick () {

		isOn = !isOn;

		Set();
	}

	void Set(){

		m_BG.spriteName = isOn?"Battle (30)":"Battle (31)";

		PlayerUnitIcon.g_AutoSpell = isOn;

		PlayerPrefs.SetInt("BattleAuto", isOn?1:0);
	}
}
