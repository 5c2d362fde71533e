/*
 * Drives the mission editor plug-in's window from xUnit facts. CreateWindow opens a fresh game
 * copy, sets up Root, closes any open mission and builds the MissionEditorControl in a 1024 by 720
 * form. The facts open sp_test from command-line style arguments, click menu items, set the static
 * Selection or call tree helpers, then read the docks and property grid that TestGame.Find locates
 * in the control. The open mission and the selection live in the statics MissionSDI and Selection,
 * so facts depend on the control being disposed between them. One fact starts the whole editor
 * through Root instead.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Editor;
using MissionEditor;
using MissionEditor.EditorLogic;
using MissionEditor.Forms;
using MissionEditor.Forms.Objects;
using MissionEditor.Objects;
using Xunit;

/// <summary>
/// The mission editor's window as editor.exe creates it: the plug-in's control, its menu and the
/// "-campaign C -mission M" start.
/// </summary>
public class MissionEditorWindowTests : System.IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each fact, so this holds at most the one window that Dispose
    /// frees.
    /// </summary>
    MissionEditorControl _control;

    /// <summary>
    /// A window of the test's own, with no mission open in a fresh copy of the game; it is
    /// disposed after the test, so its docks stop following the editor's static selection and
    /// documents.
    /// </summary>
    MissionEditorControl CreateWindow(out MissionEditorPlugin plugin)
    {
        TestGame.Open();
        Root.Instance.Init(false);
        // Closing first clears a mission an earlier fact left in the static MissionSDI, so each
        // window starts with none.
        MissionSDI.CloseMission();
        plugin = new MissionEditorPlugin();
        // The editor's window size: a smaller one leaves the map view no room.
        _control = (MissionEditorControl)plugin.CreatePluginWindow(new Form { ClientSize = new System.Drawing.Size(1024, 720) });
        return _control;
    }

    public void Dispose()
    {
        // _control stays null in a fact that never calls CreateWindow, such as the whole-editor
        // fact.
        if (_control != null)
            _control.Dispose();
    }

    /// <summary>
    /// Searches depth-first by exact text and returns the first match in menu order, or null.
    /// </summary>
    static MenuItem FindItem(Menu menu, string text)
    {
        foreach (MenuItem item in menu.MenuItems)
        {
            if (item.Text == text)
                return item;
            // A MenuItem is itself a Menu, so the same search recurses into each submenu before
            // moving to the next sibling.
            MenuItem sub = FindItem(item, text);
            if (sub != null)
                return sub;
        }
        return null;
    }

    /// <summary>
    /// Searches depth-first for the first node whose Tag is an instance of tagType, subclasses
    /// included, and returns null if none. A null Tag never matches, because IsInstanceOfType(null)
    /// is false.
    /// </summary>
    static TreeNode FindNode(TreeNodeCollection nodes, System.Type tagType)
    {
        foreach (TreeNode node in nodes)
        {
            if (tagType.IsInstanceOfType(node.Tag))
                return node;
            TreeNode found = FindNode(node.Nodes, tagType);
            if (found != null)
                return found;
        }
        return null;
    }

    [Fact]
    public void CommandLineOpensTheMissionAndTheTreeShowsItsArmies()
    {
        MissionEditorControl control = CreateWindow(out MissionEditorPlugin plugin);

        // The first argument is the program name, as editor.exe passes it. The result is true when
        // a mission was opened.
        Assert.True(control.OpenFromCommandLine(new[] { "editor.exe", "-campaign", "singlemissions", "-mission", "sp_test" }));

        Assert.Equal("sp_test", MissionSDI.Mission.Name);
        // The tree's root node is tagged with the open Mission object itself.
        Assert.Same(MissionSDI.Mission, TestGame.Find<MissionTreeViewDock>(control).TreeView.Nodes[0].Tag);
        Assert.NotNull(FindNode(TestGame.Find<MissionTreeViewDock>(control).TreeView.Nodes, typeof(MissionArmy)));
        Assert.NotNull(FindNode(TestGame.Find<MissionTreeViewDock>(control).TreeView.Nodes, typeof(MissionUnit)));
    }

    [Fact]
    public void EditorStartedWithAMissionShowsTheMissionEditorWithIt()
    {
        TestGame.Open();
        foreach (string file in new[] { "EditorLib.dll", "missioneditor.dll", "campaigneditor.dll" })
            File.Copy(Path.Combine(TestGame.BinDir, file), file);
        Root.Instance.Init(true);
        EditorForm main = (EditorForm)Root.Instance.WindowManager.GetMainWindow();
        string shownTab = null;
        // RunEditors only returns after the main form closes, so the tab must be read from inside.
        // BeginInvoke defers the read until Shown's handlers have run, and closing the form then
        // lets RunEditors and Uninit go on.
        main.Shown += delegate
        {
            main.BeginInvoke((MethodInvoker)delegate
            {
                shownTab = main.TabControl.SelectedTab.Text;
                main.Close();
            });
        };

        Root.Instance.RunEditors(new[] { "-campaign", "singlemissions", "-mission", "sp_test" });
        Root.Instance.Uninit();

        Assert.Equal("MissionEditor", shownTab);
        Assert.Equal("sp_test", MissionSDI.Mission.Name);
    }

    [Fact]
    public void ArgumentsWithoutAMissionOpenNothing()
    {
        MissionEditorControl control = CreateWindow(out MissionEditorPlugin plugin);

        // A campaign without -mission gives false and leaves MissionSDI with no mission.
        Assert.False(control.OpenFromCommandLine(new[] { "editor.exe", "-campaign", "singlemissions" }));
        Assert.Null(MissionSDI.Mission);
    }

    [Fact]
    public void NewFromTheMenuGivesADefaultArmyAndTheInitTrigger()
    {
        MissionEditorControl control = CreateWindow(out MissionEditorPlugin plugin);

        FindItem(plugin.GetMenu(), "New").PerformClick();

        Mission mission = MissionSDI.Mission;
        // Only armies for which IsGameArmy is true are counted, and a new mission has exactly one.
        int gameArmies = 0;
        foreach (MissionArmy army in mission.Armies)
            if (army.IsGameArmy())
                gameArmies++;
        Assert.Equal(1, gameArmies);
        Assert.NotNull(FindNode(TestGame.Find<MissionTreeViewDock>(control).TreeView.Nodes, typeof(MissionGroup)));
        Assert.NotNull(mission.TriggerDoc.GetTrigger("init"));
        Assert.Same(mission, TestGame.Find<MissionTreeViewDock>(control).TreeView.Nodes[0].Tag);
        // After New, the mission is both the tree's root tag and the property grid's object.
        Assert.Same(mission, TestGame.Find<PropertyGrid>(control).SelectedObject);
    }

    [Fact]
    public void AUnitSelectedOnTheMapIsShownInTheGridAndTheTree()
    {
        MissionEditorControl control = CreateWindow(out MissionEditorPlugin plugin);
        control.OpenFromCommandLine(new[] { "-campaign", "singlemissions", "-mission", "sp_test" });
        MissionUnit unit = (MissionUnit)FindNode(TestGame.Find<MissionTreeViewDock>(control).TreeView.Nodes, typeof(MissionUnit)).Tag;

        // Set changes the static selection, and NotifySelectionChanged tells the docks, with
        // ViewportSelection as the source of the change.
        Selection.Instance.Set(unit);
        Selection.Instance.NotifySelectionChanged(eUpdateViewAction.ViewportSelection);

        // The grid must show the selection's first tag, and the tree must select the unit's node,
        // both by reference.
        Assert.Same(Selection.Instance.Tags[0], TestGame.Find<PropertyGrid>(control).SelectedObject);
        Assert.Same(unit, TestGame.Find<MissionTreeViewDock>(control).TreeViewSelection.SelectedNodesTags[0]);
    }

    [Fact]
    public void PastingOntoANodeSelectsTheArmyAboveIt()
    {
        MissionEditorControl control = CreateWindow(out MissionEditorPlugin plugin);
        control.OpenFromCommandLine(new[] { "-campaign", "singlemissions", "-mission", "sp_test" });
        TreeNode unitNode = FindNode(TestGame.Find<MissionTreeViewDock>(control).TreeView.Nodes, typeof(MissionUnit));
        // SelectedArmyID is cleared to -1 first, so the assertion can only pass if the call sets
        // it.
        MissionSDI.Mission.SelectedArmyID = -1;

        MissionEditorControl.upateMPSelectedArmy(unitNode);

        // The expected army is found the same way, by climbing Parent until a tag is a
        // MissionArmy.
        TreeNode armyNode = unitNode;
        while (!(armyNode.Tag is MissionArmy))
            armyNode = armyNode.Parent;
        Assert.Equal(((MissionArmy)armyNode.Tag).Index, MissionSDI.Mission.SelectedArmyID);
    }

    [Fact]
    public void AZoneAddedToAnArrayFromTheTreesMenuShowsUnderTheArray()
    {
        MissionEditorControl control = CreateWindow(out MissionEditorPlugin plugin);
        control.OpenFromCommandLine(new[] { "-campaign", "singlemissions", "-mission", "sp_test" });
        TreeView tree = TestGame.Find<RectsTreeViewDock>(control).TreeView;

        // The tree's context menu is filled for the quadrilateral node, then the first entry under
        // Add to array is clicked.
        Editor.Features.Feature_TreeView_ContextMenu.AddMenuFromNodeTag(tree.ContextMenu, FindNode(tree.Nodes, typeof(MissionQuadrilateral)));
        tree.ContextMenu.MenuItems.Cast<MenuItem>().Single(i => i.Text == "Add to array").MenuItems[0].PerformClick();

        // The array node then has three children, the new zone among them.
        Assert.Equal(3, FindNode(tree.Nodes, typeof(MissionArray)).Nodes.Count);
    }
}
