using System.Collections.Generic;

/// <summary>
/// One state of a StateManager, known by the id GetStateID returns.
/// </summary>
public interface IState
{
    int GetStateID();
    void OnEnter(StateManager stateManager, IState prevState, object param1 = null, object param2 = null);
    void OnLeave(IState nextState, object param1 = null, object param2 = null);
    void OnUpdate();
    void OnFixedUpdate();
    void OnLateUpdate();
}

/// <summary>
/// State ids of the battle (BattleMain's state manager).
/// </summary>
public enum BattleStates
{
    NormalBattle = 1,
    ChangeWave = 2,
    WinBattle = 3,
    LoseBattle = 4,
}

/// <summary>
/// State ids of a battle unit's state manager.
/// </summary>
public enum BattleUnitState
{
    Idle = 1,
}

/// <summary>
/// Finite state machine: one current state, entered and left on SwitchState, updated through
/// OnUpdate/OnFixedUpdate/OnLateUpdate. Switching to an id with no registered state still records
/// the id, so GetCurStateID reports it.
/// </summary>
public class StateManager
{
    private Dictionary<int, IState> m_States = new Dictionary<int, IState>();
    private IState m_CurState;
    private int m_CurStateID;

    public void RegistState(IState state)
    {
        m_States[state.GetStateID()] = state;
    }

    public int GetCurStateID()
    {
        return m_CurStateID;
    }

    public void SwitchState(int stateID, object param1 = null, object param2 = null)
    {
        IState prevState = m_CurState;
        IState nextState;
        m_States.TryGetValue(stateID, out nextState);
        if (prevState != null)
        {
            prevState.OnLeave(nextState, param1, param2);
        }
        m_CurState = nextState;
        m_CurStateID = stateID;
        if (nextState != null)
        {
            nextState.OnEnter(this, prevState, param1, param2);
        }
    }

    public void OnUpdate()
    {
        if (m_CurState != null)
        {
            m_CurState.OnUpdate();
        }
    }

    public void OnFixedUpdate()
    {
        if (m_CurState != null)
        {
            m_CurState.OnFixedUpdate();
        }
    }

    public void OnLateUpdate()
    {
        if (m_CurState != null)
        {
            m_CurState.OnLateUpdate();
        }
    }
}
