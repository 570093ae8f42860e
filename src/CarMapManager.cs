/*
 * Runs car traffic on a grid of RoadNode children. InitRoadNodes indexes them by their x and y,
 * CarSpawnHolder calls SpawnCar on an interval, and each car's FindWay state calls ToNextRoadNode
 * to choose its next road part. Cars are pooled: inactive ones move from createCarList to
 * carCacheList on the next spawn, and a cached car is reused once it has rested more than 5
 * seconds. Update periodically deactivates cars that fell below minYAxis, which feeds that pool.
 */
using System.Collections.Generic;
using BlackHole;
using KEngine;
using UnityEngine;

public class CarCacheInfo
{
    public GameObject gameObject;
    /// <summary>
    /// Time.time when the car entered the cache; CreateRandomCar reuses it only after more than 5
    /// seconds.
    /// </summary>
    public float filterTime;
}

/// <summary>
/// 小汽车管理
/// </summary>
public class CarMapManager : UnitySingleton<CarMapManager>
{
    public Transform[] prefabArray;
    /// <summary>
    /// Checked by CarSpawnHolder; false stops new spawns but not cars already driving.
    /// </summary>
    public bool enableCarAI;
    /// <summary>
    /// Read by CarRunState to draw a debug line from each car to its target.
    /// </summary>
    public bool isDebugCarLine = true;
    /// <summary>
    /// Size of the roadNodes grid; every RoadNode child needs x below xCount and y below yCount, or
    /// InitRoadNodes throws IndexOutOfRangeException.
    /// </summary>
    public int xCount = 3;
    public int yCount = 3;
    //总小汽车的数量
    public int spawnCarMaxCount = 10;
    //地图上小汽车的生成时间
    public float spawnIntervalTime = 3f;
    /// <summary>
    /// Cars below this height count as fallen off the map and are deactivated by CarInBoundCheck.
    /// </summary>
    public float minYAxis = -150f;
    /// <summary>
    /// Drives the bound check, which runs once timer exceeds 4 × spawnIntervalTime (12 seconds with
    /// the default 3).
    /// </summary>
    private float timer;
    /// <summary>
    /// Juli moves each RoadPart to plus or minus this distance on each non-zero local axis.
    /// </summary>
    [Range(0, 5f)]
    public float rodeNodeDistance = 3.4f;

    /// <summary>
    /// Indexed [x, y]; cells with no matching child stay null.
    /// </summary>
    private RoadNode[,] roadNodes;

    private Transform _carParent;
    public Transform carParent
    {
        get
        {
            // Rebuilt if the object was destroyed, since a destroyed Unity object compares equal
            // to null.
            if (_carParent == null)
            {
                _carParent = new GameObject("[CarParent]").transform;
            }
            return _carParent;
        }
    }

    private Transform _personParent;
    public Transform personParent
    {
        get
        {
            if (_personParent == null)
            {
                _personParent = new GameObject("[PersonParent]").transform;
            }
            return _personParent;
        }
    }

    //已经创建的小汽车列表
    private List<GameObject> createCarList = new List<GameObject>();
    //被回收的小汽车列表
    private List<CarCacheInfo> carCacheList = new List<CarCacheInfo>();
    /// <summary>
    /// Next car ID; each spawn takes the current value and increments it, so IDs start at 10000 and
    /// a reused car gets a new one.
    /// </summary>
    private int carIndex = 10000;

    private void Start()
    {
        // Builds the grid before subscribing to events.
        InitRoadNodes();

        Register();
    }

    private void Register()
    {
        EventControl.AddListener<int>(this,MesgEvent.Game_Start, GameStart);
        // Register runs only in Start, so after OnDisable unsubscribes, re-enabling the manager
        // does not subscribe again.
        EventControl.AddListener(this,MesgEvent.Game_Over, GameOver);
    }
    private void UnRegister()
    {
        EventControl.RemvoeListener<int>(this,MesgEvent.Game_Start, GameStart);
        EventControl.RemvoeListener(this,MesgEvent.Game_Over, GameOver);
    }
    private void GameStart(int gameModel)
    {
        Debug.Log(gameModel);
    }

    private void GameOver()
    {
    }

