// The host: builds a scene and plays it from the commands on standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Exits with 1 before building anything when the scene name is unknown; otherwise it builds
    /// the scene, runs the input loop until standard input ends, and returns 0.
    /// </summary>
    public static int Main(string[] args)
    {
        // Interpolated output such as the printed time is formatted with the current culture, so
        // this keeps decimal points as dots on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string scene = args.Length > 0 ? args[0] : "Tunnel";
        if (!Scenes.All.ContainsKey(scene))
        {
            Console.WriteLine("unknown scene: " + scene);
            return 1;
        }
        // Hands every builder to SceneManager, so that a LoadScene during a frame can rebuild any
        // of the three scenes by name.
        Scenes.Register();
        Scenes.All[scene]();
        // A zero-length frame runs Awake and Start and sends enter messages for overlaps that
        // exist at build time, without advancing time or moving any body.
        Engine.Frame(0f);
        Console.WriteLine("scene " + scene);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            // The line is trimmed and non-empty here, so words[0] always exists; repeated spaces
            // yield no empty words.
            string said = Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            if (said != "")
            {
                Console.WriteLine(said ?? "unknown command: " + line);
            }
        }
        return 0;
    }

    /// <summary>What a command prints, "" for nothing, or null where the command is unknown.</summary>
    static string Run(string[] words)
    {
        string what = words.Length > 1 ? words[1] : "";
        try
        {
            // Two-word commands match on their first two words, so "mouse down 3 4" reaches
            // MouseDown(3, 4); a missing coordinate throws IndexOutOfRangeException, which is
            // caught below, and the command then counts as unknown.
            switch (words[0] + " " + what)
            {
                case "mouse down": Input.MouseDown(Number(words[2]), Number(words[3])); return "";
                case "mouse move": Input.MouseMove(Number(words[2]), Number(words[3])); return "";
                case "mouse up": Input.MouseUp(); return "";
                case "touch down": Input.TouchDown(Number(words[2]), Number(words[3])); return "";
                case "touch move": Input.TouchMove(Number(words[2]), Number(words[3])); return "";
                case "touch up": Input.TouchUp(); return "";
                // F parses by its enum name; a name that is not in the enum throws
                // ArgumentException.
                case "key down": Input.KeyDown(Enum.Parse<KeyCode>(words[2])); return "";
                case "key up": Input.KeyUp(Enum.Parse<KeyCode>(words[2])); return "";
            }
            switch (words[0])
            {
                case "wait":
                    // The seconds run as 0.02-second frames, rounded: "wait 1" runs 50 frames, and
                    // zero or negative runs none but still prints the time. The time moves by 0.02
                    // times Time.timeScale per frame.
                    for (int frames = (int)Math.Round(Number(what) / 0.02f); frames > 0; frames--)
                    {
                        Engine.Frame(0.02f);
                    }
                    return $"time {Time.time:F2}";
                case "click":
                    return Scenes.Click(what) ? "" : "no button: " + what;
                case "slide":
                    Slider slider = GameObject.Find(what)?.GetComponent<Slider>();
                    if (slider == null)
                    {
                        return "no slider: " + what;
                    }
                    slider.value = Number(words[2]);
                    return "";
                case "show":
                    // Matches every object with exactly that name, active or not, giving one
                    // output line each.
                    List<string> shown = Engine.sceneObjects.Where(o => o.name == what).Select(Show).ToList();
                    return shown.Count > 0 ? string.Join("\n", shown) : "no object: " + what;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
        }
        // Reached when no case matched or a parse, argument or index error was swallowed, and Main
        // then prints "unknown command".
        return null;
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static string Show(GameObject shown)
    {
        Transform transform = shown.transform;
        // The first part gives the world position but the local scale, and only the z angle, to
        // one decimal.
        var parts = new List<string> { $"{shown.name}: active={shown.activeInHierarchy} position={transform.position} scale={transform.localScale} rotation={transform.localEulerAngles.z:F1}" };
        Describe<Text>(shown, parts, c => $"text=\"{c.text}\"");
        Describe<Image>(shown, parts, c => $"alpha={c.color.a:F2}");
        Describe<SpriteRenderer>(shown, parts, c => "sprite=" + (c.enabled ? "shown" : "hidden"));
        Describe<Animator>(shown, parts, c => string.Join(" ", c.parameters.Select(p => p.Key + "=" + p.Value)));
        Describe<AudioSource>(shown, parts, c => $"audio={c.clip?.name} playing={c.isPlaying} volume={c.volume:F2}");
        Describe<ParticleSystem>(shown, parts, c => "particles=" + (c.isPlaying ? "playing" : "stopped"));
        Describe<Slider>(shown, parts, c => $"value={c.value:F2}");
        Describe<Rigidbody2D>(shown, parts, c => $"velocity={c.velocity}");
        return string.Join(" ", parts);
    }

    /// <summary>
    /// Adds a part only when the object has that component, so Show lists parts in its fixed call
    /// order and skips absent ones.
    /// </summary>
    static void Describe<T>(GameObject shown, List<string> parts, Func<T, string> describe) where T : Component
    {
        T component = shown.GetComponent<T>();
        if (component != null)
        {
            parts.Add(describe(component));
        }
    }
}
