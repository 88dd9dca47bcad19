using Xunit;

[Collection("scene")]
public class PlayerJobTests
{
    readonly SceneFixture scene;
    public PlayerJobTests(SceneFixture scene) { this.scene = scene; }

    [Fact]
    public void StartPastesTheTwelveWelcomeLinesInRecordMode()
    {
        var rows = SceneFixture.Rows(scene.AtStart);
        Assert.Equal(12, rows.Length);
        Assert.Equal("欢迎使用 VelviVik-欢乐字幕生成器", rows[0]);
        Assert.Equal("快动手尝试一下吧~", rows[11]);
        Assert.Equal("共12句", SceneFixture.TextOf(scene.AtStart, "Canvas/UI/grpTop/txtCount"));
        Assert.Equal("粘贴的内容", SceneFixture.TextOf(scene.AtStart, "Canvas/UI/grpTop/TextFile"));
        Assert.Equal("记录", SceneFixture.TextOf(scene.AtStart, "Canvas/UI/imgAutoState/Text"));
    }
}
