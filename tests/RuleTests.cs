using BlackHole;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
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
