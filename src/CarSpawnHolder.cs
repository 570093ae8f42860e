/*
 * Spawn point on a RoadNode: while isEnable and the manager's enableCarAI are both true, it asks
 * CarMapManager to spawn a car at this node every spawnIntervalTime seconds; the RoadNode must sit
 * on the same object.
 */
using UnityEngine;

/// <summary>
/// 小车出生的节点
/// </summary>
public class CarSpawnHolder : MonoBehaviour
{
    public bool isEnable;
    private float addTime;
    private RoadNode m_roadNode;

    private void Start()
    {
        m_roadNode = GetComponent<RoadNode>();
    }

    private void Update()
    {
        if (!isEnable)
        {
            return;
        }

        if (!CarMapManager.Instance.enableCarAI)
        {
            return;
        }

        addTime += Time.deltaTime;
        if (addTime > CarMapManager.Instance.spawnIntervalTime)
        {
            addTime = 0;
            SpawnCar();
        }
    }

    /// <summary>
    /// 创建小汽车
    /// </summary>
    private void SpawnCar()
    {
        CarMapManager.Instance.SpawnCar(m_roadNode);
    }
}
