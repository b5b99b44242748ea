using UnityEngine;
using System;

/// <summary>
/// On/off toggle button. A tap flips it and reports the new state through OnChange; setting IsOn
/// from code only updates the look.
/// </summary>
public class Switch : MonoBehaviour
{
    public GameObject m_On;
    public GameObject m_Off;

    public Action<bool> OnChange;

    private bool m_IsOn;

    public bool IsOn
    {
        get { return m_IsOn; }
        set
        {
            m_IsOn = value;
            m_On.SetActive(value);
            m_Off.SetActive(!value);
        }
    }

    void Awake()
    {
        UIEventListener.Get(gameObject).onClick = OnClickSwitch;
    }

    void OnClickSwitch(GameObject go)
    {
        IsOn = !IsOn;
        if (OnChange != null)
        {
            OnChange(IsOn);
        }
    }
}
