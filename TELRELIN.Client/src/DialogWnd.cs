/*
 * Plays a scripted conversation as a UI overlay on the main panel. Create checks a per-account
 * PlayerPrefs key, loads the window prefab and passes the line list to Init, which shows the first
 * line. Each line then runs through a chain of steps. ShowTalk removes or dims the previous
 * speakers and swaps the background. WaitForCutOut places and animates the new speaker,
 * WaitForCutIn fills in the text and plays sound, and ShowEffect runs a screen effect before it
 * binds the next-line click again. Each of those coroutines compares m_NowDialog with the line it
 * was started for and stops once a newer line has replaced it, while clicks, the auto timer and
 * the skip button advance through CheckNext or end through Close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;


/// <summary>
/// Positions below are local units under the window, whose parent is GData.m_MainPanel. The three
/// speaker slots are left, mid and right, and each slot has a container, a moving object, a
/// picture, an emoticon sprite and a position and alpha tween pair.
/// </summary>
public class DialogWnd : MonoBehaviour
{
    /// <summary>
    /// Assigned by Create once Init has shown the first line, and set back to null by OnDestroy of
    /// any window, so it refers to the window most recently made by Create while that window is
    /// alive.
    /// </summary>
    public static DialogWnd g_Instance = null;

    // The object in top.
    public GameObject m_TitleObj;
    public TweenPosition m_TitleTweenP;     // Show the text on the screen.
    public TweenAlpha m_TitleTweenA;        // Faint the text.
    public UILabel m_TitleLabel;

    //Enable Off / Auto Button
    public GameObject m_AutoBtn;
    /// <summary>
    /// Its sprite name is switched between two fixed names by ChangeAutoStateColor, so the button
    /// picture follows isAutoDialog.
    /// </summary>
    public UISprite m_AutoBtnBG;

    // Skip button.
    public GameObject m_SkipBtn;
    // Vector3
    public TweenPosition m_MenuTweenPos;

    // Background sprite.
    public UISprite m_DialogBG;
    /// <summary>
    /// ShowTalk hides both side sprites at the start of every line. Only SetBackgroundEffect shows
    /// them, and only for one background name.
    /// </summary>
    public UISprite m_LeftWaterBackgroundSprite;
    public UISprite m_RightWaterBackgroundSprite;

    // Left.
    private uint m_uLeftHeroGID = 0;
    public GameObject m_Left;
    public GameObject m_LeftHero;
    public UISprite m_LeftHeroPic;                  // Left hero.
    public UISprite m_LeftHeroEmoticonsPic;         // The sky above it.
    public TweenPosition m_LeftHeroTweenP;          // Add hero to screen.
    public TweenAlpha m_LeftHeroTweenA;             // Hero appear.

    // Mid.
    private uint m_uMidHeroGID = 0;
    public GameObject m_Mid;
    public GameObject m_MidHero;
    public UISprite m_MidHeroPic;                   // Bottom hero.
    public UISprite m_MidHeroEmoticonsPic;          // Bottom the sky above heroes.
    public TweenPosition m_MidHeroTweenP;           // Add hero to screen.
    public TweenAlpha m_MidHeroTweenA;              // Hero appear.
    /// <summary>
    /// Sprite names last loaded into each picture. Together with the matching m_u...HeroGID id
    /// fields, they let WaitForCutOut skip reloading the atlas and the face offset when the same
    /// hero speaks again with the same sprite. ShowTalk also compares the ids to decide whether a
    /// slot's current hero has to leave.
    /// </summary>
    private string m_pLeftHeroSP = string.Empty;
    private string m_pMidHeroSP = string.Empty;
    private string m_pRightHeroSP = string.Empty;

    // Right.
    private uint m_uRightHeroGID = 0;
    public GameObject m_Right;
    public GameObject m_RightHero;
    public UISprite m_RightHeroPic;                 // Right hero.
    public UISprite m_RightHeroEmoticonsPic;        // The sky above it.
    public TweenPosition m_RightHeroTweenP;         // Add hero to screen.
    public TweenAlpha m_RightHeroTweenA;            // Hero appear.

    // Object to control input.
    public GameObject m_NextBtn;

    // The dialog window.
    public GameObject m_DialogObj;
    public GameObject m_TalkerNameObj;  // The object of name.
    public UILabel m_TalkerName;        // Name.
    public UILabel m_TalkText;          // Word.

    // Open and close the dialog log.
    public GameObject m_LogBtn;

    // The object of scene.
    public UISprite m_EffectBlack;
    public TweenAlpha m_EffectBlackTweenA;
    public UISprite m_EffectWhite;
    public TweenAlpha m_EffectWhiteTweenA;

    // Dialog log.
    public GameObject m_DialogLogObj;
    public UIGrid m_DialogLogGrid;

    // A black mask on the back of dialog log.
    public GameObject m_DialogMask;

    // Next dialog.
    private bool m_bShowing = false;
    /// <summary>
    /// Read by the running AutoDialog loop on every tick. Clearing it, as ClickLog does, pauses
    /// auto-advance without stopping the coroutine.
    /// </summary>
    private bool isAutoDialog = false;
    private Coroutine m_AutoDialogCoroutine = null;

    // The tween does what after the object out of the screen.
    private byte LeftCutOut = 0;
    /// <summary>
    /// Exit mode for each slot, copied by WaitForCutOut from the cCutOut of the last line spoken in
    /// that slot and read by ObjCutOut when that speaker leaves: 1 slides out, 2 fades out, and any
    /// other value hides the picture at once.
    /// </summary>
    private byte RightCutOut = 0;
    private byte MidCutOut = 0;

    // Open and close the dialog log.
    private bool isOpenLog = false;

    // The history records.
    private List<_DIALOG_> m_DialogList = new List<_DIALOG_>();
    /// <summary>
    /// One cloned log entry per shown line. AddLog is the only method that adds to it and nothing
    /// in this class removes from it, so it holds every line since Init, in order.
    /// </summary>
    private List<DialogLogUnit> m_DialogLogUnitList = new List<DialogLogUnit>();

    // The position of heroes.
    private Vector2 LEFT_HERO = new Vector2(-353, -360);
    /// <summary>
    /// Resting positions of the three slots, together with LEFT_HERO above. The y of -360 stays
    /// fixed, and SetHeroPos overwrites the x values from the layout constants below. ObjCutOut
    /// snaps a slot back to these before an exit, and the left and right slide-ins aim at them.
    /// </summary>
    private Vector2 MID_HERO = new Vector2(0, -360);
    private Vector2 RIGHT_HERO = new Vector2(345, -360);

    /// <summary>
    /// Per-layout x values. The side values are the same for two and three speakers (-353 and 345),
    /// so the layouts differ only in which slots SetHeroPos repositions.
    /// </summary>
    private const float MID_HERO_FOR_ONE_X_POS = 0;
    private const float LEFT_HERO_FOR_TWO_X_POS = -353;
    private const float RIGHT_HERO_FOR_TWO_X_POS = 345;
    private const float LEFT_HERO_FOR_THREE_X_POS = -353;
    private const float MID_HERO_FOR_THREE_X_POS = 0;
    private const float RIGHT_HERO_FOR_THREE_X_POS = 345;

    /// <summary>
    /// Slot depth values. The speaker's container gets FRONT_Z (-11), the other side gets REAR_Z
    /// (-6) and the middle REAR_Z + 1 (-5). When the middle speaks it goes to REAR_Z - 6 (-12), and
    /// an outgoing picture is set to FRONT_Z + 10 (-1).
    /// </summary>
    private const float FRONT_Z = -11f;
    private const float REAR_Z = -6f;

    /// <summary>
    /// Seconds for every slide or fade in and out. After starting such a tween, WaitForCutOut and
    /// WaitForCutIn wait exactly this long before taking the next step.
    /// </summary>
    private const float CUT_TIME = 0.5f;

    /// <summary>
    /// Seconds between automatic advances in AutoDialog.
    /// </summary>
    private const float AutoSpec = 3f;

    // The callback after the dialog.
    private Action OnBack;

    // Some tips of dialog.
    private int m_NowDialogIndex;

    /// <summary>
    /// The menu position captured in Init before any shake can move it. ShowTalk snaps the menu
    /// back to it at every line, and the SHAKE_ONCE effect tweens around it.
    /// </summary>
    public Vector3 MenuOriginPos;

    /// <summary>
    /// The line on screen. ShowTalk sets it before starting the coroutine chain, and each coroutine
    /// compares it with its own line so that a chain left over from an earlier line stops instead
    /// of drawing over the newer one.
    /// </summary>
    private _DIALOG_ m_NowDialog;

    /// <summary>
    /// Inactive template loaded once by AddLog; each log entry is a clone of it.
    /// </summary>
    private DialogLogUnit m_DialogLogUnitCache;

    /// <summary>
    /// Overwritten in Init with the SceneEffect component on this object. ShowTalk passes each
    /// line's scene effect string to it.
    /// </summary>
    public SceneEffect m_SceneEffect;
    public GameObject m_Introduction;
    public UILabel m_IntroLabel;
    public UISlider m_Slider;


    //게임대화실행
    public static DialogWnd Create(uint uDialogListID, Action aOnBack, bool isSave = true)
    {
        // With isSave, each dialog list is shown once per account. The key joins GData.g_pAccount,
        // "DIALOG" and the id. If the key already exists, the callback runs at once and no window
        // is made.
        if (isSave)
        {
            var strKey = GData.g_pAccount + "DIALOG" + uDialogListID;
            if (PlayerPrefs.HasKey(strKey))
            {
                if (aOnBack != null)
                {
                    aOnBack();
                }

                return null;
            }
            else
            {
                // The key is written before the list is checked for entries, so an id with no
                // lines also counts as seen on later calls.
                PlayerPrefs.SetInt(strKey, 1);
            }
        }
        

        // An empty list counts as finished: the callback runs and null is returned. Callers get
        // null from both early exits and must not use the result without checking it.
        var DialogList = _DIALOG_.GetDialogs(uDialogListID);
        if (DialogList.Count <= 0)
        {
            if (aOnBack != null)
            {
                aOnBack();
            }

            return null;
        }

        // The window is loaded under the main panel at local z -1810, with rotation and scale
        // reset so the prefab's own layout applies unchanged.
        var pDialogWnd = GData.dataLoadManager.LoadUI<DialogWnd>("THSGUIEx/DialogWnd/DialogWnd");
        pDialogWnd.transform.parent = GData.m_MainPanel.transform;
        pDialogWnd.transform.localPosition = new Vector3(0, 0, -1810f);
        pDialogWnd.transform.localEulerAngles = Vector3.zero;
        pDialogWnd.transform.localScale = Vector3.one;

        // When no LibraryWnd is open, list 1 hides the skip and auto buttons, so that conversation
        // advances only by clicking through each line.
        if (LibraryWnd.g_Instance == null && uDialogListID == 1)
        {
            pDialogWnd.m_SkipBtn.SetActive(false);
            pDialogWnd.m_AutoBtn.SetActive(false);
        }

        // Entries 6 and 7 of the main screen's object array are hidden while the dialog plays.
        // Close shows them again only when MainScreenControll, MakeHeroWnd and MakeItemWnd
        // instances all exist.
        if(MainScreenControll.g_Instance !=null )
        {
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(false);
        }

        
        // Init starts the first line before g_Instance is assigned, so code run during Init cannot
        // reach this window through g_Instance yet.
        pDialogWnd.Init(DialogList, aOnBack);

        g_Instance = pDialogWnd;

        return g_Instance;
    }

    /// <summary>
    /// Runs whichever path destroys the window (Close, OnBackBtn or a scene change) and clears the
    /// static reference so it doesn't keep pointing at a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        g_Instance = null;
    }

    /// <summary>
    /// Close this window.
    /// </summary>
    public void Close()
    {
        if (MainScreenControll.g_Instance !=null && MakeHeroWnd.g_Instance != null && MakeItemWnd.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(true);
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
        }
        // OnBack runs before Destroy, and Destroy takes effect only at the end of the frame, so
        // the callback still finds this window in place. The callback is also reached from the
        // skip button and from reaching the end of the list.
        if (OnBack != null)
        {
            OnBack();
        }
        GData.PlayAudioClip("011a");

        Destroy(gameObject);
    }

    /// <summary>
    /// Set the positions of heroes according to dialog list.
    /// </summary>
    private void SetHeroPos()
    {
        // Scans the whole script once, before any line is shown, and marks each slot that has at
        // least one HERO line. PLAYER lines and the other types don't count toward the layout.
        bool[] isHavePos = new bool[3];   // The order of heroes.
        foreach (var item in m_DialogList)
        {
            if (item.cHeroType == _DIALOG_.HeroType.HERO && item.cPos == _DIALOG_.Pos.LEFT && !isHavePos[0])
            {
                isHavePos[0] = true;
            }
            else if (item.cHeroType == _DIALOG_.HeroType.HERO && item.cPos == _DIALOG_.Pos.MID && !isHavePos[1])
            {
                isHavePos[1] = true;
            }
            else if (item.cHeroType == _DIALOG_.HeroType.HERO && item.cPos == _DIALOG_.Pos.RIGHT && !isHavePos[2])
            {
                isHavePos[2] = true;
            }
        }

        // Layout choice. A middle HERO together with any side places all three slots. Sides
        // without a middle place only left and right. A middle alone places only the middle. No
        // HERO lines at all places all three. For example, lines at LEFT and MID take the first
        // branch, which puts the pictures at x -353, 0 and 345 with each container's y and z.
        if ((isHavePos[0] || isHavePos[2]) && (isHavePos[1]))
        {
            LEFT_HERO.x = LEFT_HERO_FOR_THREE_X_POS;
            MID_HERO.x = MID_HERO_FOR_THREE_X_POS;
            RIGHT_HERO.x = RIGHT_HERO_FOR_THREE_X_POS;
            m_LeftHeroPic.transform.localPosition = new Vector3(LEFT_HERO.x, m_Left.transform.localPosition.y, m_Left.transform.localPosition.z);
            m_MidHeroPic.transform.localPosition = new Vector3(MID_HERO.x, m_Mid.transform.localPosition.y, m_Mid.transform.localPosition.z);
            m_RightHeroPic.transform.localPosition = new Vector3(RIGHT_HERO.x, m_Right.transform.localPosition.y, m_Right.transform.localPosition.z);
        }
        else if ((isHavePos[0] || isHavePos[2]) && (!isHavePos[1]))
        {
            LEFT_HERO.x = LEFT_HERO_FOR_TWO_X_POS;
            RIGHT_HERO.x = RIGHT_HERO_FOR_TWO_X_POS;
            m_LeftHeroPic.transform.localPosition = new Vector3(LEFT_HERO.x, m_Left.transform.localPosition.y, m_Left.transform.localPosition.z);
            m_RightHeroPic.transform.localPosition = new Vector3(RIGHT_HERO.x, m_Right.transform.localPosition.y, m_Right.transform.localPosition.z);
        }
        else if ((!isHavePos[0] || !isHavePos[2]) && (isHavePos[1]))
        {
            // Reached only when the middle has a HERO line and neither side has one, because every
            // case with a side set was taken by the branches above.
            MID_HERO.x = MID_HERO_FOR_ONE_X_POS;
            m_MidHeroPic.transform.localPosition = new Vector3(MID_HERO.x, m_Mid.transform.localPosition.y, m_Mid.transform.localPosition.z);
        }
        else
        {
            LEFT_HERO.x = LEFT_HERO_FOR_THREE_X_POS;
            MID_HERO.x = MID_HERO_FOR_THREE_X_POS;
            RIGHT_HERO.x = RIGHT_HERO_FOR_THREE_X_POS;
            m_LeftHeroPic.transform.localPosition = new Vector3(LEFT_HERO.x, m_Left.transform.localPosition.y, m_Left.transform.localPosition.z);
            m_MidHeroPic.transform.localPosition = new Vector3(MID_HERO.x, m_Mid.transform.localPosition.y, m_Mid.transform.localPosition.z);
            m_RightHeroPic.transform.localPosition = new Vector3(RIGHT_HERO.x, m_Right.transform.localPosition.y, m_Right.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Set the hero position according to face position.
    /// </summary>
    private void SetHeroPosByFace(_HERODATA_ HeroData, UISprite HeroPic, UISprite EmoticonsPic)
    {
        // Needs hero data with at least one face coordinate. nFacePos[0] is compared with half the
        // picture width, and nFacePos[1] is used only for the emoticon.
        if (HeroData == null || HeroData.nFacePos.Length <= 0)
        {
            return;
        }

        // The picture is shifted by the face's distance from its horizontal centre. For example,
        // width 600 gives a half of 300, face x 350 gives _x 50, and a picture at x -353 moves to
        // -403. A face left of centre gives a negative _x and moves the picture right instead.
        int m_HeroWidthHalf = HeroPic.width / 2;
        int _x = HeroData.nFacePos[0] - m_HeroWidthHalf;
        HeroPic.transform.localPosition = new Vector3(HeroPic.transform.localPosition.x - _x, HeroPic.transform.localPosition.y, HeroPic.transform.localPosition.z);

        // The position of emoticons.
        if (HeroData.nFacePos.Length <= 1)
        {
            // With only an x coordinate, the picture moves but the emoticon keeps its current
            // position.
            return;
        }

        // The emoticon goes 100 to the right and 100 above the computed face point, keeping its z.
        // With _x 50, picture height 800 and face y 200, exp_y is 600 and the emoticon lands at
        // (150, 700).
        float exp_x = HeroData.nFacePos[0] - m_HeroWidthHalf;
        float exp_y = HeroPic.height - HeroData.nFacePos[1];
        EmoticonsPic.transform.localPosition = new Vector3(exp_x + 100, exp_y + 100, EmoticonsPic.transform.localPosition.z);
    }

    /// <summary>
    /// Initialize.
    /// </summary>
    void Init(List<_DIALOG_> aDialogList, Action aOnBack)
    {
        // Guard for an empty list. Close still runs the callback and destroys the window.
        if (aDialogList.Count <= 0)
        {
            Close();
            return;
        }

        // Captured before any shake tween can move the menu, so later shakes and the per-line
        // reset all return to the prefab's layout position.
        MenuOriginPos = m_MenuTweenPos.transform.localPosition;

        // Close all object.
        m_DialogObj.SetActive(false);
        // Every tween is disabled and all emoticon sprites are cleared. Both flash overlays are
        // then switched on at alpha 0, so the screen effects in ShowEffect only need to tween
        // alpha and never have to activate them.
        m_MenuTweenPos.enabled = false;
        m_LeftHeroEmoticonsPic.spriteName = string.Empty;
        m_LeftHeroTweenA.enabled = false;
        m_LeftHeroTweenP.enabled = false;
        m_MidHeroEmoticonsPic.spriteName = string.Empty;
        m_MidHeroTweenA.enabled = false;
        m_MidHeroTweenP.enabled = false;
        m_RightHeroEmoticonsPic.spriteName = string.Empty;
        m_RightHeroTweenA.enabled = false;
        m_RightHeroTweenP.enabled = false;
        m_EffectBlackTweenA.enabled = false;
        m_EffectWhiteTweenA.enabled = false;
        // Opacity to zero.
        m_EffectBlack.alpha = 0;
        m_EffectBlack.gameObject.SetActive(true);
        m_EffectWhite.alpha = 0;
        m_EffectWhite.gameObject.SetActive(true);

        // m_NowDialog starts null, so ShowTalk treats the first line as having no previous speaker
        // and always sets its background.
        OnBack = aOnBack;
        m_NowDialog = null;
        m_bShowing = false;

        // Start.
        gameObject.SetActive(true);
        m_TitleObj.SetActive(false);
        m_Left.SetActive(false);
        m_Mid.SetActive(false);
        m_Right.SetActive(false);
        // The next-line click stays unbound until ShowEffect finishes the first line. The other
        // buttons work from the start.
        UIEventListener.Get(m_NextBtn).onClick = null;
        UIEventListener.Get(m_AutoBtn).onClick = ClickAuto;
        UIEventListener.Get(m_LogBtn).onClick = ClickLog;

        UIEventListener.Get(m_SkipBtn).onClick = this.OnClickSkip;

        UIEventListener.Get(m_DialogMask).onClick = this.OnClickMask;

        m_SceneEffect = GetComponent<SceneEffect>();

        m_NowDialogIndex = 0;
        m_DialogList = aDialogList;

        // SetHeroPos has to run before ShowTalk, because the cut-ins and ObjCutOut read the
        // LEFT_HERO, MID_HERO and RIGHT_HERO values it sets.
        var nextDialog = m_DialogList[m_NowDialogIndex];
        SetHeroPos();
        AddLog(nextDialog);
        ShowTalk(nextDialog);




        // ShowTalk sets m_NowDialog synchronously, so this reads the first line's id. The save
        // message is sent only while the main screen exists, and only when the player's
        // saved-dialog list has no entry for that id, using IsNowDialogSaved as the match test.
        if (m_NowDialog != null && MainScreenControll.g_Instance != null && !GData.PlayerParams.m_DBDialogDataList.Any(IsNowDialogSaved))
        {
            C2M_SaveDialogData Msg = new C2M_SaveDialogData(); //대화보기완료후 신호보내기
            Msg.unDialogXmlID = m_NowDialog.id;
            MainScreenControll.g_Instance.PostPacket(Msg, true);
        }
       
    }



    // Click the AUTO button.
    public void ClickAuto(GameObject go)
    {
        // Each click stops the earlier AutoDialog and starts a new one with the flag's current
        // value. Turning auto off starts a loop that exits at once.
        isAutoDialog = !isAutoDialog;
        // The button picture is updated before the coroutine swap, so it shows the new state even
        // in the frame where the old loop is stopped.
        ChangeAutoStateColor();
        if (m_AutoDialogCoroutine != null)
        {
            StopCoroutine(m_AutoDialogCoroutine);
        }
        m_AutoDialogCoroutine = StartCoroutine(AutoDialog(isAutoDialog));
    }
    // Change the color of AUTO sprite.
    private void ChangeAutoStateColor()
    {
        // ClickLog also calls this after clearing the flag, so the picture follows every change to
        // isAutoDialog.
        m_AutoBtnBG.spriteName = isAutoDialog == true ? "auto_p" : "auto_n";
    }

    /// <summary>
    /// Log button
    /// </summary>
    /// <param name="go"></param>
    private void ClickLog(GameObject go)
    {
        // Opening the log clears the auto flag. A running AutoDialog loop keeps ticking but skips
        // CheckNext until auto is switched on again, which happens on the next press of AUTO
        // because that press toggles the now-false flag back to true.
        isAutoDialog = false;
        ChangeAutoStateColor();
        isOpenLog = true;
        OpenOrCloseLog();
    }

    /// <summary>
    /// Close dialog log.
    /// </summary>
    private void OpenOrCloseLog()
    {
        // The only place the log panel's visibility is set. ClickLog sets isOpenLog to true and
        // OnClickMask sets it to false.
        m_DialogLogObj.SetActive(isOpenLog);
    }
    /// <summary>
    /// Add the dialog next to the log.
    /// </summary>
    /// <param name="nextDialog">Next dialog.</param>
    private void AddLog(_DIALOG_ nextDialog)
    {
        // The template is loaded once, inactive and parented to the window, so it never appears
        // among the entries. Later calls only clone it.
        if (m_DialogLogUnitCache == null)
        {
            m_DialogLogUnitCache = GData.dataLoadManager.LoadUI<DialogLogUnit>("THSGUIEx/DialogWnd/DialogLogUnit");
            m_DialogLogUnitCache.transform.parent = transform;
            m_DialogLogUnitCache.transform.localPosition = new Vector3(0, 0, 0);
            m_DialogLogUnitCache.gameObject.SetActive(false);
        }

        // Each clone starts inactive like its template and is activated before it joins the grid.
        var CDialogLogUnit = Instantiate(m_DialogLogUnitCache);
        // The template is inactive, and so is its clone until it is turned on here.
        CDialogLogUnit.gameObject.SetActive(true);
        // The entry is parented to the grid before Reposition, so the new entry is laid out in
        // order with the earlier ones.
        CDialogLogUnit.transform.parent = m_DialogLogGrid.transform;
        CDialogLogUnit.transform.localPosition = Vector3.zero;
        CDialogLogUnit.SetData(nextDialog);
        m_DialogLogUnitList.Add(CDialogLogUnit);
        // The grid is laid out again after every addition, so the list stays ordered even while
        // the log panel is open.
        m_DialogLogGrid.Reposition();
    }

    /// <summary>
    /// Click the width object. Input.
    /// </summary>
    /// <param name="go"></param>
    private void ClickTalk(GameObject go)
    {
        // Clicks are ignored while a line is still animating. m_BShowing is set in ShowTalk and
        // cleared at the end of ShowEffect, which is also where this handler is bound again.
        if (m_bShowing)
        {
            return;
        }
        GData.PlayAudioClip("001f");
        CheckNext();
    }

    /// <summary>
    /// Advances one line. Reaching the end of the list, or finding a null entry, ends the
    /// conversation through Close, so OnBack always runs when the list is exhausted. Both ClickTalk
    /// and the AutoDialog loop come through here.
    /// </summary>
    private void CheckNext()
    {
        // Next dialog plus.
        int next = m_NowDialogIndex + 1;
        // If the next dialog is more than the whole, close the dialog window.
        if (next >= m_DialogList.Count)
        {
            // For example, with 5 lines and the index at 4, next is 5, which is not below the
            // count, so the window closes.
            Close();
            return;
        }

        // Add log.
        m_NowDialogIndex = next;
        _DIALOG_ nextDialog = m_DialogList[m_NowDialogIndex];
        // A null entry ends the conversation the same way as passing the end of the list.
        if (nextDialog == null)
        {
            Close();
            return;
        }

        // The click is unbound while the new line plays, as in Init; ShowEffect binds it again
        // when the line is done.
        UIEventListener.Get(m_NextBtn).onClick = null;

        // The log gets the line before it is shown, so it can be read while the line is still
        // animating.
        AddLog(nextDialog);
        ShowTalk(nextDialog);
    } 

    // Show the words.
    private void ShowTalk(_DIALOG_ nextDialog)
    {
        // A null line closes the window, so the callback runs rather than leaving an empty dialog
        // on screen.
        if (nextDialog == null)
        {
            Close();
            return;
        }

        // Each line starts by restoring the menu and hiding the introduction panel and the side
        // sprites. A STATEMENT line swaps the menu and introduction back in WaitForCutIn, and one
        // background shows the sprites again in SetBackgroundEffect.
        m_MenuTweenPos.gameObject.SetActive(true);
        m_Introduction.SetActive(false);
        m_LeftWaterBackgroundSprite.SetActive(false);
        m_RightWaterBackgroundSprite.SetActive(false);

        // Stops the previous statement's scroll so it doesn't keep moving the slider under the new
        // line.
        if (m_ScrolDialogueCoroutine != null)
        {
            StopCoroutine(m_ScrolDialogueCoroutine);
        }

       
        // The music changes only for lines that name a track. Otherwise the current music keeps
        // playing across lines.
        if (!string.IsNullOrEmpty(nextDialog.stBGM))
        {
            StartCoroutine(GData.SetBGM(nextDialog.stBGM, true));
        }

        // Locks ClickTalk until ShowEffect finishes this line.
        m_bShowing = true;
        // Set when an exit tween has started, so WaitForCutOut waits CUT_TIME before placing the
        // next speaker.
        bool AnimatedOut = false;   // Does it run the animation of out.
        // Exits are worked out from the previous line (m_NowDialog) against the new one. The first
        // line has no previous line and skips this part.
        if (m_NowDialog != null)
        {
            // Clear or not
            if (m_NowDialog.bForceOut)
            {
                // A forced exit removes the previous HERO or PLAYER speaker from its slot, using
                // the exit mode stored for that slot.
                if (m_NowDialog.cHeroType == _DIALOG_.HeroType.HERO
                || m_NowDialog.cHeroType == _DIALOG_.HeroType.PLAYER)
                {
                    AnimatedOut = ObjCutOut(m_NowDialog.cPos);
                }
            }

            // Change the colors of the pictures.
            if (nextDialog.cHeroType == _DIALOG_.HeroType.INDEX)
            {
                // INDEX lines have no speaker. Every fully opaque picture and its emoticon are
                // dimmed to gray, and all three containers move to the rear depths (-6, -5, -6).
                if (m_LeftHeroPic.alpha == 1)
                {
                    m_LeftHeroPic.color = m_LeftHeroEmoticonsPic.color = Color.gray;
                }
                if (m_RightHeroPic.alpha == 1)
                {
                    m_RightHeroPic.color = m_RightHeroEmoticonsPic.color = Color.gray;
                }
                if (m_MidHeroPic.alpha == 1)
                {
                    m_MidHeroPic.color = m_MidHeroEmoticonsPic.color = Color.gray;
                }

                m_Left.transform.localPosition = new Vector3(m_Left.transform.localPosition.x, m_Left.transform.localPosition.y, REAR_Z);
                m_Mid.transform.localPosition = new Vector3(m_Mid.transform.localPosition.x, m_Mid.transform.localPosition.y, REAR_Z + 1);
                m_Right.transform.localPosition = new Vector3(m_Right.transform.localPosition.x, m_Right.transform.localPosition.y, REAR_Z);
            }
            else if (m_NowDialog.cHeroType == _DIALOG_.HeroType.HERO)
            {
                // After a HERO line, only the first visible slot in left, right, middle order is
                // examined. A slot counts as visible when its moving object is on screen (x above
                // -640 for left, x below 640 for right, y at least -360 for the middle) and its
                // picture isn't fully transparent.
                if (m_LeftHero.transform.localPosition.x > -640 && m_LeftHeroPic.alpha != 0)
                {
                    // A different hero arriving in this slot pushes out the current one, unless
                    // the forced exit above already animated this same slot. The outgoing picture
                    // goes to z -1 for the exit.
                    if (nextDialog.cPos == _DIALOG_.Pos.LEFT && m_uLeftHeroGID != nextDialog.uHGID)
                    {
                        if (m_NowDialog.cPos != nextDialog.cPos || !AnimatedOut)
                        {
                            AnimatedOut = ObjCutOut(nextDialog.cPos);
                        }
                        m_LeftHeroPic.transform.localPosition = new Vector3(m_LeftHeroPic.transform.localPosition.x, m_LeftHeroPic.transform.localPosition.y, FRONT_Z + 10);
                    }
                    else if (nextDialog.cPos != _DIALOG_.Pos.LEFT && m_uLeftHeroGID == nextDialog.uHGID)
                    {
                        // The same hero speaking from another slot leaves the left slot first, so
                        // it doesn't stay in two places at once.
                        AnimatedOut = ObjCutOut(_DIALOG_.Pos.LEFT);
                    }
                }
                else if (m_RightHero.transform.localPosition.x < 640 && m_RightHeroPic.alpha != 0)
                {
                    // The right slot is checked the same way as the left, against the right id and
                    // the x below 640 on-screen test.
                    if (nextDialog.cPos == _DIALOG_.Pos.RIGHT && m_uRightHeroGID != nextDialog.uHGID)
                    {
                        if (m_NowDialog.cPos != nextDialog.cPos || !AnimatedOut)
                        {
                            AnimatedOut = ObjCutOut(nextDialog.cPos);
                        }
                        m_RightHeroPic.transform.localPosition = new Vector3(m_RightHeroPic.transform.localPosition.x, m_RightHeroPic.transform.localPosition.y, FRONT_Z + 10);
                    }
                    else if (nextDialog.cPos != _DIALOG_.Pos.RIGHT && m_uRightHeroGID == nextDialog.uHGID)
                    {
                        AnimatedOut = ObjCutOut(_DIALOG_.Pos.RIGHT);
                    }
                }
                else if (m_MidHero.transform.localPosition.y >= -360 && m_MidHeroPic.alpha != 0)
                {
                    // The middle slot is checked the same way, with a y test instead of x because
                    // the middle exits downward.
                    if (nextDialog.cPos == _DIALOG_.Pos.MID && m_uMidHeroGID != nextDialog.uHGID)
                    {
                        if (m_NowDialog.cPos != nextDialog.cPos || !AnimatedOut)
                        {
                            AnimatedOut = ObjCutOut(nextDialog.cPos);
                        }
                        m_MidHeroPic.transform.localPosition = new Vector3(m_Mid.transform.localPosition.x, m_Mid.transform.localPosition.y, FRONT_Z + 10);
                    }
                    else if (nextDialog.cPos != _DIALOG_.Pos.MID && m_uMidHeroGID == nextDialog.uHGID)
                    {
                        AnimatedOut = ObjCutOut(_DIALOG_.Pos.MID);
                    }
                }
            }
        }

        // Change the background picture.
        if (m_NowDialog == null || m_NowDialog.pBGAtlas != nextDialog.pBGAtlas || m_NowDialog.pBGPic != nextDialog.pBGPic)
        {
            // The background is reloaded only when its atlas or sprite name changes. The first
            // line always sets it, and a repeated background keeps its running effects.
            SetBG(nextDialog);
        }

        // The scene effect is handed over on every line, whether or not it changed.
        m_SceneEffect.SetData(nextDialog.stSceneEffect, transform);

        // m_NowDialog is updated before the coroutine starts, so any older chain that is still
        // waiting sees a different line and stops.
        m_NowDialog = nextDialog;
        // Snaps the menu back from any shake left unfinished by the previous line.
        m_MenuTweenPos.transform.localPosition = MenuOriginPos;

        StartCoroutine(WaitForCutOut(nextDialog, AnimatedOut));

    }

    /// <summary>
    /// Handle for the statement scroll, kept so ShowTalk can stop it when the next line starts.
    /// </summary>
    Coroutine m_ScrolDialogueCoroutine;

    IEnumerator ScrolDialogue( _DIALOG_.Effect effect)
    {
        // For the scroll effect, the slider starts at 0, waits one second, then rises by 0.005
        // every 0.05 seconds. That is 0.1 per second, so it takes about ten more seconds to reach
        // 1.
        if (effect == _DIALOG_.Effect.SCROL_SCENE_DIALOGUE)
        {
            m_Slider.value = 0f;
            yield return new WaitForSeconds(1);

            while (m_Slider.value != 1)
            {
                yield return new WaitForSeconds(0.05f);
                m_Slider.value += 0.005f;
            }
        }
        else
        {
            // Any other effect parks the slider in the middle, at 0.5.
            m_Slider.value = 0.5f;
        }
    }


    // Change the background picture.
    private void SetBG(_DIALOG_ aDialog)
    {
        if (aDialog == null)
        {
            return;
        }

        // Both an atlas and a sprite name are needed. MakePixelPerfect then sizes the sprite to
        // its image, and a white tint shows it unchanged.
        if (!string.IsNullOrEmpty(aDialog.pBGAtlas) && !string.IsNullOrEmpty(aDialog.pBGPic))
        {
            m_DialogBG.atlas = GData.dataLoadManager.LoadAtlas(aDialog.pBGAtlas);
            m_DialogBG.spriteName = aDialog.pBGPic;
            m_DialogBG.MakePixelPerfect();
            m_DialogBG.color = Color.white;
        }
        // try change by default
        else
        {
            // Missing background data falls back to a fixed sprite, sized 1600 by 1200 and tinted
            // black.
            m_DialogBG.atlas = GData.dataLoadManager.LoadAtlas("Atlas/MapWndUI02/MapWndUI02");
            m_DialogBG.spriteName = "003";
            m_DialogBG.height = 1200;
            m_DialogBG.width = 1600;
            m_DialogBG.color = Color.black;
        }

        // The effects follow the sprite name, so an empty or null name only clears the previous
        // effects.
        SetBackgroundEffect(aDialog.pBGPic);
    }

    
    /// <summary>
    /// Effect objects made for the current background. They are removed as a set whenever the
    /// background changes.
    /// </summary>
    List<GameObject> m_BackgroundEffectObjectList = new List<GameObject>();

    void SetBackgroundEffect(string stBackgroundPicture)
    {

        // The old effects are destroyed immediately rather than at the end of the frame, so the
        // old and new sets don't overlap for a frame.
        foreach (var item in m_BackgroundEffectObjectList)
        {
            DestroyImmediate(item);
        }
        m_BackgroundEffectObjectList.Clear();

        // Only three background names carry effects. The positions are local to the window, in
        // front at z -10 or -1, and unknown names add nothing.
        switch (stBackgroundPicture)
        {
            case "maptutor":

                //Set Background Effect
                m_BackgroundEffectObjectList.Add(GData.CreateEffectObject("Data/par/Sys_effect/sys_lamp_menu", transform, 0f, new Vector3(0, 0, -1f), null, null, "Main"));
                break;
            case "maphero":

                //Set Background Effect
                m_BackgroundEffectObjectList.Add(GData.CreateEffectObject("Data/par/Sys_effect/sys_light0", transform, 0f, new Vector3(-60 , -310f , -10f), null, null, "Main"));
                m_BackgroundEffectObjectList.Add(GData.CreateEffectObject("Data/par/Sys_effect/sys_light0", transform, 0f, new Vector3(-20, -325f, -10f), null, null, "Main"));
                m_BackgroundEffectObjectList.Add(GData.CreateEffectObject("Data/par/Sys_effect/sys_light0", transform, 0f, new Vector3(20, -325f, -10f), null, null, "Main"));
                m_BackgroundEffectObjectList.Add(GData.CreateEffectObject("Data/par/Sys_effect/sys_light0", transform, 0f, new Vector3(60, -310f, -10f), null, null, "Main"));

                m_BackgroundEffectObjectList.Add(GData.CreateEffectObject("Data/par/Sys_effect/sys_light2", transform, 0f, new Vector3(-465 , 240f , -10f),new Vector3(0f,0f,310f), null, "Main"));
                m_BackgroundEffectObjectList.Add(GData.CreateEffectObject("Data/par/Sys_effect/sys_light2", transform, 0f, new Vector3(-420 , 260f , -10f),new Vector3(0f,0f,350f), null, "Main"));
                m_BackgroundEffectObjectList.Add(GData.CreateEffectObject("Data/par/Sys_effect/sys_light2", transform, 0f, new Vector3(465, 240, -10f), new Vector3(0f,180f,310f), null, "Main"));
                m_BackgroundEffectObjectList.Add(GData.CreateEffectObject("Data/par/Sys_effect/sys_light2", transform, 0f, new Vector3(420, 260, -10f), new Vector3(0f,180f,350f), null, "Main"));

                m_BackgroundEffectObjectList.Add(GData.CreateEffectObject("Data/par/Sys_effect/sys_call02a2", transform, 0f, new Vector3(0, 0, -10f), null, null, "Main"));
                break;
            case "mapweapon":

                //Set Background Effect
                m_BackgroundEffectObjectList.Add(GData.CreateEffectObject("Data/par/Sys_effect/sys_call02", transform, 0f, new Vector3(0, -360 , -10f), null, null, "Main"));
                m_BackgroundEffectObjectList.Add(GData.CreateEffectObject("Data/par/Sys_effect/sys_call02a", transform, 0f, new Vector3(0, 20 , -10f), null, null, "Main"));
                m_BackgroundEffectObjectList.Add(GData.CreateEffectObject("Data/par/Sys_effect/sys_call01", transform, 0f, new Vector3(0, -160 , -10f), null, null, "Main"));
                m_BackgroundEffectObjectList.Add(GData.CreateEffectObject("Data/par/Sys_effect/sys_call02b", transform, 0f, new Vector3(0, 120 , -10f), null, null, "Main"));
                // Only this background shows the two side sprites, and ShowTalk hides them again
                // at the start of the next line.
                m_LeftWaterBackgroundSprite.SetActive(true);
                m_RightWaterBackgroundSprite.SetActive(true);
                break;
        }
    }

    #region Cut in/out

    /// <summary>
    /// Out.
    /// </summary>
    private bool ObjCutOut(_DIALOG_.Pos ePos)
    {
        // Returns whether a tween was started, so callers know to wait CUT_TIME before the next
        // speaker comes in. The instant mode returns false.
        Vector3 originPos = Vector3.zero;
        bool AnimatedOut = false;
        switch (ePos)
        {
            case _DIALOG_.Pos.LEFT:  // Left
                // The slot is first snapped back to its resting position so that every exit starts
                // from the same place. For the left slot that is (-353, -360), keeping the
                // object's own z.
                originPos = new Vector3(LEFT_HERO.x, LEFT_HERO.y, m_LeftHero.transform.localPosition.z);
                if (LeftCutOut == 1)    // Slide
                {
                    // Slide: the picture is forced opaque and the object moves 1280 to the left
                    // over CUT_TIME, from x -353 to -1633. That fails the x above -640 on-screen
                    // test used elsewhere.
                    m_LeftHeroTweenA.enabled = false;
                    m_LeftHeroPic.alpha = 1;
                    m_LeftHero.transform.localPosition = originPos;
                    m_LeftHeroTweenP.from = originPos;
                    m_LeftHeroTweenP.to = originPos - new Vector3(1280f, 0, 0);
                    m_LeftHeroTweenP.duration = CUT_TIME;
                    m_LeftHeroTweenP.ResetToBeginning();
                    m_LeftHeroTweenP.PlayForward();
                    AnimatedOut = true;
                }
                else if (LeftCutOut == 2) // Fainting
                {
                    // Fade: the position stays at rest and the alpha tween runs from 1 to 0 over
                    // CUT_TIME.
                    m_LeftHeroTweenP.enabled = false;
                    m_LeftHero.transform.localPosition = originPos;
                    m_LeftHeroTweenA.from = 1f;
                    m_LeftHeroTweenA.to = 0f;
                    m_LeftHeroTweenA.duration = CUT_TIME;
                    m_LeftHeroTweenA.ResetToBeginning();
                    m_LeftHeroTweenA.PlayForward();

                    AnimatedOut = true;
                }
                else    // No animation.
                {
                    // Instant: both tweens stop and the picture's alpha is set to 0, which the
                    // visibility checks treat as gone.
                    m_LeftHeroTweenP.enabled = false;
                    m_LeftHero.transform.localPosition = originPos;
                    m_LeftHeroTweenA.enabled = false;
                    m_LeftHeroPic.alpha = 0;
                }
                break;
            case _DIALOG_.Pos.MID:  // Mid
                originPos = new Vector3(MID_HERO.x, MID_HERO.y, m_MidHero.transform.localPosition.z);
                if (MidCutOut == 1)    // Slide
                {
                    m_MidHeroTweenA.enabled = false;
                    m_MidHeroPic.alpha = 1;
                    m_MidHero.transform.localPosition = originPos;
                    m_MidHeroTweenP.from = originPos;
                    // The middle slides down by 720, from y -360 to -1080, below the y at least
                    // -360 test.
                    m_MidHeroTweenP.to = originPos - new Vector3(0, 720f, 0);
                    m_MidHeroTweenP.duration = CUT_TIME;
                    m_MidHeroTweenP.ResetToBeginning();
                    m_MidHeroTweenP.PlayForward();
                    AnimatedOut = true;
                }
                else if (MidCutOut == 2) // Fainting
                {
                    m_MidHeroTweenP.enabled = false;
                    m_MidHero.transform.localPosition = originPos;
                    m_MidHeroTweenA.from = 1f;
                    m_MidHeroTweenA.to = 0f;
                    m_MidHeroTweenA.duration = CUT_TIME;
                    m_MidHeroTweenA.ResetToBeginning();
                    m_MidHeroTweenA.PlayForward();

                    AnimatedOut = true;
                }
                else    // No animation.
                {
                    m_MidHeroTweenP.enabled = false;
                    m_MidHero.transform.localPosition = originPos;
                    m_MidHeroTweenA.enabled = false;
                    m_MidHeroPic.alpha = 0;
                }

                break;
            case _DIALOG_.Pos.RIGHT:  // Right
                originPos = new Vector3(RIGHT_HERO.x, RIGHT_HERO.y, m_RightHero.transform.localPosition.z);
                if (RightCutOut == 1)    // Slide
                {
                    m_RightHeroTweenA.enabled = false;
                    m_RightHeroPic.alpha = 1;
                    m_RightHero.transform.localPosition = originPos;
                    m_RightHeroTweenP.from = originPos;
                    // The right slot slides to the right by 1280, from x 345 to 1625, past the x
                    // below 640 test.
                    m_RightHeroTweenP.to = originPos + new Vector3(1280f, 0, 0);
                    m_RightHeroTweenP.duration = CUT_TIME;
                    m_RightHeroTweenP.ResetToBeginning();
                    m_RightHeroTweenP.PlayForward();
                    AnimatedOut = true;
                }
                else if (RightCutOut == 2) // Fainting
                {
                    m_RightHeroTweenP.enabled = false;
                    m_RightHero.transform.localPosition = originPos;
                    m_RightHeroTweenA.from = 1f;
                    m_RightHeroTweenA.to = 0f;
                    m_RightHeroTweenA.duration = CUT_TIME;
                    m_RightHeroTweenA.ResetToBeginning();
                    m_RightHeroTweenA.PlayForward();

                    AnimatedOut = true;
                }
                else    // No animation.
                {
                    m_RightHeroTweenP.enabled = false;
                    m_RightHero.transform.localPosition = originPos;
                    m_RightHeroTweenA.enabled = false;
                    m_RightHeroPic.alpha = 0;
                }
                break;
        }

        return AnimatedOut;
    }

    #endregion

    // Emoji's name in the sky.
    private string EmoticonsPicName(_DIALOG_.EmoticonsType type)
    {
        // Maps each emoticon type to a sprite name in the emoticon sprite's current atlas. None
        // and any unlisted value give an empty string, but the callers hide the emoticon for None
        // before calling here.
        if (type == _DIALOG_.EmoticonsType.Angry)
        {
            return "emoticons_angry";
        }
        else if (type == _DIALOG_.EmoticonsType.Happy)
        {
            return "emoticons_happy";
        }
        else if (type == _DIALOG_.EmoticonsType.ThreeLines)
        {
            return "emoticons_threelines";
        }
        else if (type == _DIALOG_.EmoticonsType.Dizziness)
        {
            return "emoticons_dizziness";
        }
        else if (type == _DIALOG_.EmoticonsType.Sweat)
        {
            return "emoticons_sweat";
        }
        else if (type == _DIALOG_.EmoticonsType.ForHitting)
        {
            return "emoticons_for_hitting";
        }
        else if (type == _DIALOG_.EmoticonsType.Exclamation)
        {
            return "emoticons_exclamation";
        }
        else if (type == _DIALOG_.EmoticonsType.Heartbreak)
        {
            return "emoticons_heartbreak";
        }
        else if (type == _DIALOG_.EmoticonsType.Shiny)
        {
            return "emoticons_shiny";
        }
        else if (type == _DIALOG_.EmoticonsType.Sleep)
        {
            return "emoticons_sleep";
        }
        else if (type == _DIALOG_.EmoticonsType.Insects)
        {
            return "emoticons_insects";
        }
        else if (type == _DIALOG_.EmoticonsType.Crow)
        {
            return "emoticons_crow";
        }
        else if (type == _DIALOG_.EmoticonsType.Ghost)
        {
            return "emoticons_ghost";
        }
        else if (type == _DIALOG_.EmoticonsType.Fever)
        {
            return "emoticons_fever";
        }
        else if (type == _DIALOG_.EmoticonsType.Cold)
        {
            return "emoticons_cold";
        }
        else if (type == _DIALOG_.EmoticonsType.Cry)
        {
            return "emoticons_cry";
        }
        else if (type == _DIALOG_.EmoticonsType.Dot)
        {
            return "emoticons_dot";
        }
        else if (type == _DIALOG_.EmoticonsType.QuestionMark)
        {
            return "emoticons_q_mark";
        }
        else if (type == _DIALOG_.EmoticonsType.Singing)
        {
            return "emoticons_singing";
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Runs until ClickAuto stops it with StopCoroutine or the window is destroyed, which also ends
    /// its coroutines.
    /// </summary>
    private IEnumerator AutoDialog(bool isAuto)
    {
        // isAuto is fixed when the coroutine starts, so a loop started with false ends at once. A
        // loop started with true advances immediately, then again every AutoSpec (3) seconds while
        // isAutoDialog stays set.
        while (isAuto)
        {
            if (isAutoDialog == true)
            {
                CheckNext();
                
            }
            // The wait runs even while the flag is cleared, so turning auto back on by other means
            // resumes within one interval.
            yield return new WaitForSeconds(AutoSpec);//텍스트변경된후 다음 간격
        }

    }

    /// <summary>
    /// Cut out.
    /// </summary>
    /// <param name="aDialog">Dialog.</param>
    /// <param name="AnimatedOut">Does it exsit the out animation.</param>
    private IEnumerator WaitForCutOut(_DIALOG_ aDialog, bool AnimatedOut)
    {
        // Waits out an exit tween so the new speaker isn't placed while the old one is still
        // leaving.
        if (AnimatedOut)
        {
            yield return new WaitForSeconds(CUT_TIME);
        }

        // If other window exit and click happened. The dialog hasn't change.
        if (m_NowDialog == null || m_NowDialog != aDialog)
        {
            // A newer line has replaced m_NowDialog during the wait, so this chain stops and the
            // newer one carries on.
            yield break;
        }

        // Set when a cut-in tween starts, which makes WaitForCutIn wait CUT_TIME before showing
        // the text.
        bool AnimatedIn = false;
        // No hero.
        if (m_NowDialog.cHeroType == _DIALOG_.HeroType.INDEX)
        {

        }
        // Pictures, have no talker name.
        else if (m_NowDialog.cHeroType == _DIALOG_.HeroType.INTRODUCTION)    
        {
            // INTRODUCTION lines bring in the title bar: it slides in from 362 to the left, fades
            // in, or appears at once, depending on cCutIn.
            m_TitleObj.gameObject.SetActive(true);
            Vector3 originPos = m_TitleObj.transform.localPosition;

            if (m_NowDialog.cCutIn == _DIALOG_.Cut.CUT_IN_OUT)
            {
                m_TitleTweenA.enabled = false;
                // The offset is subtracted from the current position and tweened back, so the bar
                // ends exactly where it started.
                m_TitleObj.transform.localPosition -= new Vector3(362, 0, 0);
                m_TitleTweenP.from = m_TitleObj.transform.localPosition;
                m_TitleTweenP.to = originPos;
                m_TitleTweenP.duration = CUT_TIME;
                m_TitleTweenP.ResetToBeginning();
                m_TitleTweenP.PlayForward();
                AnimatedIn = true;
            }
            else if (m_NowDialog.cCutIn == _DIALOG_.Cut.ORIGIN_SPOT_ALPHA)
            {
                m_TitleTweenP.enabled = false;
                m_TitleTweenA.from = 0f;
                m_TitleTweenA.to = 1f;
                m_TitleTweenA.duration = CUT_TIME;
                m_TitleTweenA.ResetToBeginning();
                m_TitleTweenA.PlayForward();
                AnimatedIn = true;
            }
            else
            {
                m_TitleTweenP.enabled = false;
                m_TitleTweenA.enabled = false;
            }
        }
        else if (m_NowDialog.cHeroType == _DIALOG_.HeroType.PLAYER)    // User.
        {
            // PLAYER lines have no picture of their own, so every visible hero and its shown
            // emoticon are dimmed, using the same visibility tests as ShowTalk.
            if (m_LeftHeroPic.atlas != null && m_LeftHeroPic.alpha != 0)
            {
                if (m_LeftHero.transform.localPosition.x > -640)
                {
                    m_LeftHeroPic.color = Color.gray;
                    if (m_LeftHeroEmoticonsPic.gameObject.activeSelf)
                    {
                        m_LeftHeroEmoticonsPic.color = Color.gray;
                    }

                }
            }
            if (m_MidHeroPic.atlas != null && m_MidHeroPic.alpha != 0)
            {
                if (m_MidHero.transform.localPosition.y >= -360)
                {
                    m_MidHeroPic.color = Color.gray;
                    if (m_MidHeroEmoticonsPic.gameObject.activeSelf)
                    {
                        m_MidHeroEmoticonsPic.color = Color.gray;
                    }
                }
            }
            if (m_RightHeroPic.atlas != null && m_RightHeroPic.alpha != 0)
            {
                if (m_RightHero.transform.localPosition.x < 640)
                {
                    m_RightHeroPic.color = Color.gray;
                    if (m_RightHeroEmoticonsPic.gameObject.activeSelf)
                    {
                        m_RightHeroEmoticonsPic.color = Color.gray;
                    }
                }
            }
        }
        else if (m_NowDialog.cPos == _DIALOG_.Pos.LEFT)  // Left.
        {
            // Stores this line's exit mode for when ObjCutOut later removes the left speaker.
            LeftCutOut = (byte)m_NowDialog.cCutOut;

            // Left comes forward to z -11, the middle to -5 and the right to -6.
            m_Left.transform.localPosition = new Vector3(m_Left.transform.localPosition.x, m_Left.transform.localPosition.y, FRONT_Z);
            m_Mid.transform.localPosition = new Vector3(m_Mid.transform.localPosition.x, m_Mid.transform.localPosition.y, REAR_Z + 1);
            m_Right.transform.localPosition = new Vector3(m_Right.transform.localPosition.x, m_Right.transform.localPosition.y, REAR_Z);

            //If the talker not user.
            if (m_NowDialog.cHeroType != _DIALOG_.HeroType.PLAYER)
            {
                // If the GID and the picture of stand are different from the last time, change them.
                if ((m_uLeftHeroGID != m_NowDialog.uHGID || m_pLeftHeroSP != m_NowDialog.pHGPic))
                {
                    // Reset the position.
                    m_LeftHeroPic.transform.localPosition = new Vector3(LEFT_HERO.x, m_Left.transform.localPosition.y, m_Left.transform.localPosition.z);
                    // The cache update means a later line by the same hero with the same sprite
                    // keeps the current picture and its face offset untouched.
                    m_uLeftHeroGID = m_NowDialog.uHGID;
                    m_pLeftHeroSP = m_NowDialog.pHGPic;
                    // Id 0 keeps the previous atlas and sprite but still resets the position and
                    // updates the cached values.
                    if (m_NowDialog.uHGID != 0)
                    {
                        m_LeftHeroPic.atlas = GData.dataLoadManager.LoadAtlas("Data/MERC/face/" + m_NowDialog.uHGID + "/face");
                        m_LeftHeroPic.spriteName = m_NowDialog.pHGPic;
                        m_LeftHeroPic.MakePixelPerfect();
                    }

                    // Change the position according to the face position.
                    var heroData = _HERODATA_.GetData(m_NowDialog.uHGID);
                    // The face offset is applied only when hero data exists. Otherwise the picture
                    // stays at LEFT_HERO.x.
                    if (heroData != null)
                    {
                        SetHeroPosByFace(heroData, m_LeftHeroPic, m_LeftHeroEmoticonsPic);
                    }
                }

                // Add new emoji in the sky.
                if (m_NowDialog.cEmoticons == _DIALOG_.EmoticonsType.None)
                {
                    // None hides the emoticon. Any other type sets its sprite and shows it at the
                    // position last set by SetHeroPosByFace.
                    m_LeftHeroEmoticonsPic.gameObject.SetActive(false);
                }
                else
                {
                    string str = EmoticonsPicName(m_NowDialog.cEmoticons);
                    m_LeftHeroEmoticonsPic.spriteName = str;
                    m_LeftHeroEmoticonsPic.MakePixelPerfect();

                    m_LeftHeroEmoticonsPic.gameObject.SetActive(true);
                }

                // permit to out.
                m_LeftHeroPic.alpha = 1;
            }


            // To avoid the feight.
            m_LeftHero.gameObject.SetActive(true);

            // The speaker is shown white with its picture at z -11, and the other visible slots
            // are grayed. Each check skips a slot that has no atlas, has zero alpha, or has its
            // object off screen.
            if (m_LeftHeroPic.atlas != null && m_LeftHeroPic.alpha != 0)
            {
                if (m_LeftHero.transform.localPosition.x > -640)
                {
                    m_LeftHeroPic.color = Color.white;
                    m_LeftHeroPic.transform.localPosition = new Vector3(m_LeftHeroPic.transform.localPosition.x, m_LeftHeroPic.transform.localPosition.y, FRONT_Z);
                    if (m_LeftHeroEmoticonsPic.gameObject.activeSelf)
                    {
                        m_LeftHeroEmoticonsPic.color = Color.white;
                    }
                }
            }
            if (m_MidHeroPic.atlas != null && m_MidHeroPic.alpha != 0)
            {
                if (m_MidHero.transform.localPosition.y >= -360)
                {
                    m_MidHeroPic.color = Color.gray;
                    if (m_MidHeroEmoticonsPic.gameObject.activeSelf)
                    {
                        m_MidHeroEmoticonsPic.color = Color.gray;
                    }
                }
            }
            if (m_RightHeroPic.atlas != null && m_RightHeroPic.alpha != 0)
            {
                if (m_RightHero.transform.localPosition.x < 640)
                {
                    m_RightHeroPic.color = Color.gray;
                    if (m_RightHeroEmoticonsPic.gameObject.activeSelf)
                    {
                        m_RightHeroEmoticonsPic.color = Color.gray;
                    }
                }
            }


            // Add new in.
            Vector3 originPos = new Vector3(m_LeftHero.transform.localPosition.x, m_LeftHero.transform.localPosition.y, m_LeftHero.transform.localPosition.z);
            if (m_NowDialog.cCutIn == _DIALOG_.Cut.CUT_IN_OUT)
            {
                var heroData = _HERODATA_.GetData(m_NowDialog.uHGID);
                // The slide-in works out the face offset again so the object lands at LEFT_HERO.x
                // minus it. With LEFT_HERO.x -353 and _x 50, it starts at -1683 and ends at -403;
                // with no face data, _x is 0 and it ends at -353.
                int _x = (heroData == null || heroData.nFacePos.Length <= 0) ? 0 : heroData.nFacePos[0] - m_LeftHeroPic.width / 2;
                originPos = new Vector3(LEFT_HERO.x - _x, m_LeftHero.transform.localPosition.y, m_LeftHero.transform.localPosition.z);
                m_LeftHeroTweenA.enabled = false;
                m_LeftHeroPic.alpha = 1;
                m_LeftHero.transform.localPosition = originPos - new Vector3(1280f, 0, 0);
                m_LeftHeroTweenP.from = m_LeftHero.transform.localPosition;
                m_LeftHeroTweenP.to = originPos;
                m_LeftHeroTweenP.duration = CUT_TIME;
                m_LeftHeroTweenP.ResetToBeginning();
                m_LeftHeroTweenP.PlayForward();
                AnimatedIn = true;
            }
            else if (m_NowDialog.cCutIn == _DIALOG_.Cut.ORIGIN_SPOT_ALPHA)
            {
                // The fade-in keeps the current position and tweens alpha from 0 to 1 over
                // CUT_TIME.
                m_LeftHeroTweenP.enabled = false;
                m_LeftHero.transform.localPosition = originPos;
                m_LeftHeroTweenA.from = 0f;
                m_LeftHeroTweenA.to = 1f;
                m_LeftHeroTweenA.duration = CUT_TIME;
                m_LeftHeroTweenA.ResetToBeginning();
                m_LeftHeroTweenA.PlayForward();

                AnimatedIn = true;
            }
            else
            {
                // Without a cut-in, the speaker simply appears at full alpha in place.
                m_LeftHeroTweenP.enabled = false;
                m_LeftHero.transform.localPosition = originPos;
                m_LeftHeroTweenA.enabled = false;
                m_LeftHeroPic.alpha = 1;
            }
        }
        else if (m_NowDialog.cPos == _DIALOG_.Pos.RIGHT) // Right.
        {
            // Mirrors the left branch: the right comes forward to z -11, the left goes to -6 and
            // the middle to -5.
            RightCutOut = (byte)m_NowDialog.cCutOut;

            m_Left.transform.localPosition = new Vector3(m_Left.transform.localPosition.x, m_Left.transform.localPosition.y, REAR_Z);
            m_Mid.transform.localPosition = new Vector3(m_Mid.transform.localPosition.x, m_Mid.transform.localPosition.y, REAR_Z + 1);
            m_Right.transform.localPosition = new Vector3(m_Right.transform.localPosition.x, m_Right.transform.localPosition.y, FRONT_Z);

            //If the talker not user.
            if (m_NowDialog.cHeroType != _DIALOG_.HeroType.PLAYER)
            {
                // If the GID and the picture of stand are different from the last time, change them.
                if ((m_uRightHeroGID != m_NowDialog.uHGID || m_pRightHeroSP != m_NowDialog.pHGPic))
                {
                    // The picture goes back to RIGHT_HERO.x before the face offset is applied, so
                    // offsets don't pile up across hero changes.
                    m_RightHeroPic.transform.localPosition = new Vector3(RIGHT_HERO.x, m_Right.transform.localPosition.y, m_Right.transform.localPosition.z);
                    m_uRightHeroGID = m_NowDialog.uHGID;
                    m_pRightHeroSP = m_NowDialog.pHGPic;
                    if (m_NowDialog.uHGID != 0)
                    {
                        m_RightHeroPic.atlas = GData.dataLoadManager.LoadAtlas("Data/MERC/face/" + m_NowDialog.uHGID + "/face");
                        m_RightHeroPic.spriteName = m_NowDialog.pHGPic;
                        m_RightHeroPic.MakePixelPerfect();
                    }

                    // Change the position according to the face position.
                    var heroData = _HERODATA_.GetData(m_NowDialog.uHGID);
                    if (heroData != null)
                    {
                        SetHeroPosByFace(heroData, m_RightHeroPic, m_RightHeroEmoticonsPic);
                    }
                }
                if (m_NowDialog.cEmoticons == _DIALOG_.EmoticonsType.None)
                {
                    m_RightHeroEmoticonsPic.gameObject.SetActive(false);
                }
                else
                {
                    string str = EmoticonsPicName(m_NowDialog.cEmoticons);
                    m_RightHeroEmoticonsPic.spriteName = str;
                    m_RightHeroEmoticonsPic.MakePixelPerfect();

                    m_RightHeroEmoticonsPic.gameObject.SetActive(true);
                }

                m_RightHeroPic.alpha = 1;
            }


            // The picture and then the moving object are both activated before any tween, so the
            // speaker can't stay hidden from an earlier deactivation.
            m_RightHeroPic.gameObject.SetActive(true);

            if (m_LeftHeroPic.atlas != null && m_LeftHeroPic.alpha != 0)
            {
                if (m_LeftHero.transform.localPosition.x > -640)
                {
                    m_LeftHeroPic.color = Color.gray;
                    if (m_LeftHeroEmoticonsPic.gameObject.activeSelf)
                    {
                        m_LeftHeroEmoticonsPic.color = Color.gray;
                    }
                }
            }
            if (m_MidHeroPic.atlas != null && m_MidHeroPic.alpha != 0)
            {
                if (m_MidHero.transform.localPosition.y >= -360)
                {
                    m_MidHeroPic.color = Color.gray;
                    if (m_MidHeroEmoticonsPic.gameObject.activeSelf)
                    {
                        m_MidHeroEmoticonsPic.color = Color.gray;
                    }
                }
            }
            if (m_RightHeroPic.atlas != null && m_RightHeroPic.alpha != 0)
            {
                if (m_RightHero.transform.localPosition.x < 640)
                {
                    m_RightHeroPic.color = Color.white;
                    m_RightHeroPic.transform.localPosition = new Vector3(m_RightHeroPic.transform.localPosition.x, m_RightHeroPic.transform.localPosition.y, FRONT_Z);
                    if (m_RightHeroEmoticonsPic.gameObject.activeSelf)
                    {
                        m_RightHeroEmoticonsPic.color = Color.white;
                    }
                }
            }
            m_RightHero.gameObject.SetActive(true);

            // Add new in.
            Vector3 originPos = new Vector3(m_RightHero.transform.localPosition.x, m_RightHero.transform.localPosition.y, m_RightHero.transform.localPosition.z);
            if (m_NowDialog.cCutIn == _DIALOG_.Cut.CUT_IN_OUT)
            {
                var heroData = _HERODATA_.GetData(m_NowDialog.uHGID);
                // With RIGHT_HERO.x 345 and _x 50, the target is 295, and the slide starts 1280
                // further right at 1575.
                int _x = (heroData == null || heroData.nFacePos.Length <= 0) ? 0 : heroData.nFacePos[0] - m_RightHeroPic.width / 2;
                originPos = new Vector3(RIGHT_HERO.x - _x, m_RightHero.transform.localPosition.y, m_RightHero.transform.localPosition.z);
                m_RightHeroTweenA.enabled = false;
                m_RightHeroPic.alpha = 1;
                m_RightHero.transform.localPosition = originPos + new Vector3(1280f, 0, 0);
                m_RightHeroTweenP.from = m_RightHero.transform.localPosition;
                m_RightHeroTweenP.to = originPos;
                m_RightHeroTweenP.duration = CUT_TIME;
                m_RightHeroTweenP.ResetToBeginning();
                m_RightHeroTweenP.PlayForward();
                AnimatedIn = true;
            }
            else if (m_NowDialog.cCutIn == _DIALOG_.Cut.ORIGIN_SPOT_ALPHA)
            {
                m_RightHeroTweenP.enabled = false;
                m_RightHero.transform.localPosition = originPos;
                m_RightHeroTweenA.from = 0f;
                m_RightHeroTweenA.to = 1f;
                m_RightHeroTweenA.duration = CUT_TIME;
                m_RightHeroTweenA.ResetToBeginning();
                m_RightHeroTweenA.PlayForward();

                AnimatedIn = true;
            }
            else
            {
                m_RightHeroTweenP.enabled = false;
                m_RightHero.transform.localPosition = originPos;
                m_RightHeroTweenA.enabled = false;
                m_RightHeroPic.alpha = 1;
            }
        }
        else if (m_NowDialog.cPos == _DIALOG_.Pos.MID)   // Mid.
        {
            // Stores this line's exit mode for when ObjCutOut later removes the middle speaker.
            MidCutOut = (byte)m_NowDialog.cCutOut;

            // A side picture that is still white, meaning it spoke last, gets z -7, and the others
            // -6. The middle moves to -12, in front of both, and the side colors are then set to
            // gray below.
            float leftHeroTextureZValue = m_LeftHeroPic.color == Color.white ? REAR_Z - 1f : REAR_Z;
            float rightHeroTextureZValue = m_RightHeroPic.color == Color.white ? REAR_Z - 1f : REAR_Z;

            
            m_Left.transform.localPosition = new Vector3(m_Left.transform.localPosition.x, m_Left.transform.localPosition.y, leftHeroTextureZValue);
            m_Mid.transform.localPosition = new Vector3(m_Mid.transform.localPosition.x, m_Mid.transform.localPosition.y, REAR_Z - 6);
            m_Right.transform.localPosition = new Vector3(m_Right.transform.localPosition.x, m_Right.transform.localPosition.y, rightHeroTextureZValue);

            //If the talker not user.
            if (m_NowDialog.cHeroType != _DIALOG_.HeroType.PLAYER)
            {
                // If the GID and the picture of stand are different from the last time, change them.
                if ((m_uMidHeroGID != m_NowDialog.uHGID || m_pMidHeroSP != m_NowDialog.pHGPic))
                {
                    // The picture returns to MID_HERO.x before any face offset is applied.
                    m_MidHeroPic.transform.localPosition = new Vector3(MID_HERO.x, m_Mid.transform.localPosition.y, m_Mid.transform.localPosition.z);
                    m_uMidHeroGID = m_NowDialog.uHGID;
                    m_pMidHeroSP = m_NowDialog.pHGPic;
                    if (m_NowDialog.uHGID != 0)
                    {
                        m_MidHeroPic.atlas = GData.dataLoadManager.LoadAtlas("Data/MERC/face/" + m_NowDialog.uHGID + "/face");
                        m_MidHeroPic.spriteName = m_NowDialog.pHGPic;
                        m_MidHeroPic.MakePixelPerfect();
                    }

                    // Change the position according to the face position.
                    var heroData = _HERODATA_.GetData(m_NowDialog.uHGID);
                    if (heroData != null)
                    {
                        SetHeroPosByFace(heroData, m_MidHeroPic, m_MidHeroEmoticonsPic);
                    }
                }
                if (m_NowDialog.cEmoticons == _DIALOG_.EmoticonsType.None)
                {
                    m_MidHeroEmoticonsPic.gameObject.SetActive(false);
                }
                else
                {
                    string str = EmoticonsPicName(m_NowDialog.cEmoticons);
                    m_MidHeroEmoticonsPic.spriteName = str;
                    m_MidHeroEmoticonsPic.MakePixelPerfect();

                    m_MidHeroEmoticonsPic.gameObject.SetActive(true);
                }

                m_MidHeroPic.alpha = 1;
            }


            m_MidHeroPic.gameObject.SetActive(true);

            if (m_LeftHeroPic.atlas != null && m_LeftHeroPic.alpha != 0)
            {
                if (m_LeftHero.transform.localPosition.x > -640)
                {
                    m_LeftHeroPic.color = Color.gray;
                    if (m_LeftHeroEmoticonsPic.gameObject.activeSelf)
                    {
                        m_LeftHeroEmoticonsPic.color = Color.gray;
                    }
                }
            }
            if (m_MidHeroPic.atlas != null && m_MidHeroPic.alpha != 0)
            {
                if (m_MidHero.transform.localPosition.y >= -360)
                {
                    m_MidHeroPic.color = Color.white;
                    m_MidHeroPic.transform.localPosition = new Vector3(m_MidHeroPic.transform.localPosition.x, m_MidHeroPic.transform.localPosition.y, FRONT_Z);
                    if (m_MidHeroEmoticonsPic.gameObject.activeSelf)
                    {
                        m_MidHeroEmoticonsPic.color = Color.white;
                    }
                }
            }
            if (m_RightHeroPic.atlas != null && m_RightHeroPic.alpha != 0)
            {
                if (m_RightHero.transform.localPosition.x < 640)
                {
                    m_RightHeroPic.color = Color.gray;
                    if (m_RightHeroEmoticonsPic.gameObject.activeSelf)
                    {
                        m_RightHeroEmoticonsPic.color = Color.gray;
                    }
                }
            }


            // Add new in.
            Vector3 originPos = new Vector3(m_MidHeroPic.transform.localPosition.x, m_MidHero.transform.localPosition.y, m_MidHero.transform.localPosition.z);
            // originPos takes x from the picture, and y and z from the moving object, so the
            // middle rises straight up to its resting height.
            if (m_NowDialog.cCutIn == _DIALOG_.Cut.CUT_IN_OUT)
            {
                m_MidHeroTweenA.enabled = false;
                m_MidHeroPic.alpha = 1;
                // The slide-in starts 720 below the target, for example from y -1080 up to -360.
                m_MidHero.transform.localPosition = originPos - new Vector3(0, 720f, 0);
                m_MidHeroTweenP.from = m_MidHero.transform.localPosition;
                m_MidHeroTweenP.to = originPos;
                m_MidHeroTweenP.duration = CUT_TIME;
                m_MidHeroTweenP.ResetToBeginning();
                m_MidHeroTweenP.PlayForward();
                AnimatedIn = true;
            }
            else if (m_NowDialog.cCutIn == _DIALOG_.Cut.ORIGIN_SPOT_ALPHA)
            {
                m_MidHeroTweenP.enabled = false;
                m_MidHero.transform.localPosition = originPos;
                m_MidHeroTweenA.from = 0f;
                m_MidHeroTweenA.to = 1f;
                m_MidHeroTweenA.duration = CUT_TIME;
                m_MidHeroTweenA.ResetToBeginning();
                m_MidHeroTweenA.PlayForward();

                AnimatedIn = true;
            }
            else
            {
                m_MidHeroTweenP.enabled = false;
                m_MidHero.transform.localPosition = originPos;
                m_MidHeroTweenA.enabled = false;
                m_MidHeroPic.alpha = 1;
            }
        }

        // The chain goes on even for lines with no speaker, with no wait in that case.
        StartCoroutine(WaitForCutIn(aDialog, AnimatedIn));
    }

    /// <summary>
    /// Cut in.
    /// </summary>
    /// <param name="aDialog">Dialog.</param>
    /// <param name="AnimatedIn">Does it exsit the animation of in.</param>
    private IEnumerator WaitForCutIn(_DIALOG_ aDialog, bool AnimatedIn)
    {
        // Waits out a cut-in tween so the text appears only once the speaker is in place.
        if (AnimatedIn)
        {
            yield return new WaitForSeconds(CUT_TIME);
        }

        // If other window exit and click happened. The dialog hasn't change.
        if (m_NowDialog == null || m_NowDialog != aDialog)
        {
            // A newer line has replaced this one during the wait, so its text and sound are
            // skipped.
            yield break;
        }

        // Clear screan.
        if (m_NowDialog.cHeroType == _DIALOG_.HeroType.STATEMENT)
        {
            // STATEMENT lines replace the menu with the introduction panel showing the talk text,
            // and only this type starts the slider scroll.
            m_MenuTweenPos.gameObject.SetActive(false);
            m_Introduction.SetActive(true);
            m_IntroLabel.text = m_NowDialog.pTalk;



            // The handle is kept so the next ShowTalk can stop this scroll.
            m_ScrolDialogueCoroutine =   StartCoroutine(ScrolDialogue(m_NowDialog.cEffect));
           
            
        }
        else
        {
            // Only Hero have no dialog.
            m_DialogObj.SetActive(m_NowDialog.cHeroType != _DIALOG_.HeroType.INTRODUCTION);

            // Emm.... set the talker and what he said.
            if (m_NowDialog.cHeroType == _DIALOG_.HeroType.PLAYER)
            {
                m_TalkerName.text = GData.PlayerParams.m_pName;
            }
            else
            {
                // For every type except STATEMENT, the dialog box is hidden only for INTRODUCTION
                // lines. PLAYER lines take the player's own name and all others take the line's
                // name.
                m_TalkerName.text = m_NowDialog.pName;
            }
            // The name plate shows only when there is a name and the line isn't INTRODUCTION.
            m_TalkerNameObj.SetActive(!string.IsNullOrEmpty(m_TalkerName.text) && m_NowDialog.cHeroType != _DIALOG_.HeroType.INTRODUCTION);
           
            m_TalkText.gameObject.SetActive(true);
            // The title bar appears whenever the line has talk text, filled from pTitle, and is
            // hidden otherwise.
            if (!string.IsNullOrEmpty(m_NowDialog.pTalk))
            {
                m_TitleLabel.text = m_NowDialog.pTitle;
                m_TitleObj.SetActive(true);
            }
            else
            {
                m_TitleObj.SetActive(false);
            }
            // Text containing "{0}" goes through string.Format with the player's name, so "{0}"
            // becomes that name. Other text is shown as is.
            if (!string.IsNullOrEmpty(m_NowDialog.pTalk) && m_NowDialog.pTalk.IndexOf("{0}") >= 0)
            {
                m_TalkText.text = string.Format(m_NowDialog.pTalk, GData.PlayerParams.m_pName);
            }
            else
            {
                m_TalkText.text = m_NowDialog.pTalk;
            }
        }
#region Sound.
        // Ringtone.
        if (!string.IsNullOrEmpty(m_NowDialog.pSound))
        {
            // A sound that names a clip plays through GData.PlaySound with both extra arguments
            // set to 1. A clip that fails to load is skipped without error.
            AudioClip sound = GData.dataLoadManager.LoadAudioClip(m_NowDialog.pSound);
            if (sound != null)
            {
                GData.PlaySound(sound, 1, 1);
            }
        }


#endregion

#region Voice.

        // The voice plays only when both pVoice and pVPack are set, and only pVoice is loaded.
        if (!string.IsNullOrEmpty(m_NowDialog.pVoice) && !string.IsNullOrEmpty(m_NowDialog.pVPack))
        {
            AudioClip Voice = GData.dataLoadManager.LoadAudioClip(m_NowDialog.pVoice);
            if (Voice != null)
            {
                GData.PlaySound(Voice, 1f, 1f);

            }

        }

#endregion

        #region Effect.
        // The effect runs last, after the text and sound are in place. Its end is what unlocks the
        // next click.
        StartCoroutine(ShowEffect(aDialog));
        #endregion 
    }

    /// <summary>
    /// Show effect.
    /// </summary>
    /// <param name="aDialog">Dialog.</param>
    private IEnumerator ShowEffect(_DIALOG_ aDialog)
    {
        // If other window exit and click happened. The dialog hasn't change.
        if (m_NowDialog == null || m_NowDialog != aDialog)
        {
            // Guards against a newer line taking over between WaitForCutIn and this coroutine's
            // first step.
            yield break;
        }

        // None.
        if (m_NowDialog.cEffect == _DIALOG_.Effect.NONE)
        {

        }
        // Emphasize on the menu. 0.0625 and 0.125.
        else if (m_NowDialog.cEffect == _DIALOG_.Effect.SHAKE_ONCE)
        {
            // Menu shake: up 10 over 0.0625 s, down to 10 below the origin over 0.125 s, then back
            // to MenuOriginPos over 0.0625 s, 0.25 s in all. Each step starts from wherever the
            // menu is at that moment.
            m_MenuTweenPos.from = m_MenuTweenPos.transform.localPosition;
            m_MenuTweenPos.to = MenuOriginPos + new Vector3(0, 10, 0);
            m_MenuTweenPos.duration = 0.0625f;
            m_MenuTweenPos.method = UITweener.Method.Linear;
            m_MenuTweenPos.style = UITweener.Style.Count;
            m_MenuTweenPos.ResetToBeginning();
            m_MenuTweenPos.PlayForward();
            yield return new WaitForSeconds(0.0625f);
            m_MenuTweenPos.from = m_MenuTweenPos.transform.localPosition;
            m_MenuTweenPos.to = MenuOriginPos - new Vector3(0, 10, 0);
            m_MenuTweenPos.duration = 2 * 0.0625f;
            m_MenuTweenPos.method = UITweener.Method.Linear;
            m_MenuTweenPos.style = UITweener.Style.Count;
            m_MenuTweenPos.ResetToBeginning();
            m_MenuTweenPos.PlayForward();
            yield return new WaitForSeconds(2 * 0.0625f);
            m_MenuTweenPos.from = m_MenuTweenPos.transform.localPosition;
            m_MenuTweenPos.to = MenuOriginPos;
            m_MenuTweenPos.duration = 0.0625f;
            m_MenuTweenPos.method = UITweener.Method.Linear;
            m_MenuTweenPos.style = UITweener.Style.Count;
            m_MenuTweenPos.ResetToBeginning();
            m_MenuTweenPos.PlayForward();
            yield return new WaitForSeconds(0.0625f);
        }
        // Shake horizontally. 0.0625 and 0.125.
        else if (m_NowDialog.cEffect == _DIALOG_.Effect.HERO_PIC_SHAKE_LR_ONCE)
        {
            if (m_NowDialog.cPos == _DIALOG_.Pos.LEFT)
            {
                // Horizontal shake of the speaker's moving object in three steps of 0.0625, 0.125
                // and 0.0625 seconds. Each step's start and end are read from the object's
                // position at that moment. The left slot moves left first.
                m_LeftHeroTweenP.from = m_LeftHero.transform.localPosition;
                m_LeftHeroTweenP.to = new Vector3(m_LeftHero.transform.localPosition.x - 10, m_LeftHero.transform.localPosition.y, m_LeftHero.transform.localPosition.z);
                m_LeftHeroTweenP.duration = 0.0625f;
                m_LeftHeroTweenP.ResetToBeginning();
                m_LeftHeroTweenP.PlayForward();
                yield return new WaitForSeconds(0.0625f);
                m_LeftHeroTweenP.from = m_LeftHero.transform.localPosition;
                m_LeftHeroTweenP.to = new Vector3(m_LeftHero.transform.localPosition.x + 10, m_LeftHero.transform.localPosition.y, m_LeftHero.transform.localPosition.z);
                m_LeftHeroTweenP.duration = 2 * 0.0625f;
                m_LeftHeroTweenP.ResetToBeginning();
                m_LeftHeroTweenP.PlayForward();
                yield return new WaitForSeconds(0.125f);
                m_LeftHeroTweenP.from = m_LeftHero.transform.localPosition;
                m_LeftHeroTweenP.to = new Vector3(m_LeftHero.transform.localPosition.x, m_LeftHero.transform.localPosition.y, m_LeftHero.transform.localPosition.z);
                m_LeftHeroTweenP.duration = 0.0625f;
                m_LeftHeroTweenP.ResetToBeginning();
                m_LeftHeroTweenP.PlayForward();
                yield return new WaitForSeconds(0.0625f);
            }
            else if (m_NowDialog.cPos == _DIALOG_.Pos.RIGHT)
            {
                // The right slot moves right first, mirroring the left.
                m_RightHeroTweenP.from = m_RightHero.transform.localPosition;
                m_RightHeroTweenP.to = new Vector3(m_RightHero.transform.localPosition.x + 10, m_RightHero.transform.localPosition.y, m_RightHero.transform.localPosition.z);
                m_RightHeroTweenP.duration = 0.0625f;
                m_RightHeroTweenP.ResetToBeginning();
                m_RightHeroTweenP.PlayForward();
                yield return new WaitForSeconds(0.0625f);
                m_RightHeroTweenP.from = m_RightHero.transform.localPosition;
                m_RightHeroTweenP.to = new Vector3(m_RightHero.transform.localPosition.x - 10, m_RightHero.transform.localPosition.y, m_RightHero.transform.localPosition.z);
                m_RightHeroTweenP.duration = 2 * 0.0625f;
                m_RightHeroTweenP.ResetToBeginning();
                m_RightHeroTweenP.PlayForward();
                yield return new WaitForSeconds(0.125f);
                m_RightHeroTweenP.from = m_RightHero.transform.localPosition;
                m_RightHeroTweenP.to = new Vector3(m_RightHero.transform.localPosition.x, m_RightHero.transform.localPosition.y, m_RightHero.transform.localPosition.z);
                m_RightHeroTweenP.duration = 0.0625f;
                m_RightHeroTweenP.ResetToBeginning();
                m_RightHeroTweenP.PlayForward();
                yield return new WaitForSeconds(0.0625f);
            }
            else if (m_NowDialog.cPos == _DIALOG_.Pos.MID)
            {
                m_MidHeroTweenP.from = m_MidHero.transform.localPosition;
                m_MidHeroTweenP.to = new Vector3(m_MidHero.transform.localPosition.x - 10, m_MidHero.transform.localPosition.y, m_MidHero.transform.localPosition.z);
                m_MidHeroTweenP.duration = 0.0625f;
                m_MidHeroTweenP.ResetToBeginning();
                m_MidHeroTweenP.PlayForward();
                yield return new WaitForSeconds(0.0625f);
                m_MidHeroTweenP.from = m_MidHero.transform.localPosition;
                m_MidHeroTweenP.to = new Vector3(m_MidHero.transform.localPosition.x + 10, m_MidHero.transform.localPosition.y, m_MidHero.transform.localPosition.z);
                m_MidHeroTweenP.duration = 2 * 0.0625f;
                m_MidHeroTweenP.ResetToBeginning();
                m_MidHeroTweenP.PlayForward();
                yield return new WaitForSeconds(0.125f);
                m_MidHeroTweenP.from = m_MidHero.transform.localPosition;
                m_MidHeroTweenP.to = new Vector3(m_MidHero.transform.localPosition.x, m_MidHero.transform.localPosition.y, m_MidHero.transform.localPosition.z);
                m_MidHeroTweenP.duration = 0.0625f;
                m_MidHeroTweenP.ResetToBeginning();
                m_MidHeroTweenP.PlayForward();
                yield return new WaitForSeconds(0.0625f);
            }
        }
        // Shake Vertical line. 0.0625 and 0.125.
        else if (m_NowDialog.cEffect == _DIALOG_.Effect.HERO_PIC_SHAKE_UD_ONCE)
        {
            if (m_NowDialog.cPos == _DIALOG_.Pos.LEFT)//좌측.
            {
                // Vertical shake with the same timing: up 10 first, then down, with every step
                // read from the current position.
                m_LeftHeroTweenP.from = m_LeftHero.transform.localPosition;
                m_LeftHeroTweenP.to = new Vector3(m_LeftHero.transform.localPosition.x, m_LeftHero.transform.localPosition.y + 10, m_LeftHero.transform.localPosition.z);
                m_LeftHeroTweenP.duration = 0.0625f;
                m_LeftHeroTweenP.ResetToBeginning();
                m_LeftHeroTweenP.PlayForward();
                yield return new WaitForSeconds(0.0625f);
                m_LeftHeroTweenP.from = m_LeftHero.transform.localPosition;
                m_LeftHeroTweenP.to = new Vector3(m_LeftHero.transform.localPosition.x, m_LeftHero.transform.localPosition.y - 10, m_LeftHero.transform.localPosition.z);
                m_LeftHeroTweenP.duration = 2 * 0.0625f;
                m_LeftHeroTweenP.ResetToBeginning();
                m_LeftHeroTweenP.PlayForward();
                yield return new WaitForSeconds(0.125f);
                m_LeftHeroTweenP.from = m_LeftHero.transform.localPosition;
                m_LeftHeroTweenP.to = new Vector3(m_LeftHero.transform.localPosition.x, m_LeftHero.transform.localPosition.y, m_LeftHero.transform.localPosition.z);
                m_LeftHeroTweenP.duration = 0.0625f;
                m_LeftHeroTweenP.ResetToBeginning();
                m_LeftHeroTweenP.PlayForward();
                yield return new WaitForSeconds(0.0625f);
            }
            else if (m_NowDialog.cPos == _DIALOG_.Pos.RIGHT)//우측.
            {
                m_RightHeroTweenP.from = m_RightHero.transform.localPosition;
                m_RightHeroTweenP.to = new Vector3(m_RightHero.transform.localPosition.x, m_RightHero.transform.localPosition.y + 10, m_RightHero.transform.localPosition.z);
                m_RightHeroTweenP.duration = 0.0625f;
                m_RightHeroTweenP.ResetToBeginning();
                m_RightHeroTweenP.PlayForward();
                yield return new WaitForSeconds(0.0625f);
                m_RightHeroTweenP.from = m_RightHero.transform.localPosition;
                m_RightHeroTweenP.to = new Vector3(m_RightHero.transform.localPosition.x, m_RightHero.transform.localPosition.y - 10, m_RightHero.transform.localPosition.z);
                m_RightHeroTweenP.duration = 2 * 0.0625f;
                m_RightHeroTweenP.ResetToBeginning();
                m_RightHeroTweenP.PlayForward();
                yield return new WaitForSeconds(0.125f);
                m_RightHeroTweenP.from = m_RightHero.transform.localPosition;
                m_RightHeroTweenP.to = new Vector3(m_RightHero.transform.localPosition.x, m_RightHero.transform.localPosition.y, m_RightHero.transform.localPosition.z);
                m_RightHeroTweenP.duration = 0.0625f;
                m_RightHeroTweenP.ResetToBeginning();
                m_RightHeroTweenP.PlayForward();
                yield return new WaitForSeconds(0.0625f);
            }
            else if (m_NowDialog.cPos == _DIALOG_.Pos.MID)//중앙.
            {
                m_MidHeroTweenP.from = m_MidHero.transform.localPosition;
                m_MidHeroTweenP.to = new Vector3(m_MidHero.transform.localPosition.x, m_MidHero.transform.localPosition.y + 10, m_MidHero.transform.localPosition.z);
                m_MidHeroTweenP.duration = 0.0625f;
                m_MidHeroTweenP.ResetToBeginning();
                m_MidHeroTweenP.PlayForward();
                yield return new WaitForSeconds(0.0625f);
                m_MidHeroTweenP.from = m_MidHero.transform.localPosition;
                m_MidHeroTweenP.to = new Vector3(m_MidHero.transform.localPosition.x, m_MidHero.transform.localPosition.y - 10, m_MidHero.transform.localPosition.z);
                m_MidHeroTweenP.duration = 2 * 0.0625f;
                m_MidHeroTweenP.ResetToBeginning();
                m_MidHeroTweenP.PlayForward();
                yield return new WaitForSeconds(0.125f);
                m_MidHeroTweenP.from = m_MidHero.transform.localPosition;
                m_MidHeroTweenP.to = new Vector3(m_MidHero.transform.localPosition.x, m_MidHero.transform.localPosition.y, m_MidHero.transform.localPosition.z);
                m_MidHeroTweenP.duration = 0.0625f;
                m_MidHeroTweenP.ResetToBeginning();
                m_MidHeroTweenP.PlayForward();
                yield return new WaitForSeconds(0.0625f);
            }
        }
        // White flash.
        else if (m_NowDialog.cEffect == _DIALOG_.Effect.FULL_WHITE_THEN_ALPHA_OUT)
        {
            
            // The white overlay starts fully opaque and fades out over 1 second, keeping input
            // locked during the fade.
            m_EffectWhiteTweenA.from = 1f;
            m_EffectWhiteTweenA.to = 0f;
            m_EffectWhiteTweenA.duration = 1f;
            m_EffectWhiteTweenA.ResetToBeginning();
            m_EffectWhiteTweenA.PlayForward();
            yield return new WaitForSeconds(1f);
        }
        // Fade.
        else if (m_NowDialog.cEffect == _DIALOG_.Effect.FULL_BLACK_THEN_ALPHA_OUT)
        {
            m_EffectBlackTweenA.from = 1f;
            m_EffectBlackTweenA.to = 0f;
            m_EffectBlackTweenA.duration = 1f;
            m_EffectBlackTweenA.ResetToBeginning();
            m_EffectBlackTweenA.PlayForward();
            yield return new WaitForSeconds(1f);
        }
        // White fainting.
        else if (m_NowDialog.cEffect == _DIALOG_.Effect.FULL_WHITE_ALPHA_IN_AND_OUT)
        {
            // Fades in over 2 s and out over 2 s, 4 s in all, with the next click held the whole
            // time.
            m_EffectWhiteTweenA.from = 0f;
            m_EffectWhiteTweenA.to = 1f;
            m_EffectWhiteTweenA.duration = 2 * 1f;
            m_EffectWhiteTweenA.ResetToBeginning();
            m_EffectWhiteTweenA.PlayForward();
            yield return new WaitForSeconds(2 * 1f);
            m_EffectWhiteTweenA.from = 1f;
            m_EffectWhiteTweenA.to = 0f;
            m_EffectWhiteTweenA.duration = 2 * 1f;
            m_EffectWhiteTweenA.ResetToBeginning();
            m_EffectWhiteTweenA.PlayForward();
            yield return new WaitForSeconds(2 * 1f);
        }
        // Black fainting.
        else if (m_NowDialog.cEffect == _DIALOG_.Effect.FULL_BLACK_ALPHA_IN_AND_OUT)
        {
            m_EffectBlackTweenA.from = 0f;
            m_EffectBlackTweenA.to = 1f;
            m_EffectBlackTweenA.duration = 2 * 1f;
            m_EffectBlackTweenA.ResetToBeginning();
            m_EffectBlackTweenA.PlayForward();
            yield return new WaitForSeconds(2 * 1f);
            m_EffectBlackTweenA.from = 1f;
            m_EffectBlackTweenA.to = 0f;
            m_EffectBlackTweenA.duration = 2 * 1f;
            m_EffectBlackTweenA.ResetToBeginning();
            m_EffectBlackTweenA.PlayForward();
            yield return new WaitForSeconds(2 * 1f);
        }


        // Reached after every effect, including NONE and unlisted values, so the next click always
        // unlocks once the effect finishes.
        m_bShowing = false;
        // Rebinding here, not in ShowTalk, keeps a click from skipping a line while it is still
        // animating.
        UIEventListener.Get(m_NextBtn).onClick = ClickTalk;

    }

    /// <summary>
    /// Click the exit button.
    /// </summary>
    /// <param name="obj"></param>
    public void OnBackBtn(GameObject obj)
    {
        // Destroys the window without running OnBack or showing the main-screen objects again,
        // unlike Close.
        Destroy(gameObject);
  
    }

    #region fk


    private void OnClickSkip(GameObject x)
    {
        // Skip ends the whole conversation through Close, so the callback still runs.
        Close();
    }


    private void OnClickMask(GameObject x)
    {
        // Clicking the mask behind the log closes it. Auto stays off until the AUTO button is
        // pressed again.
        isOpenLog = false;
        OpenOrCloseLog();
       

    }

    private bool IsNowDialogSaved(DB_DIALOG_DATA data)
    {
        // Predicate for the Any check in Init: true when a saved entry's unXmlID equals the id of
        // the line on screen.
        return data.unXmlID == m_NowDialog.id;
    }

    #endregion
}
