/*
 * Base for menu windows that slide a list of child transforms along local x and then hand control
 * back to MainScreenControll. Open first parks every listed object at m_LeaveX. It then starts one
 * coroutine per object that lerps it to m_OpenX after a staggered delay, and the last of these
 * clears the global lock. Leave walks the list in reverse back to m_LeaveX, and after the final
 * slide TitleLeave calls NextStep. Back takes the lock and records a BACK action before leaving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseWnd : MonoBehaviour
{
    [HideInInspector]
    public MainScreenControll m_MainScreenControll;
    [HideInInspector]
    public UIPanel m_MainPanel;
    [HideInInspector]
    public GameObject m_Instance;
    public float m_OpenX;

    [HideInInspector]
    public List<Transform> m_Objs = new List<Transform>();
    public float m_LeaveX = 400f;
    /// <summary>
    /// Used as the length in seconds of each slide, so a larger value moves more slowly.
    /// </summary>
    public float m_MoveSpeed = 0.1f;
    /// <summary>
    /// Extra delay added after each object the panel can see, which produces the staggered start.
    /// </summary>
    public float m_MoveTimeDelta = 0.05f;

    [HideInInspector]
    public Transform MyTransform;
    [HideInInspector]
    public Vector3 localPosition;
    [HideInInspector]
    public Vector3 localScale;
    [HideInInspector]
    public Quaternion localRotation;
    

    protected virtual void Start()
    {
        m_MainScreenControll = MainScreenControll.g_Instance;
        MyTransform = transform;
        localPosition = MyTransform.localPosition;
        localScale = MyTransform.localScale;
        localRotation = MyTransform.localRotation;
    }

    protected virtual void Init()
    {
        foreach (Transform obj in m_Objs)
        {
            obj.localPosition = new Vector3(m_LeaveX, obj.localPosition.y, obj.localPosition.z);
        }
    }

    public virtual void Resume()
    {
    }

    public virtual void Open()
    {
        Init();
        StartCoroutine(TitleOpen());
        // Without a panel or objects nothing animates, so the lock is released at once.
        if (m_MainPanel != null && m_Objs.Count > 0)
        {
            float delayTime = 0;
            for (int i = 0; i < m_Objs.Count; i++)
            {
                StartCoroutine(OpenEffect(m_Objs[i], new Vector3(m_OpenX, m_Objs[i].localPosition.y, m_Objs[i].localPosition.z), delayTime, i == m_Objs.Count - 1));
                // Only visible objects push the delay back: with A visible, B hidden, C visible
                // and a delta of 0.05, the delays are 0, 0.05 and 0.05.
                if (m_MainPanel.IsVisible(m_Objs[i].position))
                {
                    delayTime += m_MoveTimeDelta;
                }
            }
        }
        else
        {
            MainScreenControll.SetLock(false);
        }
    }
    
    public virtual void Leave()
    {
        if (m_MainPanel != null && m_Objs.Count > 0)
        {
            float delayTime = 0;
            for (int i = m_Objs.Count - 1; i >= 0; i--)
            {
                // Coroutines cannot be started on an inactive GameObject, so an inactive window
                // skips the slides and advances through StartTitleLeave when it reaches index 0.
                if (this.gameObject.activeSelf == true)
                {
                    StartCoroutine(LeaveEffect(m_Objs[i], new Vector3(m_LeaveX, m_Objs[i].localPosition.y, m_Objs[i].localPosition.z), delayTime, i == 0));
                }
                else
                {
                    if (i == 0)
                    {
                        StartTitleLeave();
                    }
                }
                if (m_MainPanel.IsVisible(m_Objs[i].position))
                {
                    delayTime += m_MoveTimeDelta;
                }
            }
        }
        else
        {
            StartTitleLeave();
        }
    }

    public virtual void Back()
    {
        // Repeated Back presses are ignored while the lock is held.
        if (MainScreenControll.g_Lock == false)
        {
            MainScreenControll.SetLock(true);
            m_MainScreenControll.m_NextAction = MainScreenControll.Action.BACK;
            Leave();
        }
    }

    protected virtual void OnDestroy()
    {
        StopAllCoroutines();
    }

    protected virtual void OnTimeout()
    {
        MainScreenControll.SetLock(false);
    }

    protected virtual IEnumerator TitleOpen()
    {
        yield break;
    }
    
    protected virtual IEnumerator OpenEffect(Transform Obj, Vector3 DesLocalPos, float DelayTime, bool IsFinal)
    {
        yield return new WaitForSeconds(DelayTime);
        Vector3 StartLocalPos = Obj.localPosition;
        float StartTime = Time.time;
        // The interpolation factor runs from 0 toward 1 over m_MoveSpeed seconds; with 0.1, a
        // frame 0.05 s in puts the object halfway.
        while (Time.time - StartTime < m_MoveSpeed)
        {
            Obj.localPosition = Vector3.Lerp(StartLocalPos, DesLocalPos, (Time.time - StartTime) / m_MoveSpeed);
            yield return null;
        }
        // The loop exits before the factor reaches 1, so the exact target is set here.
        Obj.localPosition = DesLocalPos;
        if (IsFinal)
        {
            MainScreenControll.SetLock(false);
        }
    }
    
    protected void StartTitleLeave()
    {
        if (this.gameObject.activeSelf == true)
        {
            StartCoroutine(TitleLeave());
        }
        else
        {
            m_MainScreenControll.NextStep();
        }
    }

    protected virtual IEnumerator TitleLeave()
    {
        m_MainScreenControll.NextStep();
        yield break;
    }
    
    protected virtual IEnumerator LeaveEffect(Transform Obj, Vector3 DesLocalPos, float DelayTime, bool IsFinal)
    {
        yield return new WaitForSeconds(DelayTime);
        Vector3 StartLocalPos = Obj.localPosition;
        float StartTime = Time.time;
        while (Time.time - StartTime < m_MoveSpeed)
        {
            Obj.localPosition = Vector3.Lerp(StartLocalPos, DesLocalPos, (Time.time - StartTime) / m_MoveSpeed);
            yield return null;
        }
        Obj.localPosition = DesLocalPos;

        // Leave's reverse loop gives index 0 the largest delay, and every slide lasts the same
        // time, so this is the last slide to end before TitleLeave.
        if (IsFinal)
        {
            StartCoroutine(TitleLeave());
        }
    }
}
