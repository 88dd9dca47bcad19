/*
 * Drives the register, login and about panels in the shared scene while the app has no licence,
 * with the licence-server stub refusing every login. Each test opens a panel through the UI and
 * checks warnings, clipboard contents and the panel stack, and most end with the stack empty.
 * KeyFolder is the folder next to the data folder where saved keys would go; one test creates it
 * and always deletes it.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("scene")]
public class LicencePanelTests : IClassFixture<LicenceServer>
{
    readonly SceneFixture scene;
    public LicencePanelTests(SceneFixture scene) { this.scene = scene; }

    static string KeyFolder => Directory.GetParent(Application.dataPath) + "/VelviVik";

    [Fact]
    public void TheRegisterPanelShowsTheMachineIdAndRefusesWrongAndEmptyKeys()
    {
        var show = scene.Run("click Canvas/UI/grpMiddleBtns/btnSave");
        string machineId = Util.GetMachindID();
        Assert.True(machineId.Length > "srtgener".Length);
        // The machine ID ends with the product name and has something in front of it.
        Assert.EndsWith("srtgener", machineId);
        Assert.Equal(machineId, SceneFixture.TextOf(show, "Canvas/PanelRegister/btnID/txtID"));
        show = scene.Run("type Canvas/PanelRegister/if_Key ABCD-1234-EFGH", "click Canvas/PanelRegister/btnOK");
        // A wrong key shows the key warning and leaves the machine ID on the panel.
        Assert.Equal("授权码错误，请尝试管理员权限！", SceneFixture.TextOf(show, "Canvas/PanelWarning/txtMsg"));
        Assert.Equal(machineId, SceneFixture.TextOf(show, "Canvas/PanelRegister/btnID/txtID"));
        // An empty key submitted with Enter gets the same refusal.
        show = scene.Run("click Canvas/PanelWarning/btnOK", "type Canvas/PanelRegister/if_Key ", "key Enter");
        Assert.Equal("授权码错误，请尝试管理员权限！", SceneFixture.TextOf(show, "Canvas/PanelWarning/txtMsg"));
        // Neither refusal saved a key folder or marked the object as licensed.
        Assert.False(Directory.Exists(KeyFolder));
        Assert.False(AlwaysIn.authObj.Authed);

        show = scene.Run("click Canvas/PanelWarning/btnOK", "click Canvas/PanelRegister/btnID");
        Assert.Equal("已成功复制机器ID！", SceneFixture.TextOf(show, "Canvas/PanelWarning/txtMsg"));
        // The ID button puts the machine ID on the system clipboard.
        Assert.Equal(machineId, GUIUtility.systemCopyBuffer);
        scene.Run("click Canvas/PanelWarning/btnOK");

        // No browser here: the shop page's Process.Start throws, the engine logs it, the panel stays.
        show = scene.RunLogged(out string log, "click Canvas/imgLogo");
        Assert.Contains("Win32Exception", log);
        Assert.NotNull(SceneFixture.Line(show, "Canvas/PanelRegister/btnID/txtID"));

        show = scene.Run("click Canvas/PanelRegister/btnLogin");
        Assert.NotNull(SceneFixture.Line(show, "Canvas/PanelLogin/IF_UID"));
        show = scene.Run("click Canvas/PanelLogin/btnBBSCcl", "click Canvas/PanelRegister/btnCcl");
        // Cancelling the login panel and then the register panel closes both.
        Assert.Null(SceneFixture.Line(show, "Canvas/PanelLogin/IF_UID"));
        Assert.Null(SceneFixture.Line(show, "Canvas/PanelRegister/btnID/txtID"));
        // Escape closes the register panel just as its Cancel button does.
        show = scene.Run("click Canvas/UI/grpMiddleBtns/btnSave", "key Escape");
        Assert.Null(SceneFixture.Line(show, "Canvas/PanelRegister/btnID/txtID"));
        Assert.Empty(GM.ins.panelStack);
    }

    [Fact]
    public void LoginIsRefusedByTheLicenceServerAndLinksFallBackToTheClipboard()
    {
        scene.Run("click Canvas/UI/grpMiddleBtns/btnSave", "click Canvas/PanelRegister/btnLogin");
        var show = scene.Run("type Canvas/PanelLogin/IF_UID someone", "type Canvas/PanelLogin/IF_PWD secret", "click Canvas/PanelLogin/btnBBSLog");
        Assert.Equal("账号密码不符", SceneFixture.TextOf(show, "Canvas/PanelWarning/txtMsg"));
        // The stub refuses the account, and AuthNet stays false.
        Assert.False(AlwaysIn.authObj.AuthNet);
        show = scene.Run("click Canvas/PanelWarning/btnOK", "click Canvas/PanelLogin/btnBBSReg");
        Assert.Equal("已复制地址，请打开浏览器访问", SceneFixture.TextOf(show, "Canvas/PanelWarning/txtMsg"));
        // Without a browser the registration link goes to the clipboard with a notice.
        Assert.Equal("www.velvivik.example", GUIUtility.systemCopyBuffer);
        GUIUtility.systemCopyBuffer = "";
        // The clipboard is emptied first, so the assertion below shows that the VIP link copied
        // the address again.
        scene.Run("click Canvas/PanelWarning/btnOK", "click Canvas/PanelLogin/btnVipTitle", "click Canvas/PanelWarning/btnOK");
        Assert.Equal("www.velvivik.example", GUIUtility.systemCopyBuffer);
        show = scene.Run("click Canvas/PanelLogin/btnBBSCcl", "click Canvas/PanelRegister/btnCcl");
        Assert.Null(SceneFixture.Line(show, "Canvas/PanelLogin/IF_UID"));
        Assert.Empty(GM.ins.panelStack);
    }

    [Fact]
    public void TheAboutPanelShowsTheLicenceStateVolumeQrAndLinks()
    {
        var show = scene.Run("click Canvas/UI/grpTop/imgTitle");
        Assert.Equal("未授权", SceneFixture.TextOf(show, "Canvas/PanelAbout/txtAuth"));
        // Unlicensed, the about panel shows the unlicensed text, a red light and the licence
        // button.
        Assert.EndsWith("colour RGBA(1, 0, 0, 1)", SceneFixture.Line(show, "Canvas/PanelAbout/imgLight"));
        Assert.NotNull(SceneFixture.Line(show, "Canvas/PanelAbout/btnAuth"));
        Assert.Null(SceneFixture.Line(show, "Canvas/PanelAbout/imgQR"));

        scene.Run("slide Canvas/PanelAbout/sldVolumn 0.4");
        // The slider writes the volume both to the saved game data and to the audio source, and
        // plays a sample.
        Assert.Equal(0.4f, GM.gameData.SoundVolumn);
        Assert.Equal(0.4f, GM.ins.asDee.volume);
        Assert.True(GM.ins.asDee.isPlaying);
        scene.Run("wait 0.6");
        // The sample has stopped before 0.6 s have passed.
        Assert.False(GM.ins.asDee.isPlaying);

        show = scene.Run("enter Canvas/imgLogo");
        // Hovering the logo shows the QR image, and leaving hides it.
        Assert.NotNull(SceneFixture.Line(show, "Canvas/PanelAbout/imgQR"));
        show = scene.Run("exit Canvas/imgLogo");
        Assert.Null(SceneFixture.Line(show, "Canvas/PanelAbout/imgQR"));
        scene.Run("click Canvas/PanelAbout/txtWeb");
        Assert.Equal("http://www.velvivik.example", Host.LastOpenedUrl);

        show = scene.Run("click Canvas/PanelAbout/btnAuth");
        Assert.Null(SceneFixture.Line(show, "Canvas/PanelAbout/txtAuth"));
        Assert.NotNull(SceneFixture.Line(show, "Canvas/PanelRegister/btnID/txtID"));
        // The licence button replaces the about panel with the register panel, which is then the
        // only stack entry.
        Assert.IsType<PanelRegister>(Assert.Single(GM.ins.panelStack));
        scene.Run("click Canvas/PanelRegister/btnCcl");
    }

    [Fact]
    public void KeyChecksRefuseEveryKey()
    {
        string id = Util.GetMachindID();
        Assert.False(Util.CheckAuth(id, "ANYKEY"));
        // CheckAuthed reports "FAILED" as the software ID when it refuses.
        Assert.False(Util.CheckAuthed("ANYKEY", out string softwareId));
        Assert.Equal("FAILED", softwareId);
        Directory.CreateDirectory(KeyFolder);
        try
        {
            File.WriteAllText(KeyFolder + "/srtgener.txt", "ANYKEY");
            Assert.False(Util.CheckSavedAuth());
            // A saved key file in KeyFolder is refused by both saved-key checks.
            Assert.False(AlwaysIn.CheckSavedAuthLocal(new[] { "srtgener" }, KeyFolder));
        }
        finally { Directory.Delete(KeyFolder, true); }
    }
}
