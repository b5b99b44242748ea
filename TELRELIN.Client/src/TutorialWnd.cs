/*
 * Runs the step-by-step tutorial overlay. RunTutorial loads a single static instance on demand and
 * starts a group from the _TUTORIAL_ table, then the window walks that group's steps one at a
 * time. For each step SetData clears the overlay with Empty and draws the content for the step's
 * ActType: a portrait or SD model with a text box, a dialog window, a sliding chapter banner, or a
 * player speech box. It then places the highlight frame, mask pieces and arrow, and fades or
 * slides the content in. A click goes through CheckClickEvent, which either finishes a running
 * animation, advances with TutorialBack, or fades out and calls the Send_* method named by the
 * step's pSendMessage; most of those handlers drive other windows, the battle or server packets
 * and then call TutorialBack themselves. When a group ends or is skipped, FinishAndDestroy runs
 * the finish callback, restores the main screen objects and destroys the window, and OnDestroy
 * clears the static instance.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.Battle;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

public class TutorialWnd : MonoBehaviour
{
    #region --- 物件 ---
    /// <summary>
    /// The one live window. RunTutorial creates it when null, and OnDestroy sets it back to null,
    /// so a later RunTutorial loads a fresh copy.
    /// </summary>
    public static TutorialWnd g_Instance;

    /// <summary>
    /// Full-screen white sprite used only by ShowWhite and CloseWhite to fade to white and back.
    /// </summary>
    public UISprite m_SpriteWhite;

    /// <summary>
    /// Highlight frame around the area the player should touch. SetSlt sizes and positions it, and
    /// Empty hides it at the start of every step.
    /// </summary>
    public UISprite m_Slt;
    /// <summary>
    /// When enabled, ClickOnObj ignores clicks on the rest of the overlay, so only a click inside
    /// the highlight can advance the step.
    /// </summary>
    public BoxCollider m_SltCollider;

    public UISprite m_Pic;

    /// <summary>
    /// Four mask pieces that SetSlt places at the highlight's corners, in the order top-left,
    /// top-right, bottom-right, bottom-left. Empty and SetData show or hide all four together
    /// according to the step's bBlack value.
    /// </summary>
    public GameObject[] m_BlackS = new GameObject[4];

    public GameObject m_TextObj;
    public UILabel m_Text;
    public UISprite m_TextBG;

    public GameObject m_Arrow;

    /// <summary>
    /// Parent of the SD hero model created by SetAni. SetText moves it under the text box.
    /// </summary>
    public GameObject m_SecretObj;
    public GameObject m_FingerObj;

    /// <summary>
    /// Skip button. SetData shows it only for group IDs above 10000, and a click on it opens the
    /// skip confirmation in SkipCurrent.
    /// </summary>
    public GameObject m_SkipBtn;

    public GameObject m_Chapter;
    /// <summary>
    /// The moving part of the chapter banner. ChapterMobllo slides it from y 625 down to y 109, and
    /// CloseChapter slides it back up.
    /// </summary>
    public GameObject m_ChapterTween;
    public UILabel m_ChapterText;

    /// <summary>
    /// Root of the player speech box. GoNextMessage and GoNextSetData fade all sprites and labels
    /// under it when m_IsPlayer is set.
    /// </summary>
    public GameObject m_PlayerObj;
    public UILabel m_PlayerName;
    public UILabel m_PlayerTalkText;

    /// <summary>
    /// Support invite ID copied into the create-battle packet by RestartBattleMain.
    /// </summary>
    [HideInInspector]
    public string m_SupInviteID = string.Empty;

    /// <summary>
    /// Set to true when a step's message is Send_CloseFirstLogin and when DoSkipTutorial runs;
    /// Send_CloseFirstLogin sets it back to false.
    /// </summary>
    public bool locked;
    #endregion

    #region --- 事件 ---
    /// <summary>
    /// 教學結束的事件
    /// </summary>
    public event Action OnFinishBack;
    /// <summary>
    /// 教學觸發事件
    /// </summary>
    public event Action OnEventBack;

    /// <summary>
    /// Latch against double advancing. CheckClickEvent sets it on the first click that moves on and
    /// ignores later clicks, and SetData clears it when the next step is drawn.
    /// </summary>
    public bool bSetEvent;
    #endregion

    #region --- 變數 ---
    /// <summary>
    /// SD hero model shown beside the text. SetAni keeps it across steps while the hero ID stays
    /// the same and rebuilds it when the ID changes.
    /// </summary>
    protected HeroEquipAttach m_HeroAni;

    /// <summary>
    /// Current step record. It drives TutorialBack's lookup of the next step, the pSendMessage
    /// dispatch and Send_TutorFlag's group-to-flag mapping.
    /// </summary>
    protected _TUTORIAL_ m_Tutorial;
    public _TUTORIAL_ TutorialXML
    {
        get
        {
            return m_Tutorial;
        }
        set
        {
            m_Tutorial = value;
        }
    }

    /// <summary>
    /// Cleared by WaitHeroMove after the monster's skill display has drained away.
    /// </summary>
    public bool m_MobSkillDisplay;
    /// <summary>
    /// Content-kind flags (portrait, SD, chapter, player box). SetData sets them and the Close*
    /// coroutines clear them, and GoNextMessage and GoNextSetData read them to choose which
    /// fade-out to run before the next step.
    /// </summary>
    public bool m_IsPic;
    public bool m_IsAni;
    public bool m_IsChapter;
    public bool m_IsPlayer;
    /// <summary>
    /// Direction of the running animation: true while content is appearing, false while it closes.
    /// CheckClickEvent uses it to know which end to jump to.
    /// </summary>
    public bool m_IsOpen;
    /// <summary>
    /// Fade progress from 0 to 1. It is a field so that CheckClickEvent can set it to the end value
    /// and make the running fade loop stop on its next pass.
    /// </summary>
    private float m_AlphaObj;
    /// <summary>
    /// Current banner height during a slide. CheckClickEvent can set it to 109 or 625 so the slide
    /// loop finishes at once.
    /// </summary>
    private float m_ChapterPosY;
    /// <summary>
    /// True while an open or close animation is running. While it is set, a click only completes
    /// the animation and does not advance.
    /// </summary>
    public bool m_IsPlayAin;
    #endregion

    #region --- Basic ---
    /// <summary>
    /// Places the label inside the text box border, wires the two click paths (the highlight and
    /// the whole overlay), sets the skip handler, and starts from a cleared state. The skip handler
    /// is assigned with =, which replaces any earlier handler on that button.
    /// </summary>
    private void Awake()
    {
        //---設定字務在框中
        m_Text.transform.localPosition = new Vector3(m_TextBG.border.x + 36f, -m_TextBG.border.w, -30f);

        //---設定事件
        UIEventListener.Get(m_Slt.gameObject).onClick += ClickOnSlt;
        // The overlay's own collider covers the screen, so this listener receives every click that
        // does not land on the highlight.
        UIEventListener.Get(gameObject).onClick += ClickOnObj;

        //---設定按鈕事件
        UIEventListener.Get(m_SkipBtn).onClick = SkipCurrent;

        // Runs with flag false, so the window starts with no mask and with the main screen objects
        // shown in white.
        Empty();
    }

    /// <summary>
    /// 清除目前ui設定
    /// </summary>
    /// <param name="flag"></param>
    public void Empty(bool flag = false)
    {
        // Reactivates the window, which Send_FirstBattleStart and RestartBattleMain may have
        // hidden, so every new step is visible again.
        gameObject.SetActive(true);

        // Each step starts with no highlight and with clicks accepted anywhere; SetSlt turns the
        // highlight collider back on only when the step asks for it.
        m_Slt.SetActive(false);
        m_SltCollider.enabled = false;

        m_Pic.SetActive(false);

        m_TextObj.SetActive(false);
        m_Arrow.SetActive(false);
        m_FingerObj.SetActive(false);
        m_PlayerObj.SetActive(false);
        // Clears the animation flag, so steps that never set it, such as text-only or player
        // steps, can be advanced by a click during their fade-in.
        m_IsPlayAin = false;

        // Re-enables the full-screen click catcher, which several Send_* handlers and the dialog
        // step switch off.
        gameObject.GetComponent<BoxCollider>().enabled = true;

        // With flag true the four mask pieces show; with false they hide.
        for (int i = 0; i < m_BlackS.Length; ++i)
        {
            m_BlackS[i].SetActive(flag);
        }

        // Requires MainScreenControll.g_Instance to exist. Main screen objects 6 and 7 are greyed
        // out and made unclickable while the mask is up, and restored to white and clickable when
        // it is down.
        MainScreenControll hMain = MainScreenControll.g_Instance;

        //避免營口和指引框同時打開，在掛上地圖班時關閉某些參數
        if (hMain.m_DisAbleObj[6].activeSelf)
        {
            GameObject obj = hMain.m_DisAbleObj[6];
            UISprite[] sprites = obj.GetComponentsInChildren<UISprite>();

            // Only an object that is currently active is touched, so a hidden object 6 or 7 keeps
            // its old collider state.
            obj.GetComponent<BoxCollider>().enabled = !flag;
            foreach (UISprite sprite in sprites)
            {
                sprite.color = (flag) ? Color.grey : Color.white;
            }
        }

        // Object 7 has labels as well as sprites, so both kinds are tinted.
        if (hMain.m_DisAbleObj[7].activeSelf)
        {
            GameObject obj = hMain.m_DisAbleObj[7];
            UISprite[] sprites = obj.GetComponentsInChildren<UISprite>();
            UILabel[] labels = obj.GetComponentsInChildren<UILabel>();

            obj.GetComponent<BoxCollider>().enabled = !flag;
            foreach (UISprite sprite in sprites)
            {
                sprite.color = (flag) ? Color.grey : Color.white;
            }
            foreach (UILabel label in labels)
            {
                label.color = (flag) ? Color.grey : Color.white;
            }
        }
    }

    /// <summary>
    /// 設定文字數層大小
    /// </summary>
    protected void SetTextBG()
    {
        // Sizes the text box to the label plus its border. It is hidden here, and ShowDialogue
        // reactivates it with alpha 0 before fading it in.
        m_TextBG.SetActive(false);

        Vector4 border = m_TextBG.border;
        // For example, a 400 by 80 label with a 30-pixel border on every side gives a box 460 wide
        // and 30 + 30 + 80 - 44 = 96 high.
        m_TextBG.width = (int)(m_Text.localSize.x + border.x + border.z);
        m_TextBG.height = (int)(m_Text.localSize.y + border.w + border.y - 44f);
    }

    /// <summary>
    /// 設定這個教學的資料數值
    /// </summary>
    protected void SetData(_TUTORIAL_ tutorial)
    {
        // Clears the overlay and applies the step's mask setting before anything new is drawn.
        Empty(tutorial.bBlack);

        m_Tutorial = tutorial;

        if (tutorial == null)
        {
            TutorialBack();
            return;
        }

        //---
        m_SkipBtn.SetActive(tutorial.uGroupID > 10000);

        // Allows the next click to advance again. The skip button set just above shows only for
        // group IDs above 10000: 10003 shows it, 6 hides it.
        bSetEvent = false;

        switch (tutorial.actType)
        {
            // NORMAL steps pick their visual from two fields. A picture name with sdState None
            // shows a portrait; a picture name with any other sdState is read as a hero ID for an
            // SD model; no picture name gives text only.
            case _TUTORIAL_.ActType.NORMAL:
                {
                    // 有圖片且有出現說明 或是僅有對話設定
                    if (tutorial.sdState == _TUTORIAL_.SDState.None && !string.IsNullOrEmpty(tutorial.pPic))
                    {
                        // Portrait steps mark the fade as skippable, so a click during the fade-in
                        // only completes it.
                        SetPic(tutorial.pAtlas, tutorial.pPic, tutorial.fPicPosX, tutorial.fPicPosY);
                        m_IsPic = true;
                        m_IsPlayAin = true;
                    }
                    else if (!string.IsNullOrEmpty(tutorial.pPic))
                    {
                        //僅有對話說明
                        SetAni(tutorial.pPic);
                        // SetAni runs before SetText, so SetText can place the model under the
                        // sized text box and apply the step's animation state.
                        m_IsAni = true;
                        m_IsPlayAin = true;
                    }
                    //
                    SetText(tutorial.pText, tutorial.fTextPosX, tutorial.fTextPosY, tutorial.sdState);
                    //
                    SetSlt(tutorial.fSltPosX, tutorial.fSltPosY, tutorial.nSltW, tutorial.nSltH, tutorial.bSltClick);

                    // With bAutoArrow the arrow is placed from the highlight rectangle; otherwise
                    // it goes to the step's own arrow position.
                    if (tutorial.bAutoArrow)
                    {
                        SetAutoArrow(tutorial.arrowType, tutorial.fSltPosX, tutorial.fSltPosY, tutorial.nSltW, tutorial.nSltH);
                    }
                    else
                    {
                        SetArrow(tutorial.arrowType, tutorial.fArrowPosX, tutorial.fArrowPosY);
                    }
                    
                    // Shows or hides the mask pieces after SetSlt has moved them to the
                    // highlight's corners.
                    for (int i = 0; i < m_BlackS.Length; ++i)
                    {
                        m_BlackS[i].SetActive(tutorial.bBlack);
                    }
                    //--
                    if (m_IsPic)
                    {
                        // The portrait fades in together with the text box; text-only and SD steps
                        // fade only the box and its label.
                        StartCoroutine(ShowDialogue(new UISprite[] { m_Pic, m_TextBG }, new UILabel[] { m_Text }));
                    }
                    else
                    {
                        StartCoroutine(ShowDialogue(new UISprite[] { m_TextBG }, new UILabel[] { m_Text }));
                    }
                }
                break;
            // DIALOG steps hand control to a DialogWnd. Only the first ID in uDialogID is used,
            // and OnDialogBack continues the tutorial when the dialog ends.
            case _TUTORIAL_.ActType.DIALOG:
                {
                    DialogWnd dialog = null;

                    if (tutorial.uDialogID.Length > 0)
                    {
                        dialog = DialogWnd.Create(tutorial.uDialogID[0], OnDialogBack);
                        // Switches off the full-screen catcher while the dialog is up, so clicks
                        // reach the dialog instead of advancing the tutorial; OnDialogBack turns
                        // it back on.
                        gameObject.GetComponent<BoxCollider>().enabled = false;

                        if (dialog != null)
                            if (tutorial.id == 1)
                            {
                                // Step ID 1 hides the dialog window just created and plays the
                                // DialogTutoria animation under this window instead.
                                DialogWnd.g_Instance.SetActive(false);
                                DialogTutoria dialogTutoria = DialogTutoria.Create(transform);
                                StartCoroutine(dialogTutoria.ShowAmin());
                            }
                    }
                    // When the step lists no dialog ID, or the dialog cannot be created, the step
                    // is finished at once.
                    if (dialog == null)
                    {
                        OnDialogBack();
                    }
                }
                break;
            case _TUTORIAL_.ActType.CHAPTER:
                m_IsChapter = true;
                // The banner slides in over several frames; m_IsChapter makes the next advance
                // slide it out with CloseChapter first.
                StartCoroutine(ChapterMobllo(tutorial));
                break;
            // PLAYER steps show the player's name and the step text in the speech box and fade in
            // every sprite and label under it. The highlight is set up as well, but no arrow.
            case _TUTORIAL_.ActType.PLAYER:
                m_IsPlayer = true;

                UISprite[] playerSprites = m_PlayerObj.GetComponentsInChildren<UISprite>();
                UILabel[] playerLabels = m_PlayerObj.GetComponentsInChildren<UILabel>();

                m_PlayerName.text = GData.PlayerParams.m_pName;
                m_PlayerTalkText.text = tutorial.pText;

                m_PlayerObj.SetActive(true);

                SetSlt(tutorial.fSltPosX, tutorial.fSltPosY, tutorial.nSltW, tutorial.nSltH, tutorial.bSltClick);

                StartCoroutine(ShowDialogue(playerSprites, playerLabels));
                break;
        }

        // Step ID 4 draws the highlight around the first monster's attack range, replacing the one
        // set from the step data.
        if (TutorialXML.id == 4)
        {
            SetSltMobAttackRange();
        }

        // On this step the flag for the current group is sent when the step is drawn, not only
        // when its message handler runs later.
        if (tutorial.pSendMessage == "Send_CloseFirstLogin")
        {
            Send_TutorFlag();
            locked = true;
        }
    }

    /// <summary>
    /// 顯示陷阱慘劇第一個大字報
    /// </summary>
    /// <returns></returns>
    private IEnumerator ChapterMobllo(_TUTORIAL_ xml)
    {
        // Slides the banner down from y 625 to y 109, with each step 1.5 longer than the one
        // before. The steps are 1, 2.5, 4 and so on, and 27 of them move 553.5 and pass the 516
        // gap, so the loop ends after about 27 waits and the last line snaps the banner to exactly
        // 109.
        m_IsPlayAin = true;
        m_IsChapter = true;
        m_IsOpen = true;
        m_Chapter.SetActive(true);
        m_ChapterText.text = xml.pText;

        // The start height is fixed, so a banner left anywhere by an earlier step always starts
        // its slide from the top.
        m_ChapterTween.transform.localPosition = new Vector3(0, 625, -30);
        m_ChapterPosY = m_ChapterTween.transform.localPosition.y;

        float addPos = 1f;
        while (m_ChapterPosY > 109)
        {
            m_ChapterPosY -= addPos;
            m_ChapterTween.transform.localPosition = new Vector3(0, m_ChapterPosY, -30);
            // Each wait lasts at least one frame, so the slide speed follows the frame rate.
            yield return new WaitForSeconds(0.001f);
            addPos += 1.5f;
        }
        // Snaps to the end position because the last step usually overshoots. CheckClickEvent also
        // relies on this snap after it jumps m_ChapterPosY to 109.
        m_ChapterTween.transform.localPosition = new Vector3(0, 109, -30);
        m_IsPlayAin = false;
        yield break;
    }

    /// <summary>
    /// 關閉陷阱慘劇第一個大字報
    /// </summary>
    /// <returns></returns>
    private IEnumerator CloseChapter()
    {
        // Reverse of ChapterMobllo, with longer waits. It runs with m_IsOpen false, so a click
        // during it jumps the slide to 625.
        m_IsPlayAin = true;
        m_IsOpen = false;

        m_ChapterTween.transform.localPosition = new Vector3(0, 109, -30);
        m_ChapterPosY = m_ChapterTween.transform.localPosition.y;

        float addPos = 1f;
        while (m_ChapterPosY < 625)
        {
            m_ChapterPosY += addPos;
            m_ChapterTween.transform.localPosition = new Vector3(0, m_ChapterPosY, -30);
            yield return new WaitForSeconds(0.01f);
            addPos += 1.5f;
        }
        // After the slide the banner is put back at y 109 and then hidden; clearing m_IsChapter
        // stops later advances from trying to close it again.
        m_ChapterTween.transform.localPosition = new Vector3(0, 109, -30);
        m_Chapter.SetActive(false);

        m_IsChapter = false;
        m_IsPlayAin = false;
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// 顯示對話文字，如果有小圖則連同小圖一起顯示
    /// </summary>
    /// <param name="pics">要顯示的物件</param>
    /// <param name="lables">已顯示文字把偶件</param>
    /// <returns></returns>
    private IEnumerator ShowDialogue(UISprite[] pics, UILabel[] lables)
    {
        // Fades all given sprites and labels from alpha 0 to 1 in steps of 0.01, which takes about
        // 100 waits. It does not set m_IsPlayAin, so only callers that set it beforehand make the
        // fade skippable.
        m_IsOpen = true;

        //起始化
        foreach (UISprite pic in pics)
        {
            // Items are activated at alpha 0 so they already take part in layout before they
            // become visible.
            pic.alpha = 0;
            pic.SetActive(true);
        }
        foreach (UILabel label in lables)
        {
            label.alpha = 0;
            label.SetActive(true);
        }

        //等待下個訊號循環已被刷新ui資訊，取得u3d物件的大小資訊
        yield return new WaitForEndOfFrame();

        //透明出現第一個對話
        m_AlphaObj = 0;
        // Each pass adds 0.01 to every item. If CheckClickEvent sets m_AlphaObj to 1, the loop
        // ends on its next check and the lines below jump everything to full alpha.
        while (m_AlphaObj < 1)
        {
            m_AlphaObj += 0.01f;
            foreach (UISprite pic in pics)
            {
                pic.alpha += 0.01f;
            }
            foreach (UILabel label in lables)
            {
                label.alpha += 0.01f;
            }
            // Stops right when full alpha is reached, so there is no extra wait on the last pass.
            if (m_AlphaObj >= 1)
            {
                break;
            }
            yield return new WaitForSeconds(0.003f);
        }

        // Forces exactly 1, since adding 0.01 a hundred times in floats may stop just short of or
        // past it.
        foreach (UISprite pic in pics)
        {
            pic.alpha = 1;
        }
        foreach (UILabel label in lables)
        {
            label.alpha = 1;
        }

        // Clears the animation flag, so the next click advances instead of completing the fade.
        m_IsPlayAin = false;
    }

    /// <summary>
    /// 關閉對話文字，如果有小圖則連同小圖一起關閉
    /// </summary>
    /// <param name="pics">要關閉的物件</param>
    /// <param name="lables">已顯示文字把偶件</param>
    /// <returns></returns>
    private IEnumerator CloseDialogue(UISprite[] pics, UILabel[] lables)
    {
        // Mirror of ShowDialogue that fades from 1 to 0. It is started through yield return by
        // GoNextMessage and GoNextSetData, which wait for it before they move on.
        m_IsPlayAin = true;
        m_IsOpen = false;

        //起始化
        foreach (UISprite pic in pics)
        {
            pic.alpha = 1;
            pic.SetActive(true);
        }
        foreach (UILabel label in lables)
        {
            label.alpha = 1;
            label.SetActive(true);
        }

        //等待下個訊號循環已被刷新ui資訊，取得u3d物件的大小資訊
        yield return new WaitForEndOfFrame();

        //透明出現第一個對話
        m_AlphaObj = 1;
        // Setting m_AlphaObj to 0 from CheckClickEvent ends the loop early, and the lines below
        // force full transparency.
        while (m_AlphaObj > 0)
        {
            m_AlphaObj -= 0.01f;
            foreach (UISprite pic in pics)
            {
                pic.alpha -= 0.01f;
            }
            foreach (UILabel label in lables)
            {
                label.alpha -= 0.01f;
            }
            if (m_AlphaObj <= 0)
            {
                break;
            }
            yield return new WaitForSeconds(0.003f);
        }

        foreach (UISprite pic in pics)
        {
            pic.alpha = 0;
        }
        foreach (UILabel label in lables)
        {
            label.alpha = 0;
        }

        // Clears every content-kind flag at once, so one close resets them all, and a later close
        // in the same GoNext* call only runs for m_IsChapter.
        m_IsPic = m_IsAni = m_IsPlayer = m_IsPlayAin = false;
    }

    /// <summary>
    /// 顯示有小圖的教學
    /// </summary>
    /// <param name="pAtlas"></param>
    /// <param name="pPic"></param>
    /// <param name="fX"></param>
    /// <param name="fY"></param>
    protected void SetPic(string pAtlas, string pPic, float fX, float fY)
    {
        // An empty picture name leaves the portrait hidden, as Empty set it.
        if (string.IsNullOrEmpty(pPic))
        {
            return;
        }
        // The atlas path is built from the picture name, and the sprite inside it is always
        // "large-1". MakePixelPerfect then sizes the sprite to that image.
        m_Pic.atlas = GData.dataLoadManager.LoadAtlas("Data/MERC/face/" + pPic + "/face", false);
        m_Pic.spriteName = "large-1";
        m_Pic.MakePixelPerfect();

        // Uses the step's position with z -5, which puts it in front of the mask.
        m_Pic.transform.localPosition = new Vector3(fX, fY, -5);
    }

    /// <summary>
    /// 設定顯示SD圖片
    /// </summary>
    /// <param name="pPic"></param>
    protected void SetAni(string pPic)
    {
        //获取是否是在战斗场景中
        if (g_Instance == null)
        {
            DestroyImmediate(m_HeroAni.gameObject);
            return;
        }

        uint heroID;
        // The picture name is parsed as a numeric hero ID. A name that is not a number, or an ID
        // with no hero data, hides the current model instead of building one.
        if (uint.TryParse(pPic, out heroID))
        {//使用英雄 SD AM
            _HERODATA_ hdata = _GAMEDATA_<uint, _HERODATA_>.GetData(heroID);

            if (hdata != null)
            {
                // A model for another hero is destroyed; the check below then sees null and builds
                // the right one.
                if (m_HeroAni != null)
                {
                    if (m_HeroAni.NowHeroId != heroID)
                    {
                        DestroyImmediate(m_HeroAni.gameObject);
                    }
                }

                // A new model is attached under m_SecretObj, given the hero's starting equipment,
                // and set to the stay animation. A model that is kept is not re-set here; SetText
                // applies the step's state afterwards.
                if (m_HeroAni == null)
                {
                    m_HeroAni = HeroEquipAttach.CreateSD();
                    GameMainObject.InitTransform(m_SecretObj.transform, m_HeroAni.transform);
                    m_HeroAni.AddHeroSDObj(hdata.id, hdata.uInitEquip, 0, 0);
                    m_HeroAni.SetActive(true);

                    SetSDState(_TUTORIAL_.SDState.Stay);
                }
            }
            else
            {
                m_HeroAni.SetActive(false);
            }
        }
        else
        {
            m_HeroAni.SetActive(false);
        }
    }

    /// <summary>
    /// 設定文字
    /// </summary>
    /// <param name="pText"></param>
    /// <param name="fX"></param>
    /// <param name="fY"></param>
    /// <param name="sdState"></param>
    protected void SetText(string pText, float fX, float fY, _TUTORIAL_.SDState sdState)
    {
        // Resets the label to free resizing at size 32 before the early return, so even a step
        // with no text leaves the label in a known state.
        m_Text.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_Text.fontSize = 32;
        // With no text the text object stays hidden, as Empty left it, and neither the box
        // position nor the SD state is applied.
        if (string.IsNullOrEmpty(pText))
        {
            return;
        }
        m_TextObj.SetActive(true);
        m_Text.SetActive(false);

        // A {0} placeholder is replaced with the player's name; text without it is shown as
        // written.
        if (pText.IndexOf("{0}") >= 0)
        {
            m_Text.text = String.Format(pText, GData.PlayerParams.m_pName);
        }
        else
        {
            m_Text.text = pText;
        }

        // The label first takes its natural width. It is then fixed at that width plus 10 and only
        // the height may grow, so wrapping is stable when the box is sized next.
        m_Text.overflowMethod = UILabel.Overflow.ResizeHeight;
        m_Text.width += 10;

        // The box is sized from the label that was just measured, so this call has to come after
        // the text and width are set.
        SetTextBG();

        if (sdState != _TUTORIAL_.SDState.None)
        {
            if (m_HeroAni != null)
            {
                // Puts the SD model 45 to the left and 20 below the bottom of the box. For
                // example, a box 96 high places it at y -116.
                m_SecretObj.transform.localPosition = new Vector3(-45f, -(m_TextBG.height + 20f), m_SecretObj.transform.localPosition.z);
            }
        }
        SetSDState(sdState);

        // The text object is moved last, with z -55, in front of the portrait and the arrow.
        m_TextObj.transform.localPosition = new Vector3(fX, fY, -55);
    }

    /// <summary>
    /// 設定Sd圖示狀態
    /// </summary>
    /// <param name="sdState"></param>
    protected void SetSDState(_TUTORIAL_.SDState sdState)
    {
        // Portrait and text-only steps have no model, so they return here with nothing to change.
        if (m_HeroAni == null)
        {
            return;
        }

        // A model hidden by an earlier step is shown again before its animation is chosen.
        if (!m_HeroAni.gameObject.activeSelf)
        {
            m_HeroAni.SetActive(true);
        }

        switch (sdState)
        {
            case _TUTORIAL_.SDState.Stay:
                m_HeroAni.SetStay();
                break;
            case _TUTORIAL_.SDState.Move:
                m_HeroAni.SetMove();
                break;
            case _TUTORIAL_.SDState.Atk:
                m_HeroAni.SetAttach();
                break;
            case _TUTORIAL_.SDState.Hurt:
                m_HeroAni.SetHurt();
                break;
            case _TUTORIAL_.SDState.Cast:
                m_HeroAni.SetCast();
                break;
            // None, or any state not listed, hides the model.
            default:
                m_HeroAni.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 設定亮顯區域
    /// </summary>
    /// <param name="fX"></param>
    /// <param name="fY"></param>
    /// <param name="nW"></param>
    /// <param name="nH"></param>
    /// <param name="bSltClick"></param>
    protected void SetSlt(float fX, float fY, int nW, int nH, bool bSltClick)
    {
        // A 0 by 0 size means no highlight: the frame stays hidden and the highlight collider
        // stays off.
        if (nW != 0 || nH != 0)
        {
            m_Slt.SetActive(true);

            m_Slt.width = nW;
            m_Slt.height = nH;
            m_Slt.transform.localPosition = new Vector3(fX, fY, m_Slt.transform.localPosition.z);
            m_SltCollider.enabled = bSltClick;
        }

        // With no highlight the four mask pieces close on the given point with 0.3 offsets. With a
        // highlight they go about 15 inside each corner of the rectangle whose top-left is (fX,
        // fY). For example, (0, 0, 200, 100) puts pieces at about (15, -15), (185, -15), (185,
        // -85) and (15, -85).
        if (nW == 0 && nH == 0)
        {
            m_BlackS[0].transform.localPosition = new Vector3(fX + 0.3f, fY, 0);
            m_BlackS[1].transform.localPosition = new Vector3(fX + 0.3f + nW, fY - 0.3f, 0);
            m_BlackS[2].transform.localPosition = new Vector3(fX + nW, fY - nH - 0.3f, 0);
            m_BlackS[3].transform.localPosition = new Vector3(fX, fY - nH, 0);
        }
        else
        {
            m_BlackS[0].transform.localPosition = new Vector3(fX + 15.35f, fY - 15f, 0);
            m_BlackS[1].transform.localPosition = new Vector3(fX - 14.55f + nW, fY - 15.4f, 0);
            m_BlackS[2].transform.localPosition = new Vector3(fX + nW - 15f, fY - nH + 14.9f, 0);
            m_BlackS[3].transform.localPosition = new Vector3(fX + 15f, fY - nH + 15.5f, 0);
        }
    }

    /// <summary>
    /// 設定提示箭頭
    /// </summary>
    /// <param name="arrowType"></param>
    /// <param name="fX"></param>
    /// <param name="fY"></param>
    protected void SetArrow(_TUTORIAL_.ArrowType arrowType, float fX, float fY)
    {
        // None leaves the arrow hidden, as Empty set it.
        if (arrowType == _TUTORIAL_.ArrowType.None)
        {
            return;
        }

        // The arrow is placed at the given point with z -15 and rotated about z: Right 0, Up 90,
        // Left 180, Down 270 degrees.
        m_Arrow.SetActive(true);
        m_Arrow.transform.localPosition = new Vector3(fX, fY, -15);

        switch (arrowType)
        {
            case _TUTORIAL_.ArrowType.Right:
                m_Arrow.transform.localEulerAngles = new Vector3(0, 0, 0);
                break;
            case _TUTORIAL_.ArrowType.Left:
                m_Arrow.transform.localEulerAngles = new Vector3(0, 0, 180);
                break;
            case _TUTORIAL_.ArrowType.Up:
                m_Arrow.transform.localEulerAngles = new Vector3(0, 0, 90);
                break;
            case _TUTORIAL_.ArrowType.Down:
                m_Arrow.transform.localEulerAngles = new Vector3(0, 0, 270);
                break;
        }
    }

    /// <summary>
    /// Places the arrow from the highlight rectangle with the same rotations as SetArrow. Width and
    /// height below 100 are raised to 100 first, and nH / 2 is integer division.
    /// </summary>
    protected void SetAutoArrow(_TUTORIAL_.ArrowType arrowType, float fX, float fY, int nW, int nH)
    {
        if (arrowType == _TUTORIAL_.ArrowType.None)
        {
            return;
        }

        m_Arrow.SetActive(true);

        if (nW < 100)
            nW = 100;
        if (nH < 100)
            nH = 100;
        var x = 0.0f;
        var y = 0.0f;
        if (arrowType == _TUTORIAL_.ArrowType.Up)
        {
            // For example, Up with fX 0, fY 0, nW 60 and nH 201 uses nW 100 and nH 201, giving x =
            // 0 + 100 + 55 = 155 and y = 0 - 100 = -100.
            x = fX + nW + 55;
            y = fY - nH / 2;
            m_Arrow.transform.localEulerAngles = new Vector3(0, 0, 90);
        }
        else if (arrowType == _TUTORIAL_.ArrowType.Down)
        {
            x = fX - 55;
            y = fY - nH / 2;
            m_Arrow.transform.localEulerAngles = new Vector3(0, 0, 270);
        }
        else if (arrowType == _TUTORIAL_.ArrowType.Right)
        {
            x = fX + nW / 2;
            y = fY - nH - 55;
            m_Arrow.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        else if (arrowType == _TUTORIAL_.ArrowType.Left)
        {
            x = fX + nW / 2;
            y = fY + 55;
            m_Arrow.transform.localEulerAngles = new Vector3(0, 0, 180);
        }
        // The arrow takes the text object's current depth, not the fixed -15 that SetArrow uses.
        m_Arrow.transform.localPosition = new Vector3(x, y, m_TextObj.transform.localPosition.z);
    }
    #endregion

    #region --- 當使用者點選 ---
    /// <summary>
    /// Full-screen click. While the highlight collider is on, clicks outside the highlight are
    /// ignored.
    /// </summary>
    protected void ClickOnObj(GameObject go)
    {
        if (m_SltCollider.enabled)
            return;
        CheckClickEvent();
    }
    /// <summary>
    /// A click on the highlight always goes to the common click handling, whatever its collider
    /// state.
    /// </summary>
    protected void ClickOnSlt(GameObject go)
    {
        CheckClickEvent();
    }
    /// <summary>
    /// Called when the DIALOG step's window closes. It turns the full-screen catcher back on and
    /// treats the close as a click, which advances the tutorial or dispatches the step's message.
    /// </summary>
    protected void OnDialogBack()
    {
        gameObject.GetComponent<BoxCollider>().enabled = true;
        CheckClickEvent();
    }
    /// <summary>
    /// Asks for confirmation before skipping. The confirm action is DoSkipCurrent, and the third
    /// callback returns false.
    /// </summary>
    protected void SkipCurrent(GameObject go)
    {
        PopupWnd popWnd = PopupWnd.Create(1018u, PopupWnd.MainType.Confirm,
            PopupWnd.MinorType.Message, DoSkipCurrent, null, () => { return false; });
        popWnd.SetMessageData(7105);
    }

    /// <summary>
    /// Confirmed skip of the current group: main screen object 6 is hidden, object 7 shown, both
    /// made clickable, the group's flag is sent, and the window is closed. Unlike DoSkipTutorial,
    /// this keeps OnFinishBack, so FinishAndDestroy still runs it.
    /// </summary>
    private bool DoSkipCurrent()
    {
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
            MainScreenControll.g_Instance.m_DisAbleObj[6].GetComponent<BoxCollider>().enabled = true;
            MainScreenControll.g_Instance.m_DisAbleObj[7].GetComponent<BoxCollider>().enabled = true;
        }

        Send_TutorFlag();
        FinishAndDestroy();

        return true;
    }

    /// <summary>
    /// Shared click handling. Three stages in order: complete a running animation, ignore repeated
    /// clicks, then advance or dispatch the step's message.
    /// </summary>
    protected void CheckClickEvent()
    {
        //---

        //動畫沒播完時直接播完
        if (m_IsPlayAin)
        {
            // While opening, the click jumps to the shown end: banner at 109 or alpha 1. While
            // closing it jumps to the hidden end: banner at 625 or alpha 0. The running coroutine
            // then ends on its next pass.
            if (m_IsOpen)
            {
                if (m_IsChapter)
                {
                    m_ChapterPosY = 109f;
                    m_ChapterTween.transform.localPosition = new Vector3(0, m_ChapterPosY, -30);
                }
                else
                {
                    m_AlphaObj = 1;
                }
            }
            else
            {
                if (m_IsChapter)
                {
                    m_ChapterPosY = 625f;
                    m_ChapterTween.transform.localPosition = new Vector3(0, m_ChapterPosY, -30);
                }
                else
                {
                    m_AlphaObj = 0;
                }
            }
            // A click that only completed an animation never advances, so the player needs a
            // second click.
            return;
        }

        //---
        if (bSetEvent)
        {
            // Clicks after the first advance are dropped until SetData draws the next step and
            // clears the latch.
            return;
        }

        // With no current step the window just closes.
        if (m_Tutorial == null)
        {
            FinishAndDestroy();
            return;
        }

        // Set before any coroutine starts, so clicks during the fade-out cannot start a second
        // advance.
        bSetEvent = true;

        //有些教學結束會呼叫某些程式，要做事件處理時使用
        if (m_Tutorial.pSendMessage != string.Empty)
        {
            // For a message step the advance is left to the named handler, and bSetEvent stays
            // true until that handler leads to a new SetData.
            StartCoroutine(GoNextMessage(m_Tutorial.pSendMessage));
        }
        else
        {//--- 换到下一个教学
            TutorialBack();
        }
    }

    #endregion

    #region --- 換到下一個教學 ---
    /// <summary>
    /// 等幾秒執行教學
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    private IEnumerator TutorialBack(float time)
    {
        // Lets a Send_* handler advance only after its own action has had time to play. For
        // example, Send_OnChickBattleHeroChangeEquip waits 2 seconds.
        yield return new WaitForSeconds(time);
        TutorialBack();
    }

    /// <summary>
    /// 換到下個教學
    /// </summary>
    private void TutorialBack()
    {
        // Common advance used by most handlers. It looks up the step after the current one in the
        // same group and fades the current content out before drawing it.
        if (m_Tutorial == null)
        {
            FinishAndDestroy();
            return;
        }

        // The lookup uses the current group and step ID, so it depends on m_Tutorial still being
        // the step just finished.
        _TUTORIAL_ tutorial = _TUTORIAL_.GetNextTutorial(m_Tutorial.uGroupID, m_Tutorial.id);
        if (tutorial == null)
        {
            //如果沒有教學了就關閉，也看有沒有要記錄進度
            Empty();
            // When a group runs out of steps, CREATE_ROLE groups keep the window for the next
            // trigger. All other groups close it.
            if (m_Tutorial.startType == _TUTORIAL_.StartType.CREATE_ROLE)
            {
                // SaveStep has an empty body, so a CREATE_ROLE group that has run out of steps
                // leaves the window emptied and open.
                SaveStep();
            }
            else
            {
                FinishAndDestroy();
            }
        }
        else
        {
            //--- 使用下個教學
            StartCoroutine(GoNextSetData(tutorial));
        }
    }



    /// <summary>
    /// 有些教學結束會呼叫某些程式，等幾秒後再執行教學
    /// </summary>
    /// <param name="next"></param>
    /// <returns></returns>
    private IEnumerator GoNextMessage(string next)
    {
        // Runs the matching close animations one after another and waits for each before the
        // window is emptied.
        if (m_IsPic)
        {
            yield return CloseDialogue(new UISprite[] { m_Pic, m_TextBG }, new UILabel[] { m_Text });
        }
        if (m_IsAni)
        {
            yield return CloseDialogue(new UISprite[] { m_TextBG }, new UILabel[] { m_Text });
        }
        if (m_IsChapter)
        {
            yield return CloseChapter();
        }
        if (m_IsPlayer)
        {
            UISprite[] sprites = m_PlayerObj.GetComponentsInChildren<UISprite>();
            UILabel[] labels = m_PlayerObj.GetComponentsInChildren<UILabel>();

            yield return CloseDialogue(sprites, labels);
        }

        // Emptying before the handler runs means the handler starts from a clean overlay and can
        // show the highlight or mask itself if it needs to.
        Empty();
        // Unity's SendMessage calls the method with this exact name on every component of this
        // GameObject, which is how the Send_* methods below are reached.
        gameObject.SendMessage(m_Tutorial.pSendMessage);

        // After the handlers for step IDs 4, 15 and 16, the full-screen catcher stays off, so the
        // player acts on the screen underneath until something re-enables it.
        switch (TutorialXML.id)
        {
            case 4:
                gameObject.GetComponent<BoxCollider>().enabled = false;
                break;

            case 15:
                gameObject.GetComponent<BoxCollider>().enabled = false;
                break;
            case 16:
                gameObject.GetComponent<BoxCollider>().enabled = false;
                break;
        }
    }

    /// <summary>
    /// 換到下個教學
    /// </summary>
    /// <param name="next"></param>
    /// <returns></returns>
    private IEnumerator GoNextSetData(_TUTORIAL_ next)
    {
        // Same closing order as GoNextMessage, but it then draws the given step directly.
        // TutorialBack, TutorialSetData and GroupBack all reach SetData through here.
        if (m_IsPic)
        {
            yield return CloseDialogue(new UISprite[] { m_Pic, m_TextBG }, new UILabel[] { m_Text });
        }
        if (m_IsAni)
        {
            yield return CloseDialogue(new UISprite[] { m_TextBG }, new UILabel[] { m_Text });
        }
        if (m_IsChapter)
        {
            yield return CloseChapter();
        }
        if (m_IsPlayer)
        {
            UISprite[] sprites = m_PlayerObj.GetComponentsInChildren<UISprite>();
            UILabel[] labels = m_PlayerObj.GetComponentsInChildren<UILabel>();

            yield return CloseDialogue(sprites, labels);
        }

        // Drawing the next step happens only after the previous content has fully faded out.
        SetData(next);
    }

    /// <summary>
    /// 外部類別拿來呼叫換教學的函式
    /// </summary>
    /// <param name="next"></param>
    public void TutorialSetData(_TUTORIAL_ next)
    {
        // Entry point for other classes to jump to a given step. A null step is ignored, and the
        // current step stays on screen.
        if (next == null)
        {
            return;
        }

        StartCoroutine(GoNextSetData(next));
    }
    #endregion

    #region --- 跳出、關閉 教學 ---
    /// <summary>
    /// 關閉並結束
    /// </summary>
    public void FinishAndDestroy()
    {
        // The finish callback runs at most once, because it is cleared right after it is called.
        if (OnFinishBack != null)
        {
            OnFinishBack();
            OnFinishBack = null;
        }

        // Hides the team window's own tutorial object when that window exists.
        if (TeamWnd.g_Instance != null)
        {
            TeamWnd.g_Instance.m_Tutorial.SetActive(false);
        }

        // Removes the town tutorial monster and turns the town colliders back on.
        if (TownMain.g_Instance != null)
        {
            if (TownMain.g_Instance.TutorialTownMonster != null)
            {
                TownMain.g_Instance.TutorialTownMonster.DestroyObject();
            }
            TownMain.g_Instance.TutorialSetCocBoxCollider(true);
        }

        MainScreenControll hMain = MainScreenControll.g_Instance;

        // When the town exists but is inactive, main screen object 6 is turned back on before the
        // restore below.
        if (TownMain.g_Instance != null && !TownMain.g_Instance.gameObject.activeSelf)
        {
            hMain.m_DisAbleObj[6].SetActive(true);
        }

        // Unlike Empty, this always restores white and clickable, whatever the last mask flag was.
        if (hMain.m_DisAbleObj[6].activeSelf)
        {
            GameObject obj = hMain.m_DisAbleObj[6];
            UISprite[] sprites = obj.GetComponentsInChildren<UISprite>();

            obj.GetComponent<BoxCollider>().enabled = true;
            foreach (UISprite sprite in sprites)
            {
                sprite.color = Color.white;
            }
        }

        if (hMain.m_DisAbleObj[7].activeSelf)
        {
            GameObject obj = hMain.m_DisAbleObj[7];
            UISprite[] sprites = obj.GetComponentsInChildren<UISprite>();
            UILabel[] labels = obj.GetComponentsInChildren<UILabel>();

            obj.GetComponent<BoxCollider>().enabled = true;
            foreach (UISprite sprite in sprites)
            {
                sprite.color = Color.white;
            }

            foreach (UILabel label in labels)
            {
                label.color = Color.white;
            }
        }

        // Destroys the window at once; OnDestroy then clears g_Instance.
        DestroyImmediate(gameObject);
    }

    void OnDestroy()
    {
        g_Instance = null;
    }

    #endregion

    #region --- 記錄 ---
    public void SaveStep()
    {
    }

    #endregion

    #region --- 執行教學任務群組 ---
    /// <summary>
    /// Starts a group by drawing its first step.
    /// </summary>
    protected void RunGroup(uint uGroupID)
    {
        GroupBack(uGroupID);
    }

    protected void GroupBack(object obj)
    {
        // Unboxes a uint, so the argument must be a boxed uint; RunGroup passes one.
        uint uGroupID = (uint)obj;
        // A group ID with no first step closes the window.
        _TUTORIAL_ tutorial = _TUTORIAL_.GetGroupStart(uGroupID);

        if (tutorial == null)
        {
            FinishAndDestroy();
            return;
        }

        // Starts with the fade-out of whatever the window was showing, so a running group is
        // replaced cleanly.
        StartCoroutine(GoNextSetData(tutorial));
    }
    #endregion

    #region --- 網路封包回應 ---
    /// <summary>
    /// Advances when a server reply comes in, in the same way as a click with no message.
    /// </summary>
    public void ServerResponse()
    {
        TutorialBack();
    }
    #endregion

    #region --- 在這里处理教学的对应的方法 ---

    /// <summary>
    /// Starts a group with no event or finish callbacks.
    /// </summary>
    public static void RunTutorial(uint uGroupID)
    {
        RunTutorial(uGroupID, null, null);
    }

    public static void RunTutorial(uint uGroupID, Action eventBack, Action finishBack)
    {
        // Group 0, or tutorial mode being off, does nothing.
        if (uGroupID == 0 || !GData.IsTutorial)
        {
            return;
        }

        if (g_Instance == null)
        {
            // The window is loaded once and placed under the main panel at z -2500; later calls
            // reuse it.
            g_Instance = GData.dataLoadManager.LoadUI<TutorialWnd>("THSGUIEx/TutorialWnd/TutorialWnd", true);
            g_Instance.transform.parent = GData.m_MainPanel.transform;
            g_Instance.transform.localPosition = new Vector3(0, 0, -2500);
        }

        if (g_Instance != null)
        {
            // A null callback leaves the one already set in place. A non-null one replaces it,
            // because = is used, not +=.
            if (eventBack != null)
            {
                g_Instance.OnEventBack = eventBack;
            }
            if (finishBack != null)
            {
                g_Instance.OnFinishBack = finishBack;
            }
            // Reactivates a window that a handler may have hidden before it starts the group.
            g_Instance.SetActive(true);

            g_Instance.RunGroup(uGroupID);
        }
    }

    /// <summary>
    /// Sends the progress flag for the current group. Each listed group ID has its own value, and
    /// for an unlisted ID uAddTutorFlag is left unassigned, but the packet is still posted.
    /// </summary>
    private void Send_TutorFlag()
    {
        C2M_SendTutorFlag c2m = new C2M_SendTutorFlag();
        // For example, group 2 sends 32 and group 10024 sends 8192.
        switch (m_Tutorial.uGroupID)
        {
            case 1:
                {
                    c2m.uAddTutorFlag = 1L;
                }
                break;
            case 2:
                {
                    c2m.uAddTutorFlag = 32L;
                }
                break;

            case 4:
                {
                    c2m.uAddTutorFlag = 4L;
                }
                break;
            case 5:
                {
                    c2m.uAddTutorFlag = 8L;
                }
                break;

            case 6:
                {
                    c2m.uAddTutorFlag = 2L;
                }
                break;

            case 10001:
                {
                    c2m.uAddTutorFlag = 4096L;
                }
                break;
            case 10003:
                {
                    c2m.uAddTutorFlag = 16384L;
                }
                break;
            case 10004:
                {
                    c2m.uAddTutorFlag = 32768L;
                }
                break;
            case 10005:
                {
                    c2m.uAddTutorFlag = 65536L;
                }
                break;
            case 10006:
                {
                    c2m.uAddTutorFlag = 131072L;
                }
                break;
            case 10007:
                {
                    c2m.uAddTutorFlag = 262144L;
                }
                break;
            case 10008:
                {
                    c2m.uAddTutorFlag = 524288L;
                }
                break;
            case 10009:
                {
                    c2m.uAddTutorFlag = 1048576L;
                }
                break;
            case 10010:
                {
                    c2m.uAddTutorFlag = 2097152L;
                }
                break;
            case 10011:
                {
                    c2m.uAddTutorFlag = 4194304L;
                }
                break;
            case 10012:
                {
                    c2m.uAddTutorFlag = 8388608L;
                }
                break;
            case 10013:
                {
                    c2m.uAddTutorFlag = 16777216L;
                }
                break;
            case 10014:
                {
                    c2m.uAddTutorFlag = 33554432L;
                }
                break;
            case 10015:
                {
                    c2m.uAddTutorFlag = 67108864L;
                }
                break;
            case 10016:
                {
                    c2m.uAddTutorFlag = 134217728L;
                }
                break;
            case 10017:
                {
                    c2m.uAddTutorFlag = 268435456L;
                }
                break;
            case 10018:
                {
                    c2m.uAddTutorFlag = 536870912L;
                }
                break;
            case 10019:
                {
                    c2m.uAddTutorFlag = 1073741824L;
                }
                break;
            case 10020:
                {
                    c2m.uAddTutorFlag = 2147483648L;
                }
                break;
            case 10021:
                {
                    c2m.uAddTutorFlag = 4294967296L;
                }
                break;
            case 10022:
                {
                    c2m.uAddTutorFlag = 8589934592L;
                }
                break;
            case 10023:
                {
                    c2m.uAddTutorFlag = 17179869184L;
                }
                break;
            case 10024:
                {
                    c2m.uAddTutorFlag = 8192L;
                }
                break;
            case 10025:
                {
                    c2m.uAddTutorFlag = 34359738368L;
                }
                break;
            default:
                break;
        }
        MainScreenControll.g_Instance.PostPacket(c2m, true);
    }
    //--------------------------------------
    //第一次作战教程
    private void Send_CreateTeachBattle()
    {
        // The first tutorial battle message opens the fight-or-skip prompt instead of starting the
        // battle at once.
        AskSkipTutorial();
    }

    public void AskSkipTutorial()
    {
        // Create YES NO 詢問是否進入第一次作戰
        PopupWnd.Function confrimFunc = () =>
            {
                StartCoroutine(BattleMain.CreateTutorialBattleWnd()); 
                return true;
            };
        // A loading board is made ready before the prompt; the skip path later closes it, or lets
        // it close.
        if (LoadingBoard.g_Instance == null)
	    { 
            LoadingBoard.Create();
	    }
        // Confirm starts the tutorial battle, cancel opens a second confirmation in
        // ConfirmSkipTutorial, and the third callback returns false.
        PopupWnd popWnd = PopupWnd.Create(7103u, PopupWnd.MainType.Confirm,
            PopupWnd.MinorType.Message, confrimFunc,
            () =>
            {
                return ConfirmSkipTutorial();
            },
            () => { return false; });
        // The button and message texts come from text IDs 7101, 7102 and 7104.
        popWnd.SetConFirmButtonText(7101u);
        popWnd.SetCancelButtonText(7102u);
        popWnd.SetMessageData(7104);

    }

    private bool ConfirmSkipTutorial()
    {
        PopupWnd popWnd2 = null;

        // Backing out of the skip confirmation starts the battle, as the Fight choice does, and lets the
        // loading board close.
        PopupWnd.Function confrimFunc = () =>
            {
                StartCoroutine(BattleMain.CreateTutorialBattleWnd());
                LoadingBoard.SetCanClose();
                if (popWnd2 != null)
                {
                    Destroy(popWnd2.gameObject);
                }
                return false;
            };
        // Confirm runs DoSkipTutorial. The cancel action is the battle-starting function above,
        // and it also destroys this popup itself.
        popWnd2 = PopupWnd.Create(1018u, PopupWnd.MainType.Confirm,
            PopupWnd.MinorType.Message, DoSkipTutorial, confrimFunc, null);
        popWnd2.SetMessageData(7105);

        return true;
    }

    /// <summary>
    /// Full skip of the tutorial: removes any battle, marks the skip, restores the main screen and
    /// closes the window.
    /// </summary>
    private bool DoSkipTutorial()
    {
        if (BattleMain._instance != null)
            DestroyImmediate(BattleMain._instance.gameObject);

        // Sends the skip flag and updates the local copy, so later checks in this session see it
        // without a new server reply.
        Send_SkipEndTutorial();
        

        locked = true;

        // Reopens the main screen before its objects 6 and 7 are made clickable again.
        MainScreenControll.g_Instance.OpenMainScreen();
        MainScreenControll.g_Instance.m_DisAbleObj[6].GetComponent<BoxCollider>().enabled = true;
        MainScreenControll.g_Instance.m_DisAbleObj[7].GetComponent<BoxCollider>().enabled = true;
        LoadingBoard.Close();

        // Cleared so that FinishAndDestroy below does not run the finish callback on a skip.
        OnFinishBack = null;

        FinishAndDestroy();

        return true;
    }

    //第二次作战教程 等待攻击
    private void Send_WaitBattleUintAttack()
    {
        // Hands control to the battle, which waits for the player's unit to attack.
        BattleMain._instance.WaitBattleUintAttack();
    }

    /// <summary>
    /// 点击toast继续
    /// </summary>
    private void Send_OnClickChapter()
    {
        // Advances after the player clicks the chapter banner.
        TutorialBack();
    }

    /// <summary>
    /// 第一次作战教程：大字报
    /// </summary>
    public void SetSltMobAttackRange()
    {
        // Requires at least one monster in the battle. The highlight is placed from the screen
        // position of that monster's enemy skill hint.
        BattleUnit unit = BattleMain._instance._allMonsterUnitList.First();
        UISprite skillHint = unit._unitRender.m_SkillHintCircleEnemy.GetComponent<UISprite>();

        // The box is 613 by 345 with its top-left at hint x - 313 and hint y + 216, so its centre
        // sits near (x - 6.5, y + 43.5) from the hint. All four mask pieces are then shown around
        // it.
        SetSlt(skillHint.transform.position.x - 313f, skillHint.transform.position.y + 216f, 613, 345, true);
        for (int i = 0; i < m_BlackS.Length; ++i)
        {
            m_BlackS[i].SetActive(true);
        }
    }

    /// <summary>
    /// 英雄闪躲敌人
    /// </summary>
    private void Send_HeroEscapeRoute()
    {
        // Requires a player unit with hero ID 101; the hero with ID 103, when present, has its
        // drag collider turned off so only 101 can be dragged.
        BattleUnit target = BattleMain._instance._allMonsterUnitList.First();
        BattleUnit unit = BattleMain._instance._allPlayerUnitList.First(x => x._battleHero.m_XmlHeroData.id == 101u);
        BattleUnit poinitUnit = BattleMain._instance._allPlayerUnitList.FirstOrDefault(x => x._battleHero.m_XmlHeroData.id == 103u);
        if (poinitUnit != null)
            poinitUnit.m_DragObj.GetComponent<BoxCollider>().enabled = false;

        // The first monster is made to target hero 101, so that hero is the one that must move
        // away.
        target._attackTarget = unit;

        unit.m_MovePic.width = 254;
        var sendY = 0.0f;
        // The drag hint points at -170 degrees when the monster stands to the right of the hero,
        // and at 20 degrees otherwise.
        if (target.transform.localPosition.x > unit.transform.localPosition.x)
        {
            sendY = -170f;
        }
        else
        {
            sendY = 20f;
        }
        unit.m_MovePicObj.transform.localEulerAngles = new Vector3(0, 0, sendY);
        unit.m_MovePicObj.SetActive(true);

        // A finger sprite is cloned under the hero's move picture and loops between two fixed
        // points to show the drag.
        GameObject ani = UISprite.Instantiate(unit.m_MovePic.gameObject) as GameObject;
        UISprite picAni = ani.GetComponent<UISprite>();
        picAni.transform.parent = unit.m_MovePicObj.transform;
        picAni.atlas = GData.dataLoadManager.LoadAtlas("Atlas/CommonUI/CommonUI", false);
        picAni.spriteName = "finger";
        picAni.type = UIBasicSprite.Type.Simple;
        picAni.MakePixelPerfect();

        var aniMove = picAni.GetOrAddComponent<TweenPosition>();
        aniMove.from = new Vector3(108f, 70f, -1);
        aniMove.to = new Vector3(298f, 78f, -1);
        aniMove.style = UITweener.Style.Loop;
        aniMove.PlayForward();

        // All other input is blocked: the overlay's own catcher and every collider on the player
        // icons.
        gameObject.GetComponent<BoxCollider>().enabled = false;

        foreach (PlayerUnitIcon icon in BattleMain._instance._battleMainUI._playerUnitIconList.Values)
        {
            foreach (BoxCollider box in icon.GetComponentsInChildren<BoxCollider>())
            {
                box.enabled = false;
            }
        }

        // From here on the step waits for the drag itself, not for a click.
        StartCoroutine(WaitHeroMove(unit));
    }

    /// <summary>
    /// 等待hero離開箭雨傷害範圍
    /// </summary>
    /// <returns></returns>
    public IEnumerator WaitHeroMove(BattleUnit unit)
    {
        // Waits for the press to start and then for it to end, so one full drag of the hero is
        // needed.
        yield return new WaitWhile(() =>
        {
            return unit.m_bPressState == false;
        });
        yield return new WaitWhile(() =>
        {
            return unit.m_bPressState == true;
        });

        BattleMain _mTutori = BattleMain._instance;
        BattleUnit mob = _mTutori._allMonsterUnitList.First();
        // The danger shading on every player unit is faded away.
        foreach (BattleUnit ut in _mTutori._allPlayerUnitList)
        {
            ut._unitRender.ShowDangerAlpha(0.01f, 0f);
        }

        // Drains the monster's skill fill by 0.1 every 0.1 seconds. A full bar needs about 10
        // passes, about one second.
        while (mob._unitRender._skillDisplay.fillAmount > 0f)
        {
            mob._unitRender._skillDisplay.fillAmount -= 0.1f;
            yield return new WaitForSeconds(0.1f);
        }

        m_MobSkillDisplay = false;
        mob._unitRender._skillDisplay.SetActive(false);
        mob._unitRender.HideSkillHint(mob);
        mob._attEffects.ForEach(x => Destroy(x));

        // After the skill display has cleared, the first skill of the monster's first AI is played
        // as an effect.
        BattleAI ai = mob._battleHero.m_MonsterAIs[0];
        _mTutori.CreateEffect(0, mob, null, null, ai.m_AIData.uActSkills[0], false, 2, 1f);

        yield return new WaitForSeconds(0.5f);

        // All units get a restarted AI for about half a second of fighting before the next pause.
        foreach (BattleUnit ut in _mTutori._allUnitList)
        {
            ut.StopAI();
            ut.StartAI();
        }

        // The overlay takes clicks again, while the player icons stay blocked.
        gameObject.GetComponent<BoxCollider>().enabled = true;

        foreach (PlayerUnitIcon icon in BattleMain._instance._battleMainUI._playerUnitIconList.Values)
        {
            foreach (BoxCollider box in icon.GetComponentsInChildren<BoxCollider>())
            {
                box.enabled = false;
            }
        }

        // Hero 114, when present, gets its drag collider back.
        BattleUnit unit2 = BattleMain._instance._allPlayerUnitList.FirstOrDefault(x => x._battleHero.m_XmlHeroData.id == 114u);
        if (unit2 != null)
        {
            unit2.m_DragObj.GetComponent<BoxCollider>().enabled = true;
        }

        yield return new WaitForSeconds(1.5f);

        // All AI stops after 1.5 seconds, so the battle holds still while the next step is shown.
        foreach (BattleUnit ut in _mTutori._allUnitList)
        {
            ut.StopAI();
        }

        TutorialBack();
    }

    /// <summary>
    /// 技能缺陷，未分雙方消耗技能
    /// </summary>
    private void SubHeroSkillEnergy()
    {
        // Uses the player icon stored under entry 0. Its energy-gain coroutine is stopped when one
        // is set.
        PlayerUnitIcon icon = BattleMain._instance._battleMainUI._playerUnitIconList[0];
        if (icon.m_AddSkillEnergyFormTime != null)
        {
            StopCoroutine(icon.m_AddSkillEnergyFormTime);
        }
        // Stops any tweens on the energy labels and shows each one as a red "-5" at full alpha.
        foreach (UILabel label in icon._SkillEnergyLabel)
        {
            TweenPosition tp = label.GetComponent<TweenPosition>();
            TweenAlpha ta = label.GetComponent<TweenAlpha>();

            if (tp != null)
            {
                tp.enabled = false;
            }
            if (ta != null)
            {
                ta.enabled = false;
            }

            label.text = "-5";
            label.color = Color.red;
            label.alpha = 1;
            label.fontSize = 32;
            label.SetActive(true);
        }
        // The first two labels are placed at fixed spots; the code needs the list to hold at least
        // two labels.
        icon._SkillEnergyLabel[0].transform.localPosition=new Vector3(196, 65, 0);
        icon._SkillEnergyLabel[1].transform.localPosition = new Vector3(196, -8, 0);
    }

    /// <summary>
    /// 关闭Banner
    /// </summary>
    private void Send_DestroyEnergy()
    {
        // Resumes AI for every unit in the battle.
        foreach (BattleUnit ut in BattleMain._instance._allUnitList)
        {
            ut.StartAI();
        }
    }

    /// <summary>
    /// 改變成哥布林移動
    /// </summary>
    private void Send_OnChapterChangeEquip()
    {
        // Runs hero 101's AI for one second, then advances and stops that AI again.
        StartCoroutine(ChapterChangeEquip());
    }

    private IEnumerator ChapterChangeEquip()
    {
        // Requires hero 101 in the player units.
        BattleUnit unit = BattleMain._instance._allPlayerUnitList.First(x => x._battleHero.m_XmlHeroData.id == 101u);
        if (unit != null)
        {
            unit.StartAI();
        }
        yield return new WaitForSeconds(1f);

        TutorialBack();
        unit.StopAI();
    }

    private void Send_OnChickBattleHeroChangeEquip()
    {
        BattleMain._instance.OnClickTutorialChangeHeroEquip();
        // Lets the equipment change play for 2 seconds before the next step.
        StartCoroutine(TutorialBack(2f));
    }

    private void Send_OnChickNextWave()
    {
        // Resumes all AI and fills both skill energies of icon 0 to their maximum.
        foreach (BattleUnit ut in BattleMain._instance._allUnitList)
        {
            ut.StartAI();
        }

        PlayerUnitIcon icon = BattleMain._instance._battleMainUI._playerUnitIconList[0];
        icon.m_UnitData.m_Skill_1_Energy = icon.m_UnitData.m_Skill_1_MaxEnergy;
        icon.m_UnitData.m_Skill_2_Energy = icon.m_UnitData.m_Skill_2_MaxEnergy;
    }

    private void Send_OnDestroySubEquipEnergy()
    {
        BattleMain main = BattleMain._instance;
        PlayerUnitIcon icon = main._battleMainUI._playerUnitIconList[0];
        // Removes the label named SubEquipEnergy from icon 0 when one is found.
        UILabel label = icon.GetComponentsInChildren<UILabel>().FirstOrDefault(x => x.name == "SubEquipEnergy");
        if (label != null)
        {
            Destroy(label.gameObject);
        }

        icon.m_UnitData.m_Skill_1_Energy = icon.m_UnitData.m_Skill_1_MaxEnergy;
        // Game time goes back to normal speed together with full energy for skill 1 and all AI.
        Time.timeScale = 1;

        foreach (BattleUnit ut in main._allUnitList)
        {
            ut.StartAI();
        }
    }

    private void Send_OnChickBattleTeachUseEquipSkill()
    {
        BattleMain._instance.OnClickTutorialUseEquipSkill();
    }

    private void Send_OnChickBattleTeachUseHeroSkill()
    {
        // The battle mask is shown and the overlay takes clicks while the battle runs its
        // hero-skill lesson.
        BattleMain._instance._battleMask.SetActive(true);
        gameObject.GetComponent<BoxCollider>().enabled = true;

        StartCoroutine(BattleMain._instance.OnClickTutorialUseHeroSkill());
    }

    private void Send_UseHeroSkillEnd()
    {
        // Lifts the mask and unblocks the player icons so the player can act again.
        gameObject.GetComponent<BoxCollider>().enabled = false;
        BattleMain._instance._battleMask.SetActive(false);
        foreach (PlayerUnitIcon icon in BattleMain._instance._battleMainUI._playerUnitIconList.Values)
        {
            foreach (BoxCollider box in icon.GetComponentsInChildren<BoxCollider>())
            {
                box.enabled = true;
            }
        }

        foreach (BattleUnit unit in BattleMain._instance._allPlayerUnitList)
        {
            // Each player unit gains 90% of each skill's maximum energy, rounded. For example, a
            // maximum of 100 adds 90, and 15 gives 13.5, which Math.Round turns into 14.
            unit._unitData.m_Skill_1_Energy += (int)Math.Round(unit._unitData.m_Skill_1_MaxEnergy * 0.9f);
            unit._unitData.m_Skill_2_Energy += (int)Math.Round(unit._unitData.m_Skill_2_MaxEnergy * 0.9f);
        }

        BattleMain._instance.OnWaitEndBattleTeach();
        //1秒後可以開啟加速，所以會晚一點啟動接下來的教學

        //--先關閉這個，等一下會啟動
        gameObject.GetComponent<BoxCollider>().enabled = false;

        // The next step starts 4 seconds later, in WaitNextBattleTeachAddSpeed.
        StartCoroutine(WaitNextBattleTeachAddSpeed());
    }

    private IEnumerator WaitNextBattleTeachAddSpeed()
    {
        // After the wait all AI stops and the mask and overlay clicks come back before the
        // speed-up step is shown.
        yield return new WaitForSeconds(4f);

        foreach (BattleUnit unit in BattleMain._instance._allUnitList)
        {
            unit.StopAI();
        }


        BattleMain._instance._battleMask.SetActive(true);
        gameObject.GetComponent<BoxCollider>().enabled = true;

        TutorialBack();
    }

    private void Send_AddSpeed()
    {
        // Lifts the mask, stops all AI and sets the battle's own speed value to 1.5.
        BattleMain._instance._battleMask.SetActive(false);

        foreach (BattleUnit unit in BattleMain._instance._allUnitList)
        {
            unit.StopAI();
        }

        BattleMain.TimeScale = 1.5f;
        // The speed button, when it is found, shows its sped-up sprite to match.
        BattleSpeedUpBtn btn = BattleMain._instance.GetComponentInChildren<BattleSpeedUpBtn>();
        if (btn != null)
        {
            btn.m_BG.spriteName = "SpeedUp2";
        }

        BattleMain._instance.OnWaitEndBattleTeach();
        gameObject.GetComponent<BoxCollider>().enabled = false;
    }

    private void Send_WaitEndBattleTeach()
    {
        // Stops overlay clicks, lets the battle finish the lesson, and sets game time back to
        // normal speed.
        gameObject.GetComponent<BoxCollider>().enabled = false;
        BattleMain._instance.OnWaitEndBattleTeach();
        Time.timeScale = 1;
    }

    /// <summary>
    /// 關閉營口脆式1
    /// </summary>
    public void Send_CloseFirstLogin()
    {
        // End of the first-login part: normal game time, progress flag sent, overlay clickable
        // again, lock released.
        Time.timeScale = 1;

        Send_TutorFlag();
        gameObject.GetComponent<BoxCollider>().enabled = true;

        locked = false;
    }

    /// <summary>
    /// 開招小圖關卡
    /// </summary>
    private void Send_OpenMainMapWnd()
    {
        // Opens the stage window and moves to the next step.
        MainScreenControll.g_Instance.OpenMainStageWindow(false, false);
        TutorialBack();
    }

    /// <summary>
    /// 點選小圖關卡顯示出來的關卡按鈕
    /// </summary>
    private void Send_OpenMainMapFirstStage()
    {
        // Clicks the first chapter point on the main map on the player's behalf.
        MainMapWnd.g_Instance.m_ChapterObjs.First().ClickMapPointObj(null);
        TutorialBack();
    }

    /// <summary>
    /// 點選開招關卡
    /// </summary>
    private void Send_StagePointObjToTeam()
    {
        // Clicks the first stage point on the main map on the player's behalf.
        MainMapWnd.g_Instance.m_MapPointObjs.First().ClickMapPointObj(null);
        TutorialBack();
    }

    /// <summary>
    /// 第一次上陣，點選阿對
    /// </summary>
    private void Send_OnClickSelectTeamHero()
    {
        TeamWnd wnd = TeamWnd.g_Instance;

        // Selects the third team slot for the player.
        wnd.OnTap_SelectTeamHero(wnd.m_cuiTeamHeroList[2].gameObject);

        TutorialBack();
    }

    /// <summary>
    /// 關閉上陣
    /// </summary>
    private void Send_BackTeamWnd()
    {
        TeamWnd wnd = TeamWnd.g_Instance;

        // Searches the selectable hero rows for hero 201 and adds it to the team. The break only
        // leaves the inner loop, so when several rows hold hero 201, the last row's match is used.
        List<HeroRowList> hrls = wnd.m_SelectHero.GetComponentsInChildren<HeroRowList>().ToList();

        if (hrls.Count > 0)
        {
            HeroUnit heroUint = null;

            foreach (HeroRowList hrl in hrls)
            {
                foreach (HeroUnit unit in hrl.selectObjS)
                {
                    //自動添加上陣
                    if (unit.m_DBHeroData.heroID == 201u)
                    {
                        heroUint = unit;
                        break;
                    }
                }
            }

            if (heroUint != null)
            {
                wnd.OnClick_AddTeamHero(wnd.m_SelectHero, heroUint);
            }

        }

        // The hero selection window is destroyed even when hero 201 was not found.
        Destroy(wnd.m_SelectHero.gameObject);

        TutorialBack();
    }

    /// <summary>
    /// 開啟選擇支援
    /// </summary>
    private void Send_OpenSelectFriendWnd()
    {
        // Opens the helper list with no callback.
        TeamWnd.g_Instance.CreateAllHelper(null);
        TutorialBack();
    }

    /// <summary>
    /// 關閉選擇支援
    /// </summary>
    private void Send_FriendWndBackTeamWnd()
    {
        TeamWnd wnd = TeamWnd.g_Instance;

        // Picks the first helper offered, when there is one, then closes the helper window.
        CUIHeroHelper hh = wnd.m_SelectFriend.m_HeroHelperList.FirstOrDefault();
        if (hh != null)
        {
            wnd.OnClick_SelectHelper(wnd.m_SelectFriend, hh);
        }

        Destroy(wnd.m_SelectFriend.gameObject);

        TutorialBack();
    }

    private void Send_FirstBattleStart()
    {
        // Starts the battle from the team window and hides the tutorial window; Empty shows it
        // again when the next step is drawn.
        TeamWnd.g_Instance.OnClick_GoBattle();
        gameObject.SetActive(false);
    }

    //重起戰鬥場景
    public void RestartBattleMain()
    {
        // Collects the unique IDs of every hero in party 1 for the battle request.
        var heroUIDs = new List<long>();
        if (heroUIDs.Count == 0)
        {
            GData.PlayerParams.GetHerosByParty(1).Values.ToList().ForEach(r =>
            {
                heroUIDs.Add(r.lUniqueID);
            });
        }

        //使用測試地圖
        _MAPDATA_ mapData = _GAMEDATA_<uint, _MAPDATA_>.GetData(101);
        // Without map data for map 101, no battle is requested and the window stays shown.
        if (mapData == null)
        {
            return;
        }

        // Builds the create-battle request: battle type 2, map 101 at difficulty 0, party 1, the
        // collected heroes, the support invite ID, and a friend location read from player prefs
        // with 5 as the default.
        Action createMap = () =>
        {
            C2M_CreateBattle battle = new C2M_CreateBattle();
            battle.cBattleType = 2;
            battle.lMapUID = 0;
            battle.uMapID = 101;
            battle.cMapDifficulty = 0;//0表示为简单
            battle.cParty = 1;
            battle.aHeroUIDs = heroUIDs.ToArray();
            battle.sSupportInviteID = m_SupInviteID;
            battle.nFriendLocation = PlayerPrefs.GetInt("FriendLocation", 5);
            MainScreenControll.g_Instance.SendCreateBattle(battle);
        };

        // When the map has a pre-battle talk that is not yet in the player's dialog records, the
        // dialog plays first and creates the battle when it ends. A talk already in the records,
        // or no talk, creates the battle at once.
        if (mapData.uPreBattleTalk != 0)
        {
            DB_DIALOG_DATA dd = GData.PlayerParams.m_DBDialogDataList.Find(x => x.unXmlID == mapData.uPreBattleTalk);
            if (dd != null)
            {
                createMap();
            }
            else
            {
                DialogWnd.Create(mapData.uPreBattleTalk, createMap);
            }

        }
        else
        {
            createMap();
        }

        // The tutorial window is hidden while the battle starts.
        g_Instance.SetActive(false);
    }

    private void Send_CloseFirstBattle()
    {
        // Sends the progress flag and, when the tracking SDK is ready, reports a tutorial event.
        Send_TutorFlag();

        //---AppsFlyer
        if (AppsFlyerManager.g_Ready)
        {
            AppsFlyerManager.g_Instance.TrackTeachEvent();
        }
    }

    private void Send_OnShopPageObj()
    {
        // Lets the shop react to its page object, then moves to the next step.
        ShopWnd.g_Instance.TutorialClickShopPageObj();
        TutorialBack();
    }

    //說希望的召喚裝備
    private void Send_OnShopDrawEquip()
    {
        // Posts a draw-card request of type 22 and blocks overlay clicks while the draw plays. The
        // local flag gets 4 right away, the same value Send_TutorFlag sends for group 4.
        C2M_DrawCard card = new C2M_DrawCard();
        card.DrawType = 22;

        MainScreenControll.g_Instance.PostPacket(card, true);
        gameObject.GetComponent<BoxCollider>().enabled = false;

        GData.PlayerParams.m_lTutorFlag |= 4L;
    }

    //關閉裝備召喚
    private void Send_CloseTeachDrawEquip()
    {
        // Closes the item result and shop windows when they are present and returns to the main
        // screen.
        if (MakeItemWnd.g_Instance != null)
        {
            DestroyImmediate(MakeItemWnd.g_Instance.gameObject);
        }
        if (ShopWnd.g_Instance != null)
        {
            DestroyImmediate(ShopWnd.g_Instance.gameObject);
        }

        MainScreenControll.g_Instance.OpenMainScreen();
        TutorialBack();
    }

    /// <summary>
    /// 携带英雄装备
    /// </summary>
    private void Send_OpenSelectHeroWnd()
    {
        // Opens the hero list and moves to the next step.
        MainScreenControll.g_Instance.HeroOnClick(null);
        TutorialBack();
    }

    /// <summary>
    /// Same cleanup as Send_CloseTeachDrawEquip, plus one extra progress flag of 3082 sent directly
    /// instead of through Send_TutorFlag.
    /// </summary>
    private void Send_CloseTeachDrawEquip2()
    {
        if (MakeItemWnd.g_Instance != null)
        {
            DestroyImmediate(MakeItemWnd.g_Instance.gameObject);
        }
        if (ShopWnd.g_Instance != null)
        {
            DestroyImmediate(ShopWnd.g_Instance.gameObject);
        }

        MainScreenControll.g_Instance.OpenMainScreen();
        TutorialBack();
        C2M_SendTutorFlag tuteFlag = new C2M_SendTutorFlag();
        tuteFlag.uAddTutorFlag = 3082L;
        MainScreenControll.g_Instance.PostPacket(tuteFlag, true);
    }

    private void Send_HeroDetailSetData()
    {
        // Hides the main screen, opens the hero detail window when it is not open, and closes the
        // hero list.
        MainScreenControll.g_Instance.CloseMainScreen();
        if (HeroDetailWnd.g_Instance == null)
        {
            MainScreenControll.g_Instance.TutorialHeroDetail();
        }
        if (SelectHeroWnd.g_Instance != null)
        {
            SelectHeroWnd.g_Instance.onClose(null);
        }

        TutorialBack();
    }

    private void Send_SelectHeroUnit()
    {
        HeroDetailWnd wnd = HeroDetailWnd.g_Instance;

        //選第一名英雄
        DB_HERO_DATA dbHero = GData.PlayerParams.m_Heros.Values.First(hero => hero.heroID == 101);

        // Requires hero 101 among the player's heroes. Its data is shown in the detail window, and
        // the selection window is destroyed.
        wnd.setHeroData(dbHero, true);
        Destroy(wnd.m_SelectHero.gameObject);

        TutorialBack();
    }

    private void Send_ClickHeroEquipBtn()
    {
        // Clicks the third mark in the detail window for the player.
        HeroDetailWnd.g_Instance.OnClickMark(HeroDetailWnd.g_Instance.m_MarkObjs[2]);
        TutorialBack();
    }

    private void Send_ClickEquipUnit()
    {
        // Selects the first weapon slot for the player.
        HeroDetailWnd.g_Instance.SelectWeapon(HeroDetailWnd.g_Instance.m_WeaponUint1);
        TutorialBack();
    }

    private void Send_ChangeHeroEquip()
    {
        HeroDetailWnd Detail = HeroDetailWnd.g_Instance;

        // Picks equipment 1101 from the selection list; it is null when that item is missing.
        EquipUnit equipUnit = Detail.m_SelectEquip.m_EquipUnitList.FirstOrDefault(x => x.m_DBEquipData.uEquipID == 1101u);

        Detail.OnClickSelectFirstEquip(Detail.m_SelectEquip, equipUnit);
        // Without a popup the step stays and no advance happens. Otherwise the popup is moved to z
        // -800 before advancing.
        if (PopupWnd.g_Instance == null)
        {
            return;
        }
        PopupWnd popupWnd = PopupWnd.g_Instance;
        popupWnd.transform.localPosition = new Vector3(0, 0, -800);

        TutorialBack();
    }

    /// <summary>
    /// 英雄配备成功
    /// </summary>
    private void Send_CheckHeroEquip()
    {
        HeroDetailWnd Detail = HeroDetailWnd.g_Instance;

        // Completes the change with the player's equipment 1101 and removes the popup. It does not
        // advance.
        DB_EQUIP_DATA dbEquip = GData.PlayerParams.m_Equips.Values.FirstOrDefault(x => x.uEquipID == 1101u);

        Detail.OnChangEquipFinish(0, dbEquip);

        if (PopupWnd.g_Instance != null)
        {
            Destroy(PopupWnd.g_Instance.gameObject);
        }
    }

    private void Send_CloseTeachChangeEquip()
    {
        // Marks the local flag with 8, the value Send_TutorFlag uses for group 5, before the flag
        // is sent.
        GData.PlayerParams.m_lTutorFlag |= 8L;

        if (HeroDetailWnd.g_Instance != null)
        {
            Destroy(HeroDetailWnd.g_Instance.gameObject);
        }

        MainScreenControll.g_Instance.OpenMainScreen();

        Send_TutorFlag();
        TutorialBack();
        // After advancing, the main screen checks for further tutorials and login items.
        MainScreenControll.g_Instance.CheckTutorial();
        MainScreenControll.g_Instance.CheckLogin();
    }

    //關閉第二場戰鬥跳出來的戰報視窗
    private void Send_CloseSecondBattle()
    {
        // Removes the battle report, returns to the main screen and sends the flag; it does not
        // advance.
        if (BattleReportWin.g_Instance != null)
        {
            DestroyImmediate(BattleReportWin.g_Instance.gameObject);
        }

        MainScreenControll.g_Instance.OpenMainScreen();

        Send_TutorFlag();
    }

    private void Send_CheckOpenSelectEquipWnd()
    {
        // Makes sure the equipment list is open before the flag check.
        if (SelectEquipWnd.g_Instance == null)
        {
            MainScreenControll.g_Instance.EquipOnClick(null);
        }

        // When local flag 1024 is already set, the list is closed and the tutorial jumps to the
        // step after step 258 of group 5. Otherwise it moves on as usual.
        if ((GData.PlayerParams.m_lTutorFlag & 1024L) != 0L)
        {
            if (SelectEquipWnd.g_Instance != null)
            {
                SelectEquipWnd.g_Instance.onClose(null);
            }

            _TUTORIAL_ tutorial = _TUTORIAL_.GetNextTutorial(5, 258);
            TutorialSetData(tutorial);
        }
        else
        {
            TutorialBack();
        }
    }

    //點選配備頁面中的某個點
    private void Send_CloseSelectEquipWnd()
    {
        // Closes the equipment list when open and moves on.
        if (SelectEquipWnd.g_Instance != null)
        {
            SelectEquipWnd.g_Instance.onClose(null);
        }

        TutorialBack();
    }

    private void Send_ShopOnClick()
    {
        // Opens the draw screen and moves on.
        MainScreenControll.g_Instance.DrawOnClick(null);
        TutorialBack();
    }

    //跳過最後的訪談
    private void Send_SkipEndTutorial()
    {
        // Sends 3 and sets bits 1 and 2 locally, which together make the same value 3.
        C2M_SendTutorFlag c2m = new C2M_SendTutorFlag();
        c2m.uAddTutorFlag = 3L;
        MainScreenControll.g_Instance.PostPacket(c2m, true);
        GData.PlayerParams.m_lTutorFlag |= 1L | 2L;
    }

    #region 修改為關閉營口脆式1時打開

    //說希望的英雄召喚
    private void Send_OnShopDrawHero()
    {
        // Clears the overlay, posts a draw of type 21 and sets local flag 32, the value
        // Send_TutorFlag uses for group 2. It does not advance.
        Empty();

        C2M_DrawCard card = new C2M_DrawCard();
        card.DrawType = 21;
        MainScreenControll.g_Instance.PostPacket(card, true);

        GData.PlayerParams.m_lTutorFlag |= 32L;
    }

    //等待英雄召喚結束
    private void Send_OnPlayDrawHero()
    {
        // Blocks overlay clicks while the draw animation plays.
        gameObject.GetComponent<BoxCollider>().enabled = false;
    }

    //完全召喚結束
    private void Send_OnEndDrawHero()
    {
        // Setting m_IsPlayer makes the advance below fade out the player box contents before the
        // next step.
        m_IsPlayer = true;
        // The map explanation starts while the next step loads.
        StartCoroutine(g_Instance.PlayMapTutoria());
        //-------
        TutorialBack();
    }

    /// <summary>
    /// 播放碼園房子的解說地圖
    /// </summary>
    /// <returns></returns>
    public IEnumerator PlayMapTutoria()
    {
        // Waits 0.8 seconds with clicks blocked, then closes the shop and opens the map
        // explanation on the main screen.
        gameObject.GetComponent<BoxCollider>().enabled = false;

        yield return new WaitForSeconds(0.8f);
        if (ShopWnd.g_Instance != null)
        {
            DestroyImmediate(ShopWnd.g_Instance.gameObject);
        }
        MapTutoria.Create(MainScreenControll.g_Instance.transform);
    }


    //關閉召喚英雄
    public void Send_CloseTeachDrawHero()
    {
        // Ends the hero draw lesson: flag and tracking event, map explanation removed, main screen
        // reopened, first daily login marked, a month login packet sent, and the window closed.
        Send_TutorFlag();
        //---AppsFlyer
        if (AppsFlyerManager.g_Ready)
        {
            AppsFlyerManager.g_Instance.TrackTeachEvent();
        }

        if (MapTutoria.g_Instance != null)
        {
            Destroy(MapTutoria.g_Instance.gameObject);
        }

        MainScreenControll.g_Instance.OpenMainScreen();
        MainScreenControll.g_Instance.m_DailyFirstLogin = true;
        MainScreenControll.g_Instance.PostPacket(new C2M_MonthLogin(), true);

        FinishAndDestroy();
    }

    private void Send_CloseTeachDrawHero2()
    {
        // Closes the hero result window, returns to the draw screen, advances, and sends flag 512
        // directly.
        if (MakeHeroWnd.g_Instance != null)
        {
            DestroyImmediate(MakeHeroWnd.g_Instance.gameObject);
        }

        MainScreenControll.g_Instance.DrawOnClick(null);
        TutorialBack();
        C2M_SendTutorFlag tuteFlag = new C2M_SendTutorFlag();
        tuteFlag.uAddTutorFlag = 512L;
        MainScreenControll.g_Instance.PostPacket(tuteFlag, true);
    }

    #endregion

    //第一次快速升级（小解说頁面出现前的点击事件）
    private void Send_OnHeroLevelUp()
    {
        // Opens the hero list and turns off its tutorial mark before moving on.
        MainScreenControll.g_Instance.HeroOnClick(null);
        SelectHeroWnd.g_Instance.SetTutorialMark(false);
        TutorialBack();
    }

    //第一次快速升级打开页面
    private void Send_OnHeroLevelUpWnd()
    {
        // Opens the level-up window from the hero list.
        SelectHeroWnd.g_Instance.onClickHeroLevelBtn(null);
        TutorialBack();
    }

    //第一次快速升级 由上往下移动那一秒钟
    private void Send_OnWndSetHero()
    {
        // Requires hero 101. Any open hero selection is removed and the level-up window is filled
        // with that hero.
        DB_HERO_DATA dbHero = GData.PlayerParams.m_Heros.Values.First(hero => hero.heroID == 101);

        SelectHero selHero = HeroLevelUpWnd.g_Instance.m_SelectHero;
        if (selHero != null)
        {
            Destroy(selHero.gameObject);
        }

        HeroLevelUpWnd.g_Instance.SetData(dbHero);
        TutorialBack();
    }

    //第一次快速升级 开启合成继续页面
    private void Send_OnClickSelectItem()
    {
        HeroLevelUpWnd HeroLevel = HeroLevelUpWnd.g_Instance;

        // Opens the merge selection for the first item slot.
        HeroLevel.OnClickMergeEquip(HeroLevel.m_ItemTrans[0]); // 開啟 選擇視窗

        TutorialBack();
    }

    //第一次快速升级 点击M1A
    private void Send_OnClickMergeItem()
    {
        // Returns without advancing when the level-up window is gone.
        if (HeroLevelUpWnd.g_Instance == null)
        {
            return;
        }

        SelectItem selItem = HeroLevelUpWnd.g_Instance.m_SelectItem;

        // Selects item 111 from the list; it may be null when that item is missing.
        ItemUnit itemUnit = selItem.GetComponentsInChildren<ItemUnit>().FirstOrDefault(x => x.m_ItemXml.id == 111);

        HeroLevelUpWnd.g_Instance.OnClickSelectItemS(selItem, itemUnit);

        // Without a popup the step stays; with one, the popup moves to z -350 and the tutorial
        // advances.
        if (PopupWnd.g_Instance == null)
        {
            return;
        }
        PopupWnd popupWnd = PopupWnd.g_Instance;
        popupWnd.transform.localPosition = new Vector3(0, 0, -350);

        TutorialBack();
    }

    //第一次快速升级 开启合成继续页面
    private void Send_OnClickCheckMergeItem()
    {
        if (HeroLevelUpWnd.g_Instance == null)
        {
            return;
        }

        // Without item 111 in the player's items the step stays and nothing is sent.
        DB_ITEM_DATA dbItem = GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemID == 111);
        if (dbItem == null)
        {
            return;
        }

        // The local count is set to 1 before the item is sent, so the request uses one of it.
        dbItem.Num = 1;

        // Sends a level-up request marked as tutorial for the hero in the level-up window, using
        // the single item.
        C2M_HeroLevelUpgrade c2m = new C2M_HeroLevelUpgrade();
        c2m.bTutorial = true;
        c2m.lUniqueID = HeroLevelUpWnd.g_Instance.m_Hero.lUniqueID;
        c2m.dbItemDataFoods = new DB_ITEM_DATA[]{
            dbItem
        };
        MainScreenControll.g_Instance.PostPacket(c2m, true);

        if (PopupWnd.g_Instance != null)
        {
            Destroy(PopupWnd.g_Instance.gameObject);
        }

        HeroLevelUpWnd.g_Instance.OnSelectMergeBackBtn(null);

        // Closes the popup and the merge selection, then sets local flag 2048 before moving on.
        GData.PlayerParams.m_lTutorFlag |= 2048L;

        TutorialBack();
    }

    //第一次快速升级 关闭合成继续页面
    private void Send_CloseHeroLevelUp()
    {
        // Advances, then lets the main screen look for the next tutorial.
        TutorialBack();
        MainScreenControll.g_Instance.CheckTutorial();
    }

    //回到城市
    private void Send_TownOnClick()
    {
        // Returns to town and moves on.
        MainScreenControll.g_Instance.TownOnClick(null);
        TutorialBack();
    }

    //點選英雄技能按鈕
    private void Send_ClickHeroPrtyBtn()
    {
        // Opens the hero skill page and moves on.
        SelectHeroWnd.g_Instance.onClickHeroPrtyBtn(null);
        TutorialBack();
    }

    /// <summary>
    /// Only advances; the click on the team hero itself is handled by the window underneath.
    /// </summary>
    private void Send_ClickTeamHero()
    {
        TutorialBack();
    }

    //第一次上阵 点击选小地图第一个英雄格子
    private void Send_ClickTeamHeroObj()
    {
        // Lets the team window act on its first hero slot, then moves on.
        TeamWnd.g_Instance.TutorialClickTeamHeroObj();

        TutorialBack();
    }

    //第一次上阵 点击自动上阵
    private void Send_ClickAutoTeam()
    {
        // Fills the team automatically; it does not advance.
        TeamWnd.g_Instance.AutoTeam(null);
    }

    //第一次上阵 关闭上阵界面
    private void Send_CloseTeamWnd()
    {
        // Closes the team window, reopens the main screen and moves on.
        if (TeamWnd.g_Instance != null)
        {
            DestroyImmediate(TeamWnd.g_Instance.gameObject);
        }

        MainScreenControll.g_Instance.OpenMainScreen();

        TutorialBack();
    }

    //第一次上阵 提示玩家变更兵种
    private void Send_ChangeTeamHeroEquip()
    {
        // Opens the weapon change from the team window and moves on.
        TeamWnd.g_Instance.OnClickChangeWeapon(null);
        TutorialBack();
    }

    //提示上阵集体战武器
    private void Send_ChangeTeamPange()
    {
        // Switches the team window to page 1 and moves on.
        TeamWnd.g_Instance.ClickArrowPage(1);
        TutorialBack();
    }

    //显示combo奖励按钮
    private void Send_ClickShowComboBtn()
    {
        // Shows the combo reward object. After advancing, the team window's own tutorial object is
        // hidden.
        TeamWnd.g_Instance.m_ShowComboObj.SetActive(true);
        TutorialBack();
        TeamWnd.g_Instance.m_Tutorial.SetActive(false);
    }

    //新增一個好友
    private void Send_MakeFriendUnit()
    {
        // Shows a friend entry built locally with fixed invite IDs, an empty name, level 10 and
        // hero 101 as leader, without any server exchange.
        FriendWnd wnd = FriendWnd.g_Instance;

        wnd.m_NoFriendHint.SetActive(false);
        M2C_DB_CHECKFRIEND_DATA friend = new M2C_DB_CHECKFRIEND_DATA();
        friend.InviteID = "123456";
        friend.InviteeID = "654321";
        friend.InviteName = string.Empty;
        friend.InviteLevel = 10;
        friend.InviteLoginTime = DateTime.Now;
        DB_HERO_DATA hd = new DB_HERO_DATA();
        hd.heroID = 101;
        friend.InviteLeader = hd;

        // The entry is loaded into the friend grid at z 0 and made draggable with the list.
        // Setting repositionNow makes the grid lay it out again.
        FriendUnit unit = GData.dataLoadManager.LoadUI<FriendUnit>("THSGUIEx/FriendWnd/FriendUnit", true);
        unit.transform.parent = wnd.m_FriendGrid.transform;
        unit.transform.localPosition = new Vector3(unit.transform.localPosition.x, unit.transform.localPosition.y, 0);
        unit.gameObject.AddComponent<UIDragScrollView>();
        unit.SetData(friend, FriendWnd.MessageType.ADD_FRIEND);

        wnd.m_FriendGrid.repositionNow = true;

        TutorialBack();
    }

    //關閉以上動作生出來的好友
    private void Send_CloseFriendUnit()
    {
        // Shows the no-friend hint again, removes the first friend entry found and sends the flag;
        // it does not advance.
        FriendWnd wnd = FriendWnd.g_Instance;

        wnd.m_NoFriendHint.SetActive(true);
        FriendUnit friend = wnd.m_FriendGrid.GetComponentInChildren<FriendUnit>();

        if (friend != null)
        {
            Destroy(friend.gameObject);
        }

        Send_TutorFlag();
    }

    /// <summary>
    /// Message names that the step table may use. This one does nothing, so the step stays until
    /// something else moves the tutorial on.
    /// </summary>
    private void Send_SupportMapWnd_SetSupportMapDatas()
    {
    }

    /// <summary>
    /// Only advances.
    /// </summary>
    private void Send_SupportMapWnd_PointObjClick()
    {
        TutorialBack();
    }

    private void Send_SupportMapWnd_OpenRoom()
    {
        TutorialBack();
    }

    /// <summary>
    /// No action for these message names.
    /// </summary>
    private void Send_HeroWnd_SelectSecondHero()
    {
    }

    private void Send_HeroWnd_OpenHeroInfo()
    {
    }

    /// <summary>
    /// Each of the handlers below calls a tutorial action on its window when that window exists,
    /// then advances either way.
    /// </summary>
    private void Send_HeroRankUpWnd_HeroClick()
    {
        if (HeroRankUpWnd.g_Instance != null)
        {
            HeroRankUpWnd.g_Instance.Tutorial_HeroRankUpWnd_HeroClick();
        }

        TutorialBack();
    }

    private void Send_HeroExceedWnd_HeroClick()
    {
        if (HeroExceedWnd.g_Instance != null)
        {
            HeroExceedWnd.g_Instance.Tutorial_HeroExceedWnd_HeroClick();
        }

        TutorialBack();
    }


    private void Send_EquipMergeWnd_FirstSelect()
    {
        if (EquipMergeWnd.g_Instance != null)
        {
            EquipMergeWnd.g_Instance.Tutorial_EquipMargeWnd_FirstSelect();
        }

        TutorialBack();
    }

    private void Send_EquipUpdateElementWnd_FirstSelect()
    {
        if (EquipUpdateElementWnd.g_Instance != null)
        {
            EquipUpdateElementWnd.g_Instance.Tutorial_EquipUpdateElementWnd_FirstSelect();
        }

        TutorialBack();
    }

    private void Send_EquipRankUpWnd_FirstSelect()
    {
        if (EquipRankUpWnd.g_Instance != null)
        {
            EquipRankUpWnd.g_Instance.Tutorial_EquipRankUpWnd_FirstSelect();
        }

        TutorialBack();
    }

    private void Send_LibraryWnd_OnHeroDetailBtn()
    {
        if (LibraryWnd.g_Instance != null)
        {
            LibraryWnd.g_Instance.Tutorial_LibraryHeroDetail_FirstSelect();
        }

        TutorialBack();
    }

    /// <summary>
    /// Leaves the hero detail window and shows the library window again before moving on.
    /// </summary>
    private void Send_LibraryWnd_CloseHeroDetail()
    {
        if (HeroDetailWnd.g_Instance != null)
        {
            HeroDetailWnd.g_Instance.OnBackBtn(null);
        }

        if (LibraryWnd.g_Instance != null)
        {
            LibraryWnd.g_Instance.SetActive(true);
        }

        TutorialBack();
    }

    private void Send_LibraryWnd_OnWeaponBtn()
    {
        if (LibraryWnd.g_Instance != null)
        {
            LibraryWnd.g_Instance.OnWeaponBtn(null);
        }

        TutorialBack();
    }

    private void Send_LibraryWnd_OnStoryBtn()
    {
        if (LibraryWnd.g_Instance != null)
        {
            LibraryWnd.g_Instance.OnStoryBtn(null);
        }

        TutorialBack();
    }

    /// <summary>
    /// Hides main screen objects 6 and 7 and turns off their colliders while the town camera moves.
    /// It does not advance here.
    /// </summary>
    private void Send_TownMain_MoveCameral()
    {
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[6].GetComponent<BoxCollider>().enabled = false;
            MainScreenControll.g_Instance.m_DisAbleObj[7].GetComponent<BoxCollider>().enabled = false;
        }

        // Moves the town camera for the tutorial.
        StartCoroutine(TownMain.g_Instance.TutorialMoveCamera(false));
    }

    /// <summary>
    /// Keeps the mask and highlight visible but stops overlay clicks, so only the highlighted town
    /// object can be used.
    /// </summary>
    private void CloseTownTutorialCollider()
    {
        g_Instance.GetComponent<BoxCollider>().enabled = false;
        g_Instance.m_Slt.SetActive(true);
        for (int i = 0; i < m_BlackS.Length; ++i)
        {
            m_BlackS[i].SetActive(true);
        }
    }

    /// <summary>
    /// Moves the town camera with the second argument 30.
    /// </summary>
    private void Send_TownMain_MoveCameralTop()
    {
        StartCoroutine(TownMain.g_Instance.TutorialMoveCamera(true, 30f));
    }

    /// <summary>
    /// Opens the hostel when it is not already open, hides the town and moves on.
    /// </summary>
    private void Send_TownMain_OpenHostel()
    {
        if (Hostel.g_Instance == null)
        {
            Hostel.Create(null, null);
        }

        TownMain.g_Instance.SetActive(false);

        TutorialBack();
    }

    //當hero 飄出來 等點一下的時候除續下個教學
    private void Send_Hostel_ClickHero()
    {
        // Lets the hostel act on its SD hero, then moves on.
        if (Hostel.g_Instance != null)
        {
            Hostel.g_Instance.TutorialClickSD();
        }

        TutorialBack();
    }

    /// <summary>
    /// Drops the top back-button entry, closes the hostel and shows the town again.
    /// </summary>
    private void Send_TownMain_HostelBack()
    {
        MainScreenControll.g_Instance.m_BackEvent.Pop();
        if (Hostel.g_Instance != null)
        {
            Destroy(Hostel.g_Instance.gameObject);
        }
        TownMain.g_Instance.SetActive(true);

        TutorialBack();
    }

    /// <summary>
    /// Opens the library when it is not already open, hides the town and moves on.
    /// </summary>
    private void Send_TownMain_OpenLibrary()
    {
        if (LibraryWnd.g_Instance == null)
        {
            LibraryWnd.Create(null);
        }

        TownMain.g_Instance.SetActive(false);

        TutorialBack();
    }

    /// <summary>
    /// Drops the top back-button entry, shows object 7 and hides object 6 with both made clickable,
    /// closes the library, shows the town and sends the flag. It does not advance.
    /// </summary>
    private void Send_TownMain_LibraryBack()
    {
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_BackEvent.Pop();
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[6].GetComponent<BoxCollider>().enabled = true;
            MainScreenControll.g_Instance.m_DisAbleObj[7].GetComponent<BoxCollider>().enabled = true;
        }
        if (LibraryWnd.g_Instance != null)
        {
            Destroy(LibraryWnd.g_Instance.gameObject);
        }
        TownMain.g_Instance.SetActive(true);

        Send_TutorFlag();
    }

    /// <summary>
    /// Each of these opens one town building window by type when the town exists, then advances.
    /// </summary>
    private void Send_TownMain_OpenExplore()
    {
        if (TownMain.g_Instance != null)
        {
            TownMain.g_Instance.OpenBuildWnd(_TOWN_DATA_.ObjectType.Portal);
        }

        TutorialBack();
    }

    private void Send_TownMain_OpenGoldChain()
    {
        if (TownMain.g_Instance != null)
        {
            TownMain.g_Instance.OpenBuildWnd(_TOWN_DATA_.ObjectType.Pier);
        }

        TutorialBack();
    }

    private void Send_TownMain_OpenLaboratory()
    {
        if (TownMain.g_Instance != null)
        {
            TownMain.g_Instance.OpenBuildWnd(_TOWN_DATA_.ObjectType.Laboratory);
        }

        TutorialBack();
    }

    private void Send_TownMain_OpenSelectCoc()
    {
        if (TownMain.g_Instance != null)
        {
            TownMain.g_Instance.OpenBuildWnd(_TOWN_DATA_.ObjectType.Coc);
        }

        // The selection window is pushed to z 3000 after it opens.
        if (SelectCocWnd.g_Instance != null)
        {
            Vector3 pos = SelectCocWnd.g_Instance.transform.localPosition;
            SelectCocWnd.g_Instance.transform.localPosition = new Vector3(pos.x, pos.y, 3000);
        }

        TutorialBack();
    }

    private void Send_TownMain_OpenCocWnd()
    {
        if (SelectCocWnd.g_Instance != null)
        {
            SelectCocWnd.g_Instance.OpenCocWnd();
        }

        TutorialBack();
    }

    /// <summary>
    /// Goes back from the building window to the selection window, pushes it to z 3000, and moves
    /// on.
    /// </summary>
    private void Send_TownMain_BackSelectCoc()
    {
        if (CocWnd.g_Instance != null)
        {
            CocWnd.g_Instance.Back(null);
        }

        if (SelectCocWnd.g_Instance != null)
        {
            Vector3 pos = SelectCocWnd.g_Instance.transform.localPosition;
            SelectCocWnd.g_Instance.transform.localPosition = new Vector3(pos.x, pos.y, 3000);
        }

        TutorialBack();
    }

    /// <summary>
    /// Opens the fragment window and pulls the selection window to z -1280.
    /// </summary>
    private void Send_TownMain_OpenFragmentWnd()
    {
        if (SelectCocWnd.g_Instance != null)
        {
            SelectCocWnd.g_Instance.OpenFragmentWnd(null);
        }

        if (SelectCocWnd.g_Instance != null)
        {
            Vector3 pos = SelectCocWnd.g_Instance.transform.localPosition;
            SelectCocWnd.g_Instance.transform.localPosition = new Vector3(pos.x, pos.y, -1280);
        }

        TutorialBack();
    }

    private void Send_TownMain_SelectFragmentHero()
    {
        if (FragmentWnd.g_Instance != null)
        {
            SelectHero selHero = FragmentWnd.g_Instance.m_SelectHero;
            if (selHero != null)
            {
                // Selects the first fragment hero only when the selection window returns one, then
                // advances either way.
                HeroUnit heroUnit = selHero.TutorialClickFirstFragmentHero();
                if (heroUnit != null)
                {
                    FragmentWnd.g_Instance.OnClickSelectHero(selHero, heroUnit);
                }
            }
        }
        TutorialBack();
    }

    private void Send_TownMain_OpenGuildMain()
    {
        if (TownMain.g_Instance != null)
        {
            TownMain.g_Instance.OpenBuildWnd(_TOWN_DATA_.ObjectType.Guild);
        }
        TutorialBack();
    }

    private void Send_TownMain_OpenPVPWnd()
    {
        if (TownMain.g_Instance != null)
        {
            TownMain.g_Instance.OpenBuildWnd(_TOWN_DATA_.ObjectType.Arena);
        }
        TutorialBack();
    }

    /// <summary>
    /// Fades the white sprite in by 0.01 every 0.01 seconds, at least one frame per step, so about
    /// 100 waits.
    /// </summary>
    public IEnumerator ShowWhite()
    {
        m_SpriteWhite.alpha = 0;
        m_SpriteWhite.SetActive(true);
        while (m_SpriteWhite.alpha < 1)
        {
            m_SpriteWhite.alpha += 0.01f;
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Called repeatedly through InvokeRepeating. Each call lowers the white alpha by 0.01, and
    /// once it reaches 0 the sprite is hidden, the first-login step is closed and the repeat is
    /// cancelled.
    /// </summary>
    public void CloseWhite()
    {
        m_SpriteWhite.alpha -= 0.01f;
        if (m_SpriteWhite.alpha <= 0f)
        {
            m_SpriteWhite.SetActive(false);
            Send_CloseFirstLogin();
            // CancelInvoke matches by method name, so the string has to stay equal to this
            // method's name.
            CancelInvoke("CloseWhite");
        }
    }

    /// <summary>
    /// Fades to white, opens the main screen behind it, then fades the white back out.
    /// </summary>
    public IEnumerator TutorialWinShow()
    {
        yield return StartCoroutine(ShowWhite());
        MainScreenControll.g_Instance.OpenMainScreen();

        m_SpriteWhite.SetActive(true);
        // Calls CloseWhite every 0.01 seconds, so the fade-out takes about 100 calls.
        InvokeRepeating("CloseWhite", 0.01f, 0.01f);
    }
    #endregion
}
