// The engine's part for the game: it loads the scenes, runs frames at 1/60 s, passes the player's
// input in and tells what changed on the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
    public const float FrameTime = 1f / 60;
    readonly Dictionary<string, string> texts = new Dictionary<string, string>();
    HashSet<string> panels = new HashSet<string>();
    string prompts = "", hero = "";

    // Starts the game as the engine does: the Loading scene, then frames until the Game scene is up.
    public void Launch()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        Frames(10);
    }

    // Frames keep to the clock when RealTime is set, as on a device; tests run them at once.
    public bool RealTime;
    readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

    public void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.QuitRequested; i++)
        {
            if (RealTime) System.Threading.Thread.Sleep(Math.Max(0, (int)(FrameTime * 1000 - clock.ElapsedMilliseconds)));
            clock.Restart();
            Engine.Frame(FrameTime);
        }
    }

    // A tap on a button: it answers only while it is shown and enabled, and no panel above it is slid out.
    public bool Click(string name)
    {
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name);
        for (Transform t = button?.transform; t != null; t = t.parent) if (!Shown(t.gameObject)) button = null;
        bool answered = button != null && button.Click();
        Frames(1);
        return answered;
    }

    // A touch held on the left or right half of the screen for a number of frames.
    public void Hold(bool left, int frames)
    {
        Input.mouseHeld = true;
        Input.mousePosition = new Vector3(UnityEngine.Screen.width * (left ? 0.25f : 0.75f), UnityEngine.Screen.height / 2f, 0);
        Frames(frames);
        Input.mouseHeld = false;
    }

    public void Key(KeyCode key)
    {
        Input.keysDown.Add(key);
        Frames(1);
    }

    // A drag of the hero carousel by dx, then the release that lets it snap.
    public void Drag(float dx)
    {
        ScrollSnapRect snap = ScrollSnapRect.Instance;
        snap.StartDrag();
        snap.panel.anchoredPosition = snap.panel.anchoredPosition + new Vector2(dx, 0);
        Frames(1);
        snap.EndDrag();
        Frames(60);
    }

    public void Quit()
    {
        Engine.Broadcast("OnApplicationQuit");
        Engine.QuitRequested = true;
    }

    // One line of input: click NAME, hold left|right FRAMES, wait FRAMES, key Escape, drag DX, pause, resume.
    public void Do(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "click":
                if (!Click(words[1])) Console.WriteLine($"({words[1]} does not respond)");
                break;
            case "hold": Hold(words[1] == "left", int.Parse(words[2])); break;
            case "wait": Frames(int.Parse(words[1])); break;
            case "key": Key(Enum.Parse<KeyCode>(words[1])); break;
            case "drag": Drag(float.Parse(words[1])); break;
            case "pause": Engine.Broadcast("OnApplicationPause", true); break;
            case "resume": Engine.Broadcast("OnApplicationPause", false); break;
            default: Console.WriteLine("(unknown input: " + line + ")"); break;
        }
    }

    // What changed on the screen since the last look: panels shown or hidden, texts, pictures, prompts, the hero's tilt.
    public string Screen()
    {
        var shown = new HashSet<string>(UnityEngine.Object.FindObjectsOfType<Transform>()
            .Where(t => t.gameObject.name.EndsWith("Panel") && Shown(t.gameObject)).Select(t => t.gameObject.name));
        var sb = new StringBuilder();
        foreach (string p in panels.Except(shown)) sb.AppendLine("- " + p);
        foreach (string p in shown.Except(panels)) sb.AppendLine("+ " + p);
        panels = shown;
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            string value = Regex.Replace(t.text, "<.*?>", "").Replace("\n", " / ").Replace("\t", "").Trim();
            if (texts.TryGetValue(t.gameObject.name, out string old) && old == value) continue;
            texts[t.gameObject.name] = value;
            sb.AppendLine($"  {t.gameObject.name}: {value}");
        }
        foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.sprite != null))
        {
            if (texts.TryGetValue(image.gameObject.name, out string old) && old == image.sprite.name) continue;
            texts[image.gameObject.name] = image.sprite.name;
            sb.AppendLine($"  {image.gameObject.name}: [{image.sprite.name}]");
        }
        string now = string.Join(" ", MissionManager.currentMission.Select(m => m == 0 ? "LEFT" : "RIGHT"));
        if (now != prompts) sb.AppendLine("  Prompts: " + (now == "" ? "none" : now));
        prompts = now;
        PlayerController player = UnityEngine.Object.FindObjectsOfType<PlayerController>().FirstOrDefault();
        if (player != null)
        {
            int z = Mathf.RoundToInt(player.transform.rotation.eulerAngles.z) % 360;
            string tilt = z == 0 ? "upright" : z <= 180 ? z + " left" : (360 - z) + " right";
            if (tilt != hero) sb.AppendLine("  Hero: " + tilt);
            hero = tilt;
        }
        return sb.ToString();
    }

    static bool Shown(GameObject go)
    {
        AnimationPanel panel = go.GetComponent<AnimationPanel>();
        Animator animator = go.GetComponent<Animator>();
        return panel == null || animator == null || animator.currentState != panel.Out;
    }
}
