// The start (host/), doing the engine's part: the player loop at 60 frames a second and the typed commands. Not the engine.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the player loop at 60 frames a second of game time, kept to the wall clock so that the
/// server's answers arrive in game time as they would on a device, and carries out the typed
/// commands between frames.
/// </summary>
public class Host
{
    public const float Frame = 1f / 60f;
    private readonly Stopwatch _clock = Stopwatch.StartNew();
    private double _gameTime;
    private readonly TextWriter _out;
    public bool RealTime = true;

    public Host(TextWriter output)
    {
        _out = output;
    }

    public void Step()
    {
        Player.Step(Frame);
        _gameTime += Frame;
        if (RealTime)
        {
            var ahead = _gameTime - _clock.Elapsed.TotalSeconds;
            if (ahead > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
        }
    }

    public void Wait(float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds / Frame); i++) Step();
    }

    /// <summary>Carries out one typed line; false when it says quit.</summary>
    public bool Run(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        float F(int i) => float.Parse(words[i], System.Globalization.CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "quit": return false;
            case "screen": _out.Write(Screen()); break;
            case "wait": Wait(F(1)); break;
            case "click": Click(string.Join(" ", words.Skip(1))); break;
            case "type": Type(line.Trim().Substring(4).TrimStart()); break;
            case "away": Away(F(1)); break;
            case "tap": Drag(new Vector2(F(1), F(2)), new Vector2(F(1), F(2))); break;
            case "drag": Drag(new Vector2(F(1), F(2)), new Vector2(F(3), F(4))); break;
            case "key":
                var key = Enum.Parse<KeyCode>(words[1], true);
                Player.SetKey(key, true); Step();
                Player.SetKey(key, false); Wait(0.1f);
                break;
            default: _out.WriteLine("unknown command: " + words[0]); break;
        }
        return !Player.QuitRequested;
    }

    private void Drag(Vector2 from, Vector2 to)
    {
        const int moves = 10;
        Player.SetPointer(from, true); Step();
        for (int i = 1; i <= moves && from != to; i++)
        {
            Player.SetPointer(Vector2.Lerp(from, to, i / (float)moves), true); Step();
        }
        Player.SetPointer(to, false); Wait(0.1f);
    }

    /// <summary>Types into the focused input field as a phone keyboard does, through the field's text.</summary>
    private void Type(string text)
    {
        var field = EventSystem.current?.currentSelectedGameObject?.GetComponent<InputField>();
        if (field == null || !field.isActiveAndEnabled)
        {
            _out.WriteLine("no focused input field");
            return;
        }
        field.text += text;
        Wait(0.1f);
    }

    /// <summary>
    /// The player switches to another app for a while and comes back: focus lost, paused; no frames
    /// run meanwhile; then resumed and focused.
    /// </summary>
    private void Away(float seconds)
    {
        Player.SendApplicationFocus(false);
        Player.SendApplicationPause(true);
        if (RealTime) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(seconds));
        _gameTime += seconds;
        Player.SendApplicationPause(false);
        Player.SendApplicationFocus(true);
        Wait(0.1f);
    }

    private void Click(string name)
    {
        var button = Objects().Where(Shown)
            .Select(t => (Selectable)t.GetComponent<Button>() ?? t.GetComponent<InputField>())
            .LastOrDefault(b => b != null && (b.name == name || Path(b.transform).EndsWith("/" + name)));
        if (button == null)
        {
            _out.WriteLine("no active button " + name);
            return;
        }
        var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
        ExecuteEvents.Execute(button.gameObject, data, ExecuteEvents.pointerClickHandler);
        Wait(0.1f);
    }

    private static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    /// <summary>Every object, roots in scene order, each followed by its descendants.</summary>
    private static IEnumerable<Transform> Objects()
    {
        var roots = SceneManager.GetActiveScene().GetRootGameObjects().ToList();
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.parent == null && !roots.Contains(t.gameObject)) roots.Add(t.gameObject);
        }
        foreach (var root in roots)
        {
            foreach (var t in Walk(root.transform)) yield return t;
        }
    }

    private static IEnumerable<Transform> Walk(Transform t)
    {
        yield return t;
        for (int i = 0; i < t.childCount; i++)
        {
            foreach (var c in Walk(t.GetChild(i))) yield return c;
        }
    }

    /// <summary>Active, and under no CanvasGroup faded out (UIMgr hides a closed view that way).</summary>
    private static bool Shown(Transform t)
    {
        if (!t.gameObject.activeInHierarchy) return false;
        for (var p = t; p != null; p = p.parent)
        {
            var group = p.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0) return false;
        }
        return true;
    }

    private static string Centre(RectTransform rect)
    {
        var corners = new Vector3[4];
        rect.GetWorldCorners(corners);
        var centre = (corners[0] + corners[2]) / 2;
        return Mathf.RoundToInt(centre.x) + " " + Mathf.RoundToInt(centre.y);
    }

    private static int Depth(Transform t) => t.parent == null ? 0 : Depth(t.parent) + 1;

    /// <summary>What is shown: each active object with a Text, Button, Image or SpriteRenderer.</summary>
    public static string Screen()
    {
        var lines = new System.Text.StringBuilder();
        foreach (var t in Objects())
        {
            if (!Shown(t)) continue;
            var parts = new List<string>();
            var button = t.GetComponent<Button>();
            if (button != null && button.enabled) parts.Add(button.interactable ? "[button]" : "[button, not interactable]");
            var toggle = t.GetComponent<Toggle>();
            if (toggle != null && toggle.enabled) parts.Add(toggle.isOn ? "[toggle on]" : "[toggle off]");
            if ((button != null || toggle != null) && t is RectTransform rect) parts.Add("at " + Centre(rect));
            var text = t.GetComponent<Text>();
            if (text != null && text.enabled) parts.Add("\"" + text.text?.Replace("\n", "\\n") + "\"");
            var image = t.GetComponent<Image>();
            if (image != null && image.enabled) parts.Add("image " + (image.sprite != null ? image.sprite.name : "-"));
            var sprite = t.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.enabled) parts.Add("sprite " + (sprite.sprite != null ? sprite.sprite.name : "-"));
            if (parts.Count == 0) continue;
            lines.Append(new string(' ', 2 * Depth(t))).Append(t.name).Append(' ').AppendLine(string.Join(' ', parts));
        }
        return lines.ToString();
    }
}
