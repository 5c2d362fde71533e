using System.IO;
using Editor;
using Editor.GameObjects;
using MissionEditor.Forms.Render;
using MissionEditor.Objects;
using Xunit;
public class ZzDxScratchTests
{
    [Fact]
    public void Scratch()
    {
        TestGame.Open();
        Directory.CreateDirectory("settings");
        if (Root.Instance.CmdEnv == null) Root.Instance.Init(false);
        Mission mission = Mission.OpenMission(Path.Combine(ACDataRequests.MissionsFullPath, "singlemissions", "sp_test", "Mission.xml"));
        DirectXWindowControl view = new DirectXWindowControl(true);
        view.OnMapChanged(mission);
        mission.SaveTexMap("/tmp/dx_texmap.tga", 64);
        Assert.True(File.Exists("/tmp/dx_texmap.tga"));
    }
}
