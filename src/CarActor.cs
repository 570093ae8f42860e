/*
 * A car whose behaviour lives in a Machine of four states: Empty, Idle, FindWay and Run.
 * Initialize places the car on a road part and enters FindWay, which picks nextInfo and switches
 * to Run; Run drives toward nextInfo and returns to FindWay on arrival. changeStateReason tells
 * FindWay whether to choose a fresh target (Auto) or keep the current nextInfo (Manual, set by
 * StartAI).
 */
using UnityEngine;
/// <summary>
/// 小汽车, driven by a state machine that moves it between road parts.
/// </summary>
public class CarActor : BaseActor
{
    public int ID;
    public int x { get; set; }
    public int y { get; set; }
    public ECarState currentState;
    public ECarState previousState;
    public RoadInfo currentInfo;
    public RoadInfo nextInfo;
    
    private Machine m_machine;
    public ChangeStateReason changeStateReason;
    public float raycastMinDis = 6f;
    public float raycastMaxDis = 15f;
    protected override void Awake()
    {
        base.Awake();

        gameObject.AddComponent<CarTrigger>();
        changeStateReason = ChangeStateReason.Auto;
        m_machine = new Machine(gameObject);
        Register(ECarState.Empty, new BaseState());
        Register(ECarState.Idle, new CarIdleState());
        Register(ECarState.FindWay, new CarFindWayState());
        Register(ECarState.Run, new CarRunState());
    }

    private void Update()
    {
        if (m_machine != null)
        {
            m_machine.OnUpdate();
        }
    }

    public void Initialize(int id, RoadInfo info)
    {
        this.ID = id;
        currentInfo = info;
        gameObject.layer = 0;
        transform.position = currentInfo.GetInfoPos();
        EnableRigidbody(true);
        changeStateReason = ChangeStateReason.Auto;
        ChangeState(ECarState.FindWay);
    }

    private void Register(ECarState key, BaseState state)
    {
        m_machine.Register(key.ToString(), state);
    }

    /// <summary>
    /// previousState takes the old value before the switch; states are registered and switched by
    /// the enum's name string, so the two must match.
    /// </summary>
    public void ChangeState(ECarState key)
    {
        previousState = currentState;
        currentState = key;
        m_machine.ChangeState(key.ToString());
    }

    public override void StartAI()
    {
        changeStateReason = ChangeStateReason.Manual;
        ChangeState(ECarState.FindWay);
    }

    public override void StopAI()
    {
        changeStateReason = ChangeStateReason.Manual;
        ChangeState(ECarState.Empty);
    }

    /// <summary>
    /// Disabling the car, as CarInBoundCheck does, makes its body kinematic; Initialize turns
    /// physics back on when the car is reused.
    /// </summary>
    private void OnDisable()
    {
        EnableRigidbody(false);
    }
}
