/*
 * Battle state for ordinary fighting. On entry it switches every player and monster unit to the
 * Idle unit state through each unit's own state manager, and the other callbacks do nothing.
 */
using UnityEngine;

public class NormalBattle : IState
{
    private BattleMain _battleMain;

    public NormalBattle(BattleMain battleMain)
    {
        _battleMain = battleMain;
    }

    public int GetStateID()
    {
        return (int)BattleStates.NormalBattle;
    }

    public void OnEnter(StateManager stateManager, IState prevState, object param1 = null, object param2 = null)
    {
        // Each unit keeps its own state manager, so the battle-level state change has to be pushed
        // down to every unit here, player side first.
        _battleMain._allPlayerUnitList.ForEach(x =>
        {
            x._stateManager.SwitchState((int)BattleUnitState.Idle);
        });

        _battleMain._allMonsterUnitList.ForEach(x =>
        {
            x._stateManager.SwitchState((int)BattleUnitState.Idle);
        });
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
