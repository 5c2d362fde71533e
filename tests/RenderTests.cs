using System.Drawing;
using System.IO;

using Editor;
using Editor.GameObjects;
using MissionEditor.EditorLogic;
using MissionEditor.Forms.Render;
using MissionEditor.Objects;
using Xunit;

/// <summary>
/// The map view of the mission editor and of the wizard: a mission opened from the game folder is
/// drawn through the renderer.
/// </summary>
public class RenderTests
{
    [Theory]
    [InlineData("singlemissions", "sp_test", true, true)]
    [InlineData("mplist", "mp_test", true, true)]
    [InlineData("singlemissions", "sp_test", false, true)]
    // Without its icons the view still opens and draws the map.
    [InlineData("singlemissions", "sp_test", true, false)]
    public void TheMapViewDrawsAFrameOfAnOpenedMissionWithEveryLayerOn(string campaign, string name, bool missionEditorStyle, bool icons)
    {
        TestGame.Open();
        // The renderer loads its icons from the working folder.
        if (icons)
        {
            Directory.CreateDirectory("icons");
            foreach (string icon in Directory.GetFiles(Path.Combine(TestGame.BinDir, "icons")))
                File.Copy(icon, Path.Combine("icons", Path.GetFileName(icon)));
        }
        if (Root.Instance.CmdEnv == null)
            Root.Instance.Init(false);
        Mission mission = Mission.OpenMission(Path.Combine(ACDataRequests.MissionsFullPath, campaign, name, "Mission.xml"));

        DirectXWindowControl view = new DirectXWindowControl(missionEditorStyle);
        view.Size = new Size(320, 240);
        MissionEditor.Render.MissionRenderFlags flags = view.RenderFlags;
        flags.HeightMap = flags.Isolines = flags.TypesAi = flags.TypeMap = flags.Roads = true;
        flags.Statics = flags.Trees = flags.GroupRects = flags.Supports = true;
        // The wizard, which draws in its own style, sizes the unit icons by the zoom.
        SelectionInstanceOptions options = new SelectionInstanceOptions();
        options.GetEditorDraggableSize = delegate(IViewDraggable draggable, float zoom, bool toRender) { return 4 * zoom; };
        Selection.Instance.Options = missionEditorStyle ? Selection.DefaultOptions : options;
        try
        {
            view.OnMapChanged(mission);
            // Scrolling draws a frame.
            view.ScrollContent(0, 0);
        }
        finally
        {
            Selection.Instance.Options = Selection.DefaultOptions;
        }

        Assert.NotNull(mission._textures.m_texMap);
        Assert.Equal(2048, view.TexWidth);
    }
}
