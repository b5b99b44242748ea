/*
 * Battle state entered on defeat. Its entry starts the battle controller's lose-report coroutine,
 * and every other state callback is empty.
 */
using UnityEngine;

public class BattleLose : IState
{
    private BattleMain _battleMain;

    public BattleLose(BattleMain battleMain)
    {
        _battleMain = battleMain;
    }

    public int GetStateID()
    {
        return (int)BattleStates.LoseBattle;
    }

    public void OnEnter(StateManager stateManager, IState prevState, object param1 = null, object param2 = null)
    {
        // The coroutine runs on the controller's MonoBehaviour, so leaving this state does not
        // stop it.
        _battleMain.StartCoroutine( _battleMain.ShowLoseReport());
    }

    public void OnFixedUpdate()
    {

    }

    public void OnLateUpdate()
    {

    }

    public void OnLeave(IState nextState, object param1 = null, object param2 = null)
    {

    }

    public void OnUpdate()
    {

    }
}
