/*
 * A pedestrian driven by a Machine of Empty, Idle, Walk and Run states keyed by enum name.
 * Initialize stores the waypoint route, places the person at its first point and starts walking or
 * running at even odds. Every spawnIntervalTime seconds Update scans PlayerPool: any living player
 * within dangerDistance switches the person to Run, and once none is near, a running person
 * returns to Walk. StartAI and StopAI switch between Walk and Idle.
 */
using System.Collections.Generic;
using BlackHole;
using UnityEngine;

/// <summary>
/// 路人, who walks a route and runs while a live player is within dangerDistance.
/// </summary>
public class PersonActor : BaseActor
{
    public List<Vector3> wayList { get; private set; }

    // The waypoint being headed for, shared by walking and running.
    public int wayIndex;

    public EPersonState currentState;
    public EPersonState previousState;

    /// <summary>
    /// Seconds since the last danger check.
    /// </summary>
    protected float timer;

    private Machine m_machine;
    private Animator m_animator;

    protected float dangerDistance = 20f;

    protected override void Awake()
    {
        base.Awake();
        m_animator = GetComponentInChildren<Animator>();

        m_machine = new Machine(gameObject);
        Register(EPersonState.Empty, new BaseState());
        Register(EPersonState.Idle, new PersonIdleState());
        Register(EPersonState.Walk, new PersonWalkState());
        Register(EPersonState.Run, new PersonRunState());
    }

    private void Update()
    {
        if (m_machine != null)
        {
            m_machine.OnUpdate();
        }

        timer += Time.deltaTime;
        // 进行间隔性的判定
        if (timer >= CarMapManager.Instance.spawnIntervalTime)
        {
            timer = 0f;
            // 获取玩家列表
            List<BasePlayer> playerList = PlayerPool.GetPlayers();
            // A null player list leaves the state unchanged.
            if (playerList != null)
            {
                for (int i = 0; i < playerList.Count; i++)
                {
                    // Dead players are ignored.
                    if (playerList[i].IsDead == false && Vector3.Distance(playerList[i].transform.position, transform.position) < dangerDistance)
                    {
                        // 进入奔跑状态
                        if (currentState != EPersonState.Run)
                        {
                            ChangeState(EPersonState.Run);
                        }
                        // Stops at the first nearby player, skipping the rest and the recovery
                        // below.
                        return;
                    }
                }

                // 没有危险，恢复行走
                if (currentState == EPersonState.Run)
                {
                    ChangeState(EPersonState.Walk);
                }
            }

        }
    }

    /// <summary>
    /// 初始化行走路线
    /// </summary>
    /// <param name="posList"></param>
    public void Initialize(List<Vector3> posList)
    {
        // A null or empty route leaves wayList and the state unchanged.
        if (posList == null || posList.Count == 0)
        {
            return;
        }

        wayList = posList;

        transform.position = posList[0];

        // Random.Range(0, 100) gives 0 to 99, so this is a 50% chance.
        if(Random.Range(0, 100) < 50)
        {
            ChangeState(EPersonState.Walk);
        }
        else
        {
            ChangeState(EPersonState.Run);
        }       


    }

    private void Register(EPersonState key, BaseState state)
    {
        m_machine.Register(key.ToString(), state);
    }

    public void ChangeState(EPersonState key)
    {
        previousState = currentState;
        currentState = key;
        m_machine.ChangeState(key.ToString());
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    public void CrossFade(string name, float fade)
    {
        // Forwards to the first Animator found under this object at Awake.
        m_animator.CrossFade(name, fade);
    }

    /// <summary>
    /// 开启AI
    /// </summary>
    public override void StartAI()
    {
        ChangeState(EPersonState.Walk);
    }

    /// <summary>
    /// 关闭AI
    /// </summary>
    public override void StopAI()
    {
        ChangeState(EPersonState.Idle);
    }
}
