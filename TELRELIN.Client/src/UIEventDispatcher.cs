using UnityEngine;

/// <summary>
/// Tells a short tap (onTap) from a long press (onPressed) on a UI object. A press held for
/// LONG_PRESS_TIME seconds or more counts as a long press when it is released, and the click that
/// follows it is not reported as a tap.
/// </summary>
public class UIEventDispatcher : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public const float LONG_PRESS_TIME = 0.5f;

    public VoidDelegate onTap;
    public VoidDelegate onPressed;

    private float m_PressTime;
    private bool m_LongPressed;

    public static UIEventDispatcher Get(GameObject go)
    {
        UIEventDispatcher dispatcher = go.GetComponent<UIEventDispatcher>();
        if (dispatcher == null)
        {
            dispatcher = go.AddComponent<UIEventDispatcher>();
        }
        return dispatcher;
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            m_PressTime = Time.realtimeSinceStartup;
            m_LongPressed = false;
        }
        else if (Time.realtimeSinceStartup - m_PressTime >= LONG_PRESS_TIME)
        {
            m_LongPressed = true;
            if (onPressed != null)
            {
                onPressed(gameObject);
            }
        }
    }

    void OnClick()
    {
        if (!m_LongPressed && onTap != null)
        {
            onTap(gameObject);
        }
        m_LongPressed = false;
    }
}
