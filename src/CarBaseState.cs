/*
 * Shared base for car states: Register caches the owner's CarActor and Rigidbody, adding a
 * Rigidbody if absent, so derived states can use both.
 */
using KEngine;
using UnityEngine;
/// <summary>
/// 小汽车基类
/// </summary>
public class CarBaseState : BaseState
{
    protected CarActor carActor { get; private set; }
    protected Rigidbody rigidbody { get; private set; }
    public override void Register(GameObject go)
    {
        base.Register(go);
        carActor = go.GetComponent<CarActor>();
        rigidbody = go.GetComponent<Rigidbody>();
        if (rigidbody == null)
        {
            rigidbody = go.AddComponent<Rigidbody>();
        }
    }
}
