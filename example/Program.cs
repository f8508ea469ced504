// Plays the Unity player's part: loads a scene, steps frames at 60 a second, passes on keys, clicks and
// settings read from standard input, and prints what a player would see and hear.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public static class Program
{
    /// <summary>
    /// Length of one frame in seconds; Frames turns a span of time into a count of these, so a
    /// quarter second is 15 steps.
    /// </summary>
    const float frame = 1 / 60f;

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "Menu");
        // The line starts empty, so the first pass only prints the opening view. The loop ends at
        // the end of input, or once a script has set Engine.quit through Application.Quit.
        for (var line = ""; line != null && !Engine.quit; line = Console.ReadLine())
        {
            try
            {
                if (line.Trim() != "")
                    Run(line);
            }
            catch (Exception e)
            {
                // A failing command, such as an unknown key, a bad number or a missing word, is
                // reported here, and its view is still printed.
                Console.WriteLine("cannot do that: " + e.Message);
            }
            Console.WriteLine(View());
        }
    }

    public static void Start(string scene)
    {
        Scenes.Register();
        Engine.Load(scene);
        // A quarter second lets every script's Start and first updates run before the first view
        // is printed.
        Frames(0.25f);
    }

    public static void Frames(float seconds)
    {
        // The count is rounded, so "wait 1.5" runs 90 frames and "wait 0.01" runs 1, while zero or
        // negative time runs none.
        for (int i = 0; i < Math.Round(seconds / frame); i++)
            Engine.Step(frame);
    }

    /// <summary>One command: a key, "wait N", "click Method [n]" or "set Name value".</summary>
    public static void Run(string command)
    {
        // Main passes only non-blank lines, so words[0] always exists; a missing second word
        // throws and is reported by Main.
        var words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words[0] == "wait")
        {
            Frames(float.Parse(words[1], CultureInfo.InvariantCulture));
            return;
        }
        if (words[0] == "click")
        {
            // The third word is a 1-based index among matching scripts in object order, so "click
            // Back 2" takes the second one. An index past the end, or 0, gives null and the throw.
            var button = Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>())
                .Where(b => b.enabled && b.GetType().GetMethod(words[1]) != null)
                .ElementAtOrDefault(words.Length > 2 ? int.Parse(words[2]) - 1 : 0) ?? throw new ArgumentException("no script on screen has " + words[1]);
            // GetMethod finds only public methods, and Invoke passes no arguments, so the method
            // must take none.
            button.GetType().GetMethod(words[1]).Invoke(button, null);
        }
        else if (words[0] == "set")
        {
            // Find sees only active objects; if none has the name, target is null and the next
            // line throws.
            var target = GameObject.Find(words[1]);
            var dropdown = target.GetComponent<Dropdown>();
            if (dropdown)
            {
                // The list is shown for one frame with the new value, so scripts updating in that
                // frame find it open, as they would during a player's pick.
                dropdown.Show();
                dropdown.value = int.Parse(words[2]);
                Engine.Step(frame);
                dropdown.Hide();
            }
            else
                target.GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
        }
        else
        {
            // Key names match case-insensitively, so "space" is KeyCode.Space. The key is held for
            // exactly one frame, in which Input counts it as pressed.
            var key = Enum.Parse<KeyCode>(words[0], true);
            Input.SetKey(key, true);
            Engine.Step(frame);
            Input.SetKey(key, false);
        }
        // Every command but wait then lets a quarter second pass, so coroutines and scene loads it
        // started show in the view.
        Frames(0.25f);
    }

    /// <summary>The scene's name, its sprites as a map of letters, its texts and the clips now playing.</summary>
    public static string View()
    {
        var screen = new StringBuilder(SceneManager.GetActiveScene().name).AppendLine();
        var live = Engine.objects.Where(o => o.activeInHierarchy).ToList();
        var sprites = live.SelectMany(o => o.GetComponents<SpriteRenderer>()).Where(r => r.enabled && r.sprite).ToList();
        if (sprites.Count > 0)
        {
            // Positions are rounded to whole units, so each sprite falls in one grid cell.
            int X(SpriteRenderer r) => (int)Math.Round(r.transform.position.x);
            int Y(SpriteRenderer r) => (int)Math.Round(r.transform.position.y);
            int left = sprites.Min(X), top = sprites.Max(Y);
            // The grid spans the sprites' extent, with y growing upward, so the row index is top
            // minus y. With top 0 and left 0, a sprite at (3, -1) lands in rows[1][3].
            var rows = Enumerable.Range(0, top - sprites.Min(Y) + 1).Select(_ => new string('.', sprites.Max(X) - left + 1).ToCharArray()).ToArray();
            foreach (var r in sprites)
                rows[top - Y(r)][X(r) - left] = r.sprite.name[0];
            foreach (var row in rows)
                screen.AppendLine(new string(row));
        }
        // Texts and playing clips follow in object order, one line each, with volume shown to at
        // most two decimals.
        foreach (var o in live)
        {
            foreach (var t in o.GetComponents<Text>().Where(t => t.enabled))
                screen.AppendLine($"{o.name}: {t.text}");
            foreach (var t in o.GetComponents<TextMeshProUGUI>().Where(t => t.enabled))
                screen.AppendLine($"{o.name}: {t.text}");
            foreach (var s in o.GetComponents<AudioSource>().Where(s => s.isPlaying))
                screen.AppendLine($"playing {s.clip.name} at volume {s.volume:0.##}");
        }
        return screen.ToString();
    }
}
