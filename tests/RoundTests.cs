/*
 * Plays whole rounds through the test host. It checks the profile shown at boot, the countdown and
 * round clock, steering and swallowing, robot chasing, holes eating holes with respawn, and the
 * results screen that saves progress and returns to the menu. Ads, vibration and sharing are
 * checked as lines the game prints into Output, which GameTest captures. Most tests use
 * StartRound, then ParkRobots so robots cannot disturb positions the test sets.
 */
using System.Linq;
using BlackHole;
using KEngine.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class RoundTests : GameTest
{
    [Fact]
    public void BootShowsTheSavedProfile()
    {
        // Every profile value is saved before Boot, which reads them.
        PlayerPrefs.SetInt("MaxScore", 120);
        PlayerPrefs.SetString("PlayerName", "Ann");
        PlayerPrefs.SetInt("PlayerLevel", 8);
        PlayerPrefs.SetInt("PlayerCurExp", 225);
        PlayerPrefs.SetInt("CurSkin", 3);

        Boot();

        Assert.Equal("BEST:120", Text("Lab_MaxScore"));
        Assert.Equal("Ann", Find<InputField>("Input_Name").text);
        // Level 8 is badge 3 with 2 stars; its exp bar is 225 of 450.
        var badges = Find<Transform>("Tr_Bedge");
        Assert.Equal(new[] { "3" }, Enumerable.Range(0, 5).Select(badges.GetChild).Where(b => b.gameObject.activeSelf).Select(b => b.name));
        // Stars are the active children of badge 3.
        Assert.Equal(2, Enumerable.Range(0, 5).Count(i => badges.Find("3").GetChild(i).gameObject.activeSelf));
        // 225 of 450 puts the bar at 0.5.
        Assert.Equal(0.5f, Find<Slider>("Slider_Exp").value, 3);
        var preview = Find<BasePlayer>("HoleShow");
        Assert.Equal(new Color(1, 215 / 255f, 0), preview.SkinColor);
        // The preview's skin colour is also the colour of its mesh's first material.
        Assert.Equal(preview.SkinColor, preview.Skin.SkinObj.GetComponent<MeshRenderer>().materials[0].color);
        // The menu shows the banner at boot.
        Assert.Contains("[Ads] show banner", Output.ToString());
    }

    [Fact]
    public void StartCountsDownThenRunsTheRoundClock()
    {
        Boot();
        Host.Type("Input_Name", "Zed");
        Host.Click("Btn_Start");
        // The typed name is saved when Start is pressed.
        Assert.Equal("Zed", PlayerPrefs.GetString("PlayerName"));
        Assert.Contains("[Ads] hide banner", Output.ToString());
        // Six holes are in the pool as soon as the round starts.
        Assert.Equal(6, PlayerPool.GetPlayers().Count);

        foreach (var count in new[] { "3", "2", "1" })
        {
            Host.Wait(1);
            Assert.Equal(count, Text("Lab_StartGameDownTime"));
        }
        // Two seconds after "1", the start panel is gone and the 2-minute clock reads 01:59.
        Host.Wait(2);
        Assert.Null(Find<Transform>("Obj_StartGame"));
        Assert.Equal("01:59", Text("Lab_DownTime"));

        // 59 s later, 60 s remain.
        Host.Wait(59);
        Assert.Equal("60s", Text("RestTimeTipsLabel"));
        Host.Wait(30);
        Assert.Equal("30s", Text("RestTimeTipsLabel"));
        // The last-ten-seconds label does not exist yet at 30 s.
        Assert.Null(Find<Text>("Lab_RestTimeTips"));
        Host.Wait(20);
        Assert.Equal("00:10", Text("Lab_RestTimeTips"));

        // The ranking: the leader wears the crown, the player's row is in its colour.
        var players = PlayerPool.GetPlayers();
        // players[0] is the leader, and only it wears the crown.
        Assert.True(players[0].HuangguanObj.activeSelf);
        Assert.All(players.Skip(1), p => Assert.False(p.HuangguanObj.activeSelf));
        var player = SceneMgr.Instance.Player;
        var rows = Find<Transform>("Tr_Players");
        // Rows hold the first three ranks; a player ranked lower than third is shown in the fourth
        // row.
        var row = rows.GetChild(System.Math.Min(players.IndexOf(player), 3));
        Assert.Equal($"{players.IndexOf(player) + 1} - {player.Score}pts  Zed", row.Find("LabScore").GetComponent<Text>().text);
        // The row colour keeps the skin's RGB, with alpha 180/255 ≈ 0.7058824.
        Assert.Equal(new Color(player.SkinColor.r, player.SkinColor.g, player.SkinColor.b, 0.7058824f), row.Find("ColorImage").GetComponent<Image>().color);
    }

    [Fact]
    public void PlayerSteersSwallowsScoresAndLevelsUp()
    {
        var sceneMgr = StartRound();
        ParkRobots();
        var player = sceneMgr.Player;
        // The first level-1 and level-2 buildings stand in for bench and kiosk.
        var bench = sceneMgr.Buildings.GetComponentsInChildren<BaseBuilding>().First(b => b.Level == 1).transform;
        var kiosk = sceneMgr.Buildings.GetComponentsInChildren<BaseBuilding>().First(b => b.Level == 2).transform;
        player.transform.position = kiosk.position + new Vector3(-4, 0, 0);

        // Too small for the kiosk: the hole passes over it.
        Host.Move(1, 0);
        Host.Wait(0.8f);
        Host.Move(0, 0);
        Assert.Equal(kiosk.position.x + 4, player.transform.position.x, 0);
        // The camera follows the hole exactly.
        Assert.Equal(player.transform.position, sceneMgr.FollowCamera.transform.position);
        Assert.True(kiosk.gameObject.activeSelf);

        // One more point reaches 3.
        player.Score = 2;
        player.transform.position = bench.position + new Vector3(0, 0, -3);
        Host.Move(0, 1);
        // The bench starts 3 units ahead, within 0.2 s of upward movement.
        Host.Wait(0.2f);
        Host.Move(0, 0);
        Assert.False(bench.gameObject.activeSelf);
        Assert.Equal("+1", Find<Transform>("FlapText").GetComponentInChildren<Text>().text);
        // The vibration is checked as a printed line.
        Assert.Contains("[Device] vibrate 50 ms", Output.ToString());
        // 3 points reach level 2: bigger and faster, and the HUD says so.
        Assert.Equal(2, player.HoleLevel);
        Assert.Equal(11, player.MoveSpeed);
        Assert.NotNull(Find<Transform>("Tr_HoleUp"));
        // After 0.6 s the scale has grown to 3 and both popups are gone.
        Host.Wait(0.6f);
        Assert.Equal(Vector3.one * 3, player.transform.localScale);
        Assert.Null(Find<Transform>("Tr_HoleUp"));
        Assert.Null(Find<Transform>("FlapText"));

        // At level 2 the kiosk can now be swallowed.
        player.transform.position = kiosk.position + new Vector3(-4, 0, 0);
        Host.Move(1, 0);
        Host.Wait(0.5f);
        Assert.False(kiosk.gameObject.activeSelf);
        // The kiosk takes the score from 3 to 7.
        Assert.Equal(7, player.Score);
        Assert.Equal(4f / 9, player.Skin.CurExpImage.fillAmount, 3);

        // Cars, people and police are counted for the skin goals.
        var car = Object.FindObjectsOfType<CarActor>().First();
        player.transform.position = car.transform.position;
        Host.Wait(Host.FrameTime);
        Assert.False(car.gameObject.activeSelf);
        // The car adds 5, taking 7 to 12.
        Assert.Equal(12, player.Score);
        var police = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Police"));
        // BaseBuilding makes the spawned police swallowable.
        police.AddComponent<BaseBuilding>();
        police.transform.position = player.transform.position;
        Host.Wait(Host.FrameTime);
        // All four counters are compared at once.
        Assert.Equal((1, 1, 1, 0), (player.CarCount, player.PeopleCount, player.PoliceCount, player.LouCount));
    }

    [Fact]
    public void RobotsHeadForWhatTheyCanSwallow()
    {
        // A player named like a robot keeps the name to itself.
        var sceneMgr = StartRound("Pulsar");
        // Six distinct names across the pool.
        Assert.Equal(6, PlayerPool.GetPlayers().Select(p => p.name).Distinct().Count());
        var robot = Robots()[0];
        // With nothing left to chase, a robot asks the pool again.
        robot.ChaseBuildings.Clear();
        Host.Wait(Host.FrameTime);
        Assert.NotEmpty(robot.ChaseBuildings);
        Host.Wait(5);
        // After 5 s the robot has scored, and every target it chases is at or below its hole
        // level.
        Assert.True(robot.Score > 0);
        Assert.All(robot.ChaseBuildings, b => Assert.True(b.GetComponent<BaseBuilding>().Level <= robot.HoleLevel));
        var nearest = robot.ChaseBuildings.OrderBy(b => Vector3.Distance(b.position, robot.transform.position)).First();
        var before = Vector3.Distance(nearest.position, robot.transform.position);
        Host.Wait(0.2f);
        // 0.2 s later the nearest target is either swallowed or closer.
        Assert.True(!nearest.gameObject.activeSelf || Vector3.Distance(nearest.position, robot.transform.position) < before);

        // With nothing at all left to chase, it keeps moving from place to place.
        foreach (var building in sceneMgr.Buildings.GetComponentsInChildren<BaseBuilding>()) building.gameObject.SetActive(false);
        robot.ChaseBuildings.Clear();
        // For each of ten seconds, the robot moves more than one unit.
        for (var second = 0; second < 10; second++)
        {
            var from = robot.transform.position;
            Host.Wait(1);
            Assert.True(Vector3.Distance(from, robot.transform.position) > 1);
        }
    }

    [Fact]
    public void BigHolesEatSmallOnesAndThePlayerComesBack()
    {
        var sceneMgr = StartRound();
        ParkRobots();
        var player = sceneMgr.Player;
        var victim = Robots()[0];
        // A level-3 hole is bigger than a robot at its starting level.
        player.SetHole(3);
        // Half a unit away, the holes overlap.
        victim.transform.position = player.transform.position + new Vector3(0.5f, 0, 0);
        Host.Wait(Host.FrameTime);
        Assert.Equal("Kills: 1", Text("Lab_KillCount"));
        Assert.Equal("Eat hole +5", Text("Lab_KillPlayerTips"));
        // The tip takes the victim's colour.
        Assert.Equal(victim.SkinColor, Find<Text>("Lab_KillPlayerTips").color);
        Host.Wait(1.1f);
        // The tip is gone after 1.1 s.
        Assert.Null(Find<Text>("Lab_KillPlayerTips"));

        var killer = Robots()[1];
        killer.SetHole(5);
        killer.transform.position = player.transform.position;
        Host.Wait(Host.FrameTime);
        Assert.True(player.IsDead);
        // The message uses the killer's HoleColor as a hex colour tag, with its name.
        Assert.Equal($"You have been eaten by <color=#{killer.HoleColor}><size=48>{killer.PlayerName}</size></color>", Text("KilledLabel"));
        Assert.True(sceneMgr.FollowCamera.GreyImage.activeSelf);
        // Moving the killer away keeps the respawned player from being eaten again; five seconds
        // later it is back, and the grey overlay and message are gone.
        killer.transform.position = new Vector3(-500, 0, -500);
        Host.Wait(5);
        Assert.False(player.IsDead);
        Assert.False(sceneMgr.FollowCamera.GreyImage.activeSelf);
        Assert.Null(Find<Text>("KilledLabel"));
    }

    [Fact]
    public void ResultsRankSaveAndLeadBackToTheMenu()
    {
        PlayerPrefs.SetInt("PlayerCurExp", 80);
        PlayerPrefs.SetInt("MaxScore", 10);
        // Skin12 starts above this round's LouCount of 3, to show it never drops.
        PlayerPrefs.SetInt("Skin12", 9);
        var sceneMgr = StartRound();
        var player = sceneMgr.Player;
        var leader = Robots()[0];
        // Hidden now, to check that Continue restores it.
        var swallowed = sceneMgr.Buildings.GetChild(0).gameObject;
        swallowed.SetActive(false);
        // 119 s, plus the 1.5 s below, runs past the clock's end.
        Host.Wait(119);
        ParkRobots();
        player.transform.position = new Vector3(-500, 0, -500);
        player.Score = 500;
        player.LouCount = 3;
        player.CarCount = 2;
        player.KillCount = 1;
        leader.Score = 1000;
        Host.Wait(1.5f);

        // The results screen pauses time.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Silver Swallower", Text("Lab_Title"));
        var rows = Find<Transform>("Tr_ItemGrid");
        Assert.Equal($"1000pts  {leader.PlayerName}", rows.Find("0/LabScore").GetComponent<Text>().text);
        Assert.Equal(leader.SkinColor, rows.Find("0/LabScore").GetComponent<Text>().color);
        Assert.Equal("500pts  Bob", rows.Find("1/LabScore").GetComponent<Text>().text);
        Assert.Equal(Color.white, rows.Find("1/LabScore").GetComponent<Text>().color);
        // The block image marks the player's row.
        Assert.True(rows.Find("1/BlockImage").gameObject.activeSelf);
        Assert.Equal(2, sceneMgr.lastRank);
        // The best score and the counters only ever rise.
        Assert.Equal(500, PlayerPrefs.GetInt("MaxScore"));
        Assert.Equal(9, PlayerPrefs.GetInt("Skin12"));
        // Skin13 and Skin16 take this round's CarCount 2 and KillCount 1.
        Assert.Equal(2, PlayerPrefs.GetInt("Skin13"));
        Assert.Equal(1, PlayerPrefs.GetInt("Skin16"));
        // Second place is worth 40 exp: 80 + 40 reaches level 2 with 20 over.
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerLevel"));
        Assert.Equal(20, PlayerPrefs.GetInt("PlayerCurExp"));

        // Share prints its fixed message.
        Host.Click("Btn_Share");
        Assert.Contains("分享奖励翻倍", Output.ToString());
        // Continue shows an interstitial, closes the results, resumes time, empties the pool,
        // destroys the player and restores hidden buildings.
        Host.Click("Btn_Continue");
        Assert.Contains("[Ads] show continue-interstitial", Output.ToString());
        Assert.Null(Find<Transform>("Tr_ItemGrid"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("BEST:500", Text("Lab_MaxScore"));
        Assert.Empty(PlayerPool.GetPlayers());
        Assert.True(player == null);
        Assert.True(swallowed.activeSelf);
        // 20 of level 2's 150 on the menu bar.
        Assert.Equal(20f / 150, Find<Slider>("Slider_Exp").value, 3);
        Assert.Equal("Lv.2", Text("Lab_Level"));
        Assert.Equal("Pebble 1", Text("Lab_CurLevel"));
        Assert.Equal("Pebble 2", Text("Lab_NextLevel"));
        // Btn_X closes the menu panel.
        Host.Click("Btn_X");
        Assert.Null(Find<Text>("Lab_Level"));
    }
}
