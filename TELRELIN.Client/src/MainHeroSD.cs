/*
 * Drives a small hero model shown on several screens. SetData fills the name, level, job and rank
 * sprites from the player's hero record and the hero table, then applies a per-screen scale and
 * name position. It builds the model with the weapon at the saved NowWeaponIndex. A tap toggles
 * the model between stay and move, while a hold of over one second opens an editor for the screen
 * type, and UpMainHeroSDData and UpdateEquip both rely on m_DBhero already being stored by
 * SetData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using System;

public class MainHeroSD : MonoBehaviour
{
    public MainScreenControll m_MainScreenControll;
    public Transform m_HeroSDTrans;
    public HeroEquipAttach m_SmallHeroEquipAttach;
    public UISprite m_BaseFrame;
    public UISprite m_BaseJobIcon;
    public UISprite m_BaseRankStar;
    public UILabel m_HeroName;
    public UILabel m_HeroLevel;

    /// <summary>
    /// Set only by SetData, and read by the press, refresh and equip methods.
    /// </summary>
    public DB_HERO_DATA m_DBhero { get; private set; }
	
	private bool m_IsPressing;
	private float m_PressingTime;
    private SDType m_SDType;
    public enum SDType : byte
    {
        MainScreen,
        MainMap,
        PVP,
        HeroDetailWeapon,
    }

    public enum NowAction : byte
    {
        Stay,
        Move,
        Atk
    }
    /// <summary>
    /// Starts at Stay, the enum's zero value, so the first tap switches the model to Move.
    /// </summary>
    private NowAction m_NowAction;

	private void Awake ()
	{
		m_PressingTime = Time.time;
	}
	
	// Use this for initialization
	void Start ()
    {
        UIEventListener.Get(gameObject).onClick = ClickMainHeroSD;
        UIEventListener.Get(gameObject).onPress = PressMainHeroSD;
    }

    void Update()
    {
        // Fires once per press: clearing m_IsPressing stops a longer hold from repeating it, and a
        // release before one second cancels it.
        if (m_IsPressing && Time.time - m_PressingTime > 1.0f)
        {
            m_IsPressing = false;

			DB_HERO_DATA tmpHeroData;
			// Returns if the hero is no longer in the player's heroes. HeroDetailWeapon has no
			// case, so a long press does nothing there.
			if (!GData.PlayerParams.m_Heros.TryGetValue(m_DBhero.lUniqueID, out tmpHeroData)) return;

            switch (m_SDType)
            {
		        case SDType.MainScreen:
                    EditHeroDetailWnd(tmpHeroData);
                    break;
	            case SDType.MainMap:
                    EditTeamWnd();
                    break;
                case SDType.PVP:
                    EditPVPTeamWnd();
                    break;
            }
        }
    }

    public void SetData(DB_HERO_DATA dbHeroData, SDType cType)
    {
        // A null record or an unknown hero ID leaves the component unchanged.
        if (dbHeroData == null) return;

        _HERODATA_ dataHeroData = _HERODATA_.GetData(dbHeroData.heroID);
        if (dataHeroData == null) return;

        if (MainScreenControll.g_Instance != null)
        {
            m_MainScreenControll = MainScreenControll.g_Instance;
        }
        
        // Sets m_SDType, which CreateSD reads for the rotation, so it must run before the
        // coroutine starts. An undefined type value leaves the type and transforms unchanged.
        SetTypeDiff(cType);

        m_DBhero = dbHeroData;

        m_BaseJobIcon.atlas = GData.dataLoadManager.LoadAtlas("Atlas/Atlas_Battle");
        m_BaseJobIcon.spriteName = dataHeroData.GetProfessionIconName();

        m_BaseFrame.atlas = GData.dataLoadManager.LoadAtlas("Atlas/Atlas_Battle");
        m_BaseFrame.spriteName = "SDBase" + dataHeroData.GetProfessionIconName();

        m_HeroName.text = dataHeroData.pName + m_DBhero.GetExceedPlus();
        m_HeroName.color = GData.PlayerParams.GetExceedColor(m_DBhero.nExceed);
        m_HeroName.effectColor = UnityEngine.Color.black;

        m_HeroLevel.text = "Lv. " + dbHeroData.level;

        m_BaseRankStar.atlas = GData.dataLoadManager.LoadAtlas("Atlas/Atlas_Battle");
        m_BaseRankStar.spriteName = "rankstar" + dbHeroData.rank;

        // Unity cannot start a coroutine on an inactive object, so the model is built only while
        // the object is active in the hierarchy.
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(CreateSD());
        }
    }

    public void UpMainHeroSDData()
    {
        // Re-reads the record by unique ID, so the refreshed display shows the current level, rank
        // and name.
        DB_HERO_DATA dbHeroData = GData.PlayerParams.m_Heros.Values.FirstOrDefault(x => x.lUniqueID == m_DBhero.lUniqueID);

        if (dbHeroData == null)
        {
            return;
        }

        SetData(dbHeroData, m_SDType);
    }
    /// <summary>
    /// 差異化 Type
    /// </summary>
    /// <param name="cType"></param>
    private void SetTypeDiff(SDType cType)
    {
        switch (cType)
        {
            case SDType.MainScreen:
                // The main screen uses 1.4 scale with the name at y 250. The other types use 1.0
                // scale with the name at y 177.
                m_HeroSDTrans.localScale = new Vector3(1.4f, 1.4f, 1.0f);
                m_HeroName.transform.localPosition = new Vector3(0, 250, -250);
                m_SDType = cType;
                break;
            case SDType.MainMap:
            case SDType.PVP:
            case SDType.HeroDetailWeapon:
                m_HeroSDTrans.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                m_HeroName.transform.localPosition = new Vector3(0, 177, -250);
                m_SDType = cType;
                break;
        }
    }

    /// <summary>
    /// 建立 SD 模型
    /// </summary>
    IEnumerator CreateSD()
    {
        // Index defaults to 0 and selects from the hero's set-equip list; UpdateEquip reads the
        // same key.
        int equipindex = PlayerPrefs.GetInt("NowWeaponIndex", 0);
        DB_EQUIP_DATA equipData = GData.PlayerParams.GetHeroSetEquip(m_DBhero)[equipindex];

        m_SmallHeroEquipAttach.transform.eulerAngles = Vector3.zero;
        m_SmallHeroEquipAttach.AddHeroSDObj(m_DBhero.heroID, equipData.uEquipID, equipData.cElement, equipData.lUniqueID);
		m_SmallHeroEquipAttach.HeroSkeletonAni.transform.localPosition = new Vector3(0f, 0f, -5f);
        m_SmallHeroEquipAttach.SetStay();

        GameMainObject.InitTransform(m_HeroSDTrans.transform, m_SmallHeroEquipAttach.transform, new Vector3(0, 0, -10f));

        // On the main map and in PVP the model is turned 180 degrees around Y.
        if (m_SDType == SDType.MainMap || m_SDType == SDType.PVP)
        {
            m_SmallHeroEquipAttach.transform.localRotation = Quaternion.Euler(0, 180, 0);
        }

        // The only yield is this final break, so the whole body runs during the StartCoroutine
        // call.
        yield break;
    }

    /// <summary>
    /// 按下 SD，SD 切換移動與待機
    /// </summary>
    /// <param name="obj"></param>
    private void ClickMainHeroSD(GameObject obj)
    {
        if (m_DBhero == null) return;

        // Flips between the two actions; the model animation and m_NowAction change together.
        switch (m_NowAction)
        {
            case NowAction.Move:
                m_SmallHeroEquipAttach.SetStay();
                m_NowAction = NowAction.Stay;
                break;
            case NowAction.Stay:
                m_SmallHeroEquipAttach.SetMove();
                m_NowAction = NowAction.Move;
                break;
        }
    }

	private void PressMainHeroSD(GameObject obj, bool state)
	{
		if (state)
		{
			m_IsPressing = true;
			m_PressingTime = Time.time;
		}
		else
		{
			m_IsPressing = false;
		}
	}

    private void EditTeamWnd()
    {
        if (m_SDType == SDType.MainMap)
        {
            // The team-window opening is wrapped in a delegate handed to HeroRefreshController.Set
            // rather than run here.
            Action action = delegate
            {
                TeamWnd.Create(TeamWnd.OpenType.Edit);
                if (TeamWnd.g_Instance != null)
                {
                    // When the team window goes back, TeamWndBack re-shows the main map and
                    // rebuilds its team model.
                    TeamWnd.g_Instance.m_BackAction = TeamWndBack;
                }

                if (MainMapWnd.g_Instance != null)
                {
                    MainMapWnd.g_Instance.SetActive(false);
                }
            };
            HeroRefreshController.Set(action);
        }
    }

    void TeamWndBack()
    {
        if (MainMapWnd.g_Instance != null)
        {
            MainMapWnd.g_Instance.SetActive(true);
            MainMapWnd.g_Instance.SetTeamHeroSD();
        }
    }

    private void EditPVPTeamWnd()
    {
        if (m_SDType != SDType.PVP) return;


        if(PVPWnd.g_Instance != null)
        {
            // Passes null to open the garrison hero picker on the PVP window.
            PVPWnd.g_Instance.OpenSelectGarrisonHero(null);
        }
    }

    private void EditHeroDetailWnd(DB_HERO_DATA hero)
    {
        if(m_SDType != SDType.MainScreen)
        {
            return;
        }

        if (hero == null)
        {
            return;
        }
        
        if (m_MainScreenControll != null)
        {
            System.Action Action = () =>
            {
                // The detail window is created inactive and queued as the next window with
                // LOAD_NEXT_WND. The current window leaves, or NextStep runs directly when none is
                // open, and the clicked hero is then passed to the new window.
                m_MainScreenControll.m_NextWnd = HeroDetailWnd.CreateHeroDetailWnd(CanRepeat: true);
                m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
                m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
                m_MainScreenControll.m_NextWnd.SetActive(false);

                if (m_MainScreenControll.m_NowWnd != null)
                {
                    m_MainScreenControll.m_NowWnd.Leave();
                }
                else
                {
                    m_MainScreenControll.NextStep();
                }

                if (HeroDetailWnd.g_Instance != null)
                {
                    HeroDetailWnd.g_Instance.ClickHeroFormMainScreen(hero);
                }
            };
            HeroRefreshController.Set(Action);
        }
    }

    /// <summary>
    /// 更新武器顯示樣式
    /// </summary>
    public void UpdateEquip()
    {
        // Uses the same saved weapon index as CreateSD, so the picture matches the weapon the
        // model was built with.
        int nowIndex = PlayerPrefs.GetInt("NowWeaponIndex", 0);
        DB_EQUIP_DATA equip = GData.PlayerParams.GetHeroSetEquip(m_DBhero)[nowIndex];
        m_SmallHeroEquipAttach.UpdateEquipPic(equip);
    }
}
