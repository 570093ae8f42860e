/*
 * Drives the city scene through the test host to check five behaviours: car traffic on the road
 * grid, pedestrians, the camera fading what hides the player, arrows toward rivals, and building
 * levels. Each test boots a fresh scene through GameTest, advances simulated time with Host.Wait,
 * then asserts on objects it finds by type or name. Waits such as 3.1 s or 0.5 s sit just past the
 * moment the next assertion depends on. That way each check sees the state right after the
 * expected change.
 */
using System;
using System.Linq;
using BlackHole;
using KEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class CityTests : GameTest
{
    /// <summary>
    /// Queried afresh on each call, so an index into the result refers to whatever cars exist at
    /// that moment.
    /// </summary>
    private static CarActor[] Cars() => Object.FindObjectsOfType<CarActor>();

    [Fact]
    public void HoldersSpawnCarsThatDriveNodeToNodeAndReuseParkedOnes()
    {
        Boot();
        var map = CarMapManager.Instance;
        // Checks the lane layout inside road node (0,0) before any car has moved.
        Assert.Equal(new Vector3(3.4f, 0, -3.4f), map.GetRoadNode(0, 0).transform.Find("Node10").localPosition);
        // Just past 3 s, the holders have spawned their first two cars.
        Host.Wait(3.1f);
        Assert.Equal(2, Cars().Length);

        var car = Cars()[0];
        var visited = 0;
        // For 300 frames, the current and next road node must be the same node or grid neighbours:
        // a Manhattan distance of 0 or 1. For example, (1,1) to (1,2) gives 1.
        for (var frame = 0; frame < 300; frame++)
        {
            var (from, to) = (car.currentInfo.roadNode, car.nextInfo.roadNode);
            Assert.InRange(Math.Abs(from.x - to.x) + Math.Abs(from.y - to.y), 0, 1);
            Host.Wait(Host.FrameTime);
            // A frame counts as progress when the car has left its node or its current part
            // differs from its target part, so the loop proves movement and not just valid links.
            if (car.currentInfo.roadNode != from || car.currentInfo.roadPartType != car.nextInfo.roadPartType) visited++;
        }
        Assert.True(visited > 1);

        // After ten more seconds the population stops at ten, and the parent holds no extra
        // children beyond the live cars.
        Host.Wait(10);
        Assert.Equal(10, map.carParent.childCount);
        Assert.Equal(10, Cars().Length);

        // A hidden car waits 5 s in the pool before it drives again; no new car is made meanwhile.
        car.gameObject.SetActive(false);
        // Three seconds in, the car is still inside its five-second wait.
        Host.Wait(3);
        Assert.False(car.gameObject.activeSelf);
        // At nine seconds the same object is active again and the child count is unchanged, so the
        // hidden car was reused.
        Host.Wait(6);
        Assert.True(car.gameObject.activeSelf);
        Assert.Equal(10, map.carParent.childCount);

        // A car that fell off the map is taken away at the next check.
        var fallen = Cars()[1];
        // A position 200 units below the ground is outside the map.
        fallen.transform.position = new Vector3(0, -200, 0);
        // Polls frame by frame, for at most 360 frames, and stops as soon as the car is
        // deactivated, so the test does not depend on exactly when the periodic check runs.
        for (var frame = 0; frame < 12 * 30 && fallen.gameObject.activeSelf; frame++) Host.Wait(Host.FrameTime);
        Assert.False(fallen.gameObject.activeSelf);
    }

    [Fact]
    public void RoadPartsOfferTheirExitsAndTurnAtTheEdge()
    {
        Boot();
        var map = CarMapManager.Instance;
        // Takes 60 random exits from one road part and reduces them to the sorted set of distinct
        // "x,y:part" strings, so each assertion sees every exit the random choice can produce; the
        // Random seed from GameTest keeps this repeatable.
        string[] Outcomes(int x, int y, ERoadPartType part) => Enumerable.Range(0, 60)
            .Select(_ => map.ToNextRoadNode(map.GetRoadNode(x, y), part))
            .Select(i => $"{i.roadNode.x},{i.roadNode.y}:{i.roadPartType}").Distinct().OrderBy(s => s).ToArray();

        // Node11 leaves along z or x, into either lane of the next node.
        Assert.Equal(new[] { "1,2:Node01", "1,2:Node11", "2,1:Node10", "2,1:Node11" }, Outcomes(1, 1, ERoadPartType.Node11));
        // At the top edge the closed z exit is never taken; the top-right corner takes cars from the left on Node10 only.
        Assert.Equal(new[] { "2,2:Node10" }, Outcomes(1, 2, ERoadPartType.Node11));
        // In the bottom-left corner Node00 can only turn.
        Assert.Equal(new[] { "0,0:Node10" }, Outcomes(0, 0, ERoadPartType.Node00));
    }

    [Fact]
    public void CarsStopUnderBigHolesUntilTheLastLeaves()
    {
        // A 3.2 s wait instead of the default 4.1 is enough for the first cars to exist.
        var sceneMgr = StartRound(wait: 3.2f);
        ParkRobots();
        sceneMgr.Player.transform.position = new Vector3(-500, 0, -500);
        var car = Cars()[0];
        // A level-3 car is checked against holes of level 2 and against a hole at its starting
        // level.
        car.GetComponent<BaseBuilding>().Level = 3;
        var robots = Robots();
        foreach (var robot in robots) robot.MoveSpeed = 0;
        // Speed 0 keeps each robot exactly where the test places it.
        robots[0].HoleLevel = robots[1].HoleLevel = 2;

        // A single hole at its starting level over the car leaves it running.
        robots[2].transform.position = car.transform.position;
        Host.Wait(Host.FrameTime);
        Assert.Equal(ECarState.Run, car.currentState);
        robots[2].transform.position = new Vector3(900, 0, 900);

        // With both level-2 holes on it, the car switches to Empty and holds its position.
        robots[0].transform.position = robots[1].transform.position = car.transform.position;
        Host.Wait(Host.FrameTime);
        var stopped = car.transform.position;
        Host.Wait(0.5f);
        Assert.Equal(ECarState.Empty, car.currentState);
        Assert.Equal(stopped, car.transform.position);

        // Removing one hole is not enough: the car stays put while the other remains.
        robots[0].transform.position = new Vector3(700, 0, 700);
        Host.Wait(0.5f);
        Assert.Equal(stopped, car.transform.position);
        robots[1].transform.position = new Vector3(800, 0, 800);
        Host.Wait(0.5f);
        // Once the last hole leaves, the car runs and moves again.
        Assert.Equal(ECarState.Run, car.currentState);
        Assert.NotEqual(stopped, car.transform.position);
    }

    [Fact]
    public void PeopleWalkTheirLoopRunFromHolesAndComeBack()
    {
        Boot();
        Host.Wait(3.1f);
        var person = Object.FindObjectsOfType<PersonActor>().Single();
        var animator = person.GetComponentInChildren<Animator>();
        Assert.Equal(EPersonState.Walk, person.currentState);
        Assert.Equal("Walk", animator.stateName);
        // From waypoint to waypoint of the holder's square at walking speed.
        var corners = new[] { new Vector3(-8, 0, 8), new Vector3(8, 0, 8), new Vector3(8, 0, -8), new Vector3(-8, 0, -8) };
        var reached = new System.Collections.Generic.HashSet<Vector3>();
        // Each frame, the walker may move at most 2/30 of a unit plus a 1e-4 tolerance.
        for (var frame = 0; frame < 600; frame++)
        {
            var before = person.transform.position;
            Host.Wait(Host.FrameTime);
            Assert.InRange(Vector3.Distance(before, person.transform.position), 0, 2f / 30 + 1e-4);
            reached.UnionWith(corners.Where(c => Vector3.Distance(c, person.transform.position) < 0.1f));
        }
        // Reaching at least two corners shows the walker travels between waypoints rather than
        // circling one.
        Assert.True(reached.Count >= 2);

        // Starting the round makes the holes live.
        Host.Click("Btn_Start");
        Host.Wait(0.1f);
        ParkRobots();
        var player = SceneMgr.Instance.Player;
        // Fifteen units away is close enough to make the person run.
        player.transform.position = person.transform.position + new Vector3(15, 0, 0);
        Host.Wait(3);
        Assert.Equal(EPersonState.Run, person.currentState);
        Assert.Equal("Run", animator.stateName);
        // Once the player is far away, the person walks again within three seconds.
        player.transform.position = new Vector3(-500, 0, 0);
        Host.Wait(3);
        Assert.Equal(EPersonState.Walk, person.currentState);

        // Swallowed, the person is destroyed by the collector at the hole's mouth; the next comes 3 s later.
        player.transform.position = person.transform.position;
        Host.Wait(Host.FrameTime);
        // Unity's overloaded == is true for a destroyed object, so this checks the destruction.
        Assert.True(person == null);
        player.transform.position = new Vector3(-500, 0, 0);
        // At 2.5 s there is still no replacement; by 3.5 s there is exactly one.
        Host.Wait(2.5f);
        Assert.Empty(Object.FindObjectsOfType<PersonActor>());
        Host.Wait(1);
        Assert.Single(Object.FindObjectsOfType<PersonActor>());
    }

    [Fact]
    public void CameraFadesWhatHidesThePlayerAndPointsAtRivalsOffScreen()
    {
        var sceneMgr = StartRound(wait: 0.2f);
        ParkRobots();
        var player = sceneMgr.Player;
        var camera = Find<Camera>("Main Camera").transform;
        var office = sceneMgr.Buildings.Find("4002_Office");
        // The renderer's first material is kept and checked as the office moves in front of the
        // player and away again.
        var material = office.GetComponent<MeshRenderer>().materials[0];
        Host.Wait(Host.FrameTime);
        // The midpoint between camera and player lies on the line of sight.
        office.position = (camera.position + player.transform.position) / 2;
        Host.Wait(Host.FrameTime);
        Assert.Equal("Mobile/Diffuse Alpha", material.shader.name);
        // The colour is checked including its alpha of 61/255.
        Assert.Equal((Color) new Color32(112, 124, 174, 61), material.color);
        // Moved clear of the view, the office gets back its opaque shader.
        office.position = new Vector3(20, 0, -20);
        Host.Wait(Host.FrameTime);
        Assert.Equal("Mobile/Diffuse", material.shader.name);

        // One arrow a rival, in its colour, at the screen's edge pointing its way; none in view.
        var rival = Robots()[0];
        var canvas = UiRoot.uiRoot.UiCanvas.transform;
        // Matches on the clone name and on the first Image's colour; Single also fails if a rival
        // has no arrow or more than one.
        Transform Arrow() => Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild)
            .Single(a => a.name == "Arrow(Clone)" && a.GetComponentsInChildren<Image>(true)[0].color == rival.SkinColor);
        // A rival 100 units to the right gives an arrow rotated 270° at anchored x 540.
        rival.transform.position = player.transform.position + new Vector3(100, 0, 0);
        Host.Wait(Host.FrameTime);
        Assert.True(Arrow().gameObject.activeSelf);
        Assert.Equal(270, Arrow().eulerAngles.z, 1);
        Assert.Equal(new Vector3(540, 0, 0), ((RectTransform) Arrow()).anchoredPosition3D);
        rival.transform.position = player.transform.position + new Vector3(2, 0, 5);
        Host.Wait(Host.FrameTime);
        Assert.False(Arrow().gameObject.activeSelf);

        // 124 s outlasts the round, after which no arrow is left on the canvas.
        Host.Wait(124);
        Assert.DoesNotContain(Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild), a => a.name == "Arrow(Clone)");
    }

    [Fact]
    public void BuildingsTakeTheirLevelsSinkAndJoinTheChaseListByLevel()
    {
        var sceneMgr = Boot();
        // Groups levels by the first four characters of each name, the numeric code.
        var level = sceneMgr.Buildings.GetComponentsInChildren<BaseBuilding>().ToLookup(b => b.name.Substring(0, 4), b => b.Level);
        Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { "1001", "2001", "3011", "4002" }.Select(code => level[code].First()));
        // Eleven buildings can be eaten at level 2.
        Assert.Equal(11, BuildingPool.GetEatableBuildings(2).Count);

        var bench = sceneMgr.Buildings.Find("1001_Bench");
        var body = bench.GetComponent<Rigidbody>();
        var pulled = body.addedForce;
        Host.Wait(Host.FrameTime);
        // Force accumulates, so the difference over one frame is that frame's pull: 200 units
        // downward.
        Assert.Equal(new Vector3(0, -200, 0), body.addedForce - pulled);
        // Raised to y 2, the bench drops out of the eatable list, which goes from 11 to 10.
        bench.position = new Vector3(0, 2, 0);
        Assert.Equal(10, BuildingPool.GetEatableBuildings(2).Count);
        // At y -61 it is deactivated on the next frame.
        bench.position = new Vector3(0, -61, 0);
        Host.Wait(Host.FrameTime);
        Assert.False(bench.gameObject.activeSelf);

        // Dropped from above, an object takes its level on landing: a building's below it, else its own.
        var lamp = sceneMgr.Buildings.Find("1002_Lamp").position;
        // Created inactive, so the collider, position and scale are all set before BaseBuilding is
        // enabled by SetActive(true).
        var hotel = new GameObject("4003_Hotel") { tag = "building" };
        hotel.SetActive(false);
        hotel.transform.position = lamp + new Vector3(0, 8, 0);
        hotel.transform.localScale = Vector3.one * 2;
        hotel.AddComponent<BoxCollider>();
        var landed = hotel.AddComponent<BaseBuilding>();
        hotel.SetActive(true);
        // Eight units up, nothing has landed yet, so the level stays 0.
        Assert.Equal(0, landed.Level);
        hotel.transform.position = lamp + new Vector3(0, 1, 0);
        Host.Wait(Host.FrameTime);
        // Landing one unit above the lamp takes the lamp's level.
        Assert.Equal(1, landed.Level);
        hotel.transform.position = new Vector3(300, 1, 300);
        var ground = new GameObject("Ground");
        ground.transform.position = new Vector3(300, 0, 300);
        ground.AddComponent<BoxCollider>();
        Host.Wait(Host.FrameTime);
        // On a plain Ground collider it gets 4, matching its 4003 code as 4002 gives 4 above.
        Assert.Equal(4, landed.Level);
    }
}
