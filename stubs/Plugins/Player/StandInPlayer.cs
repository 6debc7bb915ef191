// Stand-in for the Unity player on the phone: runs frames and turns the player's commands (one a line,
// DESIGN.md "The player (host) commands") into taps, key presses, sensor values, gun events and the
// camera image, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class StandInPlayer
{
    /// <summary>False in tests that step frames as fast as they can.</summary>
    public static bool Paced = true;

    public static void Run(TextReader input)
    {
        EngineLoop.RunOnGUI = true;
        string line;
        while (!Application.QuitRequested && (line = input.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    public static void Execute(string line)
    {
        line = line.Trim();
        string verb = line.Split(' ')[0];
        string rest = Tail(line);
        string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (verb)
        {
            case "":
            case "#":
                break;
            case "wait":
                EngineLoop.Run(Number(rest), Paced);
                break;
            case "click":
                Click(rest);
                break;
            case "select":
                var popup = Component<UIPopupList>(words[0]);
                string item = Tail(rest);
                if (popup != null && popup.items.Contains(item))
                {
                    popup.value = item;
                }
                else
                {
                    Report("no popup item " + item + " at " + words[0]);
                }
                break;
            case "type":
                var field = Find(words[0])?.GetComponent<InputField>();
                if (field != null)
                {
                    field.text = Tail(rest);
                    break;
                }
                var input = Component<UIInput>(words[0]);
                if (input != null)
                {
                    input.value = Tail(rest);
                }
                break;
            case "key":
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
                InputFeed.KeyDown(key);
                EngineLoop.Step();
                InputFeed.KeyUp(key);
                break;
            case "tilt":
                InputFeed.acceleration = new Vector3(Number(words[0]), Number(words[1]), Number(words[2]));
                break;
            case "gyro":
                InputFeed.gyroAttitude = Quaternion.Euler(Number(words[0]), Number(words[1]), Number(words[2]));
                break;
            case "gun":
                if (!com.bluetooth.argun.ArGunManager.Command(words))
                {
                    Report("gun: " + rest + " not understood");
                }
                break;
            case "camera":
                WebCamTexture.CurrentImageFile = Path.GetFullPath(rest);
                break;
            case "screen":
                Console.Write(Screen());
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Report("unknown command " + verb);
                break;
        }
    }

    /// <summary>A tap: a UGUI Button, else NGUI's OnClick message, else an OnGUI button by caption.</summary>
    static void Click(string path)
    {
        // A tap here goes straight to the object whose path matches, with no screen raycast of the
        // kind Unity's EventSystem or NGUI's UICamera makes on a device, so an active object
        // covered by another still receives it.
        var target = Find(path);
        if (target == null)
        {
            if (GUIClicks.DrawnCaptions.Contains(path))
            {
                GUIClicks.Queue(path);
            }
            else
            {
                Report("nothing to click at " + path);
            }
            return;
        }
        var button = target.GetComponent<Button>();
        if (button != null)
        {
            button.Press();
        }
        else
        {
            target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>The active object whose path ends with the given one (the latest made, if several).</summary>
    public static GameObject Find(string path)
    {
        GameObject found = null;
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.gameObject.activeInHierarchy)
            {
                string full = PathOf(t);
                if (full == path || full.EndsWith("/" + path, StringComparison.Ordinal))
                {
                    found = t.gameObject;
                }
            }
        }
        return found;
    }

    static T Component<T>(string path) where T : Component
    {
        var go = Find(path);
        var c = go != null ? go.GetComponent<T>() : null;
        if (c == null)
        {
            Report("no " + typeof(T).Name + " at " + path);
        }
        return c;
    }

    /// <summary>The active objects that show something, by path, with what a player sees on them.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder("--- screen ---\n");
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.parent == null && t.gameObject.activeInHierarchy)
            {
                Describe(t, sb);
            }
        }
        if (GUIClicks.DrawnCaptions.Count > 0)
        {
            sb.Append("OnGUI buttons: ").Append(string.Join(" | ", GUIClicks.DrawnCaptions)).Append('\n');
        }
        return sb.Append("---\n").ToString();
    }

    static void Describe(Transform t, StringBuilder sb)
    {
        var seen = new List<string>();
        foreach (var c in t.GetComponents<MonoBehaviour>())
        {
            if (!c.enabled)
            {
                continue;
            }
            switch (c)
            {
                case UILabel label: seen.Add("label \"" + label.text + "\""); break;
                case UISprite sprite: seen.Add("sprite " + sprite.spriteName); break;
                case UISlider slider: seen.Add("slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture)); break;
                case UIToggle toggle: seen.Add("toggle " + (toggle.value ? "on" : "off")); break;
                case UIPopupList list: seen.Add("popup \"" + list.value + "\""); break;
                case UIInput field: seen.Add("input \"" + field.value + "\""); break;
                case InputField field: seen.Add("input \"" + field.text + "\""); break;
                case Text text: seen.Add("text \"" + text.text + "\""); break;
                case Image image when image.sprite != null: seen.Add("image " + image.sprite.name); break;
                case Button _: seen.Add("button"); break;
            }
        }
        if (seen.Count > 0)
        {
            sb.Append(PathOf(t)).Append(": ").Append(string.Join(", ", seen)).Append('\n');
        }
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf)
            {
                Describe(t.GetChild(i), sb);
            }
        }
    }

    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    static string Tail(string text)
    {
        int space = text.IndexOf(' ');
        return space < 0 ? "" : text.Substring(space + 1).Trim();
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static void Report(string text) => Console.WriteLine("[player] " + text);
}
