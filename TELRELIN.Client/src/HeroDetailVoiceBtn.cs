/*
 * Runs one named entry in a hero's voice list. SetData shows the entry's name from the string
 * table and hooks the click, drag and press events of the picture sprite. Each event is passed on
 * to the matching delegate field only if the owner has set it. Create loads the prefab under a
 * parent and activates it.
 */
using TELRELIN.GameData;
using UnityEngine;

public class HeroDetailVoiceBtn : MonoBehaviour
{
    public UISprite m_Pic;
    public UILabel m_pName;

    [HideInInspector]
    public uint strID;
    [HideInInspector]
    public string pTalk;
    [HideInInspector]
    public string pVTalk;
    [HideInInspector]
    public Click m_ClickFunc;
    [HideInInspector]
    public Drag m_DragFunc;
    [HideInInspector]
    public Press m_PressFunc;

    public delegate void Click(HeroDetailVoiceBtn NowClick);

    public delegate void Drag(Vector2 Delta);

    public delegate void Press(bool bFlag);

    void OnDrag(GameObject obj, Vector2 Delta)
    {
        if (m_DragFunc != null)
        {
            m_DragFunc(Delta);
        }
    }
    public void SetData(uint sID, string talk, string vTalk)
    {
        // A missing or empty string falls back to the label text "no string".
        string strName = _STRINGDATA_.GetString(sID);
        if (string.IsNullOrEmpty(strName))
            strName = "no string";
        pTalk = talk;
        pVTalk = vTalk;

        m_pName.text = strName;
        // Click and drag handlers are assigned and replace earlier ones; the press handler is
        // added, so each SetData call adds one more press subscription.
        UIEventListener.Get(m_Pic.gameObject).onClick = (go) =>
        {
            OnClick();
        };
        UIEventListener.Get(m_Pic.gameObject).onDrag = OnDrag;
        UIEventListener.Get(m_Pic.gameObject).onPress += OnPress;
    }

    void OnPress(GameObject obj, bool flag)
    {
        if (m_PressFunc != null)
        {
            m_PressFunc(flag);
        }
    }

    void OnClick()
    {
        if (m_ClickFunc != null)
        {
            m_ClickFunc(this);
        }
    }
    /// <summary>
    /// true and false pick one of two fixed sprites for the picture.
    /// </summary>
    public void SetPic(bool bSet)
    {
        if (bSet)
        {
            m_Pic.spriteName = "090513";
        }
        else
        {
            m_Pic.spriteName = "090514";
        }
    }

    public static HeroDetailVoiceBtn Create(Transform tParent)
    {
        // Loads the button prefab and places it under tParent before showing it.
        HeroDetailVoiceBtn pClick = GData.dataLoadManager.LoadUI<HeroDetailVoiceBtn>("THSGUIEx/HeroWnd/HeroDetailVoiceBtn");
        GameMainObject.InitTransform(tParent, pClick.transform);
        pClick.SetActive(true);

        return pClick;
    }
}
