/*
 * Runs the subtitle tool without a window: the constructor makes both folders, passes them to
 * Host, sizes the screen to 1920x1080, builds the scene, loads it and steps one frame. Run turns
 * one text command into Host key and pointer calls or direct control values, each followed by
 * frames so the scripts react. Find and Show share one path form: names joined by "/", with "#n"
 * choosing among siblings of one name and counting from 0. Any path that Show prints can therefore
 * be given back to a command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: sets the player's folders and screen, builds the scene, runs frames at 30 a
/// second and turns typed commands into keys and pointer events.
/// </summary>
public class Player
{
    /// <summary>
    /// Every frame advances Host by this fixed step, so "wait 1" runs 30 frames whatever the real
    /// time.
    /// </summary>
    public const float FrameTime = 1f / 30f;
    readonly TextWriter output;
    public bool Quitted { get; private set; }

    public Player(string dataPath, string persistentDataPath, TextWriter output)
    {
        this.output = output;
        Directory.CreateDirectory(dataPath);
        Directory.CreateDirectory(persistentDataPath);
        Host.SetPaths(dataPath, persistentDataPath);
        Host.Resize(1920, 1080);
        Scene.Build();
        Host.Load();
        Frames(1);
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++) Host.Frame(FrameTime);
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Runs one command line; frames follow each command.</summary>
    public void Run(string line)
    {
        // Repeated spaces make no empty words, and a blank line or one starting with "#" does
        // nothing, so command scripts may hold comments.
        var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        // A missing word throws ArgumentException, which the catch below prints before Run
        // returns.
        string arg(int i) => words.Length > i ? words[i] : throw new ArgumentException(words[0] + ": missing argument");
        try
        {
            GameObject go;
            switch (words[0])
            {
                // Seconds become frames: "wait 0.5" gives 0.5 / (1/30) = 15 frames, and anything
                // under half a frame still runs one.
                case "wait": Frames(Math.Max(1, (int)Math.Round(Number(arg(1)) / FrameTime))); break;
                // Down and up are a frame apart, so the press and the release fall in different
                // frames.
                case "key": Host.KeyDown(Key(arg(1))); Frames(1); Host.KeyUp(Key(arg(1))); Frames(1); break;
                case "hold": Host.KeyDown(Key(arg(1))); Frames(1); break;
                case "release": Host.KeyUp(Key(arg(1))); Frames(1); break;
                case "click":
                    if ((go = Find(arg(1))) == null) break;
                    var at = Host.Centre(go);
                    var pressed = Host.PointerDown(go, at);
                    Frames(1);
                    // Pointer up goes to what PointerDown returned, or to the found object if that
                    // was null.
                    Host.PointerUp(pressed ?? go, at);
                    Host.Click(go);
                    Frames(1);
                    break;
                case "drag":
                    if ((go = Find(arg(1))) == null) break;
                    var pos = Host.Centre(go);
                    // The move is split into five equal steps: "drag X 100 50" moves 20,10 a frame
                    // and lets go at the centre plus 100,50.
                    var step = new Vector2(Number(arg(2)), Number(arg(3))) * 0.2f;
                    var target = Host.PointerDown(go, pos) ?? go;
                    Frames(1);
                    for (int i = 0; i < 5; i++)
                    {
                        pos += step;
                        Host.Drag(go, pos, step);
                        Frames(1);
                    }
                    Host.PointerUp(target, pos);
                    Frames(1);
                    break;
                case "enter": if ((go = Find(arg(1))) != null) { Host.PointerEnter(go, Host.Centre(go)); Frames(1); } break;
                case "exit": if ((go = Find(arg(1))) != null) { Host.PointerExit(go, Host.Centre(go)); Frames(1); } break;
                case "scroll": Host.Scroll(Number(arg(1))); Frames(1); break;
                case "mouse": Host.MoveMouse(new Vector2(Number(arg(1)), Number(arg(2)))); Frames(1); break;
                case "type":
                    var field = Find(arg(1))?.GetComponent<InputField>();
                    if (field == null) { output.WriteLine("no input field at " + words[1]); break; }
                    field.ActivateInputField();
                    // The text is everything after the path word, spaces included: "type a/b
                    // hello world" sets "hello world" at once, not key by key.
                    field.text = line.Trim().Substring(line.Trim().IndexOf(words[1]) + words[1].Length).TrimStart();
                    Frames(1);
                    break;
                case "pick":
                    var dropdown = Find(arg(1))?.GetComponent<Dropdown>();
                    if (dropdown == null) { output.WriteLine("no dropdown at " + words[1]); break; }
                    dropdown.value = (int)Number(arg(2));
                    Frames(1);
                    break;
                case "slide":
                    var slider = Find(arg(1))?.GetComponent<Slider>();
                    if (slider == null) { output.WriteLine("no slider at " + words[1]); break; }
                    slider.value = Number(arg(2));
                    Frames(1);
                    break;
                case "resize": Host.Resize((int)Number(arg(1)), (int)Number(arg(2))); Frames(1); break;
                case "show": output.Write(Show()); break;
                case "png":
                    if ((go = Find(arg(1))) == null) break;
                    var image = go.GetComponent<Image>();
                    // The texture comes from the Image's overrideSprite, then its sprite, and only
                    // without either from a RawImage whose texture is a Texture2D.
                    var tex = (image?.overrideSprite ?? image?.sprite)?.texture ?? go.GetComponent<RawImage>()?.texture as Texture2D;
                    if (tex == null) { output.WriteLine("no texture at " + words[1]); break; }
                    File.WriteAllBytes(arg(2), tex.EncodeToPNG());
                    output.WriteLine($"wrote {arg(2)} ({tex.width}x{tex.height})");
                    break;
                case "quit": Quit(); break;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException)
        {
            // Only argument and format errors are caught, printed and swallowed; any other
            // exception leaves Run.
            output.WriteLine(e.Message);
        }
    }

    public void Quit()
    {
        // Main calls Quit again after its loop, so a "quit" command that has already run must not
        // reach Host twice.
        if (Quitted) return;
        Quitted = true;
        Host.Quit();
    }

    static KeyCode Key(string name)
    {
        // Aliases are tried first, then a case-insensitive parse of the KeyCode name: "esc" gives
        // Escape and "space" gives Space; an unknown name throws.
        var aliases = new Dictionary<string, string> { ["enter"] = "Return", ["esc"] = "Escape", ["up"] = "UpArrow", ["down"] = "DownArrow", ["ctrl"] = "LeftControl" };
        if (aliases.TryGetValue(name.ToLowerInvariant(), out var real)) name = real;
        if (Enum.TryParse(name, true, out KeyCode key)) return key;
        throw new ArgumentException("unknown key: " + name);
    }

    /// <summary>
    /// An object by its path from a root, active or not. "name#2" is the third child of that name.
    /// </summary>
    public GameObject Find(string path)
    {
        IEnumerable<Transform> level = Host.Roots.Select(g => g.transform);
        Transform found = null;
        foreach (var part in path.Split('/'))
        {
            int hash = part.LastIndexOf('#');
            string name = hash < 0 ? part : part.Substring(0, hash);
            // The name is cut at the last "#", and the number after it is how many matches to
            // skip; "x#a" throws FormatException, which Run prints.
            int index = hash < 0 ? 0 : int.Parse(part.Substring(hash + 1));
            found = level.Where(t => t.name == name).Skip(index).FirstOrDefault();
            // A missing part prints the full path and gives null, and callers then skip their
            // action.
            if (found == null) { output.WriteLine("no object " + path); return null; }
            level = Enumerable.Range(0, found.childCount).Select(found.GetChild);
        }
        return found.gameObject;
    }

    /// <summary>What a person reads off the screen: every active object that shows something.</summary>
    public string Show()
    {
        var sb = new StringBuilder();
        foreach (var root in Host.Roots) Show(root.transform, root.name, sb);
        sb.AppendLine("clipboard: " + Quote(GUIUtility.systemCopyBuffer));
        return sb.ToString();
    }

    static void Show(Transform t, string path, StringBuilder sb)
    {
        // An inactive object hides its whole subtree, since its children are never visited.
        if (!t.gameObject.activeInHierarchy) return;
        var parts = new List<string>();
        var text = t.GetComponent<Text>();
        if (text != null && text.enabled) parts.Add("text " + Quote(text.text));
        var field = t.GetComponent<InputField>();
        if (field != null) parts.Add("input " + Quote(field.text));
        var dropdown = t.GetComponent<Dropdown>();
        if (dropdown != null) parts.Add($"options [{string.Join(", ", dropdown.options.Select(o => o.text))}] value {dropdown.value}");
        var slider = t.GetComponent<Slider>();
        if (slider != null) parts.Add("slider " + slider.value.ToString("0.###", CultureInfo.InvariantCulture));
        var image = t.GetComponent<Image>();
        if (t.GetComponent<Button>() != null) parts.Add("button");
        if (image?.sprite != null && image.enabled) parts.Add("sprite " + image.sprite.name);
        // An image is described beyond its sprite only when it is partly filled or tinted, so
        // plain white backgrounds add nothing.
        if (image != null && image.enabled && (image.fillAmount < 1 || image.color != Color.white))
            parts.Add($"image fill {image.fillAmount.ToString("0.###", CultureInfo.InvariantCulture)} colour {image.color}");
        var raw = t.GetComponent<RawImage>();
        if (raw?.texture != null) parts.Add($"texture {raw.texture.width}x{raw.texture.height}");
        // Segments report their horizontal anchors, and the scroller bar reports its handle's
        // vertical anchors.
        if (t.GetComponent<UI_Segment>() != null)
        {
            var r = (RectTransform)t;
            parts.Add(string.Format(CultureInfo.InvariantCulture, "anchors {0:0.###}-{1:0.###}", r.anchorMin.x, r.anchorMax.x));
        }
        var bar = t.GetComponent<UI_ScrollerBar>();
        if (bar?.rectHandler != null)
            parts.Add(string.Format(CultureInfo.InvariantCulture, "handle {0:0.###}-{1:0.###}", bar.rectHandler.anchorMin.y, bar.rectHandler.anchorMax.y));
        if (parts.Count > 0) sb.AppendLine(path + ": " + string.Join(" | ", parts));
        var seen = new Dictionary<string, int>();
        for (int i = 0; i < t.childCount; i++)
        {
            var child = t.GetChild(i);
            // Every child is counted, inactive ones too, as Find counts them: the first child of a
            // name has no suffix and the second gets "#1", so printed paths resolve back.
            seen.TryGetValue(child.name, out int n);
            seen[child.name] = n + 1;
            Show(child, path + "/" + child.name + (n > 0 ? "#" + n : ""), sb);
        }
    }

    /// <summary>
    /// Carriage returns are dropped and newlines are written as \n, so each object stays on one
    /// output line; null prints as an empty quote.
    /// </summary>
    static string Quote(string s) => "\"" + (s ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"";
}
