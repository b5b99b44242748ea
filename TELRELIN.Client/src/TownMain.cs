/*
 * Runs the town screen: a camera the player pans by dragging and pinch-zooms with two fingers, the
 * ground art and effects picked from the player's level, one clickable unit per building type,
 * timed monster spawns and an event countdown panel. Create sets the open type (and SetVisitData
 * the friend data) before Start runs, because Start reads m_OpenType and m_FriendLevel and sends
 * m_FriendInviteID in the monster-list request. Update turns finger distance into m_CurrentScale,
 * then recomputes the camera size and the pan limits m_XLimit and m_YLimit. MoveCamera keeps the
 * camera inside those limits and updates the arrows. An empty m_FriendInviteID means the player's
 * own town, and both the riot spawner and the event panel filter on it.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 主城畫面腳本
/// </summary>
public class TownMain : BaseWnd
{
    #region 欄位
    
    /// <summary>
    /// 主城開啟類型
    /// </summary>
    public enum Type : byte
    {
        /// <summary>
        /// Me is the player's own town. Friend is a visited town whose invite ID, level and name
        /// come from SetVisitData.
        /// </summary>
        Me = 0,
        Friend
    }

    /// <summary>
    /// 主城畫面實例
    /// </summary>
    public static TownMain g_Instance;

    /// <summary>
    /// 地面物件
    /// </summary>
    public GameObject m_Ground;

    /// <summary>
    /// 背景圖片Sprite
    /// </summary>
    public UISprite m_BackgroundSprite;

    /// <summary>
    /// 左側前景圖片Sprite
    /// </summary>
    public UISprite m_ForegroundLeftSprite;

    /// <summary>
    /// 右側前景圖片Sprite
    /// </summary>
    public UISprite m_ForegroundRightSprite;

    /// <summary>
    /// 雨霧流光特效的Transform
    /// </summary>
    public Transform m_EffectTransform;

    /// <summary>
    /// 遮罩Sprite
    /// </summary>
    public UISprite m_MaskSprite;

    /// <summary>
    /// 建築物件Transform
    /// </summary>
    public Transform m_BuildingsTransform;

    /// <summary>
    /// 朋友名稱Label
    /// </summary>
    public UILabel m_FriendNameLabel;

    /// <summary>
    /// 上下左右箭頭物件
    /// </summary>
    [Header("Arrows")]
    public GameObject m_UpArrow, m_DownArrow, m_LeftArrow, m_RightArrow;

    /// <summary>
    /// 目前主城畫面的攝影機
    /// </summary>
    Camera m_TownMainCamera;

    /// <summary>
    /// 記錄攝影機原始大小
    /// </summary>
    float m_OriginOrthographicSize;

    /// <summary>
    /// 兩指初始距離
    /// </summary>
    float m_OriginDistance;

    /// <summary>
    /// 兩指目前距離
    /// </summary>
    float m_CurrentDistance;

    /// <summary>
    /// 兩指差距變化成比例的初始值
    /// </summary>
    float m_OriginScale;

    /// <summary>
    /// 目前攝影機縮放大小
    /// </summary>
    float m_CurrentScale = 1f;

    /// <summary>
    /// X軸限制
    /// </summary>
    float m_XLimit;
    
    /// <summary>
    /// Y軸限制
    /// </summary>
    float m_YLimit;

    /// <summary>
    /// 朋友晶片圖像XID
    /// </summary>
    uint m_FriendChatPictureXID;

    /// <summary>
    /// 朋友等級
    /// </summary>
    byte m_FriendLevel;

    /// <summary>
    /// 朋友邀請ID
    /// </summary>
    string m_FriendInviteID = string.Empty;

    /// <summary>
    /// 連結建築物列表(記城市外觀的部份)
    /// </summary>
    List<BuildingUnit> m_BuildingUnitList = new List<BuildingUnit>();

    /// <summary>
    /// 當前開啟類型
    /// </summary>
    Type m_OpenType;

    /// <summary>
    /// 活動事件物件
    /// </summary>
    [Header("TownEvent")]
    public GameObject TownEventObject;

    /// <summary>
    /// 活動名稱Label
    /// </summary>
    public UILabel TownEventNameLabel;

    /// <summary>
    /// 活動底圖Sprite
    /// </summary>
    public UISprite TownEventBackground;

    /// <summary>
    /// 倒數時間Label - 時
    /// </summary>
    public UILabel TownEventTimeHourLabel;

    /// <summary>
    /// 倒數時間Label - 分
    /// </summary>
    public UILabel TownEventTimeMinuteLabel;

    /// <summary>
    /// 倒數時間Label - 秒
    /// </summary>
    public UILabel TownEventTimeSecondLabel;

    /// <summary>
    /// 怪物上層物件
    /// </summary>
    public Transform m_MonstersTransform;

    /// <summary>
    /// 主城UI暫存變數
    /// </summary>
    DB_TOWN_DATA m_dbTownData;

    /// <summary>
    /// 暴動Coroutine暫存變數
    /// </summary>
    Coroutine m_RiotCoroutine;

    /// <summary>
    /// 怪物實體List
    /// </summary>
    [HideInInspector]
    public List<TownMonster> m_TownMonsterList = new List<TownMonster>();

    /// <summary>
    /// if New手礦工教學的Temp怪物
    /// </summary>
    [HideInInspector]
    public TownMonster TutorialTownMonster;

    #endregion

    #region Unity
    
    /// <summary>
    /// Unity - 開始
    /// </summary>
    void Start()
    {
        /* 設定手指多點觸碰 */
        Input.multiTouchEnabled = true;

        /* 設定相機初始位置與數值 */
        m_TownMainCamera = GData.gameMainObject.m_Camera_TownMain;
        // Pinch zoom sizes the camera as this value times m_CurrentScale, and OnDestroy puts this
        // value back on the shared camera.
        m_OriginOrthographicSize = m_TownMainCamera.orthographicSize;
        
        // Worked example: at scale 1 the X limit is 0, so there is no horizontal panning. At scale
        // 0.6 with a default width of 1000, the limit is 1000*0.4/2 = 200. Y always has room: H/2
        // at scale 1 and 0.7H at scale 0.6.
        m_XLimit = GData.gameMainObject.m_DefaultWidth * (1 - m_CurrentScale) / 2f;
        m_YLimit = GData.gameMainObject.m_DefaultHeight * (2 - m_CurrentScale) / 2f;
        // The starting offset is clamped by the limits just computed, so at scale 1 x stays 0. The
        // y offset is +150 normally and -360 when a SelectCocWnd instance exists. MoveCamera also
        // sets the four arrows for the first time.
        MoveCamera(0, SelectCocWnd.g_Instance == null ? 150 : -360);

        /* 地面立即Sprite（背景 - 前景 - 雨霧流光特效）配置 */
        byte bSpriteIndex = _TOWN_DATA_.GetSpriteIndex((byte)GData.PlayerParams.m_iLevel, _TOWN_DATA_.ObjectType.Ground);
        UIAtlas atlas = GData.dataLoadManager.LoadAtlas("Atlas/TownMainUI/TownMainGround_" + bSpriteIndex, false);
        // An index outside 1 to 4 matches no case, so no atlas is assigned and no background or
        // plant effects are created.
        switch (bSpriteIndex)
        {
            // Only this layout puts the atlas on the background and on both foreground sprites.
            case 1:     // 泰拉礦區
                {
                    m_BackgroundSprite.atlas = atlas;
                    m_ForegroundLeftSprite.atlas = atlas;
                    m_ForegroundRightSprite.atlas = atlas;
        
                    GData.CreateEffectObject("Data/par/Sys_effect/Town/background_1/background_1", m_EffectTransform, 0f, null, null, null, "TownMain");
                    // The plant effect is created with an extra -100 on z, compared with the
                    // background effect, under the same parent.
                    GData.CreateEffectObject("Data/par/Sys_effect/Town/plants_1/plants_1", m_EffectTransform, 0f, new Vector3(0f, 0f, -100f), null, null, "TownMain");
                    break;
                }
            // This layout puts the atlas on the background sprite only. Cases 2 to 4 share the
            // plants_2 effect.
            case 2:     // 迷霧沼澤
                {
                    m_BackgroundSprite.atlas = atlas;
                    
                    GData.CreateEffectObject("Data/par/Sys_effect/Town/background_2/background_2", m_EffectTransform, 0f, null, null, null, "TownMain");
                    GData.CreateEffectObject("Data/par/Sys_effect/Town/plants_2/plants_2", m_EffectTransform, 0f, new Vector3(0f, 0f, -100f), null, null, "TownMain");
                    break;
                }
            // The background and the right foreground get the atlas here, and the left foreground
            // keeps whatever it already had.
            case 3:     // 自然遺跡
                {
                    m_BackgroundSprite.atlas = atlas;
                    m_ForegroundRightSprite.atlas = atlas;
        
                    GData.CreateEffectObject("Data/par/Sys_effect/Town/background_3/background_3", m_EffectTransform, 0f, null, null, null, "TownMain");
                    GData.CreateEffectObject("Data/par/Sys_effect/Town/plants_2/plants_2", m_EffectTransform, 0f, new Vector3(0f, 0f, -100f), null, null, "TownMain");
                    break;
                }
            case 4:     // 秘境險地
                {
                    m_BackgroundSprite.atlas = atlas;
                    
                    GData.CreateEffectObject("Data/par/Sys_effect/Town/background_4/background_4", m_EffectTransform, 0f, null, null, null, "TownMain");
                    GData.CreateEffectObject("Data/par/Sys_effect/Town/plants_2/plants_2", m_EffectTransform, 0f, new Vector3(0f, 0f, -100f), null, null, "TownMain");
                    break;
                }
        }

        /* 監聽地面拖拉背景 */
        UIEventListener.Get(m_Ground).onDrag = (GameObject obj, Vector2 v2Delta) => OnDragBackground(v2Delta);

        // The building loop stops at the enum's value count, so it assumes ObjectType values run
        // contiguously from 0 and that Guild is the first building type.
        int nNumberOfType = System.Enum.GetValues(typeof(_TOWN_DATA_.ObjectType)).Length;

        // bLevel stays 0 if m_OpenType matches neither case.
        byte bLevel = 0;
        switch (m_OpenType)
        {
            case Type.Me:
                bLevel = (byte)GData.PlayerParams.m_iLevel;
                break;
            // In a friend's town the buildings are built for the friend's level, taken from
            // SetVisitData.
            case Type.Friend:
                bLevel = m_FriendLevel;
                break;
        }

        /* 建造物件實例化 */
        for (byte bType = (byte)_TOWN_DATA_.ObjectType.Guild; bType < nNumberOfType; bType++)
        {
            // A BuildingUnit is created for every type from Guild up, and each one also forwards
            // drags so panning still works when a drag starts on a building.
            BuildingUnit building = BuildingUnit.Create(m_BuildingsTransform);
            // SetData receives the type and the chosen level, and OnClickBuild later reads the
            // type back from m_ObjectType.
            building.SetData((_TOWN_DATA_.ObjectType)bType, bLevel);

            /* 點擊面板 */
            UIEventListener.Get(building.gameObject).onDrag = (GameObject obj, Vector2 v2Delta) => OnDragBackground(v2Delta);
            UIEventListener.Get(building.gameObject).onClick = OnClickBuild;
            // The list is kept so TutorialSetCocBoxCollider can switch every building's collider
            // together.
            m_BuildingUnitList.Add(building);
        }

        /* New手教學 */
        CheckOpenTutorial();

        /* 要求怪物清單 */
        C2M_SetTownMonster protocol = new C2M_SetTownMonster();
        // The ID is empty for the player's own town and holds the friend's invite ID in a visited
        // town.
        protocol.stFriendID = m_FriendInviteID;
        MainScreenControll.g_Instance.PostPacket(protocol);
    }

    /// <summary>
    /// Unity - 更新
    /// </summary>
    void Update()
    {
        /* 偵測兩指觸碰並設定相關數據值 */
        if (Input.touchCount == 2)
        {
            // The two-finger logic only runs while exactly two touches are down. With one or three
            // fingers the stored distances stay as they were.
            Touch oneTouch = Input.GetTouch(0);
            Touch twoTouch = Input.GetTouch(1);
            if (oneTouch.phase == TouchPhase.Began || twoTouch.phase == TouchPhase.Began)
            {
                m_CurrentDistance = Vector2.Distance(oneTouch.position, twoTouch.position);
                // When a finger touches down, both distances are set to the same value so that the
                // first move does not cause a jump in zoom.
                m_OriginDistance = m_CurrentDistance;
            }
            else if (oneTouch.phase == TouchPhase.Moved || twoTouch.phase == TouchPhase.Moved)
            {
                m_CurrentDistance = Vector2.Distance(oneTouch.position, twoTouch.position);
            }
        }

        /* 依目前兩指距離與最初距離來改變數據值 */
        if (m_CurrentDistance != m_OriginDistance)
        {
            // Worked example: spreading the fingers 100 pixels further apart lowers the scale by
            // 0.1, for example from 1.0 to 0.9, which zooms in. The result is clamped between 0.6
            // and 1.
            m_CurrentScale = Mathf.Clamp(m_CurrentScale - (m_CurrentDistance - m_OriginDistance) * 0.001f, 0.6f, 1f);
            // The change is used up here, so each frame only applies the movement since the last
            // frame.
            m_OriginDistance = m_CurrentDistance;
        }

        /* 依目前攝影機縮放大小來改變數據值 */
        if (m_CurrentScale != m_OriginScale)
        {
            // m_OriginScale starts at 0, so the first Update always runs this block. The coroutine
            // in EnterBuild relies on this block to apply each change it makes to m_CurrentScale.
            m_TownMainCamera.orthographicSize = m_OriginOrthographicSize * m_CurrentScale;
            m_XLimit = GData.gameMainObject.m_DefaultWidth * (1 - m_CurrentScale) / 2f;
            m_YLimit = GData.gameMainObject.m_DefaultHeight * (2 - m_CurrentScale) / 2f;
            // A zero move re-clamps the current position into the new, smaller limits and
            // refreshes the arrows.
            MoveCamera(0f, 0f);
            m_OriginScale = m_CurrentScale;
        }
    }
    #endregion

    #region 方法

    /// <summary>
    /// 靜態 - 建立
    /// </summary>
    public static TownMain Create(Type type = Type.Me)
    {
        // Unity's overloaded equality makes a destroyed instance compare equal to null, so a town
        // destroyed earlier is loaded again here.
        if (null == g_Instance)
        {
            g_Instance = GData.dataLoadManager.LoadUI<TownMain>("THSGUIEx/TownMain/TownMain");
            g_Instance.transform.SetParent(GData.m_MainPanel.transform);
            g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
            // The back handler is pushed only when a new instance is loaded. Reusing an instance
            // only changes the open type.
            g_Instance.m_MainScreenControll.m_BackEvent.Push((GameObject x) => g_Instance.Close());
        }

        g_Instance.m_OpenType = type;
        // The friend-name label shows only in a friend's town (SetVisitData turns it on).
        g_Instance.m_FriendNameLabel.gameObject.SetActive(type == Type.Friend);
        return g_Instance;
    }

    /// <summary>
    /// 設定瀏覽自己以外的城市資料
    /// </summary>
    public void SetVisitData(M2C_VisitFriendTown protocol)
    {
        // A non-empty invite ID switches RiotCoroutine to the friend's monsters and stops SetEvent
        // from showing the event panel.
        m_FriendInviteID = protocol.stInviteID;
        // This is set to 0, so PlayVoice falls back to the player's own chat picture.
        m_FriendChatPictureXID = 0;
        m_FriendLevel = protocol.bLevel;
        // String 4020 is used as a format string with the friend's name.
        m_FriendNameLabel.text = string.Format(_STRINGDATA_.GetString(4020), protocol.stName);
        m_FriendNameLabel.gameObject.SetActive(true);
    }

    /// <summary>
    /// 播放語音
    /// </summary>
    public void PlayVoice()
    {
        // If no voice entry exists for the picture ID, nothing is played.
        _HEROVOICE_ voice = _HEROVOICE_.GetData(m_FriendChatPictureXID == 0 ? GData.PlayerParams.m_ChatPicXid : m_FriendChatPictureXID);
        if (voice != null)
        {
            string voicePath = string.Empty;
            // Each case picks one of the three patrol lines. Any other random value leaves
            // voicePath empty.
            switch (Utility.GetRandomInt(0, 2))
            {
                case 0:
                    voicePath = voice.pPatroVTalk1;
                    break;
                case 1:
                    voicePath = voice.pPatroVTalk2;
                    break;
                case 2:
                    voicePath = voice.pPatroVTalk3;
                    break;
            }
            GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(voicePath), false);
        }
    }
    #endregion

    #region 事件

    /// <summary>
    /// 地面拖拉
    /// </summary>
    void OnDragBackground(Vector2 v2Delta)
    {
        // The delta is negated so the scene follows the finger: dragging right moves the camera
        // left. The move is still clamped by the current limits.
        MoveCamera(-v2Delta.x, -v2Delta.y);
    }

    /// <summary>
    /// 點擊建築物件
    /// </summary>
    void OnClickBuild(GameObject obj)
    {
        /* 瞀訪朋友城市中的建築物有名稱的背景時控制不開啟下層面板 */
        if (m_FriendNameLabel.gameObject.activeSelf)
        {
            // The friend-name label is active only in a visited town, so building clicks do
            // nothing there.
            return;
        }

        // This is null when the clicked object has no BuildingUnit component, and then the click
        // is ignored.
        BuildingUnit unit = obj.GetComponent<BuildingUnit>();
        if (unit != null)
        {
            _TOWN_DATA_.ObjectType type = unit.m_ObjectType;

            if (type == _TOWN_DATA_.ObjectType.Tower && !GData.IsTower)
            {
                // Without the tower flag the Tower building only shows a message popup and never
                // starts the enter animation.
                PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(4218U);
                return;
            }

            // This runs as a coroutine so the zoom toward the building plays over several frames
            // before the window opens.
            StartCoroutine(EnterBuild(unit));
        }
    }

    /// <summary>
    /// The number of frames the enter animation takes.
    /// </summary>
    const int IP_ECH_FrameCount = 15;

    /// <summary>
    /// 進入建築物件
    /// </summary>
    IEnumerator EnterBuild(BuildingUnit buildingUnit)
    {
        // Coc opens immediately and skips the zoom, because this screen stays alive when it
        // opens.
        if (buildingUnit.m_ObjectType != _TOWN_DATA_.ObjectType.Coc)
        {
            // Worked example: a building at x=300 with the camera at x=0 gives a step of 20 per
            // frame, so about 300 after 15 frames. Each step is still clamped by MoveCamera.
            float fDeltaX = (buildingUnit.transform.localPosition.x - m_TownMainCamera.transform.localPosition.x) / IP_ECH_FrameCount;
            float fDeltaY = (buildingUnit.transform.localPosition.y - m_TownMainCamera.transform.localPosition.y) / IP_ECH_FrameCount;
            // The zoom runs from the current scale down to 0.6 over 15 frames. From 1.0 that is
            // 0.4/15 ≈ 0.027 per frame, and Update applies each step.
            float fDeltaValue = (m_OriginScale - 0.6f) / IP_ECH_FrameCount;
            for (int nFrame = 1; nFrame <= IP_ECH_FrameCount; nFrame++)
            {
                // The mask alpha rises by 1/30 each frame, so it gains 0.5 over the whole
                // animation.
                m_MaskSprite.alpha += 1.0f / (IP_ECH_FrameCount * 2);
                // Because Update shrinks the scale, the limits grow as the animation runs, which
                // lets the camera get closer to buildings near the edges.
                MoveCamera(fDeltaX, fDeltaY);
                m_CurrentScale -= fDeltaValue;
                yield return new WaitForEndOfFrame();
            }
        }
        // The window opens only after the loop, so the town is torn down after the animation ends.
        OpenBuildWnd(buildingUnit.m_ObjectType);
        yield break;
    }

    #endregion

    #region 方法

    /// <summary>
    /// 攝影機移動
    /// </summary>
    void MoveCamera(float deltaX, float deltaY)
    {
        // The two-argument Vector3 sets z to 0, so any z offset on the camera is dropped on every
        // move.
        m_TownMainCamera.transform.localPosition = new Vector3(
            Mathf.Clamp(m_TownMainCamera.transform.localPosition.x + deltaX, -m_XLimit, m_XLimit),
            Mathf.Clamp(m_TownMainCamera.transform.localPosition.y + deltaY, -m_YLimit, m_YLimit));
        // Each arrow shows only while there is still room to pan that way. At scale 1 the X limit
        // is 0, so both side arrows are hidden.
        m_UpArrow.SetActive(m_TownMainCamera.transform.localPosition.y < m_YLimit);
        m_DownArrow.SetActive(m_TownMainCamera.transform.localPosition.y > -m_YLimit);
        m_LeftArrow.SetActive(m_TownMainCamera.transform.localPosition.x > -m_XLimit);
        m_RightArrow.SetActive(m_TownMainCamera.transform.localPosition.x < m_XLimit);
    }

    /// <summary>
    /// 開啟建築物件
    /// </summary>
    public void OpenBuildWnd(_TOWN_DATA_.ObjectType objectType)
    {
        // Cases that break fall through to DestroyObject, so the town is torn down. Tower
        // without the tower flag, Coc and unknown types return and keep the town open.
        switch (objectType)
        {
            case _TOWN_DATA_.ObjectType.Guild:          // 冒險者公會 - 冒險商店
                // GuildMain is created every time. The other windows below are created only if no
                // instance exists yet.
                GuildMain.Create(BackAction);
                break;
            case _TOWN_DATA_.ObjectType.Hostel:         // 小酒館 - 酒館
                if (null == Hostel.g_Instance)
                {
                    Hostel.Create(BackAction);
                }
                break;
            case _TOWN_DATA_.ObjectType.Pier:      // 金鍊商行 - 商城
                if (null == GoldChainWnd.g_Instance)
                {
                    GoldChainWnd.Create(BackAction);
                }
                break;
            case _TOWN_DATA_.ObjectType.Laboratory:       // 設施研究部 - 拍賣場、伺服器、團隊戰幫會
                if (null == LaboratoryWnd.g_Instance)
                {
                    LaboratoryWnd.Create(BackAction);
                }
                break;
            case _TOWN_DATA_.ObjectType.Portal:      // 法師的歇息廳 - 冒險商店     
                if (null == ExploreWnd.g_Instance)
                {
                    ExploreWnd.CreateExploreWnd(BackAction);
                }
                break;
            case _TOWN_DATA_.ObjectType.Library:   // 許願井
                if (null == LibraryWnd.g_Instance)
                {
                    LibraryWnd.Create(BackAction);
                }
                break;
            case _TOWN_DATA_.ObjectType.Tower:           // 危機工業地帶
                if (GData.IsTower)
                {
                    TowerWnd.Create(BackAction);
                    break;
                }
                PopupWnd popup1 = PopupWnd.Create((uint)3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message);
                popup1.SetMessageData(4218U);
                return;
            case _TOWN_DATA_.ObjectType.Coc:     // 切換玩家   
                if (null == SelectCocWnd.g_Instance)
                {
                    SelectCocWnd.CreateSelectCocWnd(BackAction);
                }
                else
                {
                    // An existing Coc window is shown again instead of creating a second one.
                    SelectCocWnd.g_Instance.SetActive(true);
                }
                return;
            case _TOWN_DATA_.ObjectType.Arena:         // 礦坑實驗室 - PVP
                // Arena and Institute only send a request and then destroy the town; the window is
                // expected to open when the response comes back.
                MainScreenControll.g_Instance.PostPacket(new C2M_GetPVPRank());
                break;
            case _TOWN_DATA_.ObjectType.Institute:     // 礦石礦工
                MainScreenControll.g_Instance.PostPacket(new C2M_GetMineralWarData());
                break;
            default:
                return;
        }

        // Destroying the object triggers OnDestroy, which resets the shared camera for the window
        // that opens next.
        DestroyObject();
    }

    /// <summary>
    /// 回到主城畫面的動作
    /// </summary>
    void BackAction()
    {
        // Each building window gets this as its back action. It hides five main-screen parts and
        // shows world chat.
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.DisAbleType.MAIN_STAGE].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.DisAbleType.SEARCH].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.DisAbleType.RIGHT_BOT].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.DisAbleType.PRIVATE_BACKPACK].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.DisAbleType.PUB_BUTTON_Right].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.DisAbleType.WORLD_CHAT].SetActive(true);
        }

        if (g_Instance == null)
        {
            // When the town was destroyed on the way into a building, coming back creates it again
            // as the player's own town, since Create defaults to Me.
            Create();
        }
    }

    /// <summary>
    /// 關閉主城畫面
    /// </summary>
    public void Close()
    {
        if (FriendWnd.g_Instance != null)
        {
            // When a friend list is open, it is shown again, along with two main-screen parts,
            // instead of opening the full main screen.
            FriendWnd.g_Instance.SetActive(true);
            m_MainScreenControll.m_DisAbleObj[(int)MainScreenControll.DisAbleType.PRIVATE_BACKPACK].SetActive(true);
            m_MainScreenControll.m_DisAbleObj[(int)MainScreenControll.DisAbleType.PUB_BUTTON_Right].SetActive(true);
        }
        else
        {
            m_MainScreenControll.OpenMainScreen();
        }

        DestroyObject();
    }

    /// <summary>
    /// 銷毀物件
    /// </summary>
    public void DestroyObject()
    {
        // Unity's overloaded equality makes both checks false once the object is destroyed, so
        // calling this twice is harmless.
        if (this != null && gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        /* 關閉手機多點觸控偵測功能 */
        Input.multiTouchEnabled = false;

        /* 回復自身軸 */
        m_TownMainCamera.transform.localPosition = Vector3.zero;
        // The camera belongs to the game main object and outlives this screen, so its position and
        // size are reset here.
        m_TownMainCamera.orthographicSize = m_OriginOrthographicSize;
    }
    #endregion

    #region 怪物
    /// <summary>
    /// 初始化暴動
    /// </summary>
    public void InitializeRiot()
    {
        // This just calls StartRiot. Both names give the same restart.
        StartRiot();
    }

    /// <summary>
    /// 開始暴動
    /// ※每次進入城市都需要重置Coroutine
    /// </summary>
    public void StartRiot()
    {
        if (m_RiotCoroutine != null)
        {
            // Any earlier spawner is stopped first so that only one RiotCoroutine runs per screen.
            StopCoroutine(m_RiotCoroutine);
        }
        // During the tutorial one fixed monster is shown and the periodic spawner is not started.
        // If no tutorial monster could be made, the normal spawner runs.
        if(!TutorialSetStartRiot())
        {
            m_RiotCoroutine = StartCoroutine(RiotCoroutine());
        }
        // SetEvent runs on both paths, but it shows the panel only in the player's own town.
        SetEvent();
    }

    /// <summary>
    /// 停止暴動
    /// </summary>
    public void StopRiot()
    {
        if(m_RiotCoroutine != null)
        {
            StopCoroutine(m_RiotCoroutine);
        }
        // Clearing the list as well as the child objects lets RiotCoroutine create every monster
        // again on its next pass.
        m_TownMonsterList.Clear();
        m_MonstersTransform.DestroyChildrenObjects();
        TownEventObject.SetActive(false);
    }

    /// <summary>
    /// 暴動功能的Coroutine
    /// </summary>
    IEnumerator RiotCoroutine()
    {
        while (true)
        {
            // The town data is read again each pass, so server updates made between passes are
            // picked up.
            m_dbTownData = GData.PlayerParams.m_DBTownData;
            foreach (DB_TOWN_TREASURE_DATA _dbTownTreasureData in GData.PlayerParams.m_DBTownTreasureDataSortedList.Values)
            {
                // A record spawns only when it belongs to the open town (an empty ID for the
                // player's own town), its spawn time has passed, and no monster with the same lUID
                // is already listed.
                if (_dbTownTreasureData.stFriendID == m_FriendInviteID && _dbTownTreasureData.dtCreateMonster <= GData.ServerTime && !m_TownMonsterList.Any(data => data.m_DBTownTreasureData.lUID == _dbTownTreasureData.lUID))
                {
                    // Records whose XID has no table entry are skipped. They are checked again on
                    // every later pass.
                    _TOWN_TREASURE_DATA_ treasureData = _TOWN_TREASURE_DATA_.GetData(_dbTownTreasureData.unXID);
                    if (treasureData != null)
                    {
                        TownMonster monster = TownMonster.CreateTownMonster(m_MonstersTransform);
                        monster.SetData(_dbTownTreasureData);
                        m_TownMonsterList.Add(monster);
                    }
                }
            }

            // The first pass runs right away, and later passes follow every 60 seconds.
            yield return new WaitForSeconds(60f);
        }
    }

    /// <summary>
    /// 攻擊怪物
    /// </summary>
    public void AttackMonster(M2C_AttackTownMonster protocol)
    {
        DB_TOWN_TREASURE_DATA _dbTownTreasureData = protocol.dbTownTreasureData;
        if (_dbTownTreasureData != null)
        {
            // Monsters are matched by lUID. A result for a monster that is not listed is ignored.
            TownMonster monster = m_TownMonsterList.Find(data => data.m_DBTownTreasureData.lUID == _dbTownTreasureData.lUID);
            if (monster != null)
            {
                monster.BeAttacked(protocol);
                // When the server moves the next spawn time into the future, the monster leaves
                // the list, so a later RiotCoroutine pass can create it again once that time
                // passes.
                if (_dbTownTreasureData.dtCreateMonster > GData.ServerTime)
                {
                    m_TownMonsterList.Remove(monster);
                }
            }
        }
    }

    #endregion

    #region 活動
    /// <summary>
    /// 設定活動
    /// </summary>
    public void SetEvent()
    {
        // Events are shown only in the player's own town.
        if (string.IsNullOrEmpty(m_FriendInviteID))
        {
            m_dbTownData = GData.PlayerParams.m_DBTownData;
            if (m_dbTownData.IsEventEffective())
            {
                _TOWN_EVENT_DATA_ townEventData = _TOWN_EVENT_DATA_.GetData(m_dbTownData.unEventXID);
                if (townEventData != null)
                {
                    // Worked example: nMaxCount 5 with 2 uses gives "(3/5)". A nMaxCount of 0
                    // shows the unlimited-count text instead.
                    TownEventNameLabel.text = townEventData.stName + (townEventData.nMaxCount == 0 ? "(不限次數)" : string.Format("({0}/{1})", townEventData.nMaxCount - m_dbTownData.nEventEffectUsedCount, townEventData.nMaxCount));
                    TownEventObject.SetActive(true);
                    // The countdown coroutine hides the panel by itself once the end time passes.
                    StartCoroutine(ShowEventBuff(townEventData));
                    // The handler uses the event's own type to pick a target in TownEventLink.
                    UIEventListener.Get(TownEventObject).onClick = (GameObject x) => TownEventLink(townEventData.bType);
                }
            }
        }
    }

    /// <summary>
    /// 顯示目前的活動
    /// </summary>
    IEnumerator ShowEventBuff(_TOWN_EVENT_DATA_ townEventData)
    {
        // The loop checks the end time again every second against server time.
        while (m_dbTownData.eventEffectEndTime >= GData.ServerTime)
        {
            DateTime _dtNow = GData.ServerTime;
            System.TimeSpan tsCountDown = m_dbTownData.eventEffectEndTime - _dtNow;
            // TimeSpan.Hours is only the hour part (0 to 23), so whole days are not shown. For
            // example, 26 hours left shows as 02.
            TownEventTimeHourLabel.text = tsCountDown.Hours.ToString("00");
            TownEventTimeMinuteLabel.text = tsCountDown.Minutes.ToString("00");
            TownEventTimeSecondLabel.text = tsCountDown.Seconds.ToString("00");
            yield return new WaitForSeconds(1f);
        }
        // The panel hides once the end time passes.
        TownEventObject.SetActive(false);
        yield break;
    }

    /// <summary>
    /// 城市事件的連結跳轉
    /// </summary>
    void TownEventLink(byte bTownEventType)
    {
        // Event types not listed below do nothing when clicked.
        switch ((_TOWN_EVENT_DATA_.Type)bTownEventType)
        {
            case _TOWN_EVENT_DATA_.Type.HeroLeveUpExp:             // 英雄累積 - 英雄等級分頁
                LinkHeroWindow(_TOWN_EVENT_DATA_.Type.HeroLeveUpExp);
                break;
            case _TOWN_EVENT_DATA_.Type.EquipBreakDown:            // 裝備鍛鍊 - 裝備鍛鍊
                LinkEquipWindow(_TOWN_EVENT_DATA_.Type.EquipBreakDown);
                break;
            case _TOWN_EVENT_DATA_.Type.EquipMerge:              // 裝備融合 - 裝備融合
                LinkEquipWindow(_TOWN_EVENT_DATA_.Type.EquipMerge);
                break;
            case _TOWN_EVENT_DATA_.Type.ExploreTimeReduce:                // 伊莎貝拉的冒險 - 箱子冒險(伊莎貝拉的冒險)
            case _TOWN_EVENT_DATA_.Type.ExploreAcceleration:          // 同伴積分 - 箱子冒險(同伴委託)
                // Both explore events open the same building as a Portal click, which destroys the
                // town.
                OpenBuildWnd(_TOWN_DATA_.ObjectType.Portal);
                break;
            case _TOWN_EVENT_DATA_.Type.CocDiscount:                    // 世界賽
                // The WORLD event reuses the Coc building, which opens SelectCocWnd and
                // keeps the town open.
                OpenBuildWnd(_TOWN_DATA_.ObjectType.Coc);
                break;
            case _TOWN_EVENT_DATA_.Type.FeelAdd:                   // 酒館 - 酒館
                OpenBuildWnd(_TOWN_DATA_.ObjectType.Hostel);
                break;
            case _TOWN_EVENT_DATA_.Type.BattleEXP:              // 主線周年慶PK - 主線周年慶PK
            case _TOWN_EVENT_DATA_.Type.BattleMoney:            // 主線周年慶驚奇 - 主線周年慶驚奇
            case _TOWN_EVENT_DATA_.Type.BattleItem:               // 主線周年慶斜坡 - 主線周年慶斜坡
                // The main stage window opens and the town is then destroyed.
                MainScreenControll.g_Instance.OpenMainStageWindow(false, false);
                DestroyObject();
                break;
        }
    }

    /// <summary>
    /// 連結至英雄視窗
    /// </summary>
    void LinkHeroWindow(_TOWN_EVENT_DATA_.Type type)
    {
        // The main screen's back handling runs before the hero window is created and switched to
        // its level tab.
        MainScreenControll.g_Instance.OnBackEvent(null);
        SelectHeroWnd selectHeroWnd = SelectHeroWnd.CreateSelectHeroWnd();
        switch (type)
        {
            case _TOWN_EVENT_DATA_.Type.HeroLeveUpExp:
                selectHeroWnd.onClickHeroLevelBtn(null);
                break;
        }
    }

    /// <summary>
    /// 連結至裝備視窗
    /// </summary>
    void LinkEquipWindow(_TOWN_EVENT_DATA_.Type type)
    {
        // This runs the same back handling as the hero link, then opens the equipment window on
        // the tab for the event type.
        MainScreenControll.g_Instance.OnBackEvent(null);
        SelectEquipWnd selectEquipWnd = SelectEquipWnd.CreateSelectEquipWnd();
        switch (type)
        {
            case _TOWN_EVENT_DATA_.Type.EquipMerge:
                selectEquipWnd.onClickEquipMergeBtn(null);
                break;
            case _TOWN_EVENT_DATA_.Type.EquipBreakDown:
                selectEquipWnd.onClickEquipDisintegrationBtn(null);
                break;
        }
    }
    #endregion

    #region New手教學

    /// <summary>
    /// New手教學設定怪物的開始暴動，並顯示1隻怪物
    /// </summary>
    public bool TutorialSetStartRiot()
    {
        // Without an open tutorial window this returns false, and StartRiot starts the normal
        // spawner.
        if (TutorialWnd.g_Instance == null)
        {
            return false;
        }
        // The ground and building colliders are turned off so the player cannot drag or click
        // buildings during this tutorial step.
        TutorialSetCocBoxCollider(false);
        _TOWN_TREASURE_DATA_ treasureData = _TOWN_TREASURE_DATA_.GetData((uint)1);
        if (treasureData != null)
        {
            TutorialTownMonster = TownMonster.CreateTownMonster(m_MonstersTransform);
            // A local record is built from table entry 1 instead of server data. Only its XID, HP
            // and defense are filled in.
            DB_TOWN_TREASURE_DATA _dbTownTreasureData = new DB_TOWN_TREASURE_DATA();
            _dbTownTreasureData.unXID = treasureData.id;
            _dbTownTreasureData.nHP = treasureData.nHP;
            _dbTownTreasureData.nDefense = treasureData.nDefense;
            TutorialTownMonster.SetData(_dbTownTreasureData);
            // The monster is kept both in TutorialTownMonster and in the list that StopRiot
            // clears.
            m_TownMonsterList.Add(TutorialTownMonster);
            return true;
        }
        // If the table entry is missing, this returns false and StartRiot runs the normal spawner.
        // The colliders stay disabled.
        return false;
    }

    /// <summary>
    /// New手教學 - 設定建築物件開關
    /// </summary>
    public void TutorialSetCocBoxCollider(bool flag)
    {
        // GetComponent<BoxCollider> is used on the ground and on each non-null building.
        m_Ground.GetComponent<BoxCollider>().enabled = flag;
        foreach (BuildingUnit building in m_BuildingUnitList)
        {
            if (building != null)
            {
                building.GetComponent<BoxCollider>().enabled = flag;
            }
        }
    }

    /// <summary>
    /// New手教學 - 移動攝影機
    /// </summary>
    public IEnumerator TutorialMoveCamera(bool isTop, float limit = 0f, bool toNext = true)
    {
        // The step grows by 1 each iteration, so the camera speeds up: 1, 2, 3 and so on. Reaching
        // 100 units takes about 14 steps, 0.02 seconds apart.
        float yTop = 0f;
        float yLimit = (isTop) ? m_YLimit : -m_YLimit;
        // A non-zero limit replaces the default target of plus or minus m_YLimit.
        yLimit = (limit == 0f) ? yLimit : limit;
        // The loop stops once the camera passes the target. If clamping keeps the camera short of
        // a target outside the limits, the loop keeps running.
        while ((!isTop && m_TownMainCamera.transform.localPosition.y > yLimit) || (isTop && m_TownMainCamera.transform.localPosition.y < yLimit))
        {
            if (isTop)
            {
                yTop += 1f;
                MoveCamera(0f, yTop);
            }
            else
            {
                yTop -= 1f;
                MoveCamera(0f, yTop);
            }
            yield return new WaitForSeconds(0.02f);
        }
        if (TutorialWnd.g_Instance != null && toNext)
        {
            // This advances the tutorial only when toNext is set. CheckOpenTutorial always passes
            // false.
            TutorialWnd.g_Instance.ServerResponse();
        }
        yield break;
    }
    
    /// <summary>
    /// New手教學 - 檢查是否開啟教學視窗
    /// </summary>
    public void CheckOpenTutorial()
    {
        if (!GData.IsTutorial)
        {
            return;
        }

        // A friend's town never starts the tutorial.
        if (m_OpenType != Type.Me)
        {
            return;
        }

        // Only the first branch whose tutorial flag is pending runs. The later checks also need
        // that building's sprite index to be non-zero for the player's level.
        if (GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.TownWnd) != 0)
        {
            StartCoroutine(TutorialMoveCamera(true, 0f, false));
            TutorialWnd.RunTutorial(GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.TownWnd));
        }
        else if (_TOWN_DATA_.GetSpriteIndex((byte)GData.PlayerParams.m_iLevel, _TOWN_DATA_.ObjectType.Portal) != 0 && GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.ExploreWnd) != 0)
        {
            StartCoroutine(TutorialMoveCamera(true, 0f, false));
            TutorialWnd.RunTutorial(GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.ExploreWnd));
        }
        else if (_TOWN_DATA_.GetSpriteIndex((byte)GData.PlayerParams.m_iLevel, _TOWN_DATA_.ObjectType.Pier) != 0 && GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.GoldChainWnd) != 0)
        {
            // The camera moves down to y = -50 instead of the bottom limit.
            StartCoroutine(TutorialMoveCamera(false, -50f, false));
            TutorialWnd.RunTutorial(GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.GoldChainWnd));
        }
        else if (_TOWN_DATA_.GetSpriteIndex((byte)GData.PlayerParams.m_iLevel, _TOWN_DATA_.ObjectType.Laboratory) != 0 && GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.LaboratoryWnd) != 0)
        {
            // The camera moves down to the bottom limit, -m_YLimit.
            StartCoroutine(TutorialMoveCamera(false, 0f, false));
            TutorialWnd.RunTutorial(GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.LaboratoryWnd));
        }
    }
    #endregion
}
