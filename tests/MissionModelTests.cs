/*
 * Tests the mission editor's model against the missions of the test game folder. Every test first
 * opens a mission through Open, then acts on it through context-menu clicks, commands or property
 * sets, and checks the model, the files written or a copy read back with Mission.OpenMission.
 * Root.Instance, Selection.Instance, MissionSDI and the effect count are shared across tests, so
 * Open resets the command environment and selection on each call. Several tests save into the
 * mission folder itself, so the files they write are what the next Open reads.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using Editor;
using Editor.ComponentModel.Property;
using Editor.GameObjects;
using Editor.JavaClasses;
using MissionEditor.EditorLogic;
using MissionEditor.EditorLogic.Commands;
using MissionEditor.Objects;
using MissionEditor.Objects.Effects;
using Xunit;

/// <summary>
/// The mission model of the mission editor: missions of the game folder opened, edited through the
/// command environment and saved.
/// </summary>
public class MissionModelTests
{
    /// <summary>
    /// Opens Mission.xml of the named mission under the game's missions folder and returns the
    /// mission MissionSDI now holds. The command environment, selection, options and edit mode are
    /// reset after opening so that nothing left by an earlier test, or recorded while opening,
    /// carries over.
    /// </summary>
    static Mission Open(string campaign, string name)
    {
        TestGame.Open();
        // Init runs only while CmdEnv is still null, so the first test creates the command
        // environment and later tests reuse it.
        if (Root.Instance.CmdEnv == null)
            Root.Instance.Init(false);
        MissionSDI.OpenMission(Path.Combine(ACDataRequests.MissionsFullPath, campaign, name, "Mission.xml"));
        Root.Instance.CmdEnv.ClearAll();
        Selection.Instance.ClearAll();
        Selection.Instance.Options = Selection.DefaultOptions;
        Selection.Instance.EditMode = EditMode.Units;
        return MissionSDI.Mission;
    }

    /// <summary>Clicks the context-menu item of the object whose text contains the given words.</summary>
    static void Click(IContextMenu target, string text)
    {
        // The match is by substring and First takes the earliest hit, so "Add" picks the first
        // item whose text contains it. If no item matches, First throws and the test fails here.
        MenuItem item = target.GetContextMenu().MenuItems.Cast<MenuItem>().First(i => i.Text.Contains(text));
        item.PerformClick();
    }

    static MissionUnit NewUnit(Mission mission, string dataPath)
    {
        // Builds a unit from the unit data at the given data path without putting it into any
        // group.
        return new MissionUnit(mission, ACUnitData.getOrCreateACUnitData(dataPath));
    }

    /// <summary>Inserts a unit of the palette into army 2's first group, as the Mission menu does.</summary>
    static MissionUnit InsertIntoArmy2(Mission mission, string dataPath)
    {
        MissionGroup group = mission.Armies.GetArmy(2).GetGroup(0);
        Selection.Instance.UnitToInsert = NewUnit(mission, dataPath);
        Selection.Instance.Set(group);
        // Insertion goes through the selection with army 2's first group selected, and it must
        // report OK.
        Assert.Equal(Selection.UNIT_TO_INSERT_RESULT.OK, Selection.Instance.InsertUnitToInsert(false, mission));
        // The new unit is read back as the group's last unit, so this relies on insertion
        // appending it.
        return group.Units[group.Units.Count - 1];
    }

    [Fact]
    public void ASinglePlayerMissionOpensWithItsArmiesMapObjectsTriggersAndEffects()
    {
        Mission mission = Open("singlemissions", "sp_test");

        Assert.Equal("sp_test", mission.Name);
        Assert.Equal("singlemissions", mission.Campaign.Value);
        Assert.Equal(Mission.eMPType.none, mission.MPType);
        Assert.Equal(1, mission.PlayerArmy.Index);
        Assert.Contains(mission.Armies.GetArmy(2), mission.PlayerArmy.Enemies.Cast<MissionArmy>());
        MissionUnit tank = mission.GetUnit("sherman");
        Assert.True(tank.IsVehicle());
        // The sherman is a vehicle carrying a crew group of two riflemen.
        Assert.Equal(2, tank.CrewGroup.Units.Count);
        Assert.Equal("Rifleman", tank.CrewGroup.Units[0].BpSet.BpSetName.Value);
        Assert.Equal(4, mission.AllUnits.Count);
        Assert.NotNull(mission.GetRectByName("Rect_1"));
        Assert.NotNull(mission.GetZoneByName("Zone_1"));
        // The mission's only array holds two links; MapElementsAndArrayLinksAreAddedAndRemoved
        // relies on that.
        Assert.Equal(2, mission.MissionArrayCollection.Cast<MissionArray>().Single().Count());
        Assert.Equal(2, mission.TriggerDoc.Cast<object>().Count());
        Assert.Equal("birds", mission.Sounds.Sounds.Single().Sid);
        // getEffectsCount is a static call, so it counts the effects of whichever mission was
        // loaded last.
        Assert.Equal(1, MissionEffects.getEffectsCount());
        Assert.False(mission.Modified);
        // The map's trees and roads.
        Assert.Equal(2, mission.Trees.Cast<object>().Count());
        MissionEditor.Objects.Roads.Road road = mission.Roads.Cast<MissionEditor.Objects.Roads.Road>().Single();
        Assert.Equal(3, road.NumPoints);
        Assert.Equal(1200f, road.GetPoint(2).X);
        // Points of the old editor format are read as road points.
        string oldPoints = Path.Combine(Path.GetDirectoryName(mission.FileName), "road.xml");
        // The old format stores each point as "x y" text, so the second point, "30 40", gives X =
        // 30.
        File.WriteAllText(oldPoints, "<Points><Point>10 20</Point><Point>30 40</Point></Points>");
        road.LoadPoints(oldPoints);
        Assert.Equal(30f, road.GetPoint(1).X);
        // A support written without NumAmmo keeps its call count.
        File.WriteAllText(mission.FileName, File.ReadAllText(mission.FileName)
            .Replace("<NumCalls>-1</NumCalls>", "<NumCalls>4</NumCalls>").Replace("<NumAmmo>-1</NumAmmo>", ""));
        // The Replace calls rewrite the support's call count from -1 to 4 and drop its NumAmmo
        // element altogether. The file is then read back to check the count.
        Assert.Equal(4, Mission.OpenMission(mission.FileName).Supports.Cast<Support>().Single().NumCalls);
    }

    [Fact]
    public void AMultiplayerMissionOpensWithItsSpawnAreasLinkedToPlayableArmies()
    {
        Mission mission = Open("mplist", "mp_test");

        Assert.Equal(Mission.eMPType.ATTACK_DEFEND, mission.MPType);
        Assert.Equal(2, mission.NetSpawn.Areas.Count);
        MPArea area = mission.NetSpawn.Areas[0];
        // Assert.Same checks that the area links to the mission's own army, point and rect
        // objects, not to look-alikes matched by name.
        Assert.Same(mission.Armies.GetArmy(1), area.MPArmyLinks.PlayableArmies.Single().Army);
        Assert.Same(mission.Points.GetPoint("Spawn_1"), area.MPPlaces.DeplPlaces[0].Pos);
        Assert.Same(mission.Rects.GetRect("Disposition_1"), area.MPDispositionRects.DispositionRects[0].Rectangle);
        // Army 2 counts as playable in multiplayer, which
        // MultiplayerValidationReportsArmiesWithoutAreaAndTooFewSpawnPlaces depends on.
        Assert.True(mission.Armies.GetArmy(2).IsMPPlayableArmy());
        // Before an army is picked in the tree, its Deployment node opens an empty menu.
        TreeNode deployment = mission.Armies.GetArmy(1).GetTreeNode().Nodes.Cast<TreeNode>().Single(n => n.Text.EndsWith("Deployment"));
        // Tree nodes carry their context-menu object in Tag, which is how the test reaches the
        // Deployment node's menu.
        Assert.Empty(((IContextMenu)deployment.Tag).GetContextMenu().MenuItems);
    }

    [Fact]
    public void ArmiesAndGroupsAreAddedAndRemovedThroughTheCommandEnvironment()
    {
        Mission mission = Open("singlemissions", "sp_test");
        int armies = mission.Armies.Count;

        // Clicking the menu item runs the same handler the editor's tree uses. sp_test has armies
        // 1 and 2, so the added army gets index 3.
        Click(mission, "Add Army");
        MissionArmy army = mission.Armies.GetArmy(3);
        Assert.Equal(armies + 1, mission.Armies.Count);
        Click(army, "Add New Group");
        MissionGroup group = army.GetGroup(0);
        Assert.Same(army, group.Army);

        // Army 3 held only the new group, so deleting it leaves the army with no groups.
        Click(group, "Delete");
        Assert.Empty(army.Groups);

        Click(army, "Delete Army");
        Assert.Null(mission.Armies.GetArmy(3));
        Assert.Equal(armies, mission.Armies.Count);
    }

    [Fact]
    public void AUnitFromThePaletteGetsACrewWithBackpackSetsAndIsSavedWithThem()
    {
        Mission mission = Open("singlemissions", "sp_test");
        MissionUnit squad = InsertIntoArmy2(mission, "data/units/detachment/usa/rifle_squad");
        // The "regular" Squad crew set gives the squad three human crew members.
        squad.AddCrewFromCrewSet("Squad", "regular");

        Assert.Equal(3, squad.CrewGroup.Units.Count);
        Assert.True(squad.CrewGroup.Units.All(u => u.IsHuman()));
        Assert.Equal("Rifleman", squad.CrewGroup.Units[0].BpSet.BpSetName.Value);
        mission.Save();
        Mission reopened = Mission.OpenMission(mission.FileName);
        // Units[1] is the inserted squad, because army 2's first group already held one unit
        // before the insert appended it.
        MissionUnit reloaded = reopened.Armies.GetArmy(2).GetGroup(0).Units[1];
        Assert.Equal(3, reloaded.CrewGroup.Units.Count);
        Assert.Equal("Rifleman", reloaded.CrewGroup.Units[0].BpSet.BpSetName.Value);
        // A crew set larger than the current crew gives the set's full crew.
        squad.CrewGroup.RemoveUnit(squad.CrewGroup.Units[2]);
        // After one crew member is removed the crew has two. Applying the set again gives three,
        // the set's size, and not 2 + 3 = 5.
        squad.AddCrewFromCrewSet("Squad", "regular");
        Assert.Equal(3, squad.CrewGroup.Units.Count);
    }

    [Fact]
    public void ABackpackSetChosenInTheGridFillsItsGroupsAndLetsAnInsertedUnitBeSaved()
    {
        Mission mission = Open("singlemissions", "sp_test");
        MissionUnit squad = InsertIntoArmy2(mission, "data/units/detachment/ger/grenadiers");
        // A save that fails returns a message instead of null. Here the freshly inserted
        // grenadiers have no backpack set.
        Assert.Contains("Unit has no bpSet", mission.Save());

        // The unit's type converter exposes BackpackSet as a property, as a property grid would
        // see it.
        Assert.NotNull(TypeDescriptor.GetConverter(squad).GetProperties(squad)["BackpackSet"]);
        PropertyDescriptor name = TypeDescriptor.GetProperties(squad.BackpackSet)["Name"];
        Assert.False(name.IsReadOnly);
        Assert.Contains("Stowage", squad.BackpackSet.Name.Variants().Cast<string>());
        // Setting Name through the property descriptor copies the grid's path. It marks the
        // mission modified and fills the set's one group, after which Save returns null.
        name.SetValue(squad.BackpackSet, new StringVariant("Stowage"));
        Assert.True(mission.Modified);
        Assert.Single(squad.BackpackSet.Groups);
        Assert.Null(mission.Save());
    }

    [Fact]
    public void MapElementsAndArrayLinksAreAddedAndRemoved()
    {
        Mission mission = Open("singlemissions", "sp_test");
        MissionArray array = mission.MissionArrayCollection.Cast<MissionArray>().Single();
        MissionPoint point = mission.Points.GetPoint("Point_1");

        Click(mission.Rects, "Add Rect");
        Click(mission.Zones, "Add Zone");
        Click(mission.Points, "Add Point");
        Click(mission.MissionArrayCollection, "Add");
        // Each click adds one element: rects go from 2 to 3, zones from 1 to 2, points from 1 to 2
        // and arrays from 1 to 2.
        Assert.Equal(3, mission.Rects.Count);
        Assert.Equal(2, mission.Zones.Count);
        Assert.Equal(2, mission.Points.Count);
        Assert.Equal(2, mission.MissionArrayCollection.Cast<MissionArray>().Count());

        // Removing a point drops the array's link to it.
        mission.Points.RemovePoint(point);
        Assert.Null(mission.Points.GetPoint("Point_1"));
        // Of the array's two links, only the one to a rect is left once the point is gone, so
        // Single succeeds.
        Assert.Equal("rect", array.Single().GetObject().GetLinkStringType());
    }

    [Fact]
    public void ARenamedGroupGetsItsNewTitleInAShownTree()
    {
        Mission mission = Open("singlemissions", "sp_test");
        MissionGroup group = mission.Armies.GetArmy(2).GetGroup(0);
        using (Form form = new Form())
        {
            TreeView tree = new TreeView();
            form.Controls.Add(tree);
            // The feature watches the tree's nodes and updates a node's title when its object
            // changes.
            new Editor.Features.Feature_TreeView_ITreeNodeTitleOrCheckUpdate(tree).Activate();
            TreeNode node = group.GetTreeNode();
            tree.Nodes.Add(node);
            // Showing the form gives the tree a window handle, so it runs as it would in the
            // editor.
            form.Show();

            group.Name = "Renamed";
            // The title may change only after pending messages are handled, so messages are pumped
            // for up to 500 × 10 ms, about five seconds, before the check.
            for (int i = 0; i < 500 && node.Text != "Renamed"; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Assert.Equal("Renamed", node.Text);
        }
    }

    [Fact]
    public void ASupportGroupTakesPlaceholdersAndCostsWhatTheyCost()
    {
        Mission mission = Open("singlemissions", "sp_test");
        MissionArmy army = mission.Armies.GetArmy(2);

        // The new support group is asleep and takes placeholders instead of units.
        Click(army, "Add New Support Group");
        MissionGroup support = army.Groups.Cast<MissionGroup>().Single(g => g.SupportGroup);
        Placeholder single = support.GroupPlaceholders.UserAddPlaceholder();
        PlaceholderDetachment detachment = support.GroupPlaceholders.UserAddPlaceholderDetachment();
        single.UnitCost = 30;
        detachment.UnitCost = 50;

        Assert.True(support.Sleep);
        Assert.Equal(2, support.GroupPlaceholders.Cast<Placeholder>().Count());
        // A placeholder detachment comes with 13 child placeholders.
        Assert.Equal(13, detachment.Children.Count);
        // The group's cost is the sum of its placeholders' unit costs: 30 + 50 = 80. After the
        // detachment is deleted, only the single placeholder's 30 is left.
        Assert.Equal(80, support.Cost);
        Click(detachment, "Delete placeholder");
        Assert.Single(support.GroupPlaceholders);
        Assert.Equal(30, support.Cost);

        mission.Save();
        MissionGroup reloaded = Mission.OpenMission(mission.FileName).Armies.GetArmy(2).Groups.Cast<MissionGroup>().Single(g => g.SupportGroup);
        // The unit cost is saved with the placeholder, and the reopened group's cost is computed
        // from it again.
        Assert.Equal(30, reloaded.GroupPlaceholders.Cast<Placeholder>().Single().UnitCost);
        Assert.Equal(30, reloaded.Cost);
    }

    [Fact]
    public void MultiplayerSetupChangesTheTypeAndAddsAreasPlacesAndDispositionRects()
    {
        Mission mission = Open("mplist", "mp_test");

        MPArea area = mission.NetSpawn.AddArea();
        MPPlace place = area.MPPlaces.AddDeplPlace();
        MPDispositionRect rect = area.MPDispositionRects.AddDispositionRect();
        // mp_test already has two areas, so the added one is named Area3 and sits at index 2.
        Assert.Equal("Area3", area.Name);
        Assert.Same(place, area.MPPlaces.DeplPlaces.Single());
        Assert.Same(rect, area.MPDispositionRects.DispositionRects.Single());
        // The links node offers one "Add ArmyN link" item per army; this one links army 1 to the
        // new area.
        Click(area.MPArmyLinks, "Add Army1 link");
        Assert.True(area.ContainsLinkToArmy(mission.Armies.GetArmy(1), null));
        mission.Save();
        Mission reopened = Mission.OpenMission(mission.FileName);
        Assert.Same(reopened.Armies.GetArmy(1), reopened.NetSpawn.Areas[2].MPArmyLinks.PlayableArmies.Single().Army);

        mission.MPType = Mission.eMPType.none;
        Assert.Equal(Mission.eMPType.none, mission.MPType);
        // Once the mission is single-player, army 1 is no longer playable in multiplayer.
        Assert.False(mission.Armies.GetArmy(1).IsMPPlayableArmy());

        // Going back to multiplayer strips the player army's support groups; undoing it returns them.
        MissionArmy player = mission.PlayerArmy;
        Click(player, "Add New Support Group");
        MissionGroup support = player.Groups.Cast<MissionGroup>().Single(g => g.SupportGroup);
        // The command is given both the old type and the new one, so Undo can restore the state
        // from before Do.
        Command_SetMPType toMP = new Command_SetMPType(mission, Mission.eMPType.none, Mission.eMPType.ATTACK_DEFEND);
        toMP.Do(false);
        Assert.DoesNotContain(support, player.Groups.Cast<MissionGroup>());
        toMP.Undo(false);
        Assert.Contains(support, player.Groups.Cast<MissionGroup>());

        // A new mission whose only army was removed becomes multiplayer without a player army.
        MissionSDI.CreateMission();
        Mission created = MissionSDI.Mission;
        // A new mission starts with army 1. Once that army is removed, switching to ATTACK_DEFEND
        // still succeeds with no player army.
        created.Armies.RemoveArmy(created.Armies.GetArmy(1));
        created.MPType = Mission.eMPType.ATTACK_DEFEND;
        Assert.Equal(Mission.eMPType.ATTACK_DEFEND, created.MPType);
    }

    [Fact]
    public void ArmyCompositionFiltersAreAddedThroughTheirViews()
    {
        Mission mission = Open("singlemissions", "sp_test");
        MissionEditor.Objects.AC.ArmyComposition ac = mission.ArmyComposition;
        TreeNode node = ac.GetTreeNode();

        // On each filter node, Click's substring match picks the first item containing "Add".
        Click((IContextMenu)node.Nodes[1].Tag, "Add");   // Permission
        Click((IContextMenu)node.Nodes[0].Tag, "Add");   // Outdated
        Assert.Single(ac.Permission);
        Assert.Single(ac.Outdated);
    }

    [Fact]
    public void SoundsAndEffectsAreAddedAndRemovedThroughTheirCollections()
    {
        Mission mission = Open("singlemissions", "sp_test");

        Click(mission.Sounds, "Add Sound");
        Click(mission.Effects, "Add Effect");
        // sp_test starts with one sound and one effect, so each count is 2 after adding.
        Assert.Equal(2, mission.Sounds.Sounds.Length);
        Assert.Equal(2, MissionEffects.getEffectsCount());

        MissionEffect effect = mission.Effects.Cast<MissionEffect>().First();
        Click(effect, "Remove");
        Assert.Equal(1, MissionEffects.getEffectsCount());

        // A new mission starts without the effects of the one open before.
        MissionSDI.CreateMission();
        // The static effect count is reset when a new mission is created.
        Assert.Equal(0, MissionEffects.getEffectsCount());
    }

    [Fact]
    public void MovingObjectsShiftsThem()
    {
        Mission mission = Open("singlemissions", "sp_test");
        MissionUnit tank = mission.GetUnit("sherman");
        MissionRect rect = mission.GetRectByName("Rect_1");
        MissionPoint point = mission.Points.GetPoint("Point_1");

        Root.Instance.CmdEnv.Do(new Command_MoveDraggable(mission, tank, new System.Drawing.PointF(700, 710)), true);
        Root.Instance.CmdEnv.Do(new Command_SetRectPos(rect, mission, 10, 20), true);
        Root.Instance.CmdEnv.Do(new Command_MovePoint(point, 5, 5), true);

        // Command_MoveDraggable puts the tank at the given world point.
        Assert.Equal(new System.Drawing.PointF(700, 710), tank.GetWorldPoint());
        // Command_SetRectPos shifts the rect by (10, 20) from its position of (600, 600), giving
        // (610, 620). Command_MovePoint shifts Point_1 by 5, from an X of 650 to 655.
        Assert.Equal(610f, rect.X);
        Assert.Equal(620f, rect.Y);
        Assert.Equal(655f, point.X);
        Assert.True(mission.Modified);
    }

    [Fact]
    public void RemovingTheSelectionRemovesEveryObjectInIt()
    {
        Mission mission = Open("singlemissions", "sp_test");
        MissionUnit panzer = mission.GetUnit("panzer");
        MissionRect rect = mission.GetRectByName("Rect_1");
        MissionEffect effect = mission.Effects.Cast<MissionEffect>().Single();
        // Set replaces the selection with the panzer; Add then appends the rect and the effect.
        Selection.Instance.Set(panzer);
        Selection.Instance.Add(rect);
        Selection.Instance.Add(effect);

        // One "Remove Selected" removes all three, though they are a unit, a map rect and an
        // effect.
        Click(Selection.Instance, "Remove Selected");
        Assert.Null(mission.GetUnit("panzer"));
        Assert.Null(mission.GetRectByName("Rect_1"));
        Assert.Equal(0, MissionEffects.getEffectsCount());
    }

    [Fact]
    public void SavingWritesTheMissionFilesAndABackupOfEachIntoHistory()
    {
        Mission mission = Open("singlemissions", "sp_test");
        string folder = Path.GetDirectoryName(mission.FileName);
        // Deleting the files first shows that Save writes each of them itself. trigger.diag is
        // deleted too but not checked afterwards.
        foreach (string file in new[] { "Mission.xml", "trigger.ini", "ambient.xml", "effects.xml", "trigger.diag" })
            File.Delete(Path.Combine(folder, file));
        mission.Modified = true;

        Assert.Null(mission.Save());
        foreach (string file in new[] { "Mission.xml", "trigger.ini", "ambient.xml", "effects.xml" })
            Assert.True(File.Exists(Path.Combine(folder, file)), file);
        // The second save finds the files from the first one and copies them into history as
        // mission_*.xml and trigger_*.ini.
        mission.Save();
        string history = Path.Combine(folder, "history");
        Assert.NotEmpty(Directory.GetFiles(history, "mission_*.xml"));
        Assert.NotEmpty(Directory.GetFiles(history, "trigger_*.ini"));

        Mission reopened = Mission.OpenMission(mission.FileName);
        Assert.Equal(mission.AllUnits.Count, reopened.AllUnits.Count);
        // A unit is saved by its FullName, <classification>/<country>/<unit>, which names its
        // data folder under data/units.
        Assert.True(reopened.GetUnit("sherman").IsVehicle());
        // The trigger and effect counts read back match those of the mission as first opened.
        Assert.Equal(2, reopened.TriggerDoc.Cast<object>().Count());
        Assert.Equal(1, MissionEffects.getEffectsCount());
    }

    [Fact]
    public void ABackupBeyondTheLimitReplacesTheOldestOne()
    {
        Mission mission = Open("singlemissions", "sp_test");
        string history = Path.Combine(Path.GetDirectoryName(mission.FileName), "history");
        Directory.CreateDirectory(history);
        for (int i = 0; i < 11; i++)
        {
            // The eleven fake backups are stamped at minutes 0 to 10. The one from minute 0 is the
            // oldest both by name and by last write time.
            string old = Path.Combine(history, "mission_2000_01_01_00_" + i.ToString("00") + ".xml");
            File.WriteAllText(old, "<mission />");
            File.SetLastWriteTimeUtc(old, new DateTime(2000, 1, 1, 0, i, 0, DateTimeKind.Utc));
        }

        mission.Save();
        string[] backups = Directory.GetFiles(history, "mission_*.xml");
        // After the save there are still eleven backups, and the minute-0 file is the one gone.
        Assert.Equal(11, backups.Length);
        Assert.DoesNotContain(Path.Combine(history, "mission_2000_01_01_00_00.xml"), backups);
    }

    [Fact]
    public void AMissionWithoutACampaignFolderIsNotSaved()
    {
        Mission mission = Open("singlemissions", "sp_test");
        // FileName follows the campaign value, so it now points into a folder that does not exist.
        mission.Campaign.SetValue("no_such_campaign", false);

        string result = mission.Save();
        Assert.Contains("does not exist", result);
        // The save is refused before anything is written to that path.
        Assert.False(File.Exists(mission.FileName));
    }

    [Fact]
    public void AnArmyTemplateHoldsTheArmiesAndAMissionTemplateTheMapObjects()
    {
        Mission mission = Open("singlemissions", "sp_test");
        // A fresh folder under the temp path, named by a new GUID. The test does not create it, so
        // SaveTemplate must, or the loads below would fail.
        string armyFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "army.xml");
        string missionFile = Path.Combine(Path.GetDirectoryName(armyFile), "mission.xml");

        mission.SaveTemplate(armyFile, Mission.MissionTemplateType.ARMY_TEMPLATE);
        mission.SaveTemplate(missionFile, Mission.MissionTemplateType.MISSION_TEMPLATE);

        XmlDocument army = new XmlDocument();
        army.Load(armyFile);
        // The army template holds both armies without their ArmyId elements and has no rects. The
        // mission template has the reverse: rects, no armies.
        Assert.Equal(2, army.SelectNodes("/mission/army").Count);
        Assert.Null(army.SelectSingleNode("/mission/rects"));
        Assert.Null(army.SelectSingleNode("/mission/army/ArmyId"));
        XmlDocument template = new XmlDocument();
        template.Load(missionFile);
        Assert.NotNull(template.SelectSingleNode("/mission/rects/rect[@name='Rect_1']"));
        Assert.Equal(0, template.SelectNodes("/mission/army").Count);
        // TemplateType is static and is back to NONE after each template save.
        Assert.Equal(Mission.MissionTemplateType.NONE, Mission.TemplateType);
        // A template save that fails leaves the next mission save whole.
        Assert.ThrowsAny<Exception>(() => mission.SaveTemplate(Path.GetDirectoryName(armyFile), Mission.MissionTemplateType.ARMY_TEMPLATE));
        Assert.Null(mission.Save());
        Assert.NotNull(Mission.OpenMission(mission.FileName).GetRectByName("Rect_1"));
    }

    [Fact]
    public void StatisticsCountTheUnitsByClassificationAndAreSavedToStatisticIni()
    {
        Mission mission = Open("singlemissions", "sp_test");

        Editor.ComponentModel.PropertyTable table = mission.Statistic;
        // sp_test's four units are two tanks and the sherman's two riflemen: 2 + 2 = 4.
        Assert.Equal(4, table["UnitCount"]);
        Assert.Equal(2, table["tanks"]);
        Assert.Equal(2, table["human"]);

        // "Save statistic" writes statistic.ini beside Mission.xml, with a Classification section.
        Click(mission, "Save statistic");
        string ini = File.ReadAllText(Path.Combine(Path.GetDirectoryName(mission.FileName), "statistic.ini"));
        Assert.Contains("[Classification]", ini);
        Assert.Contains("UnitCount", ini);
    }

    [Fact]
    public void UnitsGoOnlyIntoGroupsThatMayHoldThem()
    {
        Mission mission = Open("singlemissions", "sp_test");
        MissionUnit tank = mission.GetUnit("sherman");
        MissionGroup crew = tank.CrewGroup;
        MissionGroup deployment = tank.OwnerGroup;
        MissionGroup enemy = mission.GetUnit("panzer").OwnerGroup;
        MissionUnit human = NewUnit(mission, "data/units/human/usa/rifleman");
        MissionUnit squad = NewUnit(mission, "data/units/detachment/usa/rifle_squad");
        MissionUnit vehicle = NewUnit(mission, "data/units/tanks/usa/sherman");

        Assert.True(deployment.isDeploymentGroup());
        Assert.False(deployment.CanAddUnit(vehicle));   // a deployment group holds one unit
        Assert.True(crew.CanAddUnit(human));
        Assert.False(crew.CanAddUnit(squad));           // a crew takes humans only
        Assert.True(enemy.CanAddUnit(vehicle));
        Assert.False(enemy.CanAddUnit(enemy.Units[0])); // never twice
        // Once its unit is removed, the deployment group accepts a squad but still refuses a
        // single human.
        deployment.RemoveUnit(tank);
        Assert.True(deployment.CanAddUnit(squad));
        Assert.False(deployment.CanAddUnit(human));
    }

    [Fact]
    public void MultiplayerValidationReportsArmiesWithoutAreaAndTooFewSpawnPlaces()
    {
        Mission mission = Open("mplist", "mp_test");
        var result = new System.Text.StringBuilder();
        // verify appends its findings to the builder, and for mp_test as opened it appends
        // nothing.
        mission.verify(result);
        Assert.Equal("", result.ToString());

        // Clearing area 1's playable armies leaves Army2 in no spawn area. Raising MaxPlayers to 3
        // exceeds the two spawn points, so both messages are appended to the same builder.
        mission.NetSpawn.Areas[1].MPArmyLinks.PlayableArmies.Clear();
        mission.MaxPlayers = 3;
        mission.verify(result);
        Assert.Contains("Playable army Army2 does not belong to any spawn area", result.ToString());
        Assert.Contains("MaxPlayers = 3 > number of spawn points = 2", result.ToString());
    }
}
