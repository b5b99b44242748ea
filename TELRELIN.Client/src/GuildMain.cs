/*
 * Drives the main guild screen, whose buttons open guild sub-windows. Create stores the back
 * action, pushes a back handler and runs Initialize. Initialize shows a loading board, starts a
 * once-a-second currency refresh and requests guild data. SetData then fills the name and
 * currencies from the stored guild data, lets the loading board close, and opens the bulletin
 * once. Every frame, Update checks the stored guild data; when there is no guild it closes the
 * sub-windows and opens the join window.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class GuildMain : BaseWnd
{
	public static GuildMain g_Instance;

	/// <summary>
	/// SetButton casts a button's index in m_Buttons to this enum, so the inspector order of
	/// m_Buttons must match.
	/// </summary>
	private enum ButtonType : byte
	{
		Game = 0,
		Build,
		Battle,
		Boss,
		SlotMachine,
		Ranking,
		Hall,
		Gym,
		Store,
		Bulletin,
		Gift
	}

	public UILabel m_GuildName;
	public UILabel m_GuildCurrencyValue;
	public UILabel m_PointValue;

	public GameObject[] m_Buttons;

	private Action m_BackAction;

	/// <summary>
	/// Set on Initialize and cleared after the first automatic bulletin, so the bulletin opens by
	/// itself once per window.
	/// </summary>
	private bool m_ShowBulletin;

	public static GuildMain Create (Action backAction) {
		g_Instance = GData.dataLoadManager.LoadUI<GuildMain> ("THSGUIEx/GuildMain/GuildMain");

		g_Instance.transform.SetParent (GData.m_MainPanel.transform);
		g_Instance.transform.localPosition = new Vector3 (0, 0, -500f);

		g_Instance.m_BackAction = backAction;

		g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
		g_Instance.m_MainScreenControll.m_BackEvent.Push (x => g_Instance.Close ());
		g_Instance.m_MainScreenControll.m_DisAbleObj [6].SetActive (true);

		g_Instance.Initialize ();

		return g_Instance;
	}

	private void Initialize()
	{
		LoadingBoard.Create(4f);
		
        
		m_ShowBulletin = true;

		StartCoroutine (RefreshCurrencies ());

		foreach (var button in m_Buttons)
			UIEventListener.Get (button).onClick = OnClickButton;

		m_MainScreenControll.PostPacket (new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_GetGuildData (), true);
	}

	/// <summary>
	/// While there is no guild this runs every frame.
	/// </summary>
	private void Update () {
		var dbGuildData = GData.PlayerParams.m_DbGuildData;
		if (dbGuildData == null || dbGuildData.uniqueID == 0)
			CloseAllGuildWindow ();
	}

	private void CloseAllGuildWindow () {
		GuildDonateWnd.Close ();
		GuildEditWnd.Close ();
		GuildGymWnd.Close ();
		GuildHallWnd.Close ();
		GuildMemberInfoWnd.Close ();
		GuildRankingWnd.Close ();
		GuildSelectDonateWnd.Close ();

		// This check means only one join window is created, not one every frame.
		if (GuildJoinWnd.g_Instance == null)
			GuildJoinWnd.Create ();
	}

	public void SetData () {
		var dbGuildData = GData.PlayerParams.m_DbGuildData;
		if (dbGuildData != null) {
			m_GuildName.text = dbGuildData.name;

			SetCurrencies ();

			// The bulletin opens only for a real guild, one with a nonzero uniqueID.
			if (dbGuildData.uniqueID != 0 && m_ShowBulletin) {
				SetButton (m_Buttons [(byte)ButtonType.Bulletin]);
				m_ShowBulletin = false;
			}
		}

		LoadingBoard.SetCanClose();
	}

	private void OnClickButton (GameObject button) {
		SetButton (button);
	}

	private void SetButton (GameObject button) {
		// A button that is not in m_Buttons gives index -1, which becomes 255 and falls to the
		// default case.
		switch ((ButtonType)(byte)m_Buttons.ToList ().IndexOf (button)) {
		case ButtonType.Game:
			PopupWnd.Create (3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData (59);
			break;
		case ButtonType.Build:
			GuildDonateWnd.Create ();
			break;
		case ButtonType.Battle:
			PopupWnd.Create (3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData (59);
			break;
		case ButtonType.Boss:
			PopupWnd.Create (3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData (59);
			break;
		case ButtonType.SlotMachine:
			PopupWnd.Create (3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData (59);
			break;
		case ButtonType.Ranking:
			GuildRankingWnd.Create ();
			break;
		case ButtonType.Hall:
			GuildHallWnd.Create ();
			break;
		case ButtonType.Gym:
			GuildGymWnd.Create ();
			break;
		case ButtonType.Store:
			var cocWnd = CocWnd.Create (null, TELRELIN.GameData._COMMODITY_DATA_.CocType.Guild);
			break;
		case ButtonType.Bulletin:
			GuildBulletinWnd.Create ();
			break;
		case ButtonType.Gift:
			PopupWnd.Create (3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData (59);
			break;
		default:
			return;
		}
	}

	/// <summary>
	/// Runs the back action before destroying the object. Windows parented under this one are
	/// destroyed with it.
	/// </summary>
	public void Close () {
		if (m_BackAction != null)
			m_BackAction ();

		Destroy (gameObject);
	}

	/// <summary>
	/// The loop has no exit; Unity stops the coroutine when this object is destroyed.
	/// </summary>
	private IEnumerator RefreshCurrencies () {
		while (true) {
			SetCurrencies ();
			yield return new WaitForSeconds (1f);
		}
	}

	/// <summary>
	/// Guild currency changes only while member data exists. The point label shows paid plus free
	/// points, so 100 and 20 show as 120 after formatting.
	/// </summary>
	private void SetCurrencies () {
		var dbGuildMemberData = GData.PlayerParams.GetDbGuildMemberData ();
		if (dbGuildMemberData != null)
			m_GuildCurrencyValue.text = GData.GetValueToString (dbGuildMemberData.currency);

		m_PointValue.text = GData.GetValueToString (GData.PlayerParams.GetPoint () + GData.PlayerParams.GetFreePoint ());
	}
}
