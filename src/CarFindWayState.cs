/// <summary>
/// 小汽车寻路
/// </summary>
public class CarFindWayState : CarBaseState
{

    public override void OnEnter()
    {
        base.OnEnter();

        // Without currentInfo no target can be chosen, so the state stays as it is.
        if (carActor.currentInfo == null)
        {
            return;
        }

        // A Manual entry, from StartAI, keeps the existing nextInfo.
        if (carActor.changeStateReason == ChangeStateReason.Auto)
        {
            RoadInfo newInfo = CarMapManager.Instance.ToNextRoadNode(carActor.currentInfo.roadNode,
                carActor.currentInfo.roadPartType);
            carActor.nextInfo = newInfo;
        }

        carActor.ChangeState(ECarState.Run);
        // Reset after the switch, so the next arrival picks a fresh target.
        carActor.changeStateReason = ChangeStateReason.Auto;

    }
}
