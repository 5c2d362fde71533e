/*
 * Drives the campaign editor plug-in through its tree, menus and dialogs and through its
 * CampaignManager, and checks that edits reach the campaign and mission folders under the game's
 * missions folder. The constructor gives each test a fresh game folder, copies the editor modules
 * into the working directory, writes a plug-in list that loads only campaigneditor.dll, starts
 * Root and shows the main window with the campaign tab selected; Dispose undoes this. Changes are
 * made on the plug-in's live manager and written with SaveToFile, then read through a second
 * manager from Reopen, so assertions see only what was stored. Modal dialogs are worked by
 * WithDialog, which polls open forms from a timer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CampaignEditor;
using CampaignEditor.Forms;
using Editor;
using Xunit;

/// <summary>
/// The campaign editor tab: campaigns of the game folder, their missions, submissions and texts.
/// </summary>
public class CampaignTests : IDisposable
{
    /// <summary>
    /// Folder returned by TestGame.Open; missions below is its missions subfolder, where campaign
    /// folders and their texts.utf8 files are checked after saving.
    /// </summary>
    readonly string game;
    readonly string missions;
    readonly CampaignEditorPlugin plugin;
    /// <summary>
    /// The editor's main window; it is shown in the constructor and must be disposed before
    /// Root.Instance.Uninit in Dispose.
    /// </summary>
    readonly Form main;
    /// <summary>
    /// The campaign editor's control, found by type inside the main window; its TreeView and
    /// PropertyGrid are looked up from it.
    /// </summary>
    readonly CampaignEditorControl control;

    /// <summary>Opens a game copy and starts the editor with the campaign editor plug-in only.</summary>
    public CampaignTests()
    {
        game = TestGame.Open();
        missions = Path.Combine(game, "missions");
        // File.Copy without overwrite throws if a file of that name already exists, so the working
        // directory must not hold these files yet.
        foreach (string file in new[] { "editor.exe.config", "EditorLib.dll", "EditorLib.dll.config", "missioneditor.dll", "campaigneditor.dll" })
            File.Copy(Path.Combine(TestGame.BinDir, file), file);
        // File.WriteAllText creates no folders, so the settings folder must exist before the
        // plug-in list is written.
        Directory.CreateDirectory("settings");
        // The mission editor entry has load False and the campaign editor entry load True, so of
        // these two modules only the campaign editor gets loaded.
        File.WriteAllText(Root.PluginsConfigFileName, "<plugins>" +
            "<plugin module=\"missioneditor.dll\" class=\"MissionEditor.MissionEditorPlugin\" load=\"False\"/>" +
            "<plugin module=\"campaigneditor.dll\" class=\"CampaignEditor.CampaignEditorPlugin\" load=\"True\"/>" +
            "</plugins>");
        // Root must be initialized before LoadPlugins; the plug-in singleton and the main window
        // are read only after both calls.
        Root.Instance.Init(true);
        ((PluginManager)Root.Instance.PluginManager).LoadPlugins(Root.PluginsConfigFileName);
        plugin = CampaignEditorPlugin.Instance;
        main = Root.Instance.WindowManager.GetMainWindow();
        main.Show();
        control = TestGame.Find<CampaignEditorControl>(main);
        // With several plug-ins the control sits on a tab page, which is selected here so its
        // content is the visible one; when it sits on the form directly nothing is switched.
        if (control.Parent is TabPage)
            ((TabControl)control.Parent.Parent).SelectedTab = (TabPage)control.Parent;
        // Lets messages queued by showing the form and switching the tab be handled before the
        // test body runs.
        Application.DoEvents();
    }

    public void Dispose()
    {
        main.Dispose();
        Root.Instance.Uninit();
        // Init may change the thread culture; putting the initial one back keeps it from carrying
        // into the next test on this thread.
        Thread.CurrentThread.CurrentCulture = Root.Instance.InitialCurrentCulture;
    }

    /// <summary>
    /// The plug-in's own manager: edits made through it are what SaveToFile writes, and the tree
    /// shows its campaigns.
    /// </summary>
    CampaignManager Manager
    {
        get { return plugin.CampaignManager; }
    }

    Campaign Get(CampaignManager manager, string dir)
    {
        // Single throws unless exactly one campaign has that folder name; the == comparison is
        // case-sensitive, so usa_campaign and USA_Campaign are told apart.
        return manager.Campaigns.Single(c => c.DirName == dir);
    }

    /// <summary>A fresh manager reading the saved files, as on reopening the tab.</summary>
    static CampaignManager Reopen()
    {
        // Built apart from the plug-in, so nothing held in memory by Manager can hide what was or
        // was not written.
        CampaignManager manager = new CampaignManager();
        manager.Reload(null, true);
        return manager;
    }

    static void Click(Menu menu, string text)
    {
        // Single throws when no item or several items carry the text; PerformClick raises the
        // item's Click as a user's choice would.
        menu.MenuItems.Cast<MenuItem>().Single(i => i.Text == text).PerformClick();
    }

    /// <summary>
    /// Runs open while a modal dialog of type T is open, handing the shown dialog to onTick on each
    /// tick until it returns false; a dialog that closes before that is opened again.
    /// </summary>
    static void WithDialog<T>(Action open, Func<T, bool> onTick) where T : Form
    {
        bool done = false;
        // A WinForms timer ticks on this thread from whatever message loop runs, including a modal
        // dialog's, so onTick can work the dialog while open has not yet returned.
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        timer.Interval = 100;
        timer.Tick += delegate
        {
            // Only visible forms count; before the dialog appears this is null and the tick does
            // nothing.
            T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
            // Once onTick has returned false, done stays true and later ticks leave any form
            // alone.
            if (form != null && !done)
                done = !onTick(form);
        };
        timer.Start();
        // open runs again only while done is false, at most five times; if onTick never finishes,
        // the loop ends and the test's assertions fail on what was gathered.
        for (int i = 0; i < 5 && !done; i++)
            open();
        // Stopping the timer keeps its ticks from reaching dialogs opened later.
        timer.Stop();
    }

    [Fact]
    public void Tab_ListsCampaignsWithMissionsSubmissionsAndStringTables()
    {
        TreeView tree = TestGame.Find<TreeView>(control);

        TreeNode root = tree.Nodes.Cast<TreeNode>().Single();
        Assert.Equal("Campaigns", root.Text);
        // Sorted, since only the set of campaign names is checked, not their order in the tree.
        Assert.Equal(new[] { "mplist", "singlemissions", "usa_campaign" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
        TreeNode usa = root.Nodes.Cast<TreeNode>().Single(n => n.Text == "usa_campaign");
        TreeNode mission = usa.Nodes.Cast<TreeNode>().Single();
        Assert.Equal("usa_m1", mission.Text);
        // Under a mission node the submissions node comes first, then Stringtable; obj1 is the
        // single submission below it.
        Assert.Equal(new[] { "submissions", "Stringtable" }, mission.Nodes.Cast<TreeNode>().Select(n => n.Text));
        Assert.Equal("obj1", mission.Nodes[0].Nodes.Cast<TreeNode>().Single().Text);

        // Selecting a node puts its Tag, the Campaign object, into the property grid.
        tree.SelectedNode = usa;
        Assert.Same(usa.Tag, TestGame.Find<PropertyGrid>(control).SelectedObject);
        Assert.Equal("USA campaign", ((Campaign)usa.Tag).FullName);
    }

    [Fact]
    public void EditedPropertiesAndSubmissionsAreSavedAndReadBack()
    {
        CampaignEditor.Mission mission = Get(Manager, "usa_campaign").Missions.Single();
        Get(Manager, "usa_campaign").FullName = "Road to the Rhine";
        // The CRLF inside the description must come back unchanged after the save and reload.
        mission.Description = "Line one\r\nLine two";
        mission.Briefing.SubMissions[0].Objectives = "Take the bridge";
        // Traced from the assertions: [obj1] becomes [obj1, NewSubmission] after the add, and
        // removing index 0 leaves only NewSubmission.
        Click(mission.Briefing.GetContextMenu(), "Add Submission");
        Click(mission.Briefing.SubMissions[0].GetContextMenu(), "Remove Submission");
        // Replaces the whole string table, so after reload Outro is its only entry.
        mission.Briefing.StringTable.Strings = new[] { new Briefing.BriefingStringTable.StringTableObject("Outro", "Well done") };
        Manager.SaveToFile();

        Campaign campaign = Get(Reopen(), "usa_campaign");
        mission = campaign.Missions.Single();
        Assert.Equal("Road to the Rhine", campaign.FullName);
        Assert.Equal("Line one\r\nLine two", mission.Description);
        Assert.Equal("NewSubmission", mission.Briefing.SubMissions.Single().SID);
        Assert.Equal(new[] { "Outro" }, mission.Briefing.StringTable.Strings.Select(s => s.SID));
        // In texts.utf8 each value follows a bracketed Name.Property header on its own line, with
        // CRLF line ends.
        Assert.Contains("[USA.FullName]\r\nRoad to the Rhine\r\n", File.ReadAllText(Path.Combine(missions, "usa_campaign", "texts.utf8")));
        Assert.Contains("[obj1.Objectives]\r\nTake the bridge\r\n", File.ReadAllText(Path.Combine(missions, "usa_campaign", "usa_m1", "texts.utf8")));
    }

    [Fact]
    public void ExcludedMissionIsListedApartAndCanBeIncludedAgain()
    {
        CampaignEditor.Mission mission = Get(Manager, "usa_campaign").Missions.Single();
        // An excluded mission stays in its folder and is still read back, but no longer as
        // registered.
        Click(mission.GetContextMenu(), "Exclude Mission from Campaign");
        Manager.SaveToFile();

        Campaign campaign = Get(Reopen(), "usa_campaign");
        mission = campaign.Missions.Single();
        Assert.False(mission.RegisteredMission);
        Assert.Equal("_Not_In_List_usa_m1", mission.GetTreeNodeTitle());
        Click(mission.GetContextMenu(), "Include Mission to Campaign");
        // Save returns its error text; including a mission without a SID is reported, and an empty
        // string means no errors.
        Assert.Contains("SID for mission usa_m1 is not defined", campaign.Save(null));
        mission.SID = "usa_landing";
        Assert.Equal("", campaign.Save(null));

        // Read back as registered even though no SaveToFile call followed the include.
        Assert.True(Get(Reopen(), "usa_campaign").Missions.Single().RegisteredMission);
    }

    [Fact]
    public void UserCampaignIsAddedUnderAValidNewNameAndRemoved()
    {
        // The first three names are each expected to be refused (empty, containing a space, an
        // existing folder name); the fourth, differing from an existing folder only in case, is
        // taken.
        string[] names = { "", "my camp", "usa_campaign", "USA_Campaign" };
        List<string> errors = new List<string>();
        int step = 0;
        WithDialog<CampaignNewNameForm>(() => Click(Manager.GetContextMenu(), "Add User Campaign"), form =>
        {
            // Each name is tried once the dialog can take the click, and its answer read at once.
            Button ok = (Button)form.Controls["buttonOK"];
            // Until the OK button can be selected the dialog is not ready for input, so the tick
            // returns true and waits.
            if (!ok.CanSelect)
                return true;
            form.Controls["textBoxName"].Text = names[step++];
            ok.PerformClick();
            // The error label is read after each of the first three names only; after the fourth,
            // false is returned so WithDialog stops opening the dialog.
            if (step < names.Length)
                errors.Add(form.Controls["labelError"].Text);
            return step < names.Length;
        });

        Assert.Equal(3, errors.Count);
        Assert.All(errors, e => Assert.False(string.IsNullOrEmpty(e)));
        Campaign campaign = Get(Reopen(), "USA_Campaign");
        Assert.True(campaign.UserCampaign);
        Assert.Equal("USA_Campaign", campaign.SID.Value);
        // The accepted name becomes the campaign's SID as typed, and USA is read back as its user
        // campaign country.
        Assert.Equal("USA", campaign.UserCampaignCountry.Value);

        // RemoveCampaign deletes the campaign folder from disk, and a reopen no longer lists it.
        Manager.RemoveCampaign(Get(Manager, "USA_Campaign"));
        Assert.False(Directory.Exists(Path.Combine(missions, "USA_Campaign")));
        Assert.DoesNotContain(Reopen().Campaigns, c => c.DirName == "USA_Campaign");
        // A name that differs from an existing folder only in case was a folder of its own.
        Assert.Equal("usa_m1", Get(Reopen(), "usa_campaign").Missions.Single().DirName);
        Assert.Contains("[USA.FullName]", File.ReadAllText(Path.Combine(missions, "usa_campaign", "texts.utf8")));
    }

    [Fact]
    public void StatisticCountsUnitsPerMissionAndCampaign()
    {
        DataTable table = null;
        WithDialog<StatForm>(() => Click(Manager.GetContextMenu(), "Statistic"), form =>
        {
            // The grid's data source is taken before the form closes; returning false ends
            // WithDialog after this first dialog.
            table = (DataTable)form.DataGridView.DataSource;
            form.Close();
            return false;
        });

        // There is a column per campaign and one per campaign\mission pair, besides Unit.
        foreach (string column in new[] { "Unit", "mplist", "singlemissions", "usa_campaign", "usa_campaign\\usa_m1", "singlemissions\\sp_test" })
            Assert.Contains(column, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        Assert.NotEmpty(table.Rows);
        foreach (DataRow row in table.Rows)
            Assert.Equal(row["usa_campaign\\usa_m1"], row["usa_campaign"]);

        DataTable one = null;
        // Starting from null, FillStatisticDataTable creates the table, and for one campaign its
        // columns are only Unit, that campaign and its mission, in this order.
        Get(Manager, "usa_campaign").FillStatisticDataTable(ref one);
        Assert.Equal(new[] { "Unit", "usa_campaign", "usa_campaign\\usa_m1" }, one.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
    }

    [Fact]
    public void MissionMovedToAnotherCampaignCarriesItsFilesAndTexts()
    {
        CampaignEditor.Mission mission = Get(Manager, "usa_campaign").Missions.Single();
        Assert.Equal("First landing", mission.FullName);
        // Setting the mission's campaign to another folder name moves it on SaveToFile: the folder
        // with Mission.xml and briefing.xml goes along, and its SID is removed from the old
        // campaign's texts.
        mission.Campaign.Value = "singlemissions";
        Manager.SaveToFile();

        Assert.False(Directory.Exists(Path.Combine(missions, "usa_campaign", "usa_m1")));
        Assert.True(File.Exists(Path.Combine(missions, "singlemissions", "usa_m1", "Mission.xml")));
        Assert.True(File.Exists(Path.Combine(missions, "singlemissions", "usa_m1", "briefing.xml")));
        Assert.DoesNotContain("usa_landing", File.ReadAllText(Path.Combine(missions, "usa_campaign", "texts.utf8")));
        CampaignManager reopened = Reopen();
        Assert.Empty(Get(reopened, "usa_campaign").Missions);
        // Found by SID, and its name, description and submission come along with the move.
        mission = Get(reopened, "singlemissions").Missions.Single(m => m.SID == "usa_landing");
        Assert.Equal("First landing", mission.FullName);
        Assert.Equal("Take the beach.", mission.Description);
        Assert.Equal("obj1", mission.Briefing.SubMissions.Single().SID);
    }

    /// <summary>The checks of Campaign.Save; each message names the campaign or mission.</summary>
    [Fact]
    public void SaveReportsBadSidsCountryAndDuplicateNumbers()
    {
        Campaign usa = Get(Manager, "usa_campaign");
        // Both an empty and a null SID are reported as not defined.
        usa.SID.Value = "";
        Assert.Contains("SID for campaign usa_campaign is not defined", usa.Save(null));
        usa.SID.Value = null;
        Assert.Contains("SID for campaign usa_campaign is not defined", usa.Save(null));
        usa.SID.Value = "U S A";
        // A second mission is added in memory only; each error names a mission by its folder name.
        CampaignEditor.Mission second = new CampaignEditor.Mission(usa, Path.Combine(missions, "usa_campaign", "usa_m2", "Mission.xml"), true);
        second.SID = "usa m2";
        // Number 1 is shared with usa_m1, so the duplicate is reported from both sides, each
        // mission naming the other.
        second.Number = 1;
        usa.Missions.Add(second);
        string errors = usa.Save(null);
        Assert.Contains("SID for campaign usa_campaign contains space(s)", errors);
        Assert.Contains("SID for mission usa_m2 contains space(s)", errors);
        Assert.Contains("Mission usa_m1 has the same number as mission usa_m2", errors);
        Assert.Contains("Mission usa_m2 has the same number as mission usa_m1", errors);
        second.SID = "";
        Assert.Contains("SID for mission usa_m2 is not defined", usa.Save(null));

        // The country check applies once the campaign is a user campaign; RUS is refused here.
        usa.UserCampaign = true;
        usa.UserCampaignCountry.Value = "RUS";
        Assert.Contains("Invalid country is defined for user campaign usa_campaign", usa.Save(null));
    }

    [Fact]
    public void SaveOfMissionListsSkipsCampaignSidAndNumberChecks()
    {
        Campaign list = Get(Manager, "singlemissions");
        CampaignEditor.Mission second = new CampaignEditor.Mission(list, Path.Combine(missions, "singlemissions", "sp_two", "Mission.xml"), true);
        second.SID = "sp two";
        second.Number = 1;
        list.Missions.Add(second);
        // For the singlemissions list, a SID with a space and a duplicate number are accepted;
        // only a missing mission SID is reported.
        Assert.Equal("", list.Save(null));
        second.SID = "";
        // The result is exactly one message ending in Environment.NewLine, so each message makes
        // up its own line.
        Assert.Equal("SID for mission sp_two is not defined" + Environment.NewLine, list.Save(null));
    }
}
