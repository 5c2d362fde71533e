using System.Drawing;
using System.IO;

using Editor;
using Editor.GameObjects;
using MissionEditor.Forms.Render;
using MissionEditor.Objects;
using Xunit;

/// <summary>
/// The map view of the mission editor: a mission opened from the game folder is drawn through the
/// renderer.
/// </summary>
public class RenderTests
{
    static void CopyDir(string s, string d) { Directory.CreateDirectory(d); foreach (var f in Directory.GetFiles(s)) File.Copy(f, Path.Combine(d, Path.GetFileName(f)), true); foreach (var x in Directory.GetDirectories(s)) CopyDir(x, Path.Combine(d, Path.GetFileName(x))); }
    [Theory]
    [InlineData("singlemissions", "sp_test")]
    [InlineData("mplist", "mp_test")]
    public void TheMapViewDrawsAFrameOfAnOpenedMissionWithEveryLayerOn(string campaign, string name)
    {
        TestGame.Open();
        // The renderer loads its icons from the working folder.
        Directory.CreateDirectory("icons");
        foreach (string icon in Directory.GetFiles(Path.Combine(TestGame.BinDir, "icons")))
            File.Copy(icon, Path.Combine("icons", Path.GetFileName(icon)));
        CopyDir(Path.Combine(TestGame.BinDir, "settings"), "settings");
        if (Root.Instance.CmdEnv == null)
            Root.Instance.Init(false);
        Mission mission = Mission.OpenMission(Path.Combine(ACDataRequests.MissionsFullPath, campaign, name, "Mission.xml"));

        DirectXWindowControl view = new DirectXWindowControl(true);
        view.Size = new Size(320, 240);
        MissionEditor.Render.MissionRenderFlags flags = view.RenderFlags;
        flags.HeightMap = flags.Isolines = flags.TypesAi = flags.TypeMap = flags.Roads = true;
        flags.Statics = flags.Trees = flags.GroupRects = flags.Supports = true;
        view.OnMapChanged(mission);
        // Scrolling draws a frame.
        view.ScrollContent(0, 0);

        Assert.NotNull(mission._textures.m_texMap);
        Assert.Equal(2048, view.TexWidth);
    }
}
