/*
 * Run state of a car: on entry it copies the car's nextInfo and speed, and each update moves the
 * Rigidbody toward the target part on the horizontal plane while turning to face it. Within 1 unit
 * of the target the car adopts it as currentInfo and returns to FindWay.
 */
using UnityEngine;
/// <summary>
/// 小汽车长跑
/// </summary>
public class CarRunState : CarBaseState
{
    private RoadInfo nextInfo;
    private float speed;
    private float dis;
    private float time;

    public override void OnEnter()
    {
        base.OnEnter();
        nextInfo = carActor.nextInfo;
        // Copied on entry, so a change to the car's speed applies only from its next target.
        speed = carActor.speed;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // A missing target sends the car back to FindWay to choose one.
        if (nextInfo == null)
        {
            Debug.LogError("nextinfo is null!");
            carActor.ChangeState(ECarState.FindWay);
            return;
        }

        if (CarMapManager.Instance.isDebugCarLine)
        {
            Debug.DrawLine(transform.position, nextInfo.GetInfoPos(), Color.red);
        }

        UpdateSpeed();

        Vector3 dir = nextInfo.GetInfoPos() - transform.position;
        // Zeroing y keeps movement and facing level.
        dir.y = 0;
        rigidbody.MovePosition(transform.position + dir.normalized * Time.deltaTime * speed);
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(dir.normalized), Time.deltaTime * 20);
        if (Vector3.Distance(transform.position, nextInfo.GetInfoPos()) < 1f)
        {
            carActor.currentInfo = nextInfo;
            carActor.ChangeState(ECarState.FindWay);
        }
    }

    private void UpdateSpeed()
    {

        RaycastHit hitInfo;
    }
}
