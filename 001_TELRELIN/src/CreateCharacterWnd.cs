using UnityEngine;
using System;

/// <summary>
/// Name entry for a new account's character. The login flow loads it and receives the chosen name
/// through OnStartClickDelegate.
/// </summary>
public class CreateCharacterWnd : BaseWnd
{
    public static CreateCharacterWnd g_Instance;

    public Action<string> OnStartClickDelegate;

    void Awake()
    {
        g_Instance = this;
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
