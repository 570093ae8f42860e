// What a player does with the screen and the stick, for the console program and the tests.
using System.Linq;
using System.Text;
using BlackHole;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    public const float FrameTime = 1f / 30;

    public static void Wait(float seconds)
    {
        for (var i = 0; i < (int) System.Math.Round(seconds / FrameTime); i++) EngineLoop.Frame(FrameTime);
    }

    /// <summary>False when no active object of that name has the widget.</summary>
    public static bool Click(string name) => Use<Button>(name, b => b.onClick.Invoke());

    public static bool Type(string name, string text) => Use<InputField>(name, f => f.text = text);

    public static void Move(float x, float z)
    {
        Input.SetAxis("Horizontal", x);
        Input.SetAxis("Vertical", z);
    }

    public static bool Drag(string name, float dx) => Use<ScrollRect>(name, s =>
    {
        var drag = new PointerEventData { delta = new Vector2(dx, 0) };
        s.OnDrag(drag);
        s.OnEndDrag(drag);
    });

    /// <summary>The input comes in during a frame, which then runs to its end.</summary>
    private static bool Use<T>(string name, System.Action<T> action) where T : Component
    {
        var widget = Object.FindObjectsOfType<T>().FirstOrDefault(w => w.name == name);
        if (widget == null) return false;
        action(widget);
        EngineLoop.Frame(FrameTime);
        return true;
    }

    /// <summary>Each active text, input field and slider, then each hole (the menu's preview too),
    /// car and person, with where it stands on the ground (x, z).</summary>
    public static string Show()
    {
        var screen = new StringBuilder();
        foreach (var widget in Object.FindObjectsOfType<Component>())
        {
            var value = widget is Text t ? t.text : widget is InputField f ? f.text : widget is Slider s ? s.value.ToString("0.00") : null;
            if (value != null) screen.AppendLine($"{widget.name}: {value}");
        }
        foreach (var hole in Object.FindObjectsOfType<BasePlayer>().OrderByDescending(h => h.Score))
        {
            screen.AppendLine($"hole {hole.name}: level {hole.HoleLevel}, score {hole.Score}, radius {hole.HoleRadius}, colour {hole.HoleColor}, at {Ground(hole)}{(hole.IsDead ? ", dead" : "")}");
        }
        foreach (var car in Object.FindObjectsOfType<CarActor>()) screen.AppendLine($"car {car.name}: {car.currentState} at {Ground(car)}");
        foreach (var person in Object.FindObjectsOfType<PersonActor>()) screen.AppendLine($"person {person.name}: {person.currentState} at {Ground(person)}");
        return screen.ToString();
    }

    private static string Ground(Component c) => $"{c.transform.position.x:0.0},{c.transform.position.z:0.0}";
}
