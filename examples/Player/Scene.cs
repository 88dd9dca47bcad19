/*
 * Turns the Layout table into the object tree that Player needs before Host.Load. Build reads each
 * line, Make creates the object or returns the one already made at that path, anchors are applied,
 * and components are added by their type name in line order. Field links are collected as actions
 * and run only after every line, so a link may name an object from any line. Last, blank sprites
 * and a generated tone fill slots that no line sets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene the scripts look up, built from the layout below: each line is a path, the
/// components added there, "field=path" links for public fields, and "@x0,y0,x1,y1" anchors in
/// the parent. A path may come twice; its components are added in line order, and that order is
/// the order in which Start runs: PanelAbout binds to PanelRegisterShowEvt before PanelRegister does,
/// so that opening the register panel from the about panel pops the about panel, not the new one. A name ending in "!" starts inactive.
/// </summary>
public static class Scene
{
    /// <summary>
    /// A parent's line must come before its children's, because Make looks the parent up and throws
    /// KeyNotFoundException otherwise. The "!" is trimmed before lookup, so later lines name
    /// Template without it. Repeating a type, as AudioSource on GM, adds that many components.
    /// </summary>
    static readonly string[] Layout =
    {
        "GM: GM SilentPlayer AudioSource AudioSource AudioSource PublicUpdater",
        "AlwaysIn: AlwaysIn txtLog=Canvas/txtLog",
        "Main Camera: Camera",
        "QuadBG: QuadBG",
        "Canvas",
        "Canvas/txtLog: Text @0,0,1,0.02",
        "Canvas/imgLogo: Image UI_ImgLogo @0.02,0.92,0.12,0.98",
        "Canvas/UI",
        "Canvas/UI/grpTop @0,0.9,1,1",
        "Canvas/UI/grpTop/imgTitle: Image Button @0.15,0.5,0.6,0.95",
        "Canvas/UI/grpTop/imgBGFileName: Image ImageBGFileName @0.15,0.05,0.6,0.45",
        "Canvas/UI/grpTop/TextFile: Text @0.15,0.05,0.6,0.45",
        "Canvas/UI/grpTop/imgFileIcon: Image @0.1,0.05,0.15,0.45",
        "Canvas/UI/grpTop/txtCount: Text @0.6,0.05,0.8,0.45",
        "Canvas/UI/grpTop/btnOpenSRT: Image Button @0.8,0.1,0.98,0.9",
        "Canvas/UI/Scroller: Image UI_Scroller @0,0.35,1,0.9",
        "Canvas/UI/Scroller/imgWaterPrint: Image",
        "Canvas/UI/Scroller/Content @0,0,0.98,1",
        "Canvas/UI/Scroller/Content/UI_SrtUnit: UI_SrtUnit @0,0.9,1,1",
        "Canvas/UI/Scroller/Content/UI_SrtUnit/imgBG: Image",
        "Canvas/UI/Scroller/Content/UI_SrtUnit/txtContent: Text",
        "Canvas/UI/Scroller/ScrollerBar: Image UI_ScrollerBar @0.98,0,1,1",
        "Canvas/UI/Scroller/ScrollerBar/Handler: Image",
        "Canvas/UI/SubTitle: Image UI_Subtitle @0.05,0.4,0.95,0.5",
        "Canvas/UI/SubTitle/Text: Text",
        "Canvas/UI/imgSubtitle: Image UI_ImageSubtitle @0.02,0.29,0.98,0.33",
        "Canvas/UI/imgSubtitle/seg: Image UI_Segment",
        "Canvas/UI/imgProgress: UI_ImgProgress @0.02,0.26,0.98,0.28",
        "Canvas/UI/imgProgress/imgWhiteBar: Image",
        "Canvas/UI/imgProgress/imgGreenBar: Image",
        "Canvas/UI/imgWave: Image AudioWave @0.02,0.22,0.98,0.25",
        "Canvas/UI/imgClipLength @0.75,0.18,0.98,0.22",
        "Canvas/UI/imgClipLength/txtClipLength: Text",
        "Canvas/UI/imgAutoState: Image Animator UI_AutoState @0.02,0.18,0.2,0.22",
        "Canvas/UI/imgAutoState/Text: Text",
        "Canvas/UI/btnAuto: Image Button UI_ImageBtnAuto @0.22,0.18,0.4,0.22",
        "Canvas/UI/grpMiddleBtns @0,0.1,1,0.17",
        "Canvas/UI/grpMiddleBtns/btnSave: Image Button @0,0,0.2,1",
        "Canvas/UI/grpMiddleBtns/btnPlay: Image Button @0.2,0,0.4,1",
        "Canvas/UI/grpMiddleBtns/btnRedo: Image Button @0.4,0,0.6,1",
        "Canvas/UI/grpMiddleBtns/btnOffset: Image Button @0.6,0,0.8,1",
        "Canvas/UI/grpMiddleBtns/btnEdit: Image Button @0.8,0,1,1",
        "Canvas/UI/imgBGBtn: Image Animator @0,0,1,0.1",
        "Canvas/UI/btnF: Image Animator UI_BtnF @0.35,0.01,0.65,0.09",
        "Canvas/UI/GMLog: InputField @0,0.17,1,0.18",
        "Canvas/UI: UIs",
        "Canvas/PanelAbout: Image PanelAbout @0.05,0.2,0.95,0.8",
        "Canvas/PanelAbout/imgLight: Image",
        "Canvas/PanelAbout/txtAuth: Text",
        "Canvas/PanelAbout/btnAuth: Image Button",
        "Canvas/PanelAbout/txtWeb: Text Button",
        "Canvas/PanelAbout/imgQR!: Image",
        "Canvas/PanelAbout/sldVolumn: Slider",
        "Canvas/PanelAbout/btnCcl: Image Button",
        "Canvas/PanelRegister: Image PanelRegister @0.05,0.3,0.95,0.7",
        "Canvas/PanelRegister/txtKeyWord: Text",
        "Canvas/PanelRegister/btnID: Image Button",
        "Canvas/PanelRegister/btnID/txtID: Text",
        "Canvas/PanelRegister/if_Key: InputField",
        "Canvas/PanelRegister/btnOK: Image Button",
        "Canvas/PanelRegister/btnCcl: Image Button",
        "Canvas/PanelRegister/btnLogin: Image Button",
        "Canvas/PanelLogin: Image PanelLogin @0.05,0.3,0.95,0.7",
        "Canvas/PanelLogin/btnVipTitle: Image Button",
        "Canvas/PanelLogin/IF_UID: InputField",
        "Canvas/PanelLogin/IF_PWD: InputField",
        "Canvas/PanelLogin/btnBBSLog: Image Button",
        "Canvas/PanelLogin/btnBBSReg: Image Button",
        "Canvas/PanelLogin/btnBBSCcl: Image Button",
        "Canvas/PanelSelect: Image PanelSelect @0.05,0.3,0.95,0.7",
        "Canvas/PanelSelect/imgTitle: Image",
        "Canvas/PanelSelect/imgTitle/Text: Text",
        "Canvas/PanelSelect/txtMsg: Text",
        "Canvas/PanelSelect/Dropdown: Image Dropdown",
        "Canvas/PanelSelect/Dropdown/Template!: Image",
        "Canvas/PanelSelect/Dropdown/Template/Viewport",
        "Canvas/PanelSelect/Dropdown/Template/Viewport/Content",
        "Canvas/PanelSelect/Dropdown/Template/Viewport/Content/Item: Image",
        "Canvas/PanelSelect/Dropdown/Template/Viewport/Content/Item/Item Checkmark: Image",
        "Canvas/PanelSelect/Dropdown/Template/Viewport/Content/Item/Item Label: Text",
        "Canvas/PanelSelect/btnOK: Image Button",
        "Canvas/PanelSelect/btnCcl: Image Button",
        "Canvas/PanelInput: Image PanelInput @0.05,0.3,0.95,0.7",
        "Canvas/PanelInput/imgTitle: Image",
        "Canvas/PanelInput/imgTitle/Text: Text",
        "Canvas/PanelInput/txtMsg: Text",
        "Canvas/PanelInput/IF: InputField",
        "Canvas/PanelInput/btnOK: Image Button",
        "Canvas/PanelInput/btnCcl: Image Button",
        "Canvas/PanelWarning: Image Animator PanelWarning @0.05,0.4,0.95,0.6",
        "Canvas/PanelWarning/txtMsg: Text",
        "Canvas/PanelWarning/btnOK: Image Button",
        "Canvas/PanelWarning/btnCcl: Image Button",
        "Canvas/PanelSrtUnitEditor: Image PanelSrtUnitEditor @0.05,0.3,0.95,0.7",
        "Canvas/PanelSrtUnitEditor/imgTitle: Image",
        "Canvas/PanelSrtUnitEditor/imgTitle/Text: Text",
        "Canvas/PanelSrtUnitEditor/if_Ctnt: InputField",
        "Canvas/PanelSrtUnitEditor/if_Ctnt/Text: Text",
        "Canvas/PanelSrtUnitEditor/if_ST: InputField",
        "Canvas/PanelSrtUnitEditor/if_ST/Text: Text",
        "Canvas/PanelSrtUnitEditor/if_ET: InputField",
        "Canvas/PanelSrtUnitEditor/if_ET/Text: Text",
        "Canvas/PanelSrtUnitEditor/btnOK: Image Button",
        "Canvas/PanelSrtUnitEditor/btnCcl: Image Button",
        "Samples",
        "Samples/txtOutput: Text @0,0.5,1,1",
        "Samples/rawOutput: RawImage @0,0.2,1,0.5",
        "Samples/btnOpenText: Image Button CanvasSampleOpenFileText output=Samples/txtOutput @0,0,0.2,0.2",
        "Samples/btnOpenTextMultiple: Image Button CanvasSampleOpenFileTextMultiple output=Samples/txtOutput @0.2,0,0.4,0.2",
        "Samples/btnOpenImage: Image Button CanvasSampleOpenFileImage output=Samples/rawOutput @0.4,0,0.6,0.2",
        "Samples/btnSaveText: Image Button CanvasSampleSaveFileText output=Samples/txtOutput @0.6,0,0.8,0.2",
        "Samples/btnSaveImage: Image Button CanvasSampleSaveFileImage output=Samples/txtOutput @0.8,0,1,0.2",
    };

    /// <summary>
    /// Component types by short name, from the game's assembly and the engine's; where two share a
    /// name the first listed wins, and a name missing here makes Build throw KeyNotFoundException.
    /// </summary>
    static readonly Dictionary<string, Type> types = new[] { typeof(GM).Assembly, typeof(GameObject).Assembly }
        .SelectMany(a => a.GetTypes()).Where(t => typeof(Component).IsAssignableFrom(t))
        .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());

    /// <summary>Builds every object with its components and links; the art is blank placeholders.</summary>
    public static void Build()
    {
        var made = new Dictionary<string, GameObject>();
        var links = new List<Action>();
        foreach (var line in Layout)
        {
            // Splits at the first ": " only; a line without it, such as "Canvas", just makes the
            // object.
            var words = line.Split(new[] { ": " }, 2, StringSplitOptions.None);
            // A " @" in the head carries anchors for lines with no components, such as
            // "Canvas/UI/grpTop @0,0.9,1,1".
            var head = words[0].Split(new[] { " @" }, StringSplitOptions.None);
            string path = head[0].TrimEnd('!');
            var go = Make(path, head[0].EndsWith("!"), made);
            var rest = (words.Length > 1 ? words[1] : "").Split(' ').Where(w => w != "").ToList();
            // Anchors come from the head or from an "@" word among the components:
            // "@0.15,0.5,0.6,0.95" gives anchorMin (0.15, 0.5) and anchorMax (0.6, 0.95), and the
            // offsets are not touched.
            var at = (head.Length > 1 ? head[1] : rest.FirstOrDefault(w => w.StartsWith("@"))?.Substring(1));
            if (at != null)
            {
                var n = at.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                // The cast holds because the GameObject constructor gives every object a
                // RectTransform.
                var rect = (RectTransform)go.transform;
                rect.anchorMin = new Vector2(n[0], n[1]);
                rect.anchorMax = new Vector2(n[2], n[3]);
            }
            Component last = null;
            foreach (var word in rest.Where(w => !w.StartsWith("@")))
            {
                int eq = word.IndexOf('=');
                // A plain word adds a component, which becomes the target of any link words that
                // follow it.
                if (eq < 0) { last = go.AddComponent(types[word]); continue; }
                // Copied to a local so the action keeps this component, not whatever last holds
                // when links run; a link word before any component leaves it null, and that link
                // then throws.
                var component = last;
                links.Add(() =>
                {
                    // The field is found by name on the component's runtime type, then filled with
                    // the first component at the target path whose type fits it:
                    // "txtLog=Canvas/txtLog" sets AlwaysIn's txtLog to the Text there.
                    var field = component.GetType().GetField(word.Substring(0, eq));
                    var target = made[word.Substring(eq + 1)];
                    field.SetValue(component, target.GetComponents<Component>().First(c => field.FieldType.IsInstanceOfType(c)));
                });
            }
        }
        // Links run only now, when every path in the table exists.
        foreach (var link in links) link();

        // These are set before Player calls Host.Load, and AddComponent wakes nothing until Host
        // is loaded, so the scripts' first callbacks already see them.
        var uis = made["Canvas/UI"].GetComponent<UIs>();
        uis.spritePlay = Blank("spritePlay");
        uis.spritePause = Blank("spritePause");
        uis.spriteTxt = Blank("spriteTxt");
        uis.spriteSrt = Blank("spriteSrt");
        // The lookup uses the path without "!", because the keys in made are trimmed.
        made["Canvas/PanelAbout/imgQR"].GetComponent<Image>().sprite = Blank("QR");
        made["Canvas/UI/imgWave"].GetComponent<AudioWave>().clip = Tone();
    }

    static GameObject Make(string path, bool inactive, Dictionary<string, GameObject> made)
    {
        // A repeated path returns the existing object, so its components are added to it and a "!"
        // on the repeat is ignored.
        if (made.TryGetValue(path, out var go)) return go;
        int slash = path.LastIndexOf('/');
        go = new GameObject(path.Substring(slash + 1));
        // A path with no "/" makes a root object.
        if (slash >= 0) go.transform.SetParent(made[path.Substring(0, slash)].transform);
        // Only this object's own flag is set; its children stay activeSelf but are inactive in the
        // hierarchy.
        if (inactive) go.SetActive(false);
        return made[path] = go;
    }

    static Sprite Blank(string name)
    {
        // A 4x4 texture, used whole, with its pivot at the centre.
        var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>One second of a 440 Hz stereo tone that swells and fades, so its wave has a shape.</summary>
    static AudioClip Tone()
    {
        // 8000 samples a second for 8000 frames makes one second; the two channels are
        // interleaved, hence rate * 2 floats.
        const int rate = 8000;
        var clip = AudioClip.Create("tone", rate, 2, rate, false);
        var data = new float[rate * 2];
        for (int i = 0; i < rate; i++)
        {
            // A triangle that rises from 0 to 1 at the midpoint and falls back: i = 2000 gives 1 -
            // |0.5 - 1| = 0.5, and i = 4000 gives 1.
            float envelope = 1f - Math.Abs(2f * i / rate - 1f);
            // Left and right get the same sample, peaking at 0.6; at 8000 samples a second, one
            // 440 Hz cycle spans about 18 samples.
            data[2 * i] = data[2 * i + 1] = 0.6f * envelope * (float)Math.Sin(2 * Math.PI * 440 * i / rate);
        }
        clip.SetData(data, 0);
        return clip;
    }
}