    /// <summary>
    /// 创建小汽车
    /// </summary>
    public void SpawnCar(RoadNode roadNode)
    {

        // Moves inactive cars into the cache first, so the cap below counts only active cars.
        FilterCreateCarList();
        if (createCarList.Count >= spawnCarMaxCount)
        {
            return;
        }

        // Null when no cached car has rested long enough and active plus cached cars already reach
        // spawnCarMaxCount.
        GameObject car = CreateRandomCar();
        if (car == null)
        {
            return;
        }

        // Ensures every car, new or reused, carries a BaseBuilding component.
        if (car.GetComponent<BaseBuilding>() == null)
        {
            car.AddComponent<BaseBuilding>();
        }

        createCarList.Add(car);
        RoadInfo roadInfo = new RoadInfo();
        roadInfo.roadNode = roadNode;
        // Integer Random.Range excludes its maximum, so this picks one of the values 0 to 3 as the
        // starting part.
        roadInfo.roadPartType = (ERoadPartType)Random.Range(0, 4);
        // Initialize places the car on that part, turns physics on and enters FindWay.
        car.GetComponent<CarActor>().Initialize(carIndex++, roadInfo);
        car.transform.SetParent(carParent);
    }

    public RoadNode GetRoadNode(int x, int y)
    {
        // Indices outside the grid throw IndexOutOfRangeException.
        return roadNodes[x, y];
    }

    /// <summary>
    /// 前往下一个地点
    /// </summary>
    public RoadInfo ToNextRoadNode(RoadNode curRoadNode, ERoadPartType roadPartType)
    {
        // Called by CarFindWayState each time a car needs a new target.
        return GetNextInfo(curRoadNode, roadPartType);
    }

    #region Private：寻找下一目标的信息块
    private void InitRoadNodes()
    {
        roadNodes = new RoadNode[xCount, yCount];
        RoadNode[] nodes = GetComponentsInChildren<RoadNode>();
        foreach (RoadNode node in nodes)
        {
            roadNodes[node.x, node.y] = node;
        }
    }
    private RoadInfo GetNextInfo(RoadNode curRoadNode, ERoadPartType roadPartType)
    {
        // Picks one allowed direction at random, then targets the nearest node that way with a
        // part from GetRandomPartForDir. Where no node lies that way, the car stays on its node
        // and moves to the part GetNextPartForDir gives, turning within the node. Example in a 3×3
        // grid: a car at (1,2) heading Z finds no node, so it stays and gets Node01.
        RoadInfo returnInfo = new RoadInfo();
        //得到当前可行的方向集
        EDirection[] array = GetMoveDirection(curRoadNode, roadPartType);
        //从方向集中，随机取得一个行进方向
        EDirection direction = array[Random.Range(0, array.Length)];
        //得到目标方向的节点
        RoadNode[] nodeArray = GetRoadNodeToMove(curRoadNode.x, curRoadNode.y, direction);
        //如果没有目标节点
        if (nodeArray.Length == 0)
        {
            returnInfo.roadNode = curRoadNode;
            returnInfo.roadPartType = curRoadNode.GetNextPartForDir(direction);
        }
        //如果有目标节点
        else
        {
            // The list is built outward from the current node, so index 0 is the adjacent node.
            RoadNode node = nodeArray[0];
            returnInfo.roadNode = node;
            returnInfo.roadPartType = node.GetRandomPartForDir(direction);
        }

        return returnInfo;
    }
    //获取目标节点集(根据方向)
    private RoadNode[] GetRoadNodeToMove(int x, int y, EDirection direction)
    {
        // Collects every node in a straight line from (x, y) in the direction, nearest first,
        // excluding the start; from (1,0) heading Z in a 3×3 grid it returns the nodes at (1,1)
        // and (1,2).
        List<RoadNode> list = new List<RoadNode>();
        switch (direction)
        {
            case EDirection.Z:
                for (; y + 1 < yCount; y++)
                {
                    list.Add(roadNodes[x, y + 1]);
                }
                break;
            case EDirection.n_Z:
                for (; y - 1 >= 0; y--)
                {
                    list.Add(roadNodes[x, y - 1]);
                }
                break;
            case EDirection.X:
                for (; x + 1 < xCount; x++)
                {
                    list.Add(roadNodes[x + 1, y]);
                }
                break;
            case EDirection.n_X:
                for (; x - 1 >= 0; x--)
                {
                    list.Add(roadNodes[x - 1, y]);
                }
                break;
        }

        return list.ToArray();
    }
    //获取当前可以进入的方向集
    private EDirection[] GetMoveDirection(RoadNode curRoadNode, ERoadPartType roadPartType)
    {
        EDirection[] directionArray = curRoadNode.GetCanMoveArray();
        //放入了车辆会进入的方向(两个)，下一步进行，暴力的扣取掉
        List<EDirection> list = new List<EDirection>();

        // Each road part offers exactly two exit directions, such as Z and X for Node11.
        switch (roadPartType)
        {
            case ERoadPartType.Node00:
                list.Add(EDirection.n_Z);
                list.Add(EDirection.n_X);

                break;
            case ERoadPartType.Node01:
                list.Add(EDirection.n_X);
                list.Add(EDirection.Z);
                break;
            case ERoadPartType.Node10:
                list.Add(EDirection.X);
                list.Add(EDirection.n_Z);
                break;
            case ERoadPartType.Node11:
                list.Add(EDirection.Z);
                list.Add(EDirection.X);
                break;
        }

        // A direction the node does not allow is removed while another is left; where the node
        // allows neither, the first stays, so the list is never empty and the car turns at the edge.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            EDirection item = list[i];
            bool is_in = false;
            foreach (EDirection value in directionArray)
            {
                if (value == item)
                {
                    is_in = true;
                    break;
                }
            }

            // 不在当前可行的方向集中，去掉该项
            if (!is_in && list.Count > 1)
            {
                list.RemoveAt(i);
            }
        }

