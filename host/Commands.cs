// The host's typed commands, one a line (the host reads them from standard input; tests call
// Run with the same lines): deliver input to the running game, run frames, show objects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    static readonly string[] Usages =
    {
        "frames N", "click PATH", "down PATH", "up PATH", "touch X Y", "mouse down|move|up X Y",
        "axis NAME VALUE", "value PATH V", "enter PATH OTHERPATH", "stay PATH OTHERPATH",
        "exit PATH OTHERPATH", "hit PATH X Y Z", "focus true|false", "context PATH COMPONENT \"MENU ITEM\"",
        "show PATH", "quit"
    };

    static bool _mouseHeld;

    /// <summary>
    /// Runs one command. An input command is delivered and then one frame runs. Returns false
    /// on quit.
    /// </summary>
    public static bool Run(string line)
    {
        var a = Split(line);
        if (a.Count == 0)
        {
            return true;
        }
        var usage = Usages.FirstOrDefault(u => u.Split(' ')[0] == a[0]);
        if (usage == null || Split(usage).Count != a.Count)
        {
            EngineHost.Log("usage: " + (usage ?? string.Join(" | ", Usages)));
            return true;
        }
        try
        {
            return Execute(a);
        }
        catch (FormatException)
        {
            EngineHost.Log("usage: " + usage);
            return true;
        }
    }

    static bool Execute(List<string> a)
    {
        switch (a[0])
        {
            case "quit":
                return false;
            case "frames":
                EngineHost.Frames(int.Parse(a[1]));
                return true;
            case "show":
                var shown = Find(a[1]);
                if (shown != null)
                {
                    Show(shown, "");
                }
                return true;
            case "click":
            case "down":
            case "up":
                var target = Find(a[1]);
                if (target == null)
                {
                    return true;
                }
                if (a[0] == "click") UIHost.Click(target);
                else if (a[0] == "down") UIHost.PointerDown(target);
                else UIHost.PointerUp(target);
                break;
            case "touch":
                Input.SetTouch(new Vector2(Number(a[1]), Number(a[2])));
                break;
            case "mouse":
                if (a[1] != "down" && a[1] != "move" && a[1] != "up")
                {
                    throw new FormatException();
                }
                _mouseHeld = a[1] == "down" || (a[1] == "move" && _mouseHeld);
                Input.SetMouse(0, _mouseHeld, new Vector3(Number(a[2]), Number(a[3]), 0f));
                break;
            case "axis":
                Input.SetAxis(a[1], Number(a[2]));
                break;
            case "value":
                var bar = Find(a[1]);
                if (bar == null)
                {
                    return true;
                }
                if (bar.GetComponent<Slider>() != null) bar.GetComponent<Slider>().value = Number(a[2]);
                else if (bar.GetComponent<Scrollbar>() != null) bar.GetComponent<Scrollbar>().value = Number(a[2]);
                else EngineHost.Log("no Slider or Scrollbar at " + a[1]);
                break;
            case "enter":
            case "stay":
            case "exit":
                var first = Find(a[1]);
                var second = first != null ? Find(a[2]) : null;
                if (second == null)
                {
                    return true;
                }
                EngineHost.SendTrigger(char.ToUpper(a[0][0]) + a[0].Substring(1), first, second);
                break;
            case "hit":
                var hit = Find(a[1]);
                if (hit == null)
                {
                    return true;
                }
                EngineHost.SendCollision(hit, new Vector3(Number(a[2]), Number(a[3]), Number(a[4])));
                break;
            case "focus":
                EngineHost.SendFocus(bool.Parse(a[1]));
                break;
            case "context":
                Context(a[1], a[2], a[3]);
                break;
        }
        EngineHost.Frames(1);
        return true;
    }

    /// <summary>
    /// Like the editor's context menu: calls the method marked [ContextMenu(item)] on the named
    /// component, or on the ScriptableObject loaded from Resources when the path is Resources/name.
    /// </summary>
    static void Context(string path, string component, string item)
    {
        object target;
        if (path.StartsWith("Resources/"))
        {
            var type = typeof(PlayerData).Assembly.GetTypes().FirstOrDefault(t => t.Name == component);
            target = type != null ? Resources.Load(path.Substring("Resources/".Length), type) : null;
        }
        else
        {
            var go = Find(path);
            if (go == null)
            {
                return;
            }
            target = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == component);
        }
        if (target == null)
        {
            EngineHost.Log("no " + component + " at " + path);
            return;
        }
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .FirstOrDefault(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == item);
            if (method != null)
            {
                try
                {
                    // A menu item on a method with parameters gets their default values, e.g. a delay of 0.
                    method.Invoke(target, method.GetParameters()
                        .Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
                }
                catch (TargetInvocationException e)
                {
                    // The editor prints a context menu's exception and goes on.
                    Debug.LogException(e.InnerException);
                }
                return;
            }
        }
        EngineHost.Log("no context menu \"" + item + "\" on " + component);
    }

    static void Show(GameObject go, string indent)
    {
        var line = indent + go.name + (go.activeSelf ? "" : " (inactive)");
        var renderer = go.GetComponent<Renderer>();
        if (renderer != null && !renderer.enabled) line += " (hidden)";
        var text = go.GetComponent<Text>();
        if (text != null) line += " \"" + text.text + "\"";
        var button = go.GetComponent<Button>();
        if (button != null) line += button.interactable ? " [button]" : " [button, disabled]";
        var slider = go.GetComponent<Slider>();
        if (slider != null) line += " value=" + slider.value.ToString(CultureInfo.InvariantCulture);
        var scrollbar = go.GetComponent<Scrollbar>();
        if (scrollbar != null) line += " value=" + scrollbar.value.ToString(CultureInfo.InvariantCulture);
        var image = go.GetComponent<Image>();
        if (image != null && image.fillAmount != 1f) line += " fill=" + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture);
        if (image != null && (image.color.r != 1f || image.color.g != 1f || image.color.b != 1f || image.color.a != 1f))
        {
            line += FormattableString.Invariant($" color=({image.color.r:0.##},{image.color.g:0.##},{image.color.b:0.##},{image.color.a:0.##})");
        }
        var scale = go.transform.localScale;
        if (scale.x != 1f || scale.y != 1f) line += FormattableString.Invariant($" scale={scale.x:0.###}");
        if (go.GetComponent<Camera>() != null || go.GetComponent<Rigidbody>() != null)
        {
            var p = go.transform.position;
            var r = go.transform.eulerAngles;
            line += FormattableString.Invariant($" pos=({p.x:0.##},{p.y:0.##},{p.z:0.##}) rot=({r.x:0.#},{r.y:0.#},{r.z:0.#})");
        }
        EngineHost.Log(line);
        foreach (Transform child in go.transform)
        {
            Show(child.gameObject, indent + "  ");
        }
    }

    static GameObject Find(string path)
    {
        var go = EngineHost.Find(path);
        if (go == null)
        {
            EngineHost.Log("no object at " + path);
        }
        return go;
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Splits at spaces; a double-quoted part is one word (paths with spaces, menu items).
    /// </summary>
    static List<string> Split(string line)
    {
        var words = new List<string>();
        var word = new System.Text.StringBuilder();
        var quoted = false;
        var started = false;
        foreach (var c in line.Trim())
        {
            if (c == '"')
            {
                quoted = !quoted;
                started = true;
            }
            else if (c == ' ' && !quoted)
            {
                if (started) words.Add(word.ToString());
                word.Clear();
                started = false;
            }
            else
            {
                word.Append(c);
                started = true;
            }
        }
        if (started) words.Add(word.ToString());
        return words;
    }
}
