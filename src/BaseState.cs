using UnityEngine;

/// <summary>
/// 状态基类; the empty state does nothing, subclasses act on entering and on each update.
/// </summary>
public class BaseState
{
    protected Transform transform { get; private set; }

    public virtual void Register(GameObject go)
    {
        transform = go.transform;
    }

    public virtual void OnEnter()
    {
    }

    public virtual void OnUpdate()
    {
    }
}
