/*
 * Checks player-wide behaviour on the shared scene. It covers the welcome content loaded at start
 * and confirms that an extra GM component does not replace the first one's static state. It also
 * checks that cloned panels, rows and segments join the events while alive and leave them once
 * destroyed. Handlers reads by reflection every non-public static field of MsgCenter and every
 * non-public instance field of GM's SilentPlayer. It keeps the values that are delegates and
 * returns the target of each entry in their invocation lists.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("scene")]
public class PlayerJobTests
{
    readonly SceneFixture scene;
    public PlayerJobTests(SceneFixture scene) { this.scene = scene; }

    [Fact]
    public void StartPastesTheTwelveWelcomeLinesInRecordMode()
    {
        // AtStart was captured by the fixture 0.5 s after start, before any test loaded a file, so
        // it still holds the twelve pasted lines.
        var rows = SceneFixture.Rows(scene.AtStart);
        Assert.Equal(12, rows.Length);
        Assert.Equal("欢迎使用 VelviVik-欢乐字幕生成器", rows[0]);
        Assert.Equal("快动手尝试一下吧~", rows[11]);
        Assert.Equal("共12句", SceneFixture.TextOf(scene.AtStart, "Canvas/UI/grpTop/txtCount"));
        Assert.Equal("粘贴的内容", SceneFixture.TextOf(scene.AtStart, "Canvas/UI/grpTop/TextFile"));
        Assert.Equal("记录", SceneFixture.TextOf(scene.AtStart, "Canvas/UI/imgAutoState/Text"));
    }

    [Fact]
    public void ASecondGMLeavesTheFirstOnesState()
    {
        var units = GM.SrtUnits;
        int selected = GM.selectedUnitIndex;
        // Adding another GM component runs its start-up. The static unit list must stay the same
        // object and the selected index must not change.
        var copy = new GameObject("GM copy").AddComponent<GM>();
        Assert.Same(units, GM.SrtUnits);
        Assert.Equal(selected, GM.selectedUnitIndex);
        copy.enabled = false; // kept out of the frame that removes it
        scene.Run("wait 0.04");
    }

    [Fact]
    public void DestroyedPanelsRowsAndSegmentsLeaveTheEvents()
    {
        foreach (var path in new[] { "Canvas/PanelAbout", "Canvas/PanelInput", "Canvas/UI/imgSubtitle/seg", "Canvas/UI/Scroller/Content/UI_SrtUnit" })
        {
            var original = scene.Player.Find(path);
            // Each copy is made under the original's parent and activated, so its script starts as
            // the original's did.
            var copy = UnityEngine.Object.Instantiate(original, original.transform.parent);
            copy.SetActive(true);
            // Waiting about a frame lets the copy's script subscribe before the handler lists are
            // read.
            scene.Run("wait 0.04");
            // Single fails unless the copy carries exactly one behaviour from the game's own
            // assembly.
            var script = copy.GetComponents<MonoBehaviour>().Single(b => b.GetType().Assembly == typeof(GM).Assembly);
            Assert.Contains(script, Handlers());
            UnityEngine.Object.Destroy(copy);
            // Waiting past the destroy frame lets the script unsubscribe before checking that none
            // of its handlers remain.
            scene.Run("wait 0.04");
            Assert.DoesNotContain(script, Handlers());
        }
    }

    /// <summary>Every object whose handler the message hub or the player holds.</summary>
    static object[] Handlers() => typeof(MsgCenter).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Select(f => f.GetValue(null))
        .Concat(typeof(SilentPlayer).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Select(f => f.GetValue(GM.silentPlayer)))
        .OfType<Delegate>().SelectMany(d => d.GetInvocationList()).Select(d => d.Target).ToArray();
}
