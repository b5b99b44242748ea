/*
 * Shows the help menu, a window whose ten buttons each open the tutorial animation for one
 * ExplanationType inside m_SubTransform. A click on the mask closes the menu. Create returns the
 * existing window if there is one, and OnDestroy clears the static reference so the next Create
 * loads a new one.
 */
using UnityEngine;

public class HelpWnd : BaseWnd {
	/// <summary>
	/// Set by Create and cleared in OnDestroy, so Create can tell whether a help window already
	/// exists.
	/// </summary>
	public static HelpWnd g_Instance;

	public Transform m_SubTransform;
	public GameObject m_BattleButton;
	public GameObject m_HeroRankUpButton;
	public GameObject m_HeroLevelUpButton;
	public GameObject m_HeroExceedButton;
	public GameObject m_EquipMergeButton;
	public GameObject m_EquipUpdateElementButton;
	public GameObject m_EquipRankUpButton;
	public GameObject m_EquipExceedButton;
	public GameObject m_EquipDisintegrationButton;
	public GameObject m_HostelButton;
	public GameObject m_MaskObject;

	public GameObject m_OtherObjs;

	protected override void Start() {
		// Each handler is assigned rather than added, so it replaces any onClick already set on
		// that button's listener.
		UIEventListener.Get(m_BattleButton).onClick = delegate(GameObject button) {
			OpenExplanationWindow(ExplanationWnd.ExplanationType.Battle);
		};

		UIEventListener.Get(m_HeroRankUpButton).onClick = delegate(GameObject button) {
			OpenExplanationWindow(ExplanationWnd.ExplanationType.HeroRankUp);
		};

		UIEventListener.Get(m_HeroLevelUpButton).onClick = delegate(GameObject button) {
			OpenExplanationWindow(ExplanationWnd.ExplanationType.HeroLevelUp);
		};

		UIEventListener.Get(m_HeroExceedButton).onClick = delegate(GameObject button) {
			OpenExplanationWindow(ExplanationWnd.ExplanationType.HeroExceed);
		};

		UIEventListener.Get(m_EquipMergeButton).onClick = delegate(GameObject button) {
			OpenExplanationWindow(ExplanationWnd.ExplanationType.EquipMerge);
		};

		UIEventListener.Get(m_EquipUpdateElementButton).onClick = delegate(GameObject button) {
			OpenExplanationWindow(ExplanationWnd.ExplanationType.EquipUpdateElement);
		};

		UIEventListener.Get(m_EquipRankUpButton).onClick = delegate(GameObject button) {
			OpenExplanationWindow(ExplanationWnd.ExplanationType.EquipRankUp);
		};

		UIEventListener.Get(m_EquipExceedButton).onClick = delegate(GameObject button) {
			OpenExplanationWindow(ExplanationWnd.ExplanationType.EquipExceed);
		};

		UIEventListener.Get(m_EquipDisintegrationButton).onClick = delegate(GameObject button) {
			OpenExplanationWindow(ExplanationWnd.ExplanationType.EquipDisintegration);
		};

		UIEventListener.Get(m_HostelButton).onClick = delegate(GameObject button) {
			OpenExplanationWindow(ExplanationWnd.ExplanationType.Hostel);
		};

		UIEventListener.Get(m_MaskObject).onClick = delegate(GameObject button) {
			Close();
		};
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		g_Instance = null;
	}

	public static HelpWnd Create(Transform parentTransform) {
		if (g_Instance != null) {
			return g_Instance;
		}
		g_Instance = GData.dataLoadManager.LoadUI<HelpWnd>("THSGUIEx/HelpWnd/HelpWnd", true);
		g_Instance.transform.SetParent(parentTransform);
		// Only parent and position are set here: the window sits at local (0, 0, -100) and does
		// not go through InitTransform as ExplanationWnd does.
		g_Instance.transform.localPosition = new Vector3(0, 0, -100);
		return g_Instance;
	}

	void OpenExplanationWindow(ExplanationWnd.ExplanationType explanationType) {
		// ExplanationWnd.Create destroys any open tutorial window first, so clicking a second
		// button swaps windows rather than stacking them.
		ExplanationWnd.Create(m_SubTransform, explanationType);
	}

	public void Close() {
		if (g_Instance != null) {
			// DestroyImmediate runs OnDestroy at once, so g_Instance is already null when Close
			// returns.
			DestroyImmediate(g_Instance.gameObject);
		}
	}
}
