/*
 * Battle state for moving on to the next wave. Entering it drives the shared battle controller,
 * and the other state callbacks are empty.
 */
using UnityEngine;

public class BattleChangeWave : IState
{
    private BattleMain _battleMain;

    public BattleChangeWave(BattleMain battleMain)
    {
        _battleMain = battleMain;
    }

    public int GetStateID()
    {
        return (int)BattleStates.ChangeWave;
    }

    public void OnEnter(StateManager stateManager, IState prevState, object param1 = null, object param2 = null)
    {
        _battleMain.StopAllCoroutines();
        // The counter is advanced after earlier controller coroutines are stopped and before the
        // wave-change coroutine starts, so that coroutine begins with the new wave already
        // counted.
        _battleMain._currentWave++;
        _battleMain.StartCoroutine(_battleMain.ChangeWave());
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
