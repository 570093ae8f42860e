/*
 * Each test builds a tiny scene with no prefab, adds one game script to it, advances the shared
 * host clock with Host.Wait, and checks the transforms, text, console output or destroyed objects
 * that result. Where a script reads fields set after AddComponent, the owner stays inactive until
 * those fields are set.
 */
using System.Collections.Generic;
using BlackHole;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The scripts that the game's scene does not use, each in a small scene of its own.</summary>
public class ScriptTests : GameTest
{
    private static GameObject Box(string name, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<BoxCollider>();
        return go;
    }

    /// <summary>
    /// Tolerance is 0.05 world units, which allows for a frame of tween drift at each checkpoint.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.05f, $"{expected} != {actual}");

    [Fact]
    public void GarbageCollectorDestroysWhatMatchesItsList()
    {
        var collector = Box("Collector", Vector3.zero);
        collector.GetComponent<BoxCollider>().isTrigger = true;
        collector.AddComponent<HoleGarbageCollect>().garbageNameSet = new List<string> { "Car" };
        // The car sits inside the trigger, and its name is not exactly "Car", so a partial match
        // on the name is expected to remove it.
        var car = Box("PoliceCar (3)", new Vector3(0, 0.5f, 0));
        var rock = Box("Rock", new Vector3(0.5f, 0, 0));
        Host.Wait(Host.FrameTime);
        Assert.True(car == null);
        Assert.True(rock != null);
        // The rock also overlaps the trigger but is not on the list, so it is only logged.
        Assert.Contains("<color=green>Rock in.</color>", Output.ToString());
    }

    [Fact]
    public void SpinTurnsItsSpeedEachFrame()
    {
        var spinner = new GameObject("Spinner").AddComponent<Spin>();
        spinner.Speed = 5;
        Host.Wait(3 * Host.FrameTime);
        // Three frames at Speed 5 give 15 degrees, so the rotation is per frame, not per second.
        Assert.Equal(15, spinner.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void TextFitterCopiesItsChildLabelAndShiftsLeft()
    {
        var label = new GameObject("Label", typeof(RectTransform));
        // The label stays inactive until its child and Text exist, so TextFitter first runs with
        // the child label already in place.
        label.SetActive(false);
        ((RectTransform) label.transform).sizeDelta = new Vector2(200, 40);
        label.AddComponent<Text>();
        var child = new GameObject("Value");
        child.transform.SetParent(label.transform);
        child.AddComponent<Text>().text = "x3";
        label.AddComponent<TextFitter>();
        label.SetActive(true);
        Host.Wait(Host.FrameTime);
        Assert.Equal("x3", label.GetComponent<Text>().text);
        Assert.Equal(new Vector3(-110, 0, 0), label.transform.localPosition);
    }

    [Fact]
    public void BasicsMovesBothCubesUpLeftAndBackForEver()
    {
        var demo = new GameObject("Demo");
        // Inactive until both cube fields are assigned, so the script never starts with null
        // targets.
        demo.SetActive(false);
        var basics = demo.AddComponent<Basics>();
        basics.cubeA = new GameObject("CubeA").transform;
        basics.cubeB = new GameObject("CubeB").transform;
        basics.cubeB.position = new Vector3(3, 0, 0);
        demo.SetActive(true);
        Host.Wait(Host.FrameTime);
        Host.Wait(1);
        Near(new Vector3(-2, 2, 0), basics.cubeA.position);
        Near(new Vector3(1, 2, 0), basics.cubeB.position);
        Host.Wait(1);
        Near(Vector3.zero, basics.cubeA.position);
        Near(new Vector3(3, 0, 0), basics.cubeB.position);
        // After 11 s the cubes are one second into a 2 s up-and-back cycle, just as they were
        // after 1 s.
        Host.Wait(9);
        Near(new Vector3(-2, 2, 0), basics.cubeA.position);
    }

    [Fact]
    public void SequencesPlaysItsStepsForwardAndBackFourTimes()
    {
        var demo = new GameObject("Demo");
        demo.SetActive(false);
        var target = new GameObject("Target").transform;
        demo.AddComponent<Sequences>().target = target;
        demo.SetActive(true);
        Host.Wait(Host.FrameTime);

        Host.Wait(1);
        Assert.Equal(2, target.position.y, 2);
        Assert.Equal(135, target.eulerAngles.y, 1);
        Assert.Equal(1, target.localScale.y, 2);
        Host.Wait(1);
        Near(new Vector3(4, 2, 0), target.position);
        Assert.Equal(0.2f, target.localScale.y, 2);
        // At 4 s the first forward-and-back pass has ended at the origin with its rotation and
        // scale restored.
        Host.Wait(2);
        Near(Vector3.zero, target.position);
        Assert.Equal(0, target.eulerAngles.y, 1);
        Assert.Equal(1, target.localScale.y, 2);
        Host.Wait(2);
        Near(new Vector3(4, 2, 0), target.position);
        // At 9 s the fourth play ended a second earlier, so the target rests at the origin.
        Host.Wait(3);
        Near(Vector3.zero, target.position);
        Assert.Equal(1, target.localScale.y, 2);
    }
}
