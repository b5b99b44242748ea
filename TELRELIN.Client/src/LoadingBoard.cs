/*
 * Shows a single loading overlay that stops background music and displays a random loading notice.
 * It closes itself once a minimum delay has passed and SetCanClose has been called. g_Instance
 * holds the one instance: Create replaces any existing one, and OnDestroy clears the reference.
 */
using System.Collections;
using System.Linq;

using TELRELIN;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LoadingBoard : MonoBehaviour 
{
	public static LoadingBoard g_Instance = null;

	public UILabel m_NoticeLabel;

	private bool m_CanClose;

	public static void Create(float delay = 4f)
	{
		if (g_Instance != null)
		{
			Close();
		}

		g_Instance = GData.dataLoadManager.LoadUI<LoadingBoard>("Data/aloaduse/Common/LoadingBoard", true);
		g_Instance.Initialize(delay);
	}

	public static void SetCanClose()
	{
		if (g_Instance != null)
			g_Instance.m_CanClose = true;
	}

	public static void Close()
	{
		if (GData.gameMainObject.m_BGMAudioSource != null)
        {
			GData.PlayBGM();
		}

		if (g_Instance != null)
		{
			DestroyImmediate(g_Instance.gameObject);
		}
	}

	private void Initialize(float delay)
	{
		base.transform.SetParent(GData.m_MainPanel.transform);
		base.transform.position = new Vector3(0, 0, -2000);
		
		if (GData.gameMainObject.m_BGMAudioSource != null)
        {
			GData.StopBGM();
		}

		if (GData.gameMainObject.m_LoadingNoticeList.Any())
        {
			this.m_NoticeLabel.text = GData.gameMainObject.m_LoadingNoticeList[Utility.GetRandomInt(0, GData.gameMainObject.m_LoadingNoticeList.Count - 1)]; 
		}

		base.StartCoroutine(Waiting(delay));
	}

	/// <summary>
	/// The board closes only after the delay and then the flag. Calling SetCanClose early still
	/// waits out the delay, and without that call the board stays up.
	/// </summary>
	private IEnumerator Waiting(float delay)
	{
		yield return new WaitForSeconds(delay);

		while (!this.m_CanClose)
        {
			yield return new WaitForEndOfFrame();
		}

		Close();
	}

	void OnDestroy()
	{
		g_Instance = null;
	}
}
