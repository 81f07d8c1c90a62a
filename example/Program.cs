// The host: builds the scene, then runs frames from commands typed on standard input.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Printed by Run whenever a command cannot be parsed or is unknown.
    /// </summary>
    const string Usage = "commands: key K | hold K | release K | mouse DX DY | move H V SECONDS | wait SECONDS | gizmos | menu | quit";

    /// <summary>
    /// Before the first prompt, lists the name, tag and world position of every transform on an
    /// active object, then prints the screen and state once. After that, each input line is echoed,
    /// and the state is printed again only when Run accepts the command.
    /// </summary>
    public static void Main()
    {
        var scene = Scene.Build();
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
            Console.WriteLine($"{t.name} [{t.tag}] {t.position}");
        Print(scene);
        string line;
        // Trim lets "quit" with spaces around it still end the loop. A null from ReadLine at the
        // end of input also ends it.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine("> " + line);
            if (Run(scene, line)) Print(scene);
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on every machine. Text that is not a number
    /// throws FormatException, which Run catches.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static void Frames(float seconds)
    {
        // The frame count is seconds divided by 0.02, rounded, and never below one. For example,
        // "wait 1" runs 50 frames, and "wait 0" or any key command runs exactly 1.
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / Scene.DeltaTime)); i++) Engine.Frame(Scene.DeltaTime);
    }

    // Runs one command; false for an unknown one.
    public static bool Run(Scene s, string line)
    {
        // Repeated spaces give no empty words. An empty line gives no words at all, so w[0] throws
        // IndexOutOfRangeException and the usage text is printed.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w[0])
            {
                // Press and release both happen before the single frame. That frame therefore sees
                // GetKeyDown and GetKeyUp true but GetKey false.
                case "key": Input.Press(Enum.Parse<KeyCode>(w[1])); Input.Release(Enum.Parse<KeyCode>(w[1])); Frames(0); break;
                // The key stays held in later commands until "release". GetKeyDown is true only in
                // this one frame.
                case "hold": Input.Press(Enum.Parse<KeyCode>(w[1])); Frames(0); break;
                case "release": Input.Release(Enum.Parse<KeyCode>(w[1])); Frames(0); break;
                // The mouse delta lasts one frame, because Axes sets the axis back to zero
                // afterwards.
                case "mouse": Axes("Mouse X", Number(w[1]), "Mouse Y", Number(w[2]), 0); break;
                case "move": Axes("Horizontal", Number(w[1]), "Vertical", Number(w[2]), Number(w[3])); break;
                case "wait": Frames(Number(w[1])); break;
                case "gizmos":
                    Engine.EditorFrame();
                    Console.WriteLine($"path length {s.path.pathLength:F2}, gizmo lines {Gizmos.lines.Count}");
                    break;
                case "menu":
                    s.path.AssignRightTag();
                    foreach (var t in s.path.GetComponentsInChildren<Transform>().Where(t => t.tag == "SquirrelTree"))
                        Console.WriteLine($"tagged {t.parent.name}/{t.name} {t.tag}");
                    break;
                // An unknown command uses the same usage path as a malformed one.
                default: throw new FormatException();
            }
            return true;
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            Console.WriteLine(Usage);
            return false;
        }
    }

    /// <summary>
    /// Both axes go back to zero after the frames run, so movement never carries over into later
    /// commands.
    /// </summary>
    static void Axes(string x, float dx, string y, float dy, float seconds)
    {
        Input.SetAxis(x, dx);
        Input.SetAxis(y, dy);
        Frames(seconds);
        Input.SetAxis(x, 0);
        Input.SetAxis(y, 0);
    }

    // The text a LocalizedTMpro shows on screen.
    public static string Shown(LocalizedTMpro text) => text.GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// Maps 0..360 onto -180..180: 350 becomes -10, and 180 stays 180.
    /// </summary>
    static float Signed(float angle) => angle > 180 ? angle - 360 : angle;

    static void Print(Scene s)
    {
        // Each sound played since the last print is listed once, then the list is cleared.
        foreach (var clip in AudioSource.played) Console.WriteLine("sound: " + clip.name);
        AudioSource.played.Clear();
        var ui = s.ui;
        var fade = ui.fadeScreen;
        var preview = s.preview.GetComponent<CanvasGroup>().alpha > 0 ? s.preview.GetComponent<RawImage>().texture.name : "hidden";
        Console.WriteLine($"  screen: bottom \"{Shown(ui.bottomText)}\" sub \"{Shown(ui.bottomSubText)}\""
            + $" main \"{Shown(ui.mainText)}\" fade {fade.alpha:F2} {fade.GetComponent<Image>().color}"
            + $" preview {preview} aim {(ui.aimOverlay.alpha > 0 ? "shown" : "hidden")}");
        var p = s.player.transform;
        // The held recorder is whichever one is parented directly to the camera, or null when
        // neither is.
        var held = new[] { s.recorder1, s.recorder2 }.FirstOrDefault(r => r.transform.parent == s.camera);
        var q = s.squirrel;
        var squirrel = q.gameObject.activeSelf ? $"at {q.transform.position} state \"{q.DebugOutState}\" animation {q.animator.state}" : "inactive";
        // Pitch is 360 minus the camera's local x angle, then signed. A local x of 350 gives 10,
        // meaning looking up 10 degrees. A local x of 10 gives 350, which becomes -10.
        Console.WriteLine($"  state: player {p.position} yaw {Signed(p.localEulerAngles.y):F1} pitch {Signed(360 - s.camera.localEulerAngles.x):F1}"
            + $" holding {(held == null ? "nothing" : held.name)} night {s.game.isNight} paused {s.game.IsPaused()}"
            + $" squirrel {squirrel} slider {s.slider.value:F2}");
    }
}
