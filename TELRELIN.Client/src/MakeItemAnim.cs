/*
 * Runs a staged item-making animation on a UI screen. Start loads three atlases, spawns a looping
 * character, starts ping-pong background frame loops and begins DoorAnim, which hands off to the
 * window's ReadyOpenWater. Show then swings the machine parts, plays the leader's turn, fills the
 * pond, spawns a bottle group and waits for it to be destroyed before setting isComplete, which
 * releases Astigmatism to drop the stone and call ChangeShow. CloseDoor and ClosePondWate snap
 * their stages to the final pose with 0.001 s tweens, and Skip calls both before opening the draw
 * dialog. The flags isSkip, IsClosePond, isComplete and IsBackWhite let running coroutines bail
 * out or wait on each other.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Network.Protocols.GameClient.GameServer;


public class MakeItemAnim : MonoBehaviour {
    /// <summary>
    /// Effects from SpecialEffect with no stop time, except sys_call02a, which goes to
    /// m_Effectcall02a instead. This component only ever adds to the list.
    /// </summary>
    [HideInInspector]
    public List<GameObject> m_EffectObjList = new List<GameObject>();

    /// <summary>
    /// Loaded in Start; SummSpritAni assigns these atlases to sprites before stepping through their
    /// frames.
    /// </summary>
    UIAtlas atlas3;
    UIAtlas atlas4;
    UIAtlas makeEquipUI;
    public MakeItemWnd m_MakeItemWnd;


    /// <summary>
    /// Selects the makeEquipUI pond frames 367–388 and "stone2" instead of the atlas3 frames
    /// 157–178 and "stone1".
    /// </summary>
    [HideInInspector]
    public bool m_SpecialShow = false;

    [HideInInspector]
    public GameObject m_Effectcall02a;
    public GameObject m_HeroLeader;
    /// <summary>
    /// Null when no leader hero matches in SDHeroLeader, so every use of it is null-checked.
    /// </summary>
    HeroEquipAttach m_LeaderSD;
    SkeletonAnimation m_Skeleton;

    public UISprite m_BGLight;
    public UISprite m_BGWateLeft;
    public UISprite m_BGWateRight;
    public GameObject m_DoorLeft;
    public GameObject m_DoorRight;
    public UISprite m_KnobLeft;
    public UISprite m_KnobRight;
    public UISprite m_Knob;

    public UISprite m_StretchLeft;
    public UISprite m_TurnTopLeft;
    public GameObject m_TurnLowerLeft;
    public UISprite m_SmallSwitchLeft;
    public UISprite m_BigSwitchLeft;
    public UISprite m_ExhaustOneLeft;
    public UISprite m_ExhaustTwoLeft;

    public UISprite m_StretchRight;
    public UISprite m_TurnTopRight;
    public GameObject m_TurnLowerRight;
    public UISprite m_SmallSwitchRight;
    public UISprite m_BigSwitchRight;
    public UISprite m_ExhaustOneRight;
    public UISprite m_ExhaustTwoRight;

    public GameObject m_Pond;
    public UISprite m_PondWate;
    public UISprite m_Stone;

    public ItemSummonGroup m_BottleGroup;

    public UISprite m_BackWhiteBG;

    public GameObject m_CloseDoorBtn;
    public GameObject m_ClosePondWateBtn;

    /// <summary>
    /// True while CardAnim's white flash is on screen; Skip checks it so the white background is
    /// not left showing after StopAllCoroutines.
    /// </summary>
    bool IsBackWhite;


    [HideInInspector]
    public GameObject m_SD;
    [HideInInspector]
    public SkeletonAnimation m_HeroAni;

    /// <summary>
    /// Global multiplier on every stage duration. With the values from Awake, for example, the door
    /// tween lasts m_DoorSpeed * m_Speed = 1 s.
    /// </summary>
    float m_Speed;
    float m_LightSpeed;
    float m_WateSpeed;
    float m_DoorSpeed;
    float m_KnobSpeed;
    float m_TurnSpeed;
    float m_PondWateSpeed;

    public bool isSkip = false;
    public bool IsClosePond = false;
    /// <summary>
    /// Set at the end of Show or by ClosePondWate; Astigmatism waits on it before dropping the
    /// stone.
    /// </summary>
    bool isComplete = false;

    void Awake()
    {
        m_Speed = 1f;
        m_LightSpeed = 0.2f;
        m_WateSpeed = 0.1f;
        m_DoorSpeed = 1f;
        m_KnobSpeed = 0.1f;
        m_TurnSpeed = 0.8f;
        m_PondWateSpeed = 0.1f;
    }
   
     /// <summary>
     /// The atlases must be loaded before the SummSpritAni calls assign them, and AnimSD must run
     /// before anything touches m_HeroAni.
     /// </summary>
     void Start () {
        atlas3 = GData.dataLoadManager.LoadAtlas("Atlas/Atlas3", false);
        atlas4 = GData.dataLoadManager.LoadAtlas("Atlas/Atlas4", false);
        makeEquipUI = GData.dataLoadManager.LoadAtlas("Atlas/MakeEquipUI/MakeEquipUI", false);
        AnimSD();
        StartCoroutine(SummSpritAni(m_BGLight, atlas4, 212, 217, m_LightSpeed * m_Speed, true));
        StartCoroutine(SummSpritAni(m_BGWateLeft, atlas3, 179, 184, m_WateSpeed * m_Speed, true));
        StartCoroutine(SummSpritAni(m_BGWateRight, atlas3, 179, 184, m_WateSpeed * m_Speed, true));
        StartCoroutine(DoorAnim());
        SpecialEffect("sys_call02", m_BGLight.transform, new Vector3(0f, -150f, -254f));
        SpecialEffect("sys_call02a", m_BGLight.transform, new Vector3(0f, 228f, -254f));

        MainScreenControll.g_Instance.m_DisAbleObj[4].SetActive(true);
        MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(false);
    }

    /// <summary>
    /// The close-door handler is wired up before the 1 s tween starts, so a tap mid-tween jumps
    /// straight to the same end state through CloseDoor. After the wait, the knob plays frames
    /// 191–194 once (0.1 s each) and control passes to the window.
    /// </summary>
    IEnumerator DoorAnim()
    {
        m_CloseDoorBtn.SetActive(true);
        UIEventListener.Get(m_CloseDoorBtn).onClick = CloseDoor;
        SDHeroLeader();
        TweenPosition.Begin(m_HeroLeader, m_DoorSpeed * m_Speed, new Vector3(-413f, 104f, 49f));
        TweenPosition.Begin(m_DoorLeft, m_DoorSpeed * m_Speed, new Vector3(8f, 0f, 0f));
        TweenPosition.Begin(m_DoorRight, m_DoorSpeed * m_Speed, new Vector3(198f, 0f, 0f));
        yield return new WaitForSeconds(m_DoorSpeed * m_Speed);
        if (m_LeaderSD != null)
            m_LeaderSD.SetHeroSDObjForPatch(0);
        if (m_Skeleton != null)
            m_Skeleton.timeScale = 1f;
        GData.PlayAudioClip("03a", null);
        m_KnobLeft.SetActive(false);
        m_KnobRight.SetActive(false);
        m_Knob.SetActive(true);
        StartCoroutine(SummSpritAni(m_Knob, atlas3, 191, 194, m_KnobSpeed * m_Speed));
        m_MakeItemWnd.ReadyOpenWater();
    }

    private void SDHeroLeader()
    {
        // Picks the hero whose heroID equals m_ChatPicXid. If none matches, the method returns and
        // the leader is simply absent.
        DB_HERO_DATA leaderHero = GData.PlayerParams.m_Heros.Values.FirstOrDefault(x => x.heroID == GData.PlayerParams.m_ChatPicXid);
        if (leaderHero == null)
        {
            return;
        }
        DB_EQUIP_DATA equipment = GData.PlayerParams.GetHeroSetEquip(leaderHero)[0];
        m_LeaderSD = HeroEquipAttach.CreateSD();
        // Turned 180° around Y so the leader faces opposite to its default orientation.
        m_LeaderSD.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        m_LeaderSD.AddHeroSDObj(leaderHero.heroID, equipment.uEquipID, equipment.cElement, equipment.lUniqueID);
        GameMainObject.InitTransform(m_HeroLeader.transform, m_LeaderSD.transform, Vector3.zero);

        // Patch 4 is held while the doors open; DoorAnim and CloseDoor reset it to 0, and Show
        // switches to 1 during the turn.
        m_LeaderSD.SetHeroSDObjForPatch(4);
        m_Skeleton = m_LeaderSD.GetComponentInChildren<SkeletonAnimation>();
        if(m_Skeleton != null)
            m_Skeleton.timeScale = 1f;
    }


    /// <summary>
    /// Both entry points do nothing once Skip has run, so a late caller cannot restart an animation
    /// after the skip path.
    /// </summary>
    public void AniAstigmatism()
    {
        if (isSkip)
            return;
        StartCoroutine(Astigmatism());
    }
    public void AniCard()
    {
        if (isSkip)
            return;
        StartCoroutine(CardAnim());
    }

    IEnumerator Astigmatism()
    {
        if (TutorialWnd.g_Instance != null)
            TutorialWnd.g_Instance.m_FingerObj.SetActive(false);

        // The skip check is repeated after each wait because Skip can set isSkip at any point in
        // between.
        if (isSkip)
          yield break;

        yield return new WaitUntil(() => isComplete);

        if (!isSkip)
        {
          m_Stone.SetActive(true);
          // The stone rises over 1.5 s; the 1.8 s wait below lets the tween finish plus 0.3 s
          // before the stone is hidden.
          TweenPosition.Begin(m_Stone.gameObject, 1.5f, new Vector3(0f, 150f, -50f));
        }

        if (!isSkip)
          yield return new WaitForSeconds(1.8f);

        m_Stone.SetActive(false);
        GData.PlayAudioClip("hit/snd059", null);

        this.m_HeroAni.loop = true;
        this.m_HeroAni.AnimationName = "fp";

        m_MakeItemWnd.ChangeShow(null);

    }

    IEnumerator CardAnim()
    {
        // A single card gets CardBurstFlash01; any other count gets CardBurstFlash01a.
        IsBackWhite = true;
        if(m_MakeItemWnd.m_AllCardList.Count == 1)
            SpecialEffect("summon/CardBurstFlash01", this.transform, new Vector3(0f, 0f, -900f));
        else
            SpecialEffect("summon/CardBurstFlash01a", this.transform, new Vector3(0f, 0f, -900f));

        yield return new WaitForSeconds(1.5f);
        m_BackWhiteBG.SetActive(true);
        TweenAlpha.Begin(m_BackWhiteBG.gameObject, 0.3f, 1f);
        yield return new WaitForSeconds(1.3f);
        // Fades the white background out by 0.1 alpha every 0.1 s. That is roughly ten steps,
        // about one second, before it is hidden and the equipment cards are shown.
        float alpha = 1f;
        while (alpha > 0f)
        {
            alpha -= 0.1f;
            m_BackWhiteBG.alpha = alpha;
            yield return new WaitForSeconds(0.1f);
        }
        m_BackWhiteBG.SetActive(false);
        IsBackWhite = false;
        m_MakeItemWnd.ShowEquipCards();
    }


    IEnumerator WaterBubble()
    {
        // With the defaults (0.1 and 1), the first effect appears after 1 s and the second 0.3 s
        // after that. ClosePondWate spawns the same two effects at once.
        yield return new WaitForSeconds(10f * m_PondWateSpeed*m_Speed);
        SpecialEffect("sys_call01", m_PondWate.transform, new Vector3(0, -46f, -180));
        yield return new WaitForSeconds(3f * m_PondWateSpeed * m_Speed);
        SpecialEffect("sys_call02b", m_PondWate.transform, new Vector3(0, 190f, -275));
    }

    /// <summary>
    /// Frame names are the frame number padded to four digits, so 212 becomes "0212". Without loop,
    /// the frames run once from start to end, each held for speed seconds, and the coroutine ends
    /// when imageNum reaches end+1.
    /// </summary>
    IEnumerator SummSpritAni(UISprite sprite, UIAtlas atlas, int startImage, int endImage, float speed, bool loop = false)
    {
        int imageNum = startImage;
        bool addcount = true;
        sprite.atlas = atlas;
        while (imageNum != endImage + 1)
        {
            sprite.spriteName = imageNum.ToString("0000");
            // Loop mode ping-pongs and never ends on its own. For 179–184 the shown frames are
            // 179…184, 184 again (because 185 is clamped back to 184), then 183…179, then 180
            // upward. Only StopAllCoroutines or StopCoroutine ends it.
            if (loop)
            {
                if (addcount)
                    imageNum = ++imageNum;
                else
                    imageNum = --imageNum;
                if (imageNum == startImage)
                    addcount = true;
                if (imageNum == endImage + 1)
                {
                    addcount = false;
                    imageNum = endImage;
                }
            }
            else
                imageNum++;
            
            yield return new WaitForSeconds(speed);
        }
    
    }



    /// <summary>
    /// 播放特效
    /// </summary>
    /// <param name="effectName">特效名字</param>
    /// <param name="trans">父物体</param>
    /// <param name="mobile">位移</param>
    /// <param name="stopTime">播放时间</param>
    public void SpecialEffect(string effectName, Transform trans, Vector3 mobile, float stopTime = 0f)
    {
        // Loads the prefab at this folder plus effectName, parents it to trans at offset mobile,
        // and moves it to the Main layer under a render-queue controller.
        string path1 = "Data/par/Sys_effect/";
        GameObject effectObj = GameObject.Instantiate(GData.dataLoadManager.LoadObject(path1 + effectName)) as GameObject;
        GameMainObject.InitTransform(trans, effectObj.transform, mobile);
        NGUITools.SetLayer(effectObj, LayerMask.NameToLayer("Main"));
        RenderQueueController.AddRenderQueueController(effectObj);
        // A non-zero stopTime destroys the effect after that many seconds. Every call in this
        // class uses the default 0, so every effect spawned here is kept and tracked.
        if (stopTime != 0f)
        {
            GameObject.Destroy(effectObj, stopTime);
        }
        else
        {
            // Storing here replaces any earlier reference; in this class sys_call02a is spawned
            // only once, in Start.
            if (effectName == "sys_call02a")
            {
                m_Effectcall02a = effectObj;
            }
            else
                m_EffectObjList.Add(effectObj);
        }
    }


    /// <summary>
    /// SD
    /// </summary>
    public void AnimSD()
    {
        // Spawns the skeleton character from a fixed path under the window's m_SDTrans at a fixed
        // position. It starts in the looping "fp" animation, which later stages return to after
        // "turn".
        string path = "Data/MERC/ani/113_M/ani";
        m_SD = GameObject.Instantiate(GData.dataLoadManager.LoadObject(path)) as GameObject;
        m_SD.transform.parent = m_MakeItemWnd.m_SDTrans;
        m_SD.transform.localPosition = new Vector3(418f, 93f, 49f);
        NGUITools.SetLayer(m_SD, LayerMask.NameToLayer("Main"));
        m_HeroAni = m_SD.GetComponent<SkeletonAnimation>();
        RenderQueueController.AddRenderQueueController(m_SD);
        if (m_HeroAni != null)
        {
            this.m_HeroAni.loop = true;
            this.m_HeroAni.AnimationName = "fp";
        }
    }


    public void CloseDoor(GameObject obj)
    {
        // StopAllCoroutines ends DoorAnim along with the looping background sprites, so the three
        // loops are restarted right after.
        StopAllCoroutines();
        StartCoroutine(SummSpritAni(m_BGLight, atlas4, 212, 217, m_LightSpeed * m_Speed, true));
        StartCoroutine(SummSpritAni(m_BGWateLeft, atlas3, 179, 184, m_WateSpeed * m_Speed, true));
        StartCoroutine(SummSpritAni(m_BGWateRight, atlas3, 179, 184, m_WateSpeed * m_Speed, true));

        // The leader is built here too when skipping came before DoorAnim created it; if no leader
        // hero is found it stays null and is left out.
        if (m_LeaderSD == null)
        {
            SDHeroLeader();
        }
        TweenPosition.Begin(m_HeroLeader, 0.001f, new Vector3(-413f, 104f, 49f));
        if (m_LeaderSD != null)
            m_LeaderSD.SetHeroSDObjForPatch(0);
        if (m_Skeleton != null)
            m_Skeleton.timeScale = 1f;

        TweenPosition.Begin(m_DoorLeft, 0.001f, new Vector3(8f, 0f, 0f));
        TweenPosition.Begin(m_DoorRight, 0.001f, new Vector3(198f, 0f, 0f));
        GData.PlayAudioClip("03a", null);
        m_KnobLeft.SetActive(false);
        m_KnobRight.SetActive(false);
        m_Knob.SetActive(true);
        // Shows the last knob frame directly instead of stepping 191–194. The call to
        // ReadyOpenWater matches the end of DoorAnim, so either path moves the window on the same
        // way.
        m_Knob.spriteName = "0194";
        m_MakeItemWnd.ReadyOpenWater();
    }

    public void ClosePondWate(GameObject obj)
    {
        // Set first so that a Show coroutine still running returns at its next flag check instead
        // of fighting the snapped pose.
        IsClosePond = true;
        if (m_MakeItemWnd.m_CoroutineAnimShow != null)
            StopCoroutine(m_MakeItemWnd.m_CoroutineAnimShow);
        // The same targets as the 0.8 s tweens in Show, applied near-instantly.
        TweenRotation.Begin(m_TurnLowerLeft, 0.001f, Quaternion.Euler(new Vector3(0f, 0f, 358f)));
        TweenRotation.Begin(m_TurnLowerRight, 0.001f, Quaternion.Euler(new Vector3(0f, -180f, 0f)));
        TweenPosition.Begin(m_TurnLowerLeft, 0.001f, new Vector3(-264f, 43f, -8f));
        TweenPosition.Begin(m_TurnLowerRight, 0.001f, new Vector3(253f, 44f, -8f));
        TweenPosition.Begin(m_StretchLeft.gameObject, 0.001f, new Vector3(-297f, 23f, -2f));
        TweenPosition.Begin(m_StretchRight.gameObject, 0.001f, new Vector3(286f, 27f, -2f));
        TweenRotation.Begin(m_TurnTopLeft.gameObject, 0.001f, Quaternion.Euler(new Vector3(0f, 0f, -5f)));
        TweenRotation.Begin(m_TurnTopRight.gameObject, 0.001f, Quaternion.Euler(new Vector3(0f, -180f, -5f)));
        TweenPosition.Begin(m_TurnTopLeft.gameObject, 0.001f, new Vector3(-315f, 159f, -6f));
        TweenPosition.Begin(m_TurnTopRight.gameObject, 0.001f, new Vector3(306f, 159f, -6f));
        TweenRotation.Begin(m_ExhaustOneLeft.gameObject, 0.001f, Quaternion.Euler(new Vector3(0f, 0f, 0f)));
        TweenRotation.Begin(m_ExhaustOneRight.gameObject, 0.001f, Quaternion.Euler(new Vector3(0f, -180f, 0f)));
        TweenRotation.Begin(m_ExhaustTwoLeft.gameObject, 0.001f, Quaternion.Euler(new Vector3(0f, 0f, 0f)));
        TweenRotation.Begin(m_ExhaustTwoRight.gameObject, 0.001f, Quaternion.Euler(new Vector3(0f, -180f, 0f)));
        GData.PlayAudioClip("011a", null);
        this.m_MakeItemWnd.m_FingerSprite.SetActive(false);
        this.m_MakeItemWnd.m_Solution.SetActive(false);
        m_HeroAni.loop = true;
        m_HeroAni.AnimationName = "fp";
        if (m_LeaderSD != null)
            m_LeaderSD.SetHeroSDObjForPatch(0);
        if (m_Skeleton != null)
            m_Skeleton.timeScale = 1f;


        // These spawn immediately the effects WaterBubble would have added over time, plus
        // sys_call04ex.
        SpecialEffect("sys_call01", m_PondWate.transform, new Vector3(0, -46f, -180));
        SpecialEffect("sys_call02b", m_PondWate.transform, new Vector3(0, 190f, -275));
        SpecialEffect("sys_call04ex", m_PondWate.transform, new Vector3(0, -46f, -180));
        m_MakeItemWnd.HighRank();
        m_Pond.SetActive(true);
        // Jumps to the last frame of whichever fill sequence Show would play: 0388 ends 367–388
        // and 0178 ends 157–178.
        if (m_SpecialShow)
        {
            m_PondWate.atlas = makeEquipUI;
            m_PondWate.spriteName = "0388";
        }
        else
        {
            m_PondWate.atlas = atlas3;
            m_PondWate.spriteName = "0178";
        }

        // Destroying the group also satisfies Show's WaitUntil(m_BottleGroup == null), because
        // Unity's == treats a destroyed object as null.
        if (m_BottleGroup != null)
        {
            StopCoroutine(m_BottleGroup.IntoPool());
            m_BottleGroup.transform.localPosition = new Vector3(0,0,300);
            Destroy(m_BottleGroup.gameObject);
        }
        

        // Releases any Astigmatism coroutine waiting on isComplete, then updates the window
        // immediately as Astigmatism does.
        isComplete = true;
        m_MakeItemWnd.ChangeShow(null);
    }

    public IEnumerator Skip()
    {
        // Set before anything else so that AniAstigmatism, AniCard, BornWaterBottle and Show all
        // return early from here on.
        isSkip = true;

        StopAllCoroutines();
        m_MakeItemWnd.m_SkipBtn.SetActive(false);
        m_Stone.SetActive(false);

        // Order matters: CloseDoor restarts the background loops after StopAllCoroutines, and
        // ClosePondWate then snaps the pond and sets isComplete.
        CloseDoor(null);

        ClosePondWate(null);

        // CardAnim was stopped mid-flash, so the white background is hidden here after 0.8 s
        // instead of fading.
        if (IsBackWhite)
        {
            yield return new WaitForSeconds(0.8f);
            m_BackWhiteBG.SetActive(false);
            IsBackWhite = false;
        }

        // Collects the drawn heroes in m_Index order, skipping cards without HeroData. The
        // additional hero is appended only when an additional card exists and is not a repeat.
        List<DB_HERO_DATA> newBDHeros = new List<DB_HERO_DATA>();
        newBDHeros.AddRange(m_MakeItemWnd.NewCardList
            .FindAll(x => x.HeroData != null)
            .OrderBy(x => x.m_Index)
            .Select(x => x.HeroData)
            .ToList());
        if (m_MakeItemWnd.m_AdditionalCard != null && !m_MakeItemWnd.m_IsAdditionalHeroRepeat)
        {
            newBDHeros.Add(m_MakeItemWnd.m_AdditionalDrawDBHeroData);
        }

        m_MakeItemWnd.ShowDrawDialog(newBDHeros, 0);
        m_MakeItemWnd.OnConfirmButtonClick();
    }



    /// <summary>
    /// num and specialShows go unchanged to BornWaterBottle. The ternary delays below become 0 only
    /// when isSkip and IsClosePond are both set, as happens after Skip.
    /// </summary>
    public IEnumerator Show(int num, List<bool> specialShows)
    {
        if (isSkip || IsClosePond)
            yield break;

        m_ClosePondWateBtn.SetActive(true);
        UIEventListener.Get(m_ClosePondWateBtn).onClick = ClosePondWate;
        // Waits for the door plus one knob step: (1 + 0.1) × 1 = 1.1 s with the Awake values.
        float delayTime = (m_DoorSpeed + m_KnobSpeed) * m_Speed;
        yield return new WaitForSeconds((isSkip && IsClosePond) ? 0 : delayTime);

        TweenRotation.Begin(m_TurnLowerLeft, m_TurnSpeed * m_Speed, Quaternion.Euler(new Vector3(0f, 0f, 358f)));
        TweenRotation.Begin(m_TurnLowerRight, m_TurnSpeed * m_Speed, Quaternion.Euler(new Vector3(0f, -180f, 0f)));
        TweenPosition.Begin(m_TurnLowerLeft, m_TurnSpeed * m_Speed, new Vector3(-264f, 43f, -8f));
        TweenPosition.Begin(m_TurnLowerRight, m_TurnSpeed * m_Speed, new Vector3(253f, 44f, -8f));
        TweenPosition.Begin(m_StretchLeft.gameObject, m_TurnSpeed * m_Speed, new Vector3(-297f, 23f, -2f));
        TweenPosition.Begin(m_StretchRight.gameObject, m_TurnSpeed * m_Speed, new Vector3(286f, 27f, -2f));
        TweenRotation.Begin(m_TurnTopLeft.gameObject, m_TurnSpeed * m_Speed, Quaternion.Euler(new Vector3(0f, 0f, -5f)));
        TweenRotation.Begin(m_TurnTopRight.gameObject, m_TurnSpeed * m_Speed, Quaternion.Euler(new Vector3(0f, -180f, -5f)));
        TweenPosition.Begin(m_TurnTopLeft.gameObject, m_TurnSpeed * m_Speed, new Vector3(-315f, 159f, -6f));
        TweenPosition.Begin(m_TurnTopRight.gameObject, m_TurnSpeed * m_Speed, new Vector3(306f, 159f, -6f));
        TweenRotation.Begin(m_ExhaustOneLeft.gameObject, m_TurnSpeed * m_Speed, Quaternion.Euler(new Vector3(0f, 0f, 0f)));
        TweenRotation.Begin(m_ExhaustOneRight.gameObject, m_TurnSpeed * m_Speed, Quaternion.Euler(new Vector3(0f, -180f, 0f)));
        TweenRotation.Begin(m_ExhaustTwoLeft.gameObject, m_TurnSpeed * m_Speed, Quaternion.Euler(new Vector3(0f, 0f, 0f)));
        TweenRotation.Begin(m_ExhaustTwoRight.gameObject, m_TurnSpeed * m_Speed, Quaternion.Euler(new Vector3(0f, -180f, 0f)));

        yield return new WaitForSeconds((isSkip && IsClosePond) ? 0f : m_TurnSpeed * m_Speed);

        if (isSkip || IsClosePond)
            yield break;
        m_MakeItemWnd.OpenReadyDialog();

        yield return new WaitForSeconds((isSkip && IsClosePond) ? 0 : 1f);
        m_MakeItemWnd.NextStepDialog();

        if (isSkip || IsClosePond)
            yield break;
        // The character plays "turn" once while the leader holds patch 1 for 1.7 s, then both
        // return to their idle states.
        m_HeroAni.loop = false;
        m_HeroAni.AnimationName = "turn";
        if (m_LeaderSD != null)
            m_LeaderSD.SetHeroSDObjForPatch(1);
        if (m_Skeleton != null)
            m_Skeleton.timeScale = 1f;
        yield return new WaitForSeconds((isSkip && IsClosePond) ? 0 : m_Speed * 1.7f);
        if (m_LeaderSD != null)
            m_LeaderSD.SetHeroSDObjForPatch(0);
        if (m_Skeleton != null)
            m_Skeleton.timeScale = 1f;

        GData.PlayAudioClip("03b", null);
        StartCoroutine(SummSpritAni(m_BigSwitchLeft, atlas3, 207, 209, 0.1f * m_Speed));
        StartCoroutine(SummSpritAni(m_BigSwitchRight, atlas3, 207, 209, 0.1f * m_Speed));
        yield return new WaitForSeconds((isSkip && IsClosePond) ? 0 : m_Speed * 1.367f);

        GData.PlayAudioClip("03c", null);
        // Each pass adds another AudioSource component to this object for this clip.
        GData.PlayAudioClip("03d", gameObject.AddComponent<AudioSource>());

        m_Pond.SetActive(true);
        m_MakeItemWnd.HighRank();
        // The fill is 22 frames at 0.1 s (2.2 s); the later wait of 0.1 × 23 = 2.3 s lets it
        // finish plus one frame.
        if (m_SpecialShow)
        {
            StartCoroutine(SummSpritAni(m_PondWate,makeEquipUI, 367, 388, m_PondWateSpeed * m_Speed));
        }
        else
        {
            StartCoroutine(SummSpritAni(m_PondWate,atlas3, 157, 178, m_PondWateSpeed * m_Speed));
        }
        if(!IsClosePond)
            BornWaterBottle(num, specialShows);
        m_Stone.SetActive(false);
        // The stone is hidden and given its sprite now, so Astigmatism only has to show it and
        // tween it.
        m_Stone.spriteName = m_SpecialShow ? "stone2" : "stone1";
        StartCoroutine(WaterBubble());

        yield return new WaitForSeconds((isSkip && IsClosePond) ? 0 : m_PondWateSpeed * m_Speed * 23);


        this.m_HeroAni.loop = true;
        this.m_HeroAni.AnimationName = "fp";
        // Waits for the bottles to finish spawning, runs IntoPool on this component, then waits
        // until the group is destroyed before marking the stage complete.
        if (!isSkip && !IsClosePond)
             yield return new WaitUntil(() => m_BottleGroup.m_IsBornComplete);

        if (!isSkip && !IsClosePond)
        {
            StopCoroutine(m_BottleGroup.IntoPool());
            StartCoroutine(m_BottleGroup.IntoPool());
        }

        if (!isSkip && !IsClosePond)
            yield return new WaitUntil(() => m_BottleGroup == null);
        isComplete = true;
        AniAstigmatism();

    }

    /// <summary>
    /// SetData runs on this component, so StopAllCoroutines in Skip or CloseDoor also stops it.
    /// </summary>
    public void BornWaterBottle(int num, List<bool> specialShows)
    {
        if (isSkip)
            return;
        this.m_BottleGroup = ItemSummonGroup.Create(this.transform);
        StartCoroutine(this.m_BottleGroup.SetData(num, specialShows));
    }
}
