using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 状态机: states by key, one of them current.
/// </summary>
public class Machine
{
    private readonly GameObject m_gameObject;
    private readonly Dictionary<string, BaseState> m_states = new Dictionary<string, BaseState>();
    private BaseState m_currentState;

    public Machine(GameObject go)
    {
        m_gameObject = go;
    }

    public void Register(string key, BaseState state)
    {
        state.Register(m_gameObject);
        m_states[key] = state;
    }

    /// <summary>
    /// The new state is current before its OnEnter runs, so OnEnter may change state again.
    /// </summary>
    public void ChangeState(string key)
    {
        m_currentState = m_states[key];
        m_currentState.OnEnter();
    }

    public void OnUpdate()
    {
        if (m_currentState != null)
        {
            m_currentState.OnUpdate();
        }
    }
}
