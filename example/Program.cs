// The host's part: builds the scene, then reads commands from standard input, one a line:
// wait S, click NAME, type NAME TEXT, move X Z, drag NAME DX, show, quit.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        CityScene.Build();
        EngineLoop.Frame(Host.FrameTime);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            var done = words[0] switch
            {
                "wait" when words.Length == 2 => Run(() => Host.Wait(float.Parse(words[1]))),
                "click" when words.Length == 2 => Host.Click(words[1]),
                "type" when words.Length >= 2 => Host.Type(words[1], words.Length == 3 ? words[2] : ""),
                "move" when words.Length == 3 => Run(() => Host.Move(float.Parse(words[1]), float.Parse(words[2].Trim()))),
                "drag" when words.Length == 3 => Host.Drag(words[1], float.Parse(words[2].Trim())),
                "show" => Run(() => Console.Write(Host.Show())),
                _ => Run(() => Console.WriteLine("Commands: wait S, click NAME, type NAME TEXT, move X Z, drag NAME DX, show, quit"))
            };
            if (!done) Console.WriteLine("Nothing active is called " + words[1]);
        }
    }

    private static bool Run(Action action)
    {
        action();
        return true;
    }
}
