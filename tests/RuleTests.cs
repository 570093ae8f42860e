using System.Linq;
using BlackHole;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void ConfigsLoadWithTheColumnsTheGameReads()
    {
        ConfigMgr.Init();

        var counted = new[] { "1005", "1006", "1007", "1008", "1009", "2013", "3004", "3005", "3006", "3007", "3011", "3012", "3013", "3014", "3015", "3017",
            "4002", "4003", "4004", "4005", "4006", "4007", "4009", "5001", "5002", "5003", "5004", "5005", "6001", "6002", "6003", "6004", "6005", "6006" };
        Assert.All(counted, code => Assert.True(ConfigMgr.ScoreConfig.ContainsKey(code), code));
        Assert.All(ConfigMgr.ScoreConfig.Values, row => Assert.InRange(int.Parse(row[4]), 1, 6));
        Assert.Equal(5, int.Parse(ConfigMgr.ScoreConfig["3004"][3]));

        var levels = Enumerable.Range(1, 8).Select(l => ConfigMgr.HoleLevelConfig[l.ToString()]).ToArray();
        Assert.All(levels.Skip(1).Zip(levels), pair =>
        {
            Assert.True(int.Parse(pair.First[1]) > int.Parse(pair.Second[1]));
            Assert.True(int.Parse(pair.First[2]) > int.Parse(pair.Second[2]));
        });
        Assert.All(Enumerable.Range(1, 22), l => Assert.NotEmpty(ConfigMgr.UserLevelConfig[l.ToString()][2]));
        Assert.All(Enumerable.Range(0, 17), s => Assert.Matches("^[0-9A-F]{6}$", ConfigMgr.SkinConfig[s.ToString()][2]));
        Assert.All(Enumerable.Range(0, 7), s => Assert.Empty(ConfigMgr.SkinConfig[s.ToString()][3]));
        Assert.Equal(5, ConfigMgr.ClassicRobotConfig.Count);
        Assert.Equal(6, ConfigMgr.Titles.Length);
        Assert.Equal(6, ConfigMgr.RankExp.Count);
        Assert.All(ConfigMgr.Names, name => Assert.Matches("^\\w+$", name));
        Assert.Null(ConfigMgr.Atlas);
    }

    [Fact]
    public void ABiggerHoleEatsASmallerOneWithinHalfTheRadiusGap()
    {
        // Before the holes start moving, only the kill check runs.
        StartRound(wait: 0.1f);
        ParkRobots();
        var robots = Robots();
        var (big, small, twinA, twinB) = (robots[0], robots[1], robots[2], robots[3]);
        big.SetHole(3);

        // Radii 4 and 2: the gap's half is 1.
        small.transform.position = big.transform.position + new Vector3(1.05f, 0, 0);
        Host.Wait(Host.FrameTime);
        Assert.False(small.IsDead);
        small.transform.position = big.transform.position + new Vector3(0, 3, 0.95f);
        Host.Wait(Host.FrameTime);
        Assert.True(small.IsDead);
        Assert.False(big.IsDead);
        Assert.Equal(5, big.Score);
        Assert.Equal(1, big.KillCount);
        Assert.False(small.Skin.SkinObj.activeSelf);

        // A dead hole is not eaten again; equal holes never eat each other.
        Host.Wait(Host.FrameTime);
        Assert.Equal(5, big.Score);
        twinA.transform.position = twinB.transform.position;
        Host.Wait(1);
        Assert.False(twinA.IsDead || twinB.IsDead);

        // The eaten robot comes back 5 s later somewhere near.
        Host.Wait(4.5f);
        Assert.False(small.IsDead);
        Assert.True(small.Skin.SkinObj.activeSelf);
    }
}
