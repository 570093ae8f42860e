/*
 * Base for person animation states: Register runs the base registration, then caches the object's
 * PersonActor and Rigidbody for subclasses.
 */
using ColaFramework;
using UnityEngine;

public class PersonBaseState : BaseState
{
    protected PersonActor personActor { get; private set; }

    protected Rigidbody rigidbody { get; private set; }

    public override void Register(GameObject go)
    {
        base.Register(go);
        personActor = go.GetComponent<PersonActor>();
        rigidbody = go.GetComponent<Rigidbody>();
    }
}
