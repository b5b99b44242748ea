/*
 * Runs an action at once unless any of the player's heroes is practicing; then the action waits in
 * a static queue while a settle request is posted, and each DoAction call runs the oldest waiting
 * action.
 */
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class HeroRefreshController : UnityEngine.MonoBehaviour
{
    private static readonly Queue<System.Action> m_ActionQueue = new Queue<System.Action>();

    public static void Set(System.Action action, bool isShowLoading = true)
    {
        if (GData.PlayerParams.m_Heros.Values.Any(data => data.IsPractice()))
        {
            m_ActionQueue.Enqueue(action);
            MainScreenControll.g_Instance.PostPacket(new C2M_SettleGuildGymMachines(), isShowLoading);
        }
        else action.Invoke();
    }

    public static void DoAction()
    {
        // Runs at most one action per call, so one queued action needs one DoAction call; an empty
        // queue does nothing.
        if (m_ActionQueue.Any())
        {
            var action = m_ActionQueue.Dequeue();
            action?.Invoke();
        }
    }
}