        return list.ToArray();
    }

    #endregion

    //创建随机车
    private GameObject CreateRandomCar()
    {
        // Takes the first cached car that has rested more than 5 seconds and reactivates it;
        // removing inside foreach is safe here only because the method returns at once.
        if (carCacheList.Count > 0)
        {
            foreach (CarCacheInfo info in carCacheList)
            {
                if (Time.time - info.filterTime > 5f)
                {
                    carCacheList.Remove(info);
                    info.gameObject.SetActive(true);
                    return info.gameObject;
                }
            }

        }

        // Cached cars count too, so a cache of recently parked cars blocks new instances until one
        // ages past 5 seconds.
        if (createCarList.Count + carCacheList.Count >= spawnCarMaxCount)
        {
            return null;
        }

        // Each prefab must carry CarActor, since SpawnCar calls Initialize on it.
        Transform prefab = prefabArray[Random.Range(0, prefabArray.Length)];
        return Instantiate(prefab).gameObject;
    }

    //筛选创建列表里面啊，消失的物体
    private void FilterCreateCarList()
    {
        // Destroyed cars are dropped and inactive ones are cached with the current time; i-- after
        // RemoveAt keeps the item that shifted into slot i from being skipped.
        for (int i = 0; i < createCarList.Count; i++)
        {
            GameObject go = createCarList[i];
            if (go == null)
            {
                createCarList.RemoveAt(i);
                i--;
            }
            else if (!go.activeSelf)
            {
                carCacheList.Add(new CarCacheInfo() { filterTime = Time.time, gameObject = go });
                createCarList.RemoveAt(i);
                i--;
            }
        }
    }

    private void Update()
    {
        timer += Time.deltaTime;
        // With the default spawnIntervalTime of 3, the bound check runs about every 12 seconds.
        if (timer > spawnIntervalTime * 4)
        {
            timer = 0;
            //超出范围的车辆进行移除操作
            CarInBoundCheck();
        }
    }

    /// <summary>
    /// 检测并清除超出范围的物体
    /// </summary>
    void CarInBoundCheck()
    {
        // Only deactivates; the car leaves createCarList on the next SpawnCar through
        // FilterCreateCarList.
        for (int i = 0; i < createCarList.Count; i++)
        {
            if (createCarList[i] != null && createCarList[i].activeInHierarchy)
            {
                if (createCarList[i].transform.position.y < minYAxis)
                {
                    createCarList[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 停止所有车辆
    /// </summary>
    void StopAllCar()
    {
        // Stopped cars are likewise moved into the cache on the next spawn.
        for (int i = 0; i < createCarList.Count; i++)
        {
            if (createCarList[i] != null && createCarList[i].activeInHierarchy)
            {
                createCarList[i].SetActive(false);
            }
        }
    }


    /// <summary>
    /// Editor context-menu action that snaps every RoadPart under the manager to plus or minus
    /// rodeNodeDistance per axis, keeping zero axes at zero. Example with 3.4: local (-1.2, 0, 5)
    /// becomes (-3.4, 0, 3.4).
    /// </summary>
    [ContextMenu("调节道路节点距离")]
    public void Juli()
    {
        RoadPart[] roadparts = GetComponentsInChildren<RoadPart>();
        for (int i = 0; i < roadparts.Length; i++)
        {
            roadparts[i].transform.localPosition = Change(roadparts[i].transform.localPosition, rodeNodeDistance);
        }
    }

    private Vector3 Change(Vector3 source, float len)
    {
        return new Vector3(_change(source.x, len), _change(source.y, len), _change(source.z, len));
    }

    private float _change(float source, float len)
    {
        // Zero stays zero, which also avoids the 0/0 division that would give NaN.
        if (source == 0)
        {
            return 0;
        }
        // source / |source| keeps the sign only: ±1.
        return source / Mathf.Abs(source) * len;
    }

    private void OnDisable()
    {
        UnRegister();
    }
}
