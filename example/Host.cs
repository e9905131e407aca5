/*
 * Turns each typed line into game input or a readout of the scene. Run splits the line into words
 * and picks a handler by the first word. Input handlers set pointer or key state through
 * PlayerLoop and then advance fixed 1/60 s frames, so the game sees a press and its release on
 * different frames. Show walks the "ui" data-binding tree and Look walks a GameObject hierarchy,
 * each building its text in a StringBuilder. Bad or missing arguments raise FormatException in
 * Word, Number or Key, and Run turns that into an "error:" line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using BrataRen.DataBinding.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The host's part of the player loop: runs frames and carries out one typed command a line.
public class Host
{
    /// <summary>
    /// Fixed step for every frame this class runs. Wait divides seconds by it to get a frame count.
    /// </summary>
    public const float FrameTime = 1f / 60f;
    // Frames a drag takes from its first point to its last.
    const int DragFrames = 10;

    /// <summary>
    /// Used for both parsing and printing, so "0.5" is read and written with a dot whatever the
    /// machine's locale.
    /// </summary>
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    readonly Scene.Objects scene;

    /// <summary>
    /// Only the quit command sets this. Program's read loop stops once it is true.
    /// </summary>
    public bool hasQuit { get; private set; }

    public Host(Scene.Objects scene)
    {
        this.scene = scene;
    }

    // Runs one command line and returns what it did (or an error line); the game's log goes to the console.
    public string Run(string line)
    {
        // Splits on runs of spaces or tabs: "  tap 1\t2 " gives ["tap", "1", "2"]. A blank line
        // gives no words and returns "".
        string[] words = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        // Only FormatException is caught. Word and Number throw it for a missing or unparsable
        // argument, and Key throws it for an unknown key name.
        try
        {
            switch (words[0])
            {
                case "wait":
                    return Wait(Number(words, 1));
                case "tap":
                    return Tap(new Vector2(Number(words, 1), Number(words, 2)));
                case "drag":
                    return Drag(new Vector2(Number(words, 1), Number(words, 2)), new Vector2(Number(words, 3), Number(words, 4)));
                case "harvest":
                    return Harvest(new Vector2(Number(words, 1), Number(words, 2)));
                case "key":
                    return Key(Word(words, 1));
                case "click":
                    // The count is optional and defaults to the first match. A fractional count is
                    // truncated by the cast: "click Ok 2.7" picks the second.
                    return Click(Word(words, 1), words.Length > 2 ? (int)Number(words, 2) : 1);
                case "pause":
                    PlayerLoop.Pause();
                    return "paused";
                case "resume":
                    PlayerLoop.Resume();
                    return "resumed";
                case "show":
                    // With no argument the prefix is "", which lists the whole tree.
                    return Show(words.Length > 1 ? words[1] : "");
                case "look":
                    return Look(Word(words, 1));
                case "quit":
                    PlayerLoop.Quit();
                    hasQuit = true;
                    return "quit";
                default:
                    return "error: unknown command '" + words[0] + "'";
            }
        }
        catch (FormatException e)
        {
            return "error: " + e.Message;
        }
    }

    /// <summary>
    /// Each frame advances by FrameTime. A count of zero or less runs no frames.
    /// </summary>
    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            PlayerLoop.Frame(FrameTime);
        }
    }

    string Wait(float seconds)
    {
        // Rounds to the nearest whole frame: 0.5 s gives 30 frames and 0.01 s gives 0.6, so 1
        // frame. A negative time gives a negative count, so nothing runs.
        int frames = Mathf.RoundToInt(seconds / FrameTime);
        Frames(frames);
        return string.Format(Invariant, "waited {0} s ({1} frames)", seconds, frames);
    }

    // Down on one frame, up on the next.
    string Tap(Vector2 world)
    {
        // The main camera maps world to screen. The implicit Vector3-to-Vector2 conversion drops
        // the depth.
        Vector2 screen = Camera.main.WorldToScreenPoint(world);
        PlayerLoop.SetPointer(screen, true);
        Frames(1);
        PlayerLoop.SetPointer(screen, false);
        Frames(1);
        return string.Format(Invariant, "tapped ({0}, {1}) at screen ({2:0.#}, {3:0.#})", world.x, world.y, screen.x, screen.y);
    }

    string Drag(Vector2 fromWorld, Vector2 toWorld)
    {
        Swipe(Camera.main.WorldToScreenPoint(fromWorld), Camera.main.WorldToScreenPoint(toWorld));
        return string.Format(Invariant, "dragged ({0}, {1}) to ({2}, {3})", fromWorld.x, fromWorld.y, toWorld.x, toWorld.y);
    }

    string Harvest(Vector2 toWorld)
    {
        // The harvester position is already in screen coordinates, so only the end point is
        // converted.
        Swipe(scene.harvesterScreenPosition, Camera.main.WorldToScreenPoint(toWorld));
        return string.Format(Invariant, "swiped from the harvester to ({0}, {1})", toWorld.x, toWorld.y);
    }

    // Down at the first screen point, moves over DragFrames frames to the last point, up there.
    static void Swipe(Vector2 from, Vector2 to)
    {
        // The first frame presses at the start point without moving. Steps run from i = 1, so step
        // 10 lands exactly on the end: from (0, 0) to (100, 0) moves through x = 10, 20, …, 100. A
        // swipe takes 12 frames in all.
        PlayerLoop.SetPointer(from, true);
        Frames(1);
        for (int i = 1; i <= DragFrames; i++)
        {
            PlayerLoop.SetPointer(Vector2.Lerp(from, to, (float)i / DragFrames), true);
            Frames(1);
        }
        PlayerLoop.SetPointer(to, false);
        Frames(1);
    }

    // Down on one frame, up on the next.
    string Key(string name)
    {
        KeyCode key;
        // The name must match a KeyCode member as spelled, such as "Space". A numeric string also
        // parses, as that value.
        if (!Enum.TryParse(name, out key))
        {
            throw new FormatException("'" + name + "' is not a key");
        }
        PlayerLoop.SetKey(key, true);
        Frames(1);
        PlayerLoop.SetKey(key, false);
        Frames(1);
        return "pressed " + key;
    }

    // The nth active button whose GameObject is named name.
    string Click(string name, int n)
    {
        int found = 0;
        // Only active buttons are found, and n counts matches in the order FindObjectsOfType
        // returns them.
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            // found goes up only when the name matches, thanks to short-circuit evaluation, so it
            // counts matching buttons until it reaches n.
            if (button.gameObject.name != name || ++found < n)
            {
                continue;
            }
            // A nth match that is not interactable ends the search with an error; later matches
            // are not tried.
            if (!button.interactable)
            {
                return "error: button " + name + " " + n + " is not interactable";
            }
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                // As the EventSystem would: the exception is logged and the game goes on.
                Debug.LogException(e);
                return "error: clicking " + name + " " + n + " threw " + e.GetType().Name;
            }
            return "clicked " + name + " " + n;
        }
        // Reached when fewer than n buttons matched. found reports how many did, and n is shown
        // only when above 1.
        return "error: no active button " + name + (n > 1 ? " " + n : "") + " (found " + found + ")";
    }

    // Every value of the ui context under prefix, one "path = value" a line.
    string Show(string prefix)
    {
        Context ui = ContextManager.Inst["ui"];
        if (ui == null)
        {
            return "error: no ui context";
        }
        StringBuilder text = new StringBuilder();
        // Starts from the root's children, so each path begins with a child's NodeId and has no
        // root segment.
        foreach (DataNode child in Children(ui.Root))
        {
            ShowNode(child, child.NodeId, prefix, text);
        }
        // The last line's newline is trimmed. An empty result becomes a "nothing under" message
        // instead of "".
        return text.Length == 0 ? "nothing under '" + prefix + "'" : text.ToString().TrimEnd('\n');
    }

    // The active GameObject name and its children, one a line, with what their UI components show.
    string Look(string name)
    {
        // Only active objects are searched, and the first one with the name wins.
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            if (go.name == name)
            {
                StringBuilder text = new StringBuilder();
                LookAt(go.transform, "", text);
                return text.ToString().TrimEnd('\n');
            }
        }
        return "error: no active object " + name;
    }

    static void LookAt(Transform t, string indent, StringBuilder text)
    {
        text.Append(indent).Append(t.name);
        // An object inactive in its hierarchy is listed by name only; its children are not
        // visited.
        if (!t.gameObject.activeInHierarchy)
        {
            text.Append(": inactive\n");
            return;
        }
        Image image = t.GetComponent<Image>();
        if (image != null)
        {
            text.AppendFormat(Invariant, ": image {0}, fill {1:0.###}", image.sprite == null ? "none" : image.sprite.name, image.fillAmount);
        }
        Text label = t.GetComponent<Text>();
        TMP_Text meshLabel = t.GetComponent<TMP_Text>();
        if (label != null || meshLabel != null)
        {
            // When both a uGUI Text and a TMP_Text are present, the uGUI one is shown.
            text.Append(": text \"").Append(label != null ? label.text : meshLabel.text).Append('"');
        }
        Graphic graphic = t.GetComponent<Graphic>();
        if (graphic != null)
        {
            // Graphic is also found on objects with an Image or Text, so the colour follows their
            // details on the same line.
            text.Append(", colour ").Append(graphic.color);
        }
        Selectable selectable = t.GetComponent<Selectable>();
        if (selectable != null)
        {
            text.Append(selectable.interactable ? ": interactable" : ": not interactable");
        }
        text.Append('\n');
        for (int i = 0; i < t.childCount; i++)
        {
            // Each level down indents two more spaces.
            LookAt(t.GetChild(i), indent + "  ", text);
        }
    }

    static void ShowNode(DataNode node, string path, string prefix, StringBuilder text)
    {
        // A node is "under" when its path equals the prefix or is below it; with an empty prefix
        // every node is. For prefix "farm.crops", "farm" is not under but is an ancestor, so it is
        // descended without printing. "farm.cropsX" is neither, because of the dot check, so it is
        // pruned.
        bool under = prefix == "" || path == prefix || path.StartsWith(prefix + ".");
        if (!under && !prefix.StartsWith(path + "."))
        {
            return;
        }
        object value = node.GetValue();
        // Null values are not printed, but their children are still visited.
        if (under && value != null)
        {
            text.Append(path).Append(" = ").Append(Format(value)).Append('\n');
        }
        foreach (DataNode child in Children(node))
        {
            ShowNode(child, path + "." + child.NodeId, prefix, text);
        }
    }

    // DataNode keeps its children private; the host reads them to list the tree.
    static readonly FieldInfo ChildrenField = typeof(DataNode).GetField("children", BindingFlags.Instance | BindingFlags.NonPublic);

    static List<DataNode> Children(DataNode node)
    {
        // Reads the private list through ChildrenField on each call.
        return (List<DataNode>)ChildrenField.GetValue(node);
    }

    static string Format(object value)
    {
        // Strings are checked before IEnumerable; otherwise "abc" would print as [a, b, c].
        if (value is string)
        {
            return (string)value;
        }
        if (value is float)
        {
            // Up to three decimals: 2.5f prints "2.5" and 1/3 prints "0.333".
            return ((float)value).ToString("0.###", Invariant);
        }
        if (value is UnityEngine.Object)
        {
            UnityEngine.Object o = (UnityEngine.Object)value;
            return o.GetType().Name + " " + o.name;
        }
        if (value is Delegate)
        {
            return "(action)";
        }
        if (value is IEnumerable)
        {
            List<string> items = new List<string>();
            foreach (object item in (IEnumerable)value)
            {
                // Null items print "null", and nested collections recurse: [[1, 2], [3]].
                items.Add(item == null ? "null" : Format(item));
            }
            return "[" + string.Join(", ", items.ToArray()) + "]";
        }
        // Everything else, such as ints and bools, goes through the invariant culture; true prints
        // "True".
        return Convert.ToString(value, Invariant);
    }

    static string Word(string[] words, int index)
    {
        // "tap 1" fails when the y is read: "'tap' needs more arguments".
        if (index >= words.Length)
        {
            throw new FormatException("'" + words[0] + "' needs more arguments");
        }
        return words[index];
    }

    static float Number(string[] words, int index)
    {
        float value;
        // NumberStyles.Float accepts a sign, a decimal point, an exponent and surrounding spaces,
        // but not group separators, so "1,5" is rejected.
        if (!float.TryParse(Word(words, index), NumberStyles.Float, Invariant, out value))
        {
            throw new FormatException("'" + words[index] + "' is not a number");
        }
        return value;
    }
}
