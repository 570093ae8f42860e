using System;
using System.IO;
using System.Linq;
using BlackHole;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is global, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a clean engine, empty PlayerPrefs and a seeded Random; what the
/// game prints is captured in Output.</summary>
public abstract class GameTest : IDisposable
{
    private readonly TextWriter _console = Console.Out;
    protected readonly StringWriter Output = new StringWriter();

    protected GameTest()
    {
        EngineLoop.Reset();
        PlayerPrefs.DeleteAll();
        PlayerPool.Clear();
        UnityEngine.Random.InitState(7);
        Console.SetOut(Output);
    }

    /// <summary>An exception in a script is logged and the frame goes on, as in Unity; here it fails the test.</summary>
    public void Dispose()
    {
        Console.SetOut(_console);
        Assert.DoesNotContain("[Exception]", Output.ToString());
    }

    /// <summary>The example's scene, after its first frame: the menu is open.</summary>
    protected static SceneMgr Boot()
    {
        var sceneMgr = CityScene.Build();
        Host.Wait(Host.FrameTime);
        return sceneMgr;
    }

    /// <summary>Types the name, starts the round and waits for the 3, 2, 1.</summary>
    protected static SceneMgr StartRound(string name = "Bob", float wait = 4.1f)
    {
        var sceneMgr = Boot();
        Host.Type("Input_Name", name);
        Assert.True(Host.Click("Btn_Start"));
        Host.Wait(wait);
        return sceneMgr;
    }

    protected static T Find<T>(string name) where T : Component =>
        Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);

    protected static string Text(string name) => Find<Text>(name)?.text;

    protected static Robot[] Robots() => PlayerPool.GetPlayers().OfType<Robot>().OrderBy(r => r.gameObject.layer).ToArray();

    /// <summary>Puts every robot far from the city and from each other, so they neither eat nor get eaten.</summary>
    protected static void ParkRobots()
    {
        var i = 0;
        foreach (var robot in Robots()) robot.transform.position = new Vector3(500 + 100 * i++, 0, 500);
    }
}
