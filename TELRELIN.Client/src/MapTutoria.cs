/*
 * Runs the opening map and gear cutscene before the tutorial goes on. Create loads the instance in
 * front of the parent; Start hides the tutorial window and starts ShowAmin, which chains mask
 * fades, three intro text lines and two gear images. Update turns the gears every frame once
 * ShowAmin sets IsShowTime, and the first turn sets IsShowUpData, which lets ShowAmin go on. At
 * the end the tutorial window is shown again and told the hero draw step is closed, then the
 * object destroys itself.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.GameData;

public class MapTutoria : MonoBehaviour
{
    public static MapTutoria g_Instance = null;
    public UISprite m_BlackMask;
    public UISprite m_WhiteMask;
    public GameObject m_MapObj;
    public UILabel m_IntroLabel;
    public GameObject m_GearAmi;
    public UISprite[] m_GearLefts;
    public UISprite[] m_GearRights;
    public UISprite[] m_GearTimes;
    public UISprite m_GearSprite;

    bool IsShowTime;
    bool IsShowUpData;

    /// <summary>
    /// Unlike DialogTutoria, an existing instance is not destroyed; g_Instance is just replaced.
    /// </summary>
    public static MapTutoria Create(Transform tParent)
    {
        g_Instance = GData.dataLoadManager.LoadUI<MapTutoria>("THSGUIEx/TutorialWnd/MapTutoria", true);
        GameMainObject.InitTransform(tParent, g_Instance.transform, null);
        g_Instance.transform.localPosition = new Vector3(0, 0, -1820);

        g_Instance.m_BlackMask.alpha = 0;

        g_Instance.SetActive(true);
        return g_Instance;
    }

    void Start()
    {
        if (TutorialWnd.g_Instance != null)
        {
            TutorialWnd.g_Instance.SetActive(false);
        }
        StartCoroutine(ShowAmin());
    }

    void Update()
    {
        if (IsShowTime)
        {
            GearRotate();
        }
    }

    public IEnumerator ShowAmin()
    {
        string serverStr = "Tutoria_JP_";
        // The black mask covers the screen while the hero creation window is removed and the map
        // is shown, so the swap is not seen.
        yield return ShowBGMask(m_BlackMask, 0.01f);

        if (MakeHeroWnd.g_Instance != null)
        {
            DestroyImmediate(MakeHeroWnd.g_Instance.gameObject);
        }
        m_MapObj.SetActive(true);

        yield return CloseBGMask(m_BlackMask, 0.01f);
        yield return ScrolDialogue(_STRINGDATA_.GetString(7106));
        yield return ScrolDialogue(_STRINGDATA_.GetString(7107));
        yield return ScrolDialogue(_STRINGDATA_.GetString(7108));
        yield return ShowBGMask(m_BlackMask, 0.01f);

        m_GearAmi.SetActive(true);
        m_IntroLabel.SetActive(false);
        yield return CloseBGMask(m_BlackMask, 0.01f);
        yield return PlayGearAmi(serverStr + "5");

        IsShowTime = true;
        // IsShowUpData is set by the first GearRotate call, so this waits about one frame for the
        // gears to start turning.
        yield return new WaitUntil(() => { return IsShowUpData; });
        yield return PlayGearAmi(serverStr + "6", true);

        // The white mask uses a 0.03 s step, slower than the black fades, and the tutorial window
        // comes back while it fully covers the screen.
        yield return ShowBGMask(m_WhiteMask, 0.03f);
        DelMapTutoria();
        yield return CloseBGMask(m_WhiteMask, 0.015f);
        Destroy(gameObject);
    }

    /// <summary>
    /// Fades a mask from transparent to opaque in steps of 0.01, each waiting time seconds, and
    /// leaves it shown.
    /// </summary>
    IEnumerator ShowBGMask(UISprite sprite, float time = 0.01f)
    {
        sprite.SetActive(false);
        sprite.alpha = 0;
        sprite.SetActive(true);

        float alpha = 0;
        while (alpha < 1)
        {
            sprite.alpha = (alpha >= 1) ? 1 : alpha;
            alpha += 0.01f;
            yield return new WaitForSeconds(time);
        }
    }

    /// <summary>
    /// Fades a mask from opaque to transparent and then deactivates it, so it no longer covers the
    /// screen.
    /// </summary>
    IEnumerator CloseBGMask(UISprite sprite, float time = 0.01f)
    {
        sprite.SetActive(false);
        sprite.alpha = 1;
        sprite.SetActive(true);

        float alpha = 1;
        while (alpha > 0)
        {
            sprite.alpha = (alpha < 0) ? 0 : alpha;
            alpha -= 0.01f;
            yield return new WaitForSeconds(time);
        }
        sprite.SetActive(false);
    }

    /// <summary>
    /// Fades the intro text in over about 1.5 s and out three times faster; when flag is true the
    /// text stays fully visible.
    /// </summary>
    IEnumerator ScrolDialogue(string str, bool flag = false)
    {
        m_IntroLabel.alpha = 0;
        m_IntroLabel.text = str;
        m_IntroLabel.SetActive(true);

        float alpha = 0;
        while (alpha < 1)
        {
            m_IntroLabel.alpha = (alpha >= 1) ? 1 : alpha;
            alpha += 0.01f;
            yield return new WaitForSeconds(0.015f);
        }

        if (flag) yield break;
        
        alpha = 1;
        while (alpha > 0)
        {
            m_IntroLabel.alpha = (alpha < 0) ? 0 : alpha;
            alpha -= 0.01f;
            yield return new WaitForSeconds(0.005f);
        }
    }

    /// <summary>
    /// Same fade as ScrolDialogue but for the gear image; flag true leaves the image shown, as the
    /// second image is.
    /// </summary>
    IEnumerator PlayGearAmi(string StrName, bool flag = false)
    {
        m_GearSprite.spriteName = StrName;
        m_GearSprite.MakePixelPerfect();
        float alpha = 0;
        while (alpha < 1)
        {
            m_GearSprite.alpha = (alpha >= 1) ? 1 : alpha;
            alpha += 0.01f;
            yield return new WaitForSeconds(0.015f);
        }

        if (flag) yield break;

        alpha = 1;
        while (alpha > 0)
        {
            m_GearSprite.alpha = (alpha < 0) ? 0 : alpha;
            alpha -= 0.01f;
            yield return new WaitForSeconds(0.005f);
        }
    }

    /// <summary>
    /// Rotations are in degrees per frame around the z axis, so the speed depends on the frame
    /// rate; the two left gears turn in opposite directions at 0.15 each.
    /// </summary>
    void GearRotate()
    {
        m_GearLefts[0].transform.Rotate(new Vector3(0, 0, 0.15f));
        m_GearLefts[1].transform.Rotate(new Vector3(0, 0, -0.15f));

        m_GearTimes[0].SetActive(IsShowTime);
        m_GearTimes[0].transform.Rotate(new Vector3(0, 0, 0.05f));

        m_GearRights[0].transform.Rotate(new Vector3(0, 0, 0.15f));
        m_GearRights[1].transform.Rotate(new Vector3(0, 0, 0.1f));
        m_GearRights[2].transform.Rotate(new Vector3(0, 0, 0.05f));

        m_GearTimes[1].SetActive(IsShowTime);
        m_GearTimes[1].transform.Rotate(new Vector3(0, 0, 0.2f));

        IsShowUpData = true;
    }

    /// <summary>
    /// Shows the tutorial window that Start hid and sends it the close message for the hero draw
    /// step.
    /// </summary>
    void DelMapTutoria()
    {
        if (TutorialWnd.g_Instance != null)
        {
            TutorialWnd.g_Instance.SetActive(true);
            TutorialWnd.g_Instance.Send_CloseTeachDrawHero();
        }
    }
}
