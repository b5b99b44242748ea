using UnityEngine;

/// <summary>
/// Modal "now loading" overlay shown while a request is on its way. After the timeout it tells the
/// object that opened it (OnTimeout) and closes itself; a reply closes it earlier.
/// </summary>
public class NowLoading : MonoBehaviour
{
    public static NowLoading g_Instance;
    public static bool g_DontShow = false;

    public GameObject m_Target;
    private float m_Timeout;

    public static void CreateNowLoading(float timeout, MonoBehaviour target)
    {
        if (g_DontShow)
        {
            return;
        }
        DestroyNowLoading();
        g_Instance = GData.dataLoadManager.LoadUI<NowLoading>("Data/aloaduse/Common/NowLoading", true);
        if (g_Instance == null)
        {
            return;
        }
        g_Instance.transform.localPosition = new Vector3(0f, 0f, -3000f);
        g_Instance.m_Target = target != null ? target.gameObject : null;
        g_Instance.m_Timeout = timeout;
    }

    public static void DestroyNowLoading()
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }
        g_Instance = null;
    }

    void Update()
    {
        m_Timeout -= Time.unscaledDeltaTime;
        if (m_Timeout > 0f)
        {
            return;
        }
        if (m_Target != null)
        {
            m_Target.SendMessage("OnTimeout", SendMessageOptions.DontRequireReceiver);
        }
        if (g_Instance == this)
        {
            DestroyNowLoading();
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
