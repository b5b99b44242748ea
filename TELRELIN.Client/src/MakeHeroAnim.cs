/*
 * Plays the animated hero-draw machine scene as a chain of coroutines that swap NGUI sprite
 * frames, tween colours, rotations and positions, and spawn particle prefabs. Start loads four
 * atlases and calls initial, which reads the activity row for the window's target and picks the
 * machine art and effect colours from its coin type and draw type. initial then runs
 * OpenSceneAnim, which ends by opening the window's ready dialog. OpenHeroKeyboard,
 * OpenProduceAnim, OpenCardAnim, Skip and ToShowInfoCards are the public entry points for the
 * later stages. Several sprite loops never end on their own and stop only through
 * StopAllCoroutines, while m_IsOpenMachine and m_SpecialShow decide how long the machine shakes
 * and the target swings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class MakeHeroAnim : MonoBehaviour
{
    private UIAtlas MakeHeroUI;

    private UIAtlas MakeHeroUI01;

    private UIAtlas MakeHeroUI02;

    private UIAtlas MakeHeroUI03;

    public GameObject m_SceneObject;

    public MakeHeroWnd m_MakeHeroWnd;

    public bool m_SpecialShow;

    /// <summary>
    /// Activity row looked up in initial from the window's m_uTarget. Every coin-type switch in
    /// this class reads its eCoinType, so the row must be set before any of those switches run.
    /// </summary>
    private _DRAWACTIVITY_ m_Xml;

    /// <summary>
    /// Set by Skip. Once set, OpenCardAnim does nothing and MachineTremor no longer plays the
    /// machine sound.
    /// </summary>
    public bool m_IsSkipEnd;

    public UISprite m_BlackBG;

    public UISprite m_SpriteBG;

    public UISprite m_WaterBottleBG;

    public UISprite m_ComputerBG;

    public UISprite m_LeftButtonBG;

    public UISprite m_RightRedLightBG;

    public UISprite m_KeyboardBG;

    public GameObject m_Machine;

    public UISprite m_MachineImage;

    public UISprite m_ValveIcon;

    public UISprite m_Target;

    public UISprite m_ButtonSprite;

    public Transform m_LeftTopLamps;

    public Transform m_LeftUnderLamps;

    public Transform m_RightTopLamps;

    public Transform m_RightUnderLamps;

    /// <summary>
    /// The four particle lights that OpenSideLightAnim spawns under the lamp transforms, one per
    /// field. They are kept here but are not added to m_EffectObjList.
    /// </summary>
    private GameObject m_LeftTopLight;

    private GameObject m_LeftUnderLight;

    private GameObject m_RightTopLight;

    private GameObject m_RightUnderLight;

    public UISprite m_Pillar;

    public UISprite m_TriangleLight;

    public UISprite m_RoundLight;

    public UISprite m_BlueLight;

    public UISprite m_WhiteLight;

    [HideInInspector]
    public GameObject m_SD;

    [HideInInspector]
    public SkeletonAnimation m_HeroAni;

    public UISprite m_BackWhiteBG;

    /// <summary>
    /// Multiplier applied to nearly every wait and tween time in this class. Awake sets it to 1. At
    /// 2, the pillar frame step of 0.08 s would become 0.16 s and every wait built from it would
    /// double.
    /// </summary>
    private float m_Speed;

    /// <summary>
    /// The speed fields below are seconds per sprite frame, or base units that the coroutines scale
    /// by a factor and by m_Speed.
    /// </summary>
    private float m_PillarSpeed;

    private float m_WaterSpeed;

    private float m_ComputerSpeed;

    private float m_ValveSpeed;

    private float m_BlueLightSpeed;

    private float m_WhiteLightSpeed;

    private float m_OpenButtonSpeed;

    private float m_SpecialWaterSpeed;

    private float m_SpecialComputerSpeed;

    private float m_SpecialLightSpeed;

    private Color m_LeftTopColor;

    private Color m_LeftUnderColor;

    private Color m_RightTopColor;

    private Color m_RightUnderColor;

    /// <summary>
    /// Holds effects spawned by SpecialEffect with no lifetime. Nothing in this class destroys
    /// them.
    /// </summary>
    [HideInInspector]
    public List<GameObject> m_EffectObjList = new List<GameObject>();

    /// <summary>
    /// Exactly four colours, added by initial and read by index 0 to 3 in EffectSmallLight, one for
    /// each small machine light.
    /// </summary>
    private List<Color> m_SmallEffectColorList = new List<Color>();

    /// <summary>
    /// Holds only the sys_call02a2 effects. MachineTremor and Skip destroy them when the shaking
    /// ends.
    /// </summary>
    private List<GameObject> m_EffectMachineList = new List<GameObject>();

    /// <summary>
    /// Keeps the MachineTremor shake loop running. CardAnim, ToShowInfoCards and Skip clear it.
    /// </summary>
    private bool m_IsOpenMachine = true;

    /// <summary>
    /// Both sources are added in Awake and later destroyed, not stopped. Each use is null-checked
    /// because more than one path may already have destroyed them.
    /// </summary>
    private AudioSource m_MachineSound;

    private AudioSource m_BubbleSound;

    /// <summary>
    /// Set once OpenSceneAnim reaches its endless loops. From then on ToMoblloTarget refuses to
    /// restart the opening, so the small lights and the sys_call02a2 effect are not spawned a
    /// second time.
    /// </summary>
    private bool m_OpenSceneLoopsStarted;

    private void Awake()
    {
        m_SpecialShow = false;
        // Two separate sources let the machine hum and the bubble loop be destroyed independently,
        // without touching other audio on this object.
        m_MachineSound = base.gameObject.AddComponent<AudioSource>();
        m_BubbleSound = base.gameObject.AddComponent<AudioSource>();
        m_Speed = 1f;
        m_PillarSpeed = 0.08f;
        m_WaterSpeed = 0.2f;
        m_ComputerSpeed = 0.1f;
        m_ValveSpeed = 0.5f;
        m_BlueLightSpeed = 0.2f;
        m_WhiteLightSpeed = 0.1f;
        m_OpenButtonSpeed = 0.2f;
        m_SpecialWaterSpeed = 0.1f;
        m_SpecialComputerSpeed = 0.03f;
        m_SpecialLightSpeed = 0.5f;
    }

    private void Start()
    {
        // The atlases load before initial so that every frame animation started from it has its
        // atlas field set.
        MakeHeroUI = GData.dataLoadManager.LoadAtlas("Atlas/MakeHeroUI/MakeHeroUI", false);
        MakeHeroUI01 = GData.dataLoadManager.LoadAtlas("Atlas/MakeHeroUI01/MakeHeroUI01", false);
        MakeHeroUI02 = GData.dataLoadManager.LoadAtlas("Atlas/MakeHeroUI02/MakeHeroUI02", false);
        MakeHeroUI03 = GData.dataLoadManager.LoadAtlas("Atlas/MakeHeroUI03/MakeHeroUI03", false);
        initial();
        // A tap on the black cover skips the opening. See ToMoblloTarget.
        UIEventListener.Get(m_BlackBG.gameObject).onClick = delegate
        {
            ToMoblloTarget();
        };
    }

    public void initial()
    {
        // If the row is missing, the method returns before any animation starts and before the
        // loading screen is removed.
        m_Xml = _GAMEDATA_<uint, _DRAWACTIVITY_>.GetData(MakeHeroWnd.g_Instance.m_uTarget);
        if (m_Xml == null)
        {
            return;
        }
        C2M_DrawCard.Colume drawType = MakeHeroWnd.g_Instance.m_DrawType;
        // Example: a FreePoint or PayPoint draw with TEN_DRAW_3 gets machine sprite "0296" and
        // four identical colours, while a single draw gets "0297" and four different colours. A
        // coin type outside these cases leaves the colour list empty.
        switch (m_Xml.eCoinType)
        {
            case _DRAWACTIVITY_.CoinType.FreePoint:
            case _DRAWACTIVITY_.CoinType.PayPoint:
                // OpenSideLightAnim repeats this ten-draw test, so the two must stay in step for
                // the lamp colours to match the small lights.
                if (drawType == C2M_DrawCard.Colume.TEN_DRAW_1 || drawType == C2M_DrawCard.Colume.TEN_DRAW_2 || drawType == C2M_DrawCard.Colume.TEN_DRAW_3 || drawType == C2M_DrawCard.Colume.TEN_DRAW_4 || drawType == C2M_DrawCard.Colume.TEN_DRAW_5 || drawType == C2M_DrawCard.Colume.TEN_DRAW_6)
                {
                    m_MachineImage.spriteName = "0296";
                    m_ValveIcon.spriteName = "0299";
                    m_SmallEffectColorList.Add(new Color(1f, 0.73333335f, 0.11372549f));
                    m_SmallEffectColorList.Add(new Color(1f, 0.73333335f, 0.11372549f));
                    m_SmallEffectColorList.Add(new Color(1f, 0.73333335f, 0.11372549f));
                    m_SmallEffectColorList.Add(new Color(1f, 0.73333335f, 0.11372549f));
                }
                else
                {
                    m_MachineImage.spriteName = "0297";
                    m_ValveIcon.spriteName = "0299";
                    m_SmallEffectColorList.Add(new Color(0.972549f, 0.84705883f, 0.3764706f));
                    m_SmallEffectColorList.Add(new Color(0.49803922f, 0.9529412f, 0.08235294f));
                    m_SmallEffectColorList.Add(new Color(0.3372549f, 0.93333334f, 0.6f));
                    m_SmallEffectColorList.Add(new Color(0.27058825f, 0.5882353f, 0.9254902f));
                }
                break;
            case _DRAWACTIVITY_.CoinType.Money:
            case _DRAWACTIVITY_.CoinType.Reputation:
            case _DRAWACTIVITY_.CoinType.Item:
                m_MachineImage.spriteName = "0298";
                m_ValveIcon.spriteName = "0303";
                m_SmallEffectColorList.Add(new Color(1f, 1f, 1f));
                m_SmallEffectColorList.Add(new Color(1f, 1f, 1f));
                m_SmallEffectColorList.Add(new Color(1f, 1f, 1f));
                m_SmallEffectColorList.Add(new Color(1f, 1f, 1f));
                break;
        }
        // Once the opening is started, the loading overlay is removed.
        StartCoroutine(OpenSceneAnim());
        NowLoading.DestroyNowLoading();
    }

    /// <summary>
    /// With skipFlag set, no branch yields, so the whole method runs to its end inside the
    /// StartCoroutine call and shows the final frames at once. Without it, at m_Speed 1 the waits
    /// add up to 1 + 0.24 + 0.4 + 0.3 + 0.5 + 0.2 = 2.64 s before the ready dialog opens.
    /// </summary>
    private IEnumerator OpenSceneAnim(bool skipFlag = false)
    {
        if (!skipFlag)
        {
            yield return new WaitForSeconds(1f);
        }
        GData.PlayAudioClip("02a", null);
        m_MakeHeroWnd.ShowHighRank();
        m_Pillar.SetActive(true);
        if (!skipFlag)
        {
            // Frames 280 to 286 take 7 × 0.08 = 0.56 s, but the wait is only 3 × 0.08 = 0.24 s, so
            // the triangle and round lights start while the pillar is still animating.
            StartCoroutine(SummSpritAni(m_Pillar, MakeHeroUI, 280, 286, m_PillarSpeed * m_Speed));
            yield return new WaitForSeconds(3f * m_PillarSpeed * m_Speed);
        }
        else
        {
            m_Pillar.atlas = MakeHeroUI;
            m_Pillar.spriteName = "0286";
        }
        m_TriangleLight.SetActive(true);
        m_RoundLight.SetActive(true);
        if (!skipFlag)
        {
            StartCoroutine(SummSpritAni(m_TriangleLight, MakeHeroUI, 290, 294, m_PillarSpeed * m_Speed));
        }
        else
        {
            m_TriangleLight.atlas = MakeHeroUI;
            m_TriangleLight.spriteName = "0294";
        }
        // FreePoint, PayPoint and Item use the round-light frames from MakeHeroUI02, while Money
        // and Reputation use frames 287 to 289 from MakeHeroUI. Each skip branch shows the last
        // frame of the matching range.
        switch (m_Xml.eCoinType)
        {
            case _DRAWACTIVITY_.CoinType.FreePoint:
            case _DRAWACTIVITY_.CoinType.PayPoint:
            case _DRAWACTIVITY_.CoinType.Item:
                if (!skipFlag)
                {
                    StartCoroutine(SummSpritAni(m_RoundLight, MakeHeroUI02, 346, 348, m_PillarSpeed * m_Speed));
                }
                else
                {
                    m_RoundLight.atlas = MakeHeroUI02;
                    m_RoundLight.spriteName = "0348";
                }
                break;
            case _DRAWACTIVITY_.CoinType.Money:
            case _DRAWACTIVITY_.CoinType.Reputation:
                if (!skipFlag)
                {
                    StartCoroutine(SummSpritAni(m_RoundLight, MakeHeroUI, 287, 289, m_PillarSpeed * m_Speed));
                }
                else
                {
                    m_RoundLight.atlas = MakeHeroUI;
                    m_RoundLight.spriteName = "0289";
                }
                break;
        }
        if (!skipFlag)
        {
            yield return new WaitForSeconds(5f * m_PillarSpeed * m_Speed);
            // Fades the black cover out over 0.3 s. The skip branch hides it instead, which also
            // covers a tap that lands while this fade is still running.
            TweenAlpha.Begin(m_BlackBG.gameObject, 0.3f, 0f);
        }
        else
        {
            m_BlackBG.SetActive(false);
        }
        // Creates the hero before the loops start. A restart from ToMoblloTarget can reach this
        // call a second time, so AnimSD destroys any earlier instance.
        AnimSD();
        if (!skipFlag)
        {
            yield return new WaitForSeconds(0.3f);
        }
        // The steps below start endless loops and spawn effects, so ToMoblloTarget must not
        // restart the sequence past this point.
        m_OpenSceneLoopsStarted = true;
        MainScreenControll.g_Instance.m_DisAbleObj[4].SetActive(true);
        StartCoroutine(WaterBottle());
        // Reads the four colours chosen in initial.
        EffectSmallLight(m_SmallEffectColorList);
        // These two ping-pong loops run until StopAllCoroutines. OpenProduceAnim may later start
        // faster loops on the same sprites.
        StartCoroutine(SummSpritAni(m_LeftButtonBG, MakeHeroUI01, 328, 330, m_WaterSpeed * m_Speed, true));
        StartCoroutine(SummSpritAni(m_RightRedLightBG, MakeHeroUI01, 331, 333, m_WaterSpeed * m_Speed, true));
        if (!skipFlag)
        {
            StartCoroutine(SummSpritAni(m_ComputerBG, MakeHeroUI01, 314, 317, m_ComputerSpeed * m_Speed));
            StartCoroutine(SummSpritAni(m_KeyboardBG, MakeHeroUI01, 321, 324, m_ComputerSpeed * m_Speed));
        }
        else
        {
            m_ComputerBG.atlas = MakeHeroUI01;
            m_ComputerBG.spriteName = "0317";
            m_KeyboardBG.atlas = MakeHeroUI01;
            m_KeyboardBG.spriteName = "0324";
        }
        GData.PlayAudioClip("03d", m_BubbleSound);
        if (!skipFlag)
        {
            // Waits 5 × 0.1 = 0.5 s, just longer than the 4-frame, 0.4 s intro on the computer and
            // keyboard, before their looping frames take over.
            yield return new WaitForSeconds(5f * m_ComputerSpeed * m_Speed);
        }
        SpecialEffect("sys_call02a2", base.transform, new Vector3(0f, 0f, -200f));
        StartCoroutine(SummSpritAni(m_ComputerBG, MakeHeroUI01, 318, 320, m_ComputerSpeed * m_Speed, true));
        StartCoroutine(SummSpritAni(m_KeyboardBG, MakeHeroUI01, 325, 327, m_ComputerSpeed * m_Speed, true));
        // With skipFlag, OpenSideLightAnim also runs to completion at once, so the lamp lights
        // exist before the ready dialog opens.
        StartCoroutine(OpenSideLightAnim(skipFlag));
        if (!skipFlag)
        {
            yield return new WaitForSeconds(m_OpenButtonSpeed * m_Speed);
        }
        m_MakeHeroWnd.OpenReadyDialog();
    }

    public void OpenHeroKeyboard()
    {
        m_HeroAni.loop = true;
        m_HeroAni.AnimationName = "key_re";
    }

    /// <summary>
    /// Turns the hero round, runs the valve and target animation, and, for the special show, adds
    /// faster loops, machine shaking and lamp swings. DropCentralLightAnim then leads to the
    /// window's ShowCard.
    /// </summary>
    public void OpenProduceAnim()
    {
        m_SD.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        m_HeroAni.loop = true;
        m_HeroAni.AnimationName = "fp";
        StartCoroutine(OpenMachineAnim());
        // The special branch starts new loops on sprites whose opening loops are still running.
        if (m_SpecialShow)
        {
            StartCoroutine(MachineTremor());
            StartCoroutine(SummSpritAni(m_RoundLight, MakeHeroUI02, 395, 397, m_PillarSpeed * m_Speed));
            StartCoroutine(SummSpritAni(m_LeftButtonBG, MakeHeroUI01, 328, 330, m_SpecialWaterSpeed * m_Speed, true));
            StartCoroutine(SummSpritAni(m_RightRedLightBG, MakeHeroUI01, 331, 333, m_SpecialWaterSpeed * m_Speed, true));
            StartCoroutine(SummSpritAni(m_ComputerBG, MakeHeroUI01, 318, 320, m_SpecialComputerSpeed * m_Speed, true));
            StartCoroutine(SummSpritAni(m_KeyboardBG, MakeHeroUI01, 325, 327, m_SpecialComputerSpeed * m_Speed, true));
            StartCoroutine(WaterBottle(true));
            StartCoroutine(LightOpenOff(true));
        }
        StartCoroutine(DropCentralLightAnim());
    }

    /// <summary>
    /// Does nothing after Skip, because Skip already starts the window's dialogs.
    /// </summary>
    public void OpenCardAnim()
    {
        if (!m_IsSkipEnd)
        {
            StartCoroutine(CardAnim());
        }
    }

    /// <summary>
    /// The button frames run first. The lamp colours are then chosen by the same coin-type and
    /// ten-draw rules as in initial, and the four lamp particles are spawned with those colours.
    /// </summary>
    private IEnumerator OpenSideLightAnim(bool skipFlag = false)
    {
        if (!skipFlag)
        {
            StartCoroutine(SummSpritAni(m_ButtonSprite, MakeHeroUI01, 334, 336, m_OpenButtonSpeed * m_Speed));
            yield return new WaitForSeconds(m_OpenButtonSpeed * m_Speed);
        }
        else
        {
            m_ButtonSprite.atlas = MakeHeroUI01;
            m_ButtonSprite.spriteName = "0336";
        }
        C2M_DrawCard.Colume drawType = MakeHeroWnd.g_Instance.m_DrawType;
        switch (m_Xml.eCoinType)
        {
            case _DRAWACTIVITY_.CoinType.FreePoint:
            case _DRAWACTIVITY_.CoinType.PayPoint:
                if (drawType == C2M_DrawCard.Colume.TEN_DRAW_1 || drawType == C2M_DrawCard.Colume.TEN_DRAW_2 || drawType == C2M_DrawCard.Colume.TEN_DRAW_3 || drawType == C2M_DrawCard.Colume.TEN_DRAW_4 || drawType == C2M_DrawCard.Colume.TEN_DRAW_5 || drawType == C2M_DrawCard.Colume.TEN_DRAW_6)
                {
                    m_LeftTopColor = new Color(0.8392157f, 0.72156864f, 0.52156866f);
                    m_LeftUnderColor = new Color(0.8392157f, 0.72156864f, 0.52156866f);
                    m_RightTopColor = new Color(0.8392157f, 0.72156864f, 0.52156866f);
                    m_RightUnderColor = new Color(0.8392157f, 0.72156864f, 0.52156866f);
                }
                else
                {
                    m_LeftTopColor = new Color(0.5137255f, 0.62352943f, 0.6156863f);
                    m_LeftUnderColor = new Color(0.7411765f, 0.8509804f, 0.49019608f);
                    m_RightTopColor = new Color(0.8117647f, 0.4745098f, 0.6431373f);
                    m_RightUnderColor = new Color(0.4862745f, 0.8509804f, 0.49803922f);
                }
                break;
            case _DRAWACTIVITY_.CoinType.Money:
            case _DRAWACTIVITY_.CoinType.Reputation:
            case _DRAWACTIVITY_.CoinType.Item:
                m_LeftTopColor = new Color(1f, 1f, 1f);
                m_LeftUnderColor = new Color(1f, 1f, 1f);
                m_RightTopColor = new Color(1f, 1f, 1f);
                m_RightUnderColor = new Color(1f, 1f, 1f);
                break;
        }
        // The left and right lamps use the same local offsets, and the under lamps also get a 300°
        // roll. Each sits relative to its own lamp transform, which LightOpenOff later rotates.
        m_LeftTopLight = EffectLight(m_LeftTopLamps, new Vector3(-26f, -7f, 0f), m_LeftTopColor);
        m_LeftUnderLight = EffectLight(m_LeftUnderLamps, new Vector3(-37f, -76f, 0f), m_LeftUnderColor);
        m_RightTopLight = EffectLight(m_RightTopLamps, new Vector3(-26f, -7f, 0f), m_RightTopColor);
        m_RightUnderLight = EffectLight(m_RightUnderLamps, new Vector3(-37f, -76f, 0f), m_RightUnderColor);
        m_LeftTopLight.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        m_LeftUnderLight.transform.localRotation = Quaternion.Euler(0f, 180f, 300f);
        m_RightTopLight.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        m_RightUnderLight.transform.localRotation = Quaternion.Euler(0f, 180f, 300f);
    }

    /// <summary>
    /// Steps the valve through three frames, each with its own position, at 0.4 × 0.5 = 0.2 s per
    /// frame. MakePixelPerfect resizes the sprite to each frame. Afterwards the target either
    /// swings or settles.
    /// </summary>
    private IEnumerator OpenMachineAnim()
    {
        switch (m_Xml.eCoinType)
        {
            case _DRAWACTIVITY_.CoinType.FreePoint:
            case _DRAWACTIVITY_.CoinType.PayPoint:
                m_ValveIcon.spriteName = "0300";
                m_ValveIcon.transform.localPosition = new Vector3(0f, -259f, -5f);
                m_ValveIcon.MakePixelPerfect();
                yield return new WaitForSeconds(0.4f * m_ValveSpeed * m_Speed);
                m_ValveIcon.spriteName = "0301";
                m_ValveIcon.transform.localPosition = new Vector3(0f, -244f, -5f);
                m_ValveIcon.MakePixelPerfect();
                yield return new WaitForSeconds(0.4f * m_ValveSpeed * m_Speed);
                m_ValveIcon.spriteName = "0302";
                m_ValveIcon.transform.localPosition = new Vector3(0f, -253f, -5f);
                m_ValveIcon.MakePixelPerfect();
                yield return new WaitForSeconds(0.4f * m_ValveSpeed * m_Speed);
                break;
            case _DRAWACTIVITY_.CoinType.Money:
            case _DRAWACTIVITY_.CoinType.Reputation:
            case _DRAWACTIVITY_.CoinType.Item:
                m_ValveIcon.spriteName = "0304";
                m_ValveIcon.transform.localPosition = new Vector3(0f, -259f, -5f);
                m_ValveIcon.MakePixelPerfect();
                yield return new WaitForSeconds(0.4f * m_ValveSpeed * m_Speed);
                m_ValveIcon.spriteName = "0305";
                m_ValveIcon.transform.localPosition = new Vector3(0f, -244f, -5f);
                m_ValveIcon.MakePixelPerfect();
                yield return new WaitForSeconds(0.4f * m_ValveSpeed * m_Speed);
                m_ValveIcon.spriteName = "0306";
                m_ValveIcon.transform.localPosition = new Vector3(0f, -253f, -5f);
                m_ValveIcon.MakePixelPerfect();
                yield return new WaitForSeconds(0.4f * m_ValveSpeed * m_Speed);
                break;
        }
        if (m_SpecialShow)
        {
            float rot = -60f;
            // Swings between -60° and +60° every 0.3 × 0.5 = 0.15 s for as long as m_SpecialShow
            // stays set. StopAllCoroutines in Skip also ends it.
            while (m_SpecialShow)
            {
                TweenRotation.Begin(m_Target.gameObject, 0.3f * m_ValveSpeed * m_Speed, Quaternion.Euler(0f, 0f, rot));
                yield return new WaitForSeconds(0.3f * m_ValveSpeed * m_Speed);
                if (rot == -60f)
                {
                    rot = 60f;
                }
                else
                {
                    rot = -60f;
                }
            }
        }
        else
        {
            // Without the special show, the target simply turns to -60° over 1.5 s.
            TweenRotation.Begin(m_Target.gameObject, 3f * m_ValveSpeed * m_Speed, Quaternion.Euler(0f, 0f, -60f));
        }
    }

    /// <summary>
    /// Starts after 3 × 0.5 = 1.5 s, which is longer than the 0.6 s valve sequence. It then tints
    /// the scene blue, plays the white flash frames and hands over to the window's ShowCard.
    /// </summary>
    private IEnumerator DropCentralLightAnim()
    {
        yield return new WaitForSeconds(3f * m_ValveSpeed * m_Speed);
        m_HeroAni.loop = true;
        m_HeroAni.AnimationName = "dg_re";
        m_BlueLight.SetActive(true);
        // Both frame runs target m_BlueLight at the same time, and each sets its own atlas on the
        // sprite when it starts.
        StartCoroutine(SummSpritAni(m_BlueLight, MakeHeroUI01, 341, 342, m_BlueLightSpeed * m_Speed));
        StartCoroutine(SummSpritAni(m_BlueLight, MakeHeroUI03, 343, 345, m_BlueLightSpeed * m_Speed));
        Color changecolor = new Color(0.5803922f, 0.7254902f, 0.98039216f);
        // Every UISprite under the scene object is tinted over 0.2 s. In the special show the
        // water bottle is skipped, so its special frames keep their own colours.
        UISprite[] SceneSprite = m_SceneObject.GetComponentsInChildren<UISprite>();
        UISprite[] array = SceneSprite;
        foreach (UISprite sprite in array)
        {
            if (m_SpecialShow && sprite == m_WaterBottleBG)
            {
                continue;
            }
            TweenColor.Begin(sprite.gameObject, m_BlueLightSpeed * m_Speed, changecolor);
        }
        yield return new WaitForSeconds(1.5f * m_BlueLightSpeed * m_Speed);
        int imageNum = 354;
        int endImage = 361;
        m_WhiteLight.alpha = 0.5f;
        m_WhiteLight.SetActive(true);
        // Frames 354 to 361 at 0.1 s each give 8 frames in 0.8 s, at half alpha.
        while (imageNum != endImage + 1)
        {
            m_WhiteLight.spriteName = imageNum.ToString("0000");
            m_WhiteLight.MakePixelPerfect();
            imageNum++;
            yield return new WaitForSeconds(m_WhiteLightSpeed * m_Speed);
        }
        m_MakeHeroWnd.ShowCard();
        yield return new WaitForSeconds(m_WhiteLightSpeed * m_Speed);
    }

    /// <summary>
    /// Burst effect, white flash in, stepped fade out, then the info-card dialogs. It does nothing
    /// past hiding the button if the window already shows the info cards.
    /// </summary>
    private IEnumerator CardAnim()
    {
        m_MakeHeroWnd.m_ToShowInfoCardBtn.SetActive(false);
        if (!m_MakeHeroWnd.IsShowInfoCard)
        {
            // A lone card gets CardBurstFlash01; two or more cards get CardBurstFlash01a.
            if (m_MakeHeroWnd.m_AllCardList.Count == 1)
            {
                SpecialEffect("summon/CardBurstFlash01", m_BlueLight.transform, new Vector3(0f, 0f, -300f));
            }
            else
            {
                SpecialEffect("summon/CardBurstFlash01a", m_BlueLight.transform, new Vector3(0f, 0f, -300f));
            }
            yield return new WaitForSeconds(1.5f);
            m_BackWhiteBG.SetActive(true);
            TweenAlpha.Begin(m_BackWhiteBG.gameObject, 0.3f, 1f);
            // The 1.3 s wait outlasts the 0.3 s fade-in, so the manual fade below starts from full
            // white.
            yield return new WaitForSeconds(1.3f);
            float alpha = 1f;
            // Steps alpha down by 0.1 every 0.1 s, which takes about one second. Float rounding
            // decides whether a tenth or an eleventh step is needed before alpha stops being above
            // zero.
            while (alpha > 0f)
            {
                alpha -= 0.1f;
                m_BackWhiteBG.alpha = alpha;
                yield return new WaitForSeconds(0.1f);
            }
            m_BackWhiteBG.SetActive(false);
            m_HeroAni.loop = true;
            m_HeroAni.AnimationName = "fp";
            // Ends the MachineTremor loop, which then resets the machine and destroys its effects
            // and sound.
            m_IsOpenMachine = false;
            // run by the main screen, which holds the window: the window hides itself while the dialogs show
            MainScreenControll.g_Instance.StartCoroutine(m_MakeHeroWnd.ShowInfoCards());
        }
    }

    /// <summary>
    /// Without loop, shows startImage to endImage once. With loop, it ping-pongs without end. For
    /// 328 to 330 the frames go 328, 329, 330, 330, 329, 328, 329 and so on, because reaching
    /// endImage + 1 resets to endImage, so the end frame shows twice. Frame names are four-digit,
    /// zero-padded numbers.
    /// </summary>
    private IEnumerator SummSpritAni(UISprite sprite, UIAtlas atlas, int startImage, int endImage, float speed, bool loop = false)
    {
        int imageNum = startImage;
        bool addcount = true;
        sprite.atlas = atlas;
        while (imageNum != endImage + 1)
        {
            sprite.spriteName = imageNum.ToString("0000");
            if (loop)
            {
                imageNum = ((!addcount) ? (--imageNum) : (++imageNum));
                if (imageNum == startImage)
                {
                    addcount = true;
                }
                if (imageNum == endImage + 1)
                {
                    addcount = false;
                    imageNum = endImage;
                }
            }
            else
            {
                imageNum++;
            }
            yield return new WaitForSeconds(speed);
        }
    }

    /// <summary>
    /// Spawns a prefab from the Sys_effect folder at an offset under trans, on the Main layer, with
    /// render-queue control. A non-zero stopTime destroys it after that many seconds; otherwise it
    /// is kept in m_EffectObjList.
    /// </summary>
    private void SpecialEffect(string effectName, Transform trans, Vector3 mobile, float stopTime = 0f)
    {
        string effectpath = "Data/par/Sys_effect/";
        GameObject effect = Object.Instantiate(GData.dataLoadManager.LoadObject(effectpath + effectName));
        GameMainObject.InitTransform(trans, effect.transform, mobile);
        NGUITools.SetLayer(effect, LayerMask.NameToLayer("Main"));
        RenderQueueController.AddRenderQueueController(effect);
        if (stopTime != 0f)
        {
            Object.Destroy(effect, stopTime);
        }
        else
        {
            m_EffectObjList.Add(effect);
        }
        // The sys_call02a2 effect is also tracked separately, so it can be removed when the
        // machine stops.
        if (effectName == "sys_call02a2")
        {
            m_EffectMachineList.Add(effect);
        }
    }

    /// <summary>
    /// Same spawn steps as SpecialEffect, always with sys_light2. Only the second ParticleSystem
    /// found in the prefab is recoloured, so the prefab needs at least two.
    /// </summary>
    private GameObject EffectLight(Transform trans, Vector3 mobile, Color effectColor)
    {
        string effectpath = "Data/par/Sys_effect/sys_light2";
        GameObject effect = Object.Instantiate(GData.dataLoadManager.LoadObject(effectpath));
        GameMainObject.InitTransform(trans, effect.transform, mobile);
        NGUITools.SetLayer(effect, LayerMask.NameToLayer("Main"));
        RenderQueueController.AddRenderQueueController(effect);
        ParticleSystem[] Effect = effect.GetComponentsInChildren<ParticleSystem>();
        Effect[1].startColor = effectColor;
        return effect;
    }

    /// <summary>
    /// Spawns four sys_light0 effects under the machine image at mirrored offsets (-60,-71),
    /// (-22,-88), (22,-88) and (60,-71). Each takes the colour at the matching index, so the list
    /// needs at least four entries.
    /// </summary>
    private void EffectSmallLight(List<Color> effectColor)
    {
        string effectpath = "Data/par/Sys_effect/sys_light0";
        GameObject leftUpperEff = Object.Instantiate(GData.dataLoadManager.LoadObject(effectpath));
        GameMainObject.InitTransform(m_MachineImage.transform, leftUpperEff.transform, new Vector3(-60f, -71f, -1f));
        NGUITools.SetLayer(leftUpperEff, LayerMask.NameToLayer("Main"));
        RenderQueueController.AddRenderQueueController(leftUpperEff);
        ParticleSystem[] leftUpperParticle = leftUpperEff.GetComponentsInChildren<ParticleSystem>();
        leftUpperParticle[1].startColor = effectColor[0];
        GameObject leftUnderEff = Object.Instantiate(GData.dataLoadManager.LoadObject(effectpath));
        GameMainObject.InitTransform(m_MachineImage.transform, leftUnderEff.transform, new Vector3(-22f, -88f, -1f));
        NGUITools.SetLayer(leftUnderEff, LayerMask.NameToLayer("Main"));
        RenderQueueController.AddRenderQueueController(leftUnderEff);
        ParticleSystem[] leftMidParticle = leftUnderEff.GetComponentsInChildren<ParticleSystem>();
        leftMidParticle[1].startColor = effectColor[1];
        GameObject rightUnderEff = Object.Instantiate(GData.dataLoadManager.LoadObject(effectpath));
        GameMainObject.InitTransform(m_MachineImage.transform, rightUnderEff.transform, new Vector3(22f, -88f, -1f));
        NGUITools.SetLayer(rightUnderEff, LayerMask.NameToLayer("Main"));
        RenderQueueController.AddRenderQueueController(rightUnderEff);
        ParticleSystem[] rightMidParticle = rightUnderEff.GetComponentsInChildren<ParticleSystem>();
        rightMidParticle[1].startColor = effectColor[2];
        GameObject rightUpperEff = Object.Instantiate(GData.dataLoadManager.LoadObject(effectpath));
        GameMainObject.InitTransform(m_MachineImage.transform, rightUpperEff.transform, new Vector3(60f, -71f, -1f));
        NGUITools.SetLayer(rightUpperEff, LayerMask.NameToLayer("Main"));
        RenderQueueController.AddRenderQueueController(rightUpperEff);
        ParticleSystem[] rightUpperParticle = rightUpperEff.GetComponentsInChildren<ParticleSystem>();
        rightUpperParticle[1].startColor = effectColor[3];
    }

    /// <summary>
    /// Loops the bottle frames without end. For 308 to 313 it shows 308 through 313, then 308
    /// twice, because the reset lands on baseimage with counting off and the next pass turns it
    /// back on. The special frames from MakeHeroUI02 are used only when both m_SpecialShow and flag
    /// are set.
    /// </summary>
    private IEnumerator WaterBottle(bool flag = false)
    {
        UIAtlas atlas = MakeHeroUI01;
        int imageNum = 308;
        int endImage = 313;
        int baseimage = 308;
        float speed = m_WaterSpeed;
        bool addcount = true;
        if (m_SpecialShow && flag)
        {
            atlas = MakeHeroUI02;
            imageNum = 389;
            endImage = 394;
            baseimage = 389;
            speed = m_SpecialWaterSpeed;
        }
        while (imageNum != endImage + 1)
        {
            // The atlas is set on every frame, so whichever water loop wrote last decides the
            // frame shown.
            m_WaterBottleBG.atlas = atlas;
            m_WaterBottleBG.spriteName = imageNum.ToString("0000");
            imageNum = ((!addcount) ? imageNum : (++imageNum));
            if (imageNum == baseimage)
            {
                addcount = true;
            }
            if (imageNum == endImage + 1)
            {
                addcount = false;
                imageNum = baseimage;
            }
            yield return new WaitForSeconds(speed * m_Speed);
        }
    }

    /// <summary>
    /// First destroys the keyboard and bubble sounds and, unless skipped, starts the machine hum.
    /// Then it shakes the machine between y = -20 and 0 every 0.045 s while m_IsOpenMachine holds.
    /// If that field is already false, it reaches the cleanup below at once.
    /// </summary>
    private IEnumerator MachineTremor()
    {
        if (m_MakeHeroWnd.m_KeyBoardSound != null)
        {
            Object.DestroyImmediate(m_MakeHeroWnd.m_KeyBoardSound);
        }
        if (m_BubbleSound != null)
        {
            Object.DestroyImmediate(m_BubbleSound);
        }
        if (!m_IsSkipEnd)
        {
            GData.PlayAudioClip("02e", m_MachineSound);
        }
        while (m_IsOpenMachine)
        {
            TweenPosition.Begin(m_Machine, 0.045f, new Vector3(0f, -20f, 0f));
            yield return new WaitForSeconds(0.045f);
            TweenPosition.Begin(m_Machine, 0.045f, new Vector3(0f, 0f, 0f));
            yield return new WaitForSeconds(0.045f);
        }
        // Puts the machine back at its rest position, because the last tween may have left it
        // partway down.
        m_Machine.transform.localPosition = Vector3.zero;
        foreach (GameObject machineEifect in m_EffectMachineList)
        {
            Object.Destroy(machineEifect);
        }
        if (m_MachineSound != null)
        {
            Object.DestroyImmediate(m_MachineSound);
        }
    }

    /// <summary>
    /// Swings the four lamp transforms out over 0.5 s, sweeps them to 82° and 280° over 0.5 s, then
    /// snaps the top lamps to 30° in 0.05 s and, 0.1 s later, the under lamps to 328°.
    /// </summary>
    private IEnumerator LightOpenOff(bool flag = true)
    {
        TweenRotation.Begin(m_LeftTopLamps.gameObject, m_SpecialLightSpeed * m_Speed, Quaternion.Euler(-1f, 180f, 350f));
        TweenRotation.Begin(m_LeftUnderLamps.gameObject, m_SpecialLightSpeed * m_Speed, Quaternion.Euler(-1f, 180f, 5f));
        TweenRotation.Begin(m_RightTopLamps.gameObject, m_SpecialLightSpeed * m_Speed, Quaternion.Euler(-1f, 0f, 350f));
        TweenRotation.Begin(m_RightUnderLamps.gameObject, m_SpecialLightSpeed * m_Speed, Quaternion.Euler(-1f, 0f, 5f));
        yield return new WaitForSeconds(m_SpecialLightSpeed * m_Speed);
        TweenRotation.Begin(m_LeftTopLamps.gameObject, m_SpecialLightSpeed * m_Speed, Quaternion.Euler(-1f, 180f, 82f));
        TweenRotation.Begin(m_LeftUnderLamps.gameObject, m_SpecialLightSpeed * m_Speed, Quaternion.Euler(-1f, 180f, 280f));
        TweenRotation.Begin(m_RightTopLamps.gameObject, m_SpecialLightSpeed * m_Speed, Quaternion.Euler(-1f, 0f, 82f));
        TweenRotation.Begin(m_RightUnderLamps.gameObject, m_SpecialLightSpeed * m_Speed, Quaternion.Euler(-1f, 0f, 280f));
        yield return new WaitForSeconds(m_SpecialLightSpeed * m_Speed);
        TweenRotation.Begin(m_LeftTopLamps.gameObject, 0.1f * m_SpecialLightSpeed * m_Speed, Quaternion.Euler(-1f, 180f, 30f));
        TweenRotation.Begin(m_RightTopLamps.gameObject, 0.1f * m_SpecialLightSpeed * m_Speed, Quaternion.Euler(-1f, 0f, 30f));
        yield return new WaitForSeconds(0.2f * m_SpecialLightSpeed * m_Speed);
        TweenRotation.Begin(m_RightUnderLamps.gameObject, 0.1f * m_SpecialLightSpeed * m_Speed, Quaternion.Euler(-1f, 0f, 328f));
        TweenRotation.Begin(m_LeftUnderLamps.gameObject, 0.1f * m_SpecialLightSpeed * m_Speed, Quaternion.Euler(-1f, 180f, 328f));
    }

    /// <summary>
    /// Replaces the hero skeleton under the window's m_SDTrans, at a fixed local position on the
    /// Main layer. The animation is set only if the prefab has a SkeletonAnimation, but other
    /// methods use m_HeroAni without a check.
    /// </summary>
    public void AnimSD()
    {
        string path = "Data/MERC/ani/102_M/ani";
        if (m_SD != null)
        {
            Object.Destroy(m_SD.gameObject);
        }
        m_SD = Object.Instantiate(GData.dataLoadManager.LoadObject(path));
        m_SD.transform.parent = m_MakeHeroWnd.m_SDTrans;
        m_SD.transform.localPosition = new Vector3(-450f, -284f, -10f);
        NGUITools.SetLayer(m_SD, LayerMask.NameToLayer("Main"));
        m_HeroAni = m_SD.GetComponent<SkeletonAnimation>();
        RenderQueueController.AddRenderQueueController(m_SD);
        if (m_HeroAni != null)
        {
            m_HeroAni.loop = true;
            m_HeroAni.AnimationName = "fp";
        }
    }

    /// <summary>
    /// Tapping the black background skips the opening, restarting it with skipFlag. The first pass
    /// is stopped first; taps after its loops have started are ignored.
    /// </summary>
    public void ToMoblloTarget()
    {
        if (!m_MakeHeroWnd.IsOpOpenScene && !m_OpenSceneLoopsStarted)
        {
            // StopAllCoroutines also ends every frame animation the first pass already started.
            // The skip pass then sets each of those sprites to its final frame.
            StopAllCoroutines();
            StartCoroutine(OpenSceneAnim(true));
        }
    }

    /// <summary>
    /// Pushes the summon group back and stops its animator, builds the cards, returns the hero to
    /// "fp", ends the machine shaking and starts the info-card dialogs. It does nothing while the
    /// info cards are already showing.
    /// </summary>
    public void ToShowInfoCards(GameObject obj)
    {
        if (m_MakeHeroWnd.IsShowInfoCard)
        {
            return;
        }
        if (m_MakeHeroWnd.m_UnitSummonGroup != null)
        {
            m_MakeHeroWnd.m_UnitSummonGroup.transform.localPosition = new Vector3(0f, 0f, 1500f);
            StopCoroutine(m_MakeHeroWnd.m_UnitSummonGroup.PlayAnimator());
            m_MakeHeroWnd.m_UnitSummonGroup.StopAnimator();
        }
        m_MakeHeroWnd.CreateCards();
        m_HeroAni.loop = true;
        m_HeroAni.AnimationName = "fp";
        m_IsOpenMachine = false;
        // run by the main screen, which holds the window: the window hides itself while the dialogs show
        MainScreenControll.g_Instance.StartCoroutine(m_MakeHeroWnd.ShowInfoCards());
    }

    /// <summary>
    /// Ends every coroutine on this behaviour, including all endless loops, then jumps the scene to
    /// its final state and starts the window's draw dialogs.
    /// </summary>
    public void Skip(GameObject obj)
    {
        StopAllCoroutines();
        // Set before MachineTremor can run below, so that call plays no hum.
        m_IsSkipEnd = true;
        if (m_MachineSound != null)
        {
            Object.DestroyImmediate(m_MachineSound);
        }
        // A delay of 0.2 × 0.000001 s waits only until the next frame, so the three blue-light
        // frames pass in about three rendered frames. The tint below uses the same near-instant
        // time.
        StartCoroutine(SummSpritAni(m_BlueLight, MakeHeroUI03, 343, 345, m_BlueLightSpeed * 0.000001f));
        m_BlueLight.SetActive(true);
        Color changecolor = new Color(0.5803922f, 0.7254902f, 0.98039216f);
        UISprite[] SceneSprite = m_SceneObject.GetComponentsInChildren<UISprite>();
        UISprite[] array = SceneSprite;
        foreach (UISprite sprite in array)
        {
            if (m_SpecialShow && sprite == m_WaterBottleBG)
            {
                continue;
            }
            TweenColor.Begin(sprite.gameObject, m_BlueLightSpeed * 0.000001f, changecolor);
        }
        int endImage = 361;
        m_WhiteLight.alpha = 0.5f;
        m_WhiteLight.spriteName = endImage.ToString("0000");
        m_WhiteLight.MakePixelPerfect();
        m_MakeHeroWnd.m_Mask.SetActive(true);
        m_HeroAni.loop = true;
        m_HeroAni.AnimationName = "fp";
        // Cleared before MachineTremor starts, so its shake loop is skipped and its cleanup runs
        // at once.
        m_IsOpenMachine = false;
        if (m_MakeHeroWnd.m_UnitSummonGroup != null)
        {
            StopCoroutine(m_MakeHeroWnd.m_UnitSummonGroup.PlayAnimator());
            m_MakeHeroWnd.m_UnitSummonGroup.StopAnimator();
        }
        m_MakeHeroWnd.m_SkipBtn.SetActive(false);
        // Runs on this behaviour, so any later StopAllCoroutines here would also stop the dialogs.
        StartCoroutine(m_MakeHeroWnd.ShowDrawDialogs());
        m_MakeHeroWnd.OnConfirmButtonClick();
        GData.PlayAudioClip("011a", null);
        m_IsOpenMachine = false;
        if (m_SpecialShow)
        {
            StartCoroutine(MachineTremor());
        }
        m_MakeHeroWnd.m_Target.SetActive(false);
        // The sys_call02a2 effects are also destroyed here, because outside the special show
        // MachineTremor does not run.
        foreach (GameObject machineEifect in m_EffectMachineList)
        {
            Object.Destroy(machineEifect);
        }
        if (m_MakeHeroWnd.m_KeyBoardSound != null)
        {
            Object.DestroyImmediate(m_MakeHeroWnd.m_KeyBoardSound);
        }
        if (m_MakeHeroWnd.m_LightSound != null)
        {
            Object.DestroyImmediate(m_MakeHeroWnd.m_LightSound);
        }
        if (m_BubbleSound != null)
        {
            Object.DestroyImmediate(m_BubbleSound);
        }
    }
}
