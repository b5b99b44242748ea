/*
 * Shows a statement window whose text comes from a language-specific text resource, with the
 * single open window kept in g_Instance.
 */
using UnityEngine;

public class NoteWnd : BaseWnd
{
    public static NoteWnd g_Instance = null;
    public UILabel m_ContentLabel;
    public UIScrollBar m_ScrollBar;

    /// <summary>
    /// Destroys any existing instance, then loads the window, parents it to the main screen and
    /// pushes its back handler on the back-event stack.
    /// </summary>
    public static NoteWnd Create()
    {
        if (g_Instance != null)
        {
            GameObject.Destroy(g_Instance.gameObject);
        }

        g_Instance = GData.dataLoadManager.LoadUI<NoteWnd>("THSGUIEx/ShopWnd/NoteWnd", true);
        g_Instance.transform.parent = MainScreenControll.g_Instance.transform;
        g_Instance.transform.localPosition = Vector3.zero;
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
        g_Instance.SetData();
        return g_Instance;
    }

    /// <summary>
    /// Creates the window if none exists or reactivates a hidden one, then unlocks the main screen;
    /// Resume does the same.
    /// </summary>
    public override void Open()
    {
        if (g_Instance == null)
        {
            Create();
        }
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
        {
            g_Instance.SetActive(true);
        }

        MainScreenControll.SetLock(false);
    }

    public override void Resume()
    {
        if (g_Instance == null)
        {
            Create();
        }
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
        {
            g_Instance.SetActive(true);
        }

        MainScreenControll.SetLock(false);
    }
    /// <summary>
    /// Back handler pushed in Create: runs Back, then destroys this window.
    /// </summary>
    public void OnBackBtn(GameObject obj)
    {
        Back();
        Destroy(this.gameObject);
    }
    public void SetData()
    {
        string tempString;

        // Japanese and Chinese pick JP and CN; every other language uses TW.
        switch (GData.g_LanguageType)
        {
            case GData.LanguageType.Japanese:
                tempString = "JP";
                break;
            case GData.LanguageType.Chinese:
                tempString = "CN";
                break;
            default:
                tempString = "TW";
                break;
        }

        Object textObject = Resources.Load("Statement/" + tempString);
        // If no resource exists for the language, the label keeps its current text.
        if (textObject != null)
        {
            m_ContentLabel.text = (textObject as TextAsset).ToString();
        }

    }
}
