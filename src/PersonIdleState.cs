/*
 * On entering, cross-fades the person to the Idle clip over 0.2 seconds.
 */
using ColaFramework;
using UnityEngine;

public class PersonIdleState : PersonBaseState
{
    public override void OnEnter()
    {
        base.OnEnter();
        base.personActor.CrossFade("Idle", .2f);
    }
}
