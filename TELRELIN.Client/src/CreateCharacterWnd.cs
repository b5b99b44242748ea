using UnityEngine;
using System;

/// <summary>
/// Name entry for a new account's character. The login flow loads it and receives the chosen name
/// through OnStartClickDelegate, once the name passes the game's own word checks.
/// </summary>
public class CreateCharacterWnd : BaseWnd
{
    public static CreateCharacterWnd g_Instance;

    public UIInput m_NameInput;
    public GameObject m_StartBtn;

    public Action<string> OnStartClickDelegate;

    void Awake()
    {
        g_Instance = this;
        UIEventListener.Get(m_StartBtn).onClick = OnClickStart;
    }

    private void OnClickStart(GameObject go)
    {
        string name = m_NameInput.value.Trim();
        // The same checks, in the same order, as a guild name: empty, filter words, indecent words.
        if (string.IsNullOrEmpty(name))
        {
            PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(1083);
            return;
        }
        if (TELRELIN.GameData._STRINGDATA_.IsFilterWord(name))
        {
            PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(613u);
            return;
        }
        if (TELRELIN.GameData._INDECENT_DATA_.CheckContent(name))
        {
            PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(1099);
            return;
        }
        if (OnStartClickDelegate != null)
        {
            OnStartClickDelegate(name);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (g_Instance == this)
        {
            g_Instance = null;
        }
    }
}
