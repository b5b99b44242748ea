/*
 * Opens one tutorial animation window at a time, loading a prefab chosen by ExplanationType. It
 * also registers the window's close handler on the main screen's back-button stack.
 */
using UnityEngine;

/// <summary>
/// 说明动画窗口
/// </summary>
public class ExplanationWnd : BaseWnd {
	public static ExplanationWnd g_Instance;

	public enum ExplanationType : byte {
		None = 0,
		Battle = 1,
		HeroRankUp = 2,
		HeroLevelUp = 3,
		HeroExceed = 4,
		EquipMerge = 5,
		EquipUpdateElement = 6,
		EquipRankUp = 7,
		EquipExceed = 8,
		EquipDisintegration = 9,
		Hostel = 10,
	}

	public GameObject m_OtherObjs;

	void Awake() {
		StartCoroutine(GData.ShowDialogEffect(m_OtherObjs));
	}

	public static ExplanationWnd Create(Transform parentTransform, ExplanationType ExplanationType) {
		if (g_Instance != null) {
			Destroy(g_Instance.gameObject);
		}
		// The prefab path is built from the enum name: Battle loads
		// "THSGUIEx/HelpWnd/BattleExplanationWnd". So each value passed in needs a prefab with
		// that name.
		g_Instance = GData.dataLoadManager.LoadUI<ExplanationWnd>("THSGUIEx/HelpWnd/" + ExplanationType.ToString() + "ExplanationWnd", true);
		GameMainObject.InitTransform(parentTransform, g_Instance.transform);
		g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
		g_Instance.m_MainScreenControll.m_DisAbleObj[7].SetActive(true);
		g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
		return g_Instance;
	}

	public void OnBackBtn(GameObject obj) {
		if (g_Instance == null) {
			return;
		}
		// Entry 7 of m_DisAbleObj is turned back off only when the help window or a battle is
		// present.
		if (HelpWnd.g_Instance != null || BattleMain._instance != null) {
			g_Instance.m_MainScreenControll.m_DisAbleObj[7].SetActive(false);
		}
		Destroy(g_Instance.gameObject);
	}
}
