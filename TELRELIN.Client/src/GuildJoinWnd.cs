/*
 * Drives the guild-join window, which has three tabs: a ranking list, a search by guild ID or
 * name, and a form for creating a guild. Create loads the window under GuildMain and registers a
 * back handler, and Initialize wires every button and opens the first tab. The ranking tab and
 * both searches send the same guild-info request, and ShowRanking and ShowSearch fill only the
 * grid whose panel is still active. The create form checks the name and introduction, then asks
 * the player to confirm the cost before the create packet is posted. The chosen level limit lives
 * in m_LevelLimit, which changes by single clicks or by a repeat while a button is held.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class GuildJoinWnd : BaseWnd {
	public static GuildJoinWnd g_Instance;

	/*
	 * Ranking : 순위
	 * Search : 검색
	 * Create : 생성
	 */
	private enum TagType : byte {
		/// <summary>
		/// SetTag casts a tag's index in m_Tags to this enum, so the inspector order of m_Tags must
		/// be Ranking, Search, Create.
		/// </summary>
		Ranking = 0,
		Search,
		Create
	}

	public GameObject[] m_Tags;
	public Transform m_Content;

	[Header("Ranking")]
	public GameObject m_Ranking;
	public UIGrid m_RankingGuildJoinUnitsGrid;
	public UIScrollView m_RankingGuildJoinUnitsScrollView;

	[Header("Search")]
	public GameObject m_Search;
	public UIInput m_SearchID;
	public GameObject m_SearchIDButton;
	public UIInput m_SearchName;
	public GameObject m_SearchNameButton;
	public UIGrid m_SearchGuildJoinUnitsGrid;
	public UIScrollView m_SearchGuildJoinUnitsScrollView;

	[Header("Create")]
	public GameObject m_Create;
	public UIInput m_CreateGuildName;
	public UIToggle m_FreeEntryCheck;
	public UIToggle m_LevelLimitCheck;
	public GameObject m_MinusButton;
	public GameObject m_PlusButton;
	public UILabel m_LevelLimitValue;
	public UIInput m_Introduction;
	public UILabel m_Cost;
	public GameObject m_CreateButton;

	/// <summary>
	/// Holds 0 while the level-limit toggle is off. Turning the toggle on sets it to 1, and Plus
	/// and Minus keep it between 1 and the player max level.
	/// </summary>
	private int m_LevelLimit;
	/// <summary>
	/// The running hold-to-repeat coroutine, stopped on every press or release.
	/// </summary>
	private Coroutine m_CountCoroutine;

	/// <summary>
	/// Builds a window only when GuildMain exists. Otherwise it returns the current g_Instance,
	/// which may be null.
	/// </summary>
	public static GuildJoinWnd Create () {
		if (GuildMain.g_Instance) {
			g_Instance = GData.dataLoadManager.LoadUI<GuildJoinWnd> ("THSGUIEx/GuildMain/GuildJoinWnd");

			g_Instance.transform.SetParent (GuildMain.g_Instance.transform);
			g_Instance.transform.localPosition = new Vector3 (0f, 0f, -500f);

			g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
			g_Instance.m_MainScreenControll.m_BackEvent.Push (x => Close ());

			g_Instance.Initialize ();
		}

		return g_Instance;
	}

	/// <summary>
	/// Also closes GuildMain, so backing out of the join window leaves the whole guild screen.
	/// </summary>
	public static void Close () {
		if (GuildMain.g_Instance)
			GuildMain.g_Instance.Close ();

		if (g_Instance) {
			Destroy (g_Instance.gameObject);
			g_Instance = null;
		}
	}

	private void Initialize () {
		m_Cost.text = TELRELIN.GameData._GAMEVAL_.GetCreateGuildCostPoint ().ToString ();

		// Toggling resets the limit to 1 or 0 and throws away any value set earlier.
		m_LevelLimitCheck.onChange.Add (new EventDelegate (delegate {
			m_LevelLimit = m_LevelLimitCheck.value ? 1 : 0;
			m_LevelLimitValue.text = m_LevelLimit.ToString ();
		}));

		foreach (var tag in m_Tags)
			UIEventListener.Get (tag).onClick = OnClickTag;

		UIEventListener.Get (m_SearchIDButton).onClick = x => {
			OnClickSearchIDButton ();
		};

		UIEventListener.Get (m_SearchNameButton).onClick = x => {
			OnClickSearchNameButton ();
		};

		UIEventListener.Get (m_MinusButton).onClick = x => {
			OnClickMinusButton ();
		};

		UIEventListener.Get (m_PlusButton).onClick = x => {
			OnClickPlusButton ();
		};

		// A press also fires onClick, so a tap moves the limit one step. The press coroutine waits
		// 0.5 s before it repeats, so a short tap adds no extra steps.
		UIEventListener.Get (m_MinusButton).onPress = OnPress;
		UIEventListener.Get (m_PlusButton).onPress = OnPress;

		UIEventListener.Get (m_CreateButton).onClick = x => {
			OnClickCreateButton ();
		};

		// Opening the Ranking tab sends the ranking request straight away.
		SetTag (m_Tags [0]);
	}

	private void OnClickTag (GameObject tagObj) {
		SetTag (tagObj);
	}

	private void SetTag (GameObject tagObj) {
		foreach (var tag in m_Tags) {
			tag.GetComponent<UISprite> ().spriteName = tag == tagObj ? "0060" : "0059";
			tag.GetComponent<UISprite> ().MakePixelPerfect ();
		}

		// Hides every panel under m_Content so that only the chosen tab's panel is shown again.
		for (int i = 0; i < m_Content.childCount; ++i)
			m_Content.GetChild (i).SetActive (false);

		// A tagObj that is not in m_Tags gives index -1, which becomes 255 as a byte. No case
		// matches that value, so every panel stays hidden.
		switch ((TagType)(byte)m_Tags.ToList ().IndexOf (tagObj)) {
		case TagType.Ranking:
			SetRanking ();
			break;
		case TagType.Search:
			SetSearch ();
			break;
		case TagType.Create:
			SetCreate ();
			break;
		}
	}

	/// <summary>
	/// guildID 0 with an empty keyword asks for the ranking. An ID search sends the ID with an
	/// empty keyword, and a name search sends 0 with the name.
	/// </summary>
	private void SendGetGuildInfoData (long guildID, string keyword) {
		var packet = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_GetGuildInfoData ();
		packet.guildID = guildID;
		packet.keyword = keyword;
		m_MainScreenControll.PostPacket (packet, true);
	}

	private void SetRanking () {
		m_Ranking.SetActive (true);

		SendGetGuildInfoData (0, string.Empty);
	}

	public void ShowRanking (TELRELIN.Network.Protocols.GameClient.GameServer.GUILD_INFO_DATA[] guildInfoDatas) {
		// If the player switched tabs before the reply arrived, the list is dropped.
		if (m_Ranking.activeSelf) {
			m_RankingGuildJoinUnitsGrid.transform.DestroyChildren ();

			foreach (var data in guildInfoDatas) {
				var guildJoinUnit = GuildJoinUnit.Create (m_RankingGuildJoinUnitsGrid.transform);
				guildJoinUnit.SetData (data);
			}

			m_RankingGuildJoinUnitsGrid.Reposition ();
			m_RankingGuildJoinUnitsScrollView.ResetPosition ();
		}
	}

	private void SetSearch () {
		m_Search.SetActive (true);
	}

	public void ShowSearch (TELRELIN.Network.Protocols.GameClient.GameServer.GUILD_INFO_DATA[] guildInfoDatas) {
		if (m_Search.activeSelf) {
			m_SearchGuildJoinUnitsGrid.transform.DestroyChildren ();

			foreach (var data in guildInfoDatas) {
				var guildJoinUnit = GuildJoinUnit.Create (m_SearchGuildJoinUnitsGrid.transform);
				guildJoinUnit.SetData (data);
			}

			m_SearchGuildJoinUnitsGrid.Reposition ();
			m_SearchGuildJoinUnitsScrollView.ResetPosition ();
		}
	}

	private void OnClickSearchIDButton () {
		long guildID;
		// Non-numeric input such as "abc" and the value "0" are ignored with no message.
		if (long.TryParse (m_SearchID.value, out guildID) && guildID != 0)
			SendGetGuildInfoData (guildID, string.Empty);
	}

	private void OnClickSearchNameButton () {
		var text = m_SearchName.value;
		if (!string.IsNullOrEmpty (text))
			SendGetGuildInfoData (0, text);
	}

	private void SetCreate () {
		m_Create.SetActive (true);
	}

	private void OnClickMinusButton () {
		if (m_LevelLimitCheck.value)
			Minus ();
	}

	private void OnClickPlusButton () {
		if (m_LevelLimitCheck.value)
			Plus ();
	}

	private void OnClickCreateButton () {
		// Names must be 1 to 10 characters long, so an 11-character name shows message 5854.
		if (string.IsNullOrEmpty (m_CreateGuildName.value) || m_CreateGuildName.value.Length < 1 || m_CreateGuildName.value.Length > 10) {
			PopupWnd.Create (1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData (5854);
			return;
		}

		// The checks run in order: length, filter words, indecent content in the name, and then
		// the introduction if it is not empty.
		if (TELRELIN.GameData._STRINGDATA_.IsFilterWord (m_CreateGuildName.value)) {
			PopupWnd.Create (1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData (613u);
			return;
		}

		if (TELRELIN.GameData._INDECENT_DATA_.CheckContent(m_CreateGuildName.value))
		{
			PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).
				SetMessageData(1099);
			return;
		}

		if (!string.IsNullOrEmpty(m_Introduction.value))
		{
			if (TELRELIN.GameData._INDECENT_DATA_.CheckContent(m_Introduction.value))
			{
				PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).
				SetMessageData(1099);
				return;
			}
		}

		// Reads the form fields only when the player confirms, so later edits made while the popup
		// is open are sent. needApply is the inverse of free entry.
		PopupWnd.Function yes = () => {
			var packet = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_CreateGuild ();
			packet.needApply = !m_FreeEntryCheck.value;
			packet.levelLimit = m_LevelLimit;
			packet.guildName = m_CreateGuildName.value;
			packet.introduction = m_Introduction.value;
			m_MainScreenControll.PostPacket (packet, true);
			return true;
		};
		PopupWnd.Create (212, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Cost, yes).SetCostData (501, TELRELIN.GameData._GAMEVAL_.GetCreateGuildCostPoint (), 5968);
	}

	private void Minus () {
		// Clamps to the range 1 to max level. For example, 1 - 1 stays 1.
		m_LevelLimit = TELRELIN.Utility.Clamp (m_LevelLimit - 1, 1, TELRELIN.GameData._EXPDATA_.g_PlayerExp.GetMaxLevel ());
		m_LevelLimitValue.text = m_LevelLimit.ToString ();
	}

	private void Plus () {
		m_LevelLimit = TELRELIN.Utility.Clamp (m_LevelLimit + 1, 1, TELRELIN.GameData._EXPDATA_.g_PlayerExp.GetMaxLevel ());
		m_LevelLimitValue.text = m_LevelLimit.ToString ();
	}

	/// <summary>
	/// Any press change stops the current repeat, and a new press starts one for that button only.
	/// </summary>
	private void OnPress (GameObject button, bool isState) {
		if (m_CountCoroutine != null)
			StopCoroutine (m_CountCoroutine);

		if (isState) {
			Action action = null;

			if (button == m_PlusButton)
				action = Plus;
			else if (button == m_MinusButton)
				action = Minus;

			if (action != null)
				m_CountCoroutine = StartCoroutine (CountCoroutine (action));
		}
	}

	/// <summary>
	/// After a 0.5 s delay it repeats the step. nCount values 0 to 15 give 16 steps 0.12 s apart,
	/// and every later step is 0.04 s apart.
	/// </summary>
	private IEnumerator CountCoroutine (Action action) {
		yield return new WaitForSeconds (0.5f);

		var nCount = 0;
		// Plus and Minus clamp the limit, so with the toggle on the loop runs until OnPress stops
		// it on release. With the toggle off the limit is 0, so the loop exits at once or on the
		// next check.
		while (m_LevelLimit >= 1 && m_LevelLimit <= TELRELIN.GameData._EXPDATA_.g_PlayerExp.GetMaxLevel ()) {
			action ();

			if (nCount++ <= 15)
				yield return new WaitForSeconds (0.12f);
			else
				yield return new WaitForSeconds (0.04f);
		}
	}
}
