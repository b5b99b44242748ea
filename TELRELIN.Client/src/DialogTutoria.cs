/*
 * Plays a scripted tutorial talk that alternates full-screen image slides with lines spoken under
 * the player's name, then fades out and hands control back to the dialog window. Create builds the
 * single instance, hides two main-screen objects and stops the music and voice. ShowAmin then runs
 * the script as a coroutine, pausing at each step until the auto flag or a click flag is set. The
 * click, auto and skip handlers share m_IsClick, m_IsAuto, m_IsOpen and m_Alpha with the fade
 * coroutines, so a click can cut a running fade short.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.GameData;

public class DialogTutoria : MonoBehaviour
{
    public static DialogTutoria g_Instance = null;
    public UISprite m_DialogBG;
    public GameObject m_ShowBox;
    public UISprite m_SpriteLable;
    public GameObject m_DialogObj;
    public UILabel m_TalkerName;
    public UILabel m_Talk;
    public GameObject m_SkipBtn;
    public GameObject m_AutoBtn;
    public UISprite m_AutoBtnBG;

    TweenAlpha m_TweenAlpha1, m_TweenAlpha2;
    /// <summary>
    /// m_IsOpen records whether the current slide is fading in or out, so a click knows which end
    /// value to jump m_Alpha to.
    /// </summary>
    bool m_IsAuto, m_IsClick, m_IsOpen;

    /// <summary>
    /// Fade progress for the slide sprite, shared with OnClickBG so a click can end the fade loop
    /// early.
    /// </summary>
    float m_Alpha;

    /// <summary>
    /// Any previous instance is destroyed first, so at most one tutorial talk exists at a time.
    /// </summary>
    public static DialogTutoria Create(Transform tParent)
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }
        g_Instance = GData.dataLoadManager.LoadUI<DialogTutoria>("THSGUIEx/TutorialWnd/DialogTutoria", true);
        GameMainObject.InitTransform(tParent, g_Instance.transform, null);

        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(false);
        }
        // The skip button is hidden while the tutorial window exists.
        if (TutorialWnd.g_Instance != null)
        {
            g_Instance.m_SkipBtn.SetActive(false);
        }

        GData.StopBGM();
        GData.StopVoice();

        g_Instance.SetActive(true);

        return g_Instance;
    }

    public IEnumerator ShowAmin()
    {
        UIEventListener.Get(m_AutoBtn).onClick = OnClickAuto;
        UIEventListener.Get(gameObject).onClick = OnClickBG;
        UIEventListener.Get(m_SkipBtn).onClick = OnClickSkip;

        m_SpriteLable.alpha = 0;
        string serverStr = "Tutoria_JP_";

        yield return ShowOpenDialog(serverStr + "1");

        // Each wait passes at once in auto mode; otherwise it needs a click on the background.
        yield return new WaitUntil(() => { return m_IsAuto || m_IsClick; });
        yield return ShowCloseDialog(serverStr + "1");

        yield return GData.SetBGM("12", true);

        ShowOpenPlayerDialog(_STRINGDATA_.GetString(7109));
        yield return new WaitUntil(() => { return m_IsAuto || m_IsClick; });
        yield return ShowClosePlayerDialog();

        yield return new WaitUntil(() => { return m_IsAuto || m_IsClick; });
        yield return ShowOpenDialog(serverStr + "2");
        yield return new WaitUntil(() => { return m_IsAuto || m_IsClick; });
        yield return ShowCloseDialog(serverStr + "2");

        ShowOpenPlayerDialog(_STRINGDATA_.GetString(7110));
        yield return new WaitUntil(() => { return m_IsAuto || m_IsClick; });
        yield return ShowClosePlayerDialog();

        yield return new WaitUntil(() => { return m_IsAuto || m_IsClick; });
        yield return ShowOpenDialog(serverStr + "3");
        yield return new WaitUntil(() => { return m_IsAuto || m_IsClick; });
        yield return ShowCloseDialog(serverStr + "3");

        ShowOpenPlayerDialog(_STRINGDATA_.GetString(7111));
        yield return new WaitUntil(() => { return m_IsAuto || m_IsClick; });
        yield return ShowClosePlayerDialog();

        yield return new WaitUntil(() => { return m_IsAuto || m_IsClick; });
        yield return ShowOpenDialog(serverStr + "4");
        yield return new WaitUntil(() => { return m_IsAuto || m_IsClick; });
        yield return ShowCloseDialog(serverStr + "4");

        // Music for the talk that follows comes from the first entry of dialog group 1 with a
        // non-empty stBGM; with no entries or no music the current track is left as is.
        var dialogXml = _DIALOG_.GetDialogs(1);
        if(dialogXml.Count > 0)
        {
            var bgnXml = dialogXml.Find((x) => { return !string.IsNullOrEmpty(x.stBGM); });
            if(bgnXml != null)
            {
                yield return GData.SetBGM(bgnXml.stBGM, true);
            }
        }

        yield return ShowEnd();

        if (DialogWnd.g_Instance != null)
        {
            DialogWnd.g_Instance.SetActive(true);
            // Auto mode is passed on to the dialog window only when the library window is also
            // open.
            if (m_IsAuto && LibraryWnd.g_Instance != null)
            {
                DialogWnd.g_Instance.ClickAuto(null);
            }
        }

        // Unity defers the destruction to the end of the frame, so the restore below still runs.
        Destroy(gameObject);

        // The two main-screen objects hidden in Create are shown again only when no tutorial
        // window is open.
        if (MainScreenControll.g_Instance != null && TutorialWnd.g_Instance == null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(true);
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
        }
    }

    /// <summary>
    /// Shows a line under the player's name straight away, with no fade; the slide sprite is
    /// cleared to transparent so it does not show behind the text.
    /// </summary>
    void ShowOpenPlayerDialog(string strTalk)
    {
        m_IsClick = false;
        m_Alpha = 0;
        m_SpriteLable.alpha = m_Alpha;
        m_DialogObj.SetActive(true);
        m_TalkerName.text = GData.PlayerParams.m_pName;
        m_Talk.text = strTalk;
    }

    IEnumerator ShowClosePlayerDialog()
    {
        // In auto mode the line stays for 2 seconds unless a click already moved on; otherwise it
        // hides at once.
        if (m_IsAuto && !m_IsClick)
        {
            yield return new WaitForSeconds(2);
        }
        m_DialogObj.SetActive(false);
    }

    IEnumerator ShowOpenDialog(string serverStr)
    {
        m_IsClick = false;
        m_IsOpen = true;
        m_SpriteLable.spriteName = serverStr;
        m_SpriteLable.MakePixelPerfect();
        m_Alpha = 0;
        // Fades in by 0.01 per step with a wait of at least 0.015 s, about 1.5 s in all; a click
        // sets m_Alpha to 1 and ends the loop at its next check.
        while (m_Alpha < 1)
        {
            m_SpriteLable.alpha = (m_Alpha >= 1) ? 1 : m_Alpha;
            m_Alpha += 0.01f;
            yield return new WaitForSeconds(0.015f);
        }
    }

    IEnumerator ShowCloseDialog(string serverStr)
    {
        m_IsClick = false;
        m_IsOpen = false;
        m_SpriteLable.spriteName = serverStr;
        m_SpriteLable.MakePixelPerfect();
        m_Alpha = 1;
        m_SpriteLable.alpha = m_Alpha;
        // Fades out three times faster than the fade-in; a click sets m_Alpha to 0, which ends
        // this loop.
        while (m_Alpha > 0)
        {
            m_SpriteLable.alpha = (m_Alpha < 0) ? 0 : m_Alpha;
            m_Alpha -= 0.01f;
            yield return new WaitForSeconds(0.005f);
        }
    }

    /// <summary>
    /// Fades the background in, hides the content box while it is opaque, then fades the background
    /// out again.
    /// </summary>
    IEnumerator ShowEnd()
    {
        float alpha = 0;
        while (alpha < 1)
        {
            m_DialogBG.alpha = (alpha >= 1) ? 1 : alpha;
            alpha += 0.01f;
            yield return new WaitForSeconds(0.015f);
        }
        m_ShowBox.SetActive(false);

        while (alpha > 0)
        {
            m_DialogBG.alpha = (alpha < 0) ? 0 : alpha;
            alpha -= 0.01f;
            yield return new WaitForSeconds(0.01f);
        }
        yield return new WaitForSeconds(0.05f);
    }

    void OnClickBG(GameObject obj)
    {
        m_IsClick = true;
        // Jumps the running slide fade to its end: 1 while opening, 0 while closing.
        m_Alpha = m_IsOpen ? 1 : 0;
    }

    void OnClickAuto(GameObject obj)
    {
        m_IsAuto = !m_IsAuto;
        m_AutoBtnBG.spriteName = m_IsAuto ? "auto_p" : "auto_n";
    }

    /// <summary>
    /// Skipping destroys this object, which also stops the running ShowAmin coroutine, so the same
    /// restore steps as the end of the script are repeated here.
    /// </summary>
    void OnClickSkip(GameObject obj)
    {
        if (MainScreenControll.g_Instance != null && TutorialWnd.g_Instance == null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(true);
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
        }
        if (DialogWnd.g_Instance != null)
        {
            DialogWnd.g_Instance.Close();
        }
        Destroy(gameObject);
    }
}
