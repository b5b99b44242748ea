// Stand-in for the game's AppsFlyerManager wrapper of the AppsFlyer analytics SDK: each event is only logged.
using TELRELIN.GameData;
using UnityEngine;

/// <summary>
/// Awake stores the instance and sets g_Ready; each Track method writes its event name and fields
/// to Debug.Log.
/// </summary>
public class AppsFlyerManager : MonoBehaviour
{
    public static bool g_Ready;
    public static AppsFlyerManager g_Instance;

    void Awake()
    {
        g_Instance = this;
        g_Ready = true;
    }

    static void Track(string eventName, string values)
    {
        Debug.Log("AppsFlyer event " + eventName + (values == null ? "" : " " + values));
    }

    public void TrackLoginEvent()
    {
        Track("login", null);
    }

    public void TrackRegistrationEvent(long loginID, string name)
    {
        Track("registration", "loginID=" + loginID + " name=" + name);
    }

    public void TrackTeachEvent()
    {
        Track("tutorial", null);
    }

    public void TrackLevelEvent()
    {
        Track("level", null);
    }

    public void TrackAchievementEvent(_AWARDDATA_ award)
    {
        Track("achievement", "award=" + award.Name);
    }

    public void TrackPurchaseEvent(_IABDATA_ iab, int count)
    {
        Track("purchase", "sku=" + iab.pSku + " price=" + iab.nPrice + " count=" + count);
    }
}
