/*
 * Walks a person along the waypoint list at their base speed, switching to the Walk clip on entry.
 * The waypoint index lives on PersonActor, shared with the run state. Each update moves on the
 * ground plane toward the current point, turns toward it and advances when close.
 */
using ColaFramework;
using UnityEngine;

public class PersonWalkState : PersonBaseState
{
    public override void OnEnter()
    {
        base.OnEnter();
        base.personActor.CrossFade("Walk", .2f);
    }

    int wayIndex { get { return personActor.wayIndex; } set { personActor.wayIndex = value; } }
    public override void OnUpdate()
    {
        base.OnUpdate();
        var movePos = GetMovePos();
        var dir = movePos - transform.position;
        dir.y = 0;
        // Example: speed 2 at 0.02 seconds per frame moves 0.04 units, less than the 0.1 arrival
        // distance, so the point is reached.
        rigidbody.MovePosition(transform.position + dir.normalized * Time.deltaTime * personActor.speed);

        // A Lerp factor of deltaTime times 20 turns most of the way within a few frames.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(dir.normalized), Time.deltaTime * 20);

        var distance = Vector3.Distance(transform.position, movePos);
        // The arrival radius is tighter than in the run state, matching the slower step.
        if (distance < 0.1f)
        {
            MoveNext();
        }
    }
    /// <summary>
    /// Out of range indexes reset to 0, so a shrunken list restarts at the first point.
    /// </summary>
    Vector3 GetMovePos()
    {
        if (wayIndex < 0)
        {
            wayIndex = 0;
        }
        if (wayIndex > personActor.wayList.Count - 1)
        {
            wayIndex = 0;
        }

        return personActor.wayList[wayIndex];
    }

    /// <summary>
    /// Past the last point the index wraps to 0. Example: with 4 points, 3 becomes 4, then 0.
    /// </summary>
    void MoveNext()
    {
        wayIndex++;
        if (wayIndex < 0)
        {
            wayIndex = 0;
        }
        if (wayIndex > personActor.wayList.Count - 1)
        {
            wayIndex = 0;
        }
    }
}
