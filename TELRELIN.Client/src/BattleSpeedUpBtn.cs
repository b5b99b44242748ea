/*
 * Battle speed toggle. Its state is loaded from PlayerPrefs on each enable and flipped on click,
 * and Set applies the sprite and a time scale of 1.3 or 1, then saves the state.
 */
using UnityEngine;

public class BattleSpeedUpBtn : MonoBehaviour
{
	public UISprite m_BG;
	private bool isOn;

	private void Awake()
	{
		// In tutorial group 1 the collider is disabled, so clicks never reach OnClick.
		if (TutorialWnd.g_Instance != null)/*教学关卡无法点击 */
		{
			if (TutorialWnd.g_Instance.TutorialXML.uGroupID == 1)
			{
				this.GetComponent<BoxCollider>().enabled = false;
			}
		}
	}

	void OnEnable()
	{
		isOn = PlayerPrefs.GetInt("BattleSpeedUp", 0) == 1;
		Set();
	}

    private void OnClick()
	{
		isOn = !isOn;
		Set();
	}

	void Set()
	{
		m_BG.spriteName = isOn ? "SpeedUp2" : "SpeedUp1";
		BattleMain.TimeScale = isOn ? 1.3f : 1f;

		//储存加速状态。
		PlayerPrefs.SetInt("BattleSpeedUp", isOn ? 1 : 0);
	}
}
