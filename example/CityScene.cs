// The scene that Unity would load, built in code (engine scenes are not written): the game's
// start, a camera rig, and a small city with roads, traffic, a pedestrian route and buildings.
using System.Collections.Generic;
using BlackHole;
using KEngine;
using UnityEngine;
using UnityEngine.UI;

public static class CityScene
{
    /// <summary>Builds the scene inactive, sets the fields an editor would set, then wakes it.</summary>
    public static SceneMgr Build()
    {
        var world = new GameObject("World");
        // Scripts added under an inactive object don't run Awake or OnEnable until it is active in
        // the hierarchy, so nothing below wakes before its fields are set.
        world.SetActive(false);
        // First in the hierarchy, so it wakes first and loads the configs.
        var sceneMgr = Child(world, "SceneMgr", Vector3.zero).AddComponent<SceneMgr>();

        var rig = Child(world, "CameraRig", Vector3.zero);
        var follow = rig.AddComponent<FollowCamera>();
        // The camera sits 40 up and 25 back with a 58-degree pitch, which is about atan(40 / 25),
        // so it looks at the rig's origin.
        var camera = Child(rig, "Main Camera", new Vector3(0, 40, -25));
        camera.transform.eulerAngles = new Vector3(58, 0, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraBehaviour>().arrowOffset = -60;
        follow.GreyImage = new GameObject("GreyImage", typeof(RectTransform), typeof(Image));
        follow.GreyImage.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 0.7f);
        // Kept at canvas-local values rather than world position; UiRoot.uiRoot must already exist
        // when Build runs.
        follow.GreyImage.transform.SetParent(UiRoot.uiRoot.UiCanvas.transform, false);
        follow.GreyImage.SetActive(false);

        var city = Child(world, "City", Vector3.zero);
        var map = Child(city, "CarMap", Vector3.zero).AddComponent<CarMapManager>();
        map.enableCarAI = true;
        map.isDebugCarLine = false;
        // Resources.Load gives null for a missing asset, so a missing car prefab throws here.
        map.prefabArray = new[] { Prefab("Prefabs/Taxi").transform, Prefab("Prefabs/Sedan").transform };
        // Indexed [x, y]: nodeTypes[0, 2] goes to the node at x -40, z 40, and nodeTypes[2, 0] to
        // the one at x 40, z -40.
        var nodeTypes = new[,]
        {
            { RoadNode.ERoadNodeType.左下, RoadNode.ERoadNodeType.左, RoadNode.ERoadNodeType.左上 },
            { RoadNode.ERoadNodeType.下, RoadNode.ERoadNodeType.中, RoadNode.ERoadNodeType.上 },
            { RoadNode.ERoadNodeType.右下, RoadNode.ERoadNodeType.右, RoadNode.ERoadNodeType.右上 }
        };
        for (var x = 0; x < 3; x++)
        {
            for (var y = 0; y < 3; y++)
            {
                // x and y of 0, 1 and 2 give local offsets -40, 0 and 40, a 3 by 3 grid centred on
                // the map.
                var node = Child(map.gameObject, $"RoadNode_{x}_{y}", new Vector3((x - 1) * 40, 0, (y - 1) * 40));
                node.AddComponent<MeshRenderer>();
                foreach (ERoadPartType type in System.Enum.GetValues(typeof(ERoadPartType)))
                {
                    // The name's digits pick the side: Node10 gives xSide 1 and zSide -1, so it
                    // starts at (1, 0, -1) from its node.
                    var xSide = type == ERoadPartType.Node10 || type == ERoadPartType.Node11 ? 1 : -1;
                    var zSide = type == ERoadPartType.Node01 || type == ERoadPartType.Node11 ? 1 : -1;
                    var part = Child(node, type.ToString(), new Vector3(xSide, 0, zSide));
                    part.AddComponent<MeshRenderer>();
                    part.AddComponent<RoadPart>().roadPartType = type;
                }
                var roadNode = node.AddComponent<RoadNode>();
                roadNode.x = x;
                roadNode.y = y;
                roadNode.roadNodeType = nodeTypes[x, y];
                // True only at (0, 0) and (2, 2), the corners at (-40, -40) and (40, 40); the
                // centre node is left out.
                node.AddComponent<CarSpawnHolder>().isEnable = x == y && x != 1;
            }
        }

        var people = Child(city, "PersonSpawnHolder", Vector3.zero).AddComponent<PersonSpawnHolder>();
        people.prefabArray = new[] { Prefab("Prefabs/Man").GetComponent<PersonActor>(), Prefab("Prefabs/Police").GetComponent<PersonActor>() };
        // A 16-unit square around the holder, listed clockwise as seen from above.
        foreach (var point in new[] { new Vector3(-8, 0, 8), new Vector3(8, 0, 8), new Vector3(8, 0, -8), new Vector3(-8, 0, -8) })
        {
            Child(people.gameObject, "WayPoint", point);
        }

        var buildings = Child(city, "Buildings", Vector3.zero);
        // Four blocks between the roads: a building in the middle, props at two corners, a kiosk on
        // three of them; two big buildings outside the grid.
        var lots = new List<(string name, float x, float z, Vector3 size)>
        {
            ("3011_House", 20, 20, Vector3.one * 3), ("3012_Shop", -20, 20, Vector3.one * 3), ("3013_Cafe", -20, -20, Vector3.one * 3),
            ("4002_Office", 20, -20, new Vector3(5, 10, 5)), ("4003_Hotel", 60, 20, new Vector3(5, 10, 5)), ("4004_School", -60, -20, new Vector3(5, 10, 5)),
            ("2001_Kiosk", 20, 32, Vector3.one * 2), ("2002_Stall", -20, 32, Vector3.one * 2), ("2001_Kiosk", -20, -8, Vector3.one * 2)
        };
        var props = new[] { "1001_Bench", "1002_Lamp", "1003_Hydrant", "1004_Tree" };
        for (var i = 0; i < 8; i++)
        {
            // corner is -12 for even i and +12 for odd i; i / 4 picks the block's x side and i / 2
            // % 2 its z side, so each block gets two props at opposite corners. For i = 3: x is
            // -20 + 12 = -8, z is 20 + 12 = 32, and the prop is 1004_Tree.
            var corner = (i % 2 * 2 - 1) * 12;
            lots.Add((props[i % 4], (i / 4 * 2 - 1) * 20 + corner, (i / 2 % 2 * 2 - 1) * 20 + corner, Vector3.one));
        }
        foreach (var lot in lots)
        {
            var building = Child(buildings, lot.name, new Vector3(lot.x, 0, lot.z));
            building.transform.localScale = lot.size;
            // ColliderTrigger skips colliders not tagged building or without a BaseBuilding, so
            // the tag, a collider and BaseBuilding are all needed for a lot to be swallowed.
            building.tag = "building";
            building.AddComponent<BoxCollider>();
            building.AddComponent<MeshRenderer>();
            building.AddComponent<Rigidbody>();
            building.AddComponent<BaseBuilding>();
        }

        // SceneMgr's Start hands Buildings to BuildingPool, and GameStart uses SceneTools and
        // FollowCamera.
        sceneMgr.FollowCamera = follow;
        sceneMgr.SceneTools = Child(world, "SceneTools", Vector3.zero).transform;
        sceneMgr.Buildings = buildings.transform;

        world.SetActive(true);
        // The level designer's tool: road parts sit at the map's road distance from their node.
        map.Juli();
        return sceneMgr;
    }

    private static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        // worldPositionStays is false and localPosition is set afterwards, so the position given
        // is relative to the parent: the camera's (0, 40, -25) is measured from the rig.
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    private static GameObject Prefab(string path) => Resources.Load<GameObject>(path);
}
