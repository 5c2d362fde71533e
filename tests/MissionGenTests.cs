/*
 * Tests the mission generator wizard and its generators on fresh copies of the game folder. The
 * nested Wizard builds a WW2Wizard, shows its form and lets a fact press Next, Back and the save
 * buttons through the wizard logic, find controls by name and read the visible errors. Its Dispose
 * undoes the static state the wizard leaves. Next counts follow the step order Maps, Territory,
 * Weather, mission type, Army, Support, Units, Final; multiplayer goes Army, Units, MP zones,
 * Final without Support. Generator builds a MissionGenerator with no window, for the facts on army
 * zones, unit cells, support height and attack/defend areas.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Editor;
using Editor.JavaClasses;
using MissionEditor.EditorLogic;
using MissionEditor.Objects;
using MissionGen.Objects;
using MissionGen.Objects.Generators;
using MissionGen.WizardLogic;
using Xunit;

/// <summary>
/// The mission generator wizard on a copy of the game folder: its steps walked through the wizard
/// logic as the buttons do, the generators' rules and each step's checks.
/// </summary>
public class MissionGenTests
{
    /// <summary>Opens a fresh game folder and a wizard whose window is shown, on the Maps step.</summary>
    sealed class Wizard : IDisposable
    {
        public readonly string Game;
        public readonly WW2Wizard Logic;
        public readonly Form Window;

        public Wizard()
        {
            Game = TestGame.Open();
            // Init runs only while CmdEnv is null, so Root is set up once per process.
            if (Root.Instance.CmdEnv == null)
                Root.Instance.Init(false);
            Logic = new WW2Wizard();
            // The wizard's form is read from the private _wizardBase field of the logic.
            Window = (Form)typeof(WW2Wizard).GetField("_wizardBase", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Logic);
            // Show followed by DoEvents lets the form create its controls and handle pending
            // messages before any step is driven.
            Window.Show();
            Application.DoEvents();
        }

        public T Find<T>(string name) where T : Control
        {
            // Controls.Find searches all nested controls, and Single requires the name to be
            // unique, so a name used on two steps throws here.
            return (T)Window.Controls.Find(name, true).Single();
        }

        public void Next(int times)
        {
            // Calls the logic handler directly instead of clicking the button.
            for (int i = 0; i < times; i++)
                Logic.OnNextButtonPressed();
        }

        public string[] Errors
        {
            get
            {
                // Of the three error labels only the visible ones are read, in label order, so an
                // empty array means no error is shown.
                return new[] { "_lblErrorDescription1", "_lblErrorDescription2", "_lblErrorDescription3" }
                    .Select(n => Find<Label>(n)).Where(l => l.Visible).Select(l => l.Text).ToArray();
            }
        }

        public void Dispose()
        {
            // The wizard listens to the selection singleton for good; the listener goes with it here
            // so later tests that change the selection do not reach a closed wizard.
            EventInfo ev = typeof(Selection).GetEvent("SelectionChanged");
            // RemoveEventHandler finds a handler only by the same method on the same target, so
            // the delegate is rebuilt for OnSelectionChanged on Logic.
            ev.RemoveEventHandler(Selection.Instance, Delegate.CreateDelegate(ev.EventHandlerType, Logic, "OnSelectionChanged"));
            // A test that stopped half-way closes the window without the question about leaving
            // unsaved.
            typeof(WW2Wizard).GetField("_wizardCompletedJob", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Logic, true);
            if (!Window.IsDisposed)
                Window.Dispose();
            // The steps count activations in a static that a step left active keeps raised; the
            // next wizard of the process starts from zero, as a new program does.
            typeof(WW2Wizard).Assembly.GetType("MissionGen.WizardLogic.WW2WizardStepBase").GetField("_debugActivateSaveStepBaseCounter", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        }
    }

    /// <summary>
    /// Builds a generator on testmap with a square territory at the origin, set to single-player
    /// attack. ApplyMissionInfo is called after the map and type are set.
    /// </summary>
    static MissionGenerator Generator(float territorySize)
    {
        TestGame.Open();
        if (Root.Instance.CmdEnv == null)
            Root.Instance.Init(false);
        MissionGenerator gen = new MissionGenerator();
        gen.MissionInfo.MapName = "testmap";
        gen.Mission.Territory.X = 0;
        gen.Mission.Territory.Y = 0;
        gen.Mission.Territory.Width = territorySize;
        gen.Mission.Territory.Height = territorySize;
        gen.MissionInfo._missionType = new MissionType(MissionType.Types.SINGLE_PLAYER_ATTACK);
        gen.ApplyMissionInfo();
        return gen;
    }

    [Fact]
    public void SinglePlayerSaveWritesMissionTriggersBriefingAndCampaignRecord()
    {
        string dir;
        using (Wizard w = new Wizard())
        {
            // Maps, Territory, Weather, mission type (single-player attack), Army, Support.
            w.Next(5);
            MissionGenerator gen = w.Logic.MissionGenerator;
            // Takes the first USA artillery unit among the ordinary mission units; the saved file
            // is expected to name it artillery/usa/m1_57mm.
            ACUnitData gun = Editor.Utils.FilesID.getInstance().Cast<string>()
                .Select(id => Editor.GameObjects.ACDataRequests.TryGetOrdinaryMissionXmlUnit(id))
                .First(d => d != null && d.country == Country.USA && d.unitClassification == ClassificationTypes.artillery);
            // Both armies get a unit, at different levels, because the Units step keeps Next
            // disabled until every side has units.
            gen.UnitGenerator.AddUnit(gen.Mission.Armies.GetArmy(1), ClassificationTypes.artillery, gun, LevelTypes.veteran);
            gen.UnitGenerator.AddUnit(gen.Mission.Armies.GetArmy(2), ClassificationTypes.artillery, gun, LevelTypes.novice);
            // Units, Final.
            w.Next(2);
            w.Find<TextBox>("_txtbDirName").Text = "gen_sp";
            // Saving closes the window and adds the mission's SID to the campaign.xml of
            // singlemissions.
            w.Logic.OnSaveAndExitButtonPressed();
            Assert.True(w.Window.IsDisposed);
            dir = Path.Combine(w.Game, "missions", "singlemissions", "gen_sp");
            Assert.Contains("<SID>gen_sp</SID>", File.ReadAllText(Path.Combine(w.Game, "missions", "singlemissions", "campaign.xml")));
        }
        string mission = File.ReadAllText(Path.Combine(dir, "Mission.xml"));
        // The mission files are read after the wizard has been disposed. A single-player mission
        // has MPType none.
        Assert.Contains("<MPType>none</MPType>", mission);
        Assert.Contains("_Retreate_Rect", mission);
        Assert.Contains("<FullName>artillery/usa/m1_57mm</FullName>", mission);
        string triggers = File.ReadAllText(Path.Combine(dir, "trigger.ini"));
        Assert.Contains("[init]", triggers);
        Assert.Contains("SET @@army = 1", triggers);
        // The ATTACK assignment must come before the first Halt in trigger.ini.
        Assert.True(triggers.IndexOf("SET @@action = \"ATTACK\"") < triggers.IndexOf("Halt"));
        Assert.Contains("TextureName briefing.tga", File.ReadAllText(Path.Combine(dir, "briefing.mat")));
        Assert.True(File.Exists(Path.Combine(dir, "briefing.tga")));
    }

    [Fact]
    public void MultiplayerSaveGoesToTheMpListWithAttackAndDefendAreas()
    {
        using (Wizard w = new Wizard())
        {
            w.Next(3);
            // Checking this radio button on the type step turns the mission into multiplayer
            // attack/defend.
            w.Find<RadioButton>("_rbGTypeMPAttackDefend").Checked = true;
            // Army, Units, MP zones, Final.
            w.Next(4);
            w.Find<TextBox>("_txtbDirName").Text = "gen_mp";
            w.Logic.OnSaveAndExitButtonPressed();

            string dir = Path.Combine(w.Game, "missions", "mplist", "gen_mp");
            string mission = File.ReadAllText(Path.Combine(dir, "Mission.xml"));
            Assert.Contains(">ATTACK_DEFEND</MPType>", mission);
            Assert.Contains("Attack", mission);
            Assert.Contains("Defend", mission);
            Assert.Contains("SET @@ally_attack", File.ReadAllText(Path.Combine(dir, "trigger.ini")));
            // Multiplayer missions get no briefing.mat and go into mplist instead of
            // singlemissions.
            Assert.False(File.Exists(Path.Combine(dir, "briefing.mat")));
            Assert.Contains("<SID>gen_mp</SID>", File.ReadAllText(Path.Combine(w.Game, "missions", "mplist", "campaign.xml")));
        }
    }

    [Fact]
    public void SaveAndLaunchTheGameStartsTheGameWithCampaignAndMission()
    {
        using (Wizard w = new Wizard())
        {
            w.Next(7);
            w.Find<TextBox>("_txtbDirName").Text = "gen_game";
            w.Logic.OnSaveAndLaunchTheGameButtonPressed();

            string log = Path.Combine(w.Game, "game.log");
            // The game runs as its own process, so the log is polled up to 100 times at 100 ms,
            // about ten seconds, before it is read.
            for (int i = 0; i < 100 && !File.Exists(log); i++)
                Thread.Sleep(100);
            // The file is expected to hold the campaign and mission arguments the launch passed.
            Assert.Equal("-campaign singlemissions -mission gen_game", File.ReadAllText(log).Trim());
        }
    }

    [Fact]
    public void FinalStepRefusesEmptyMalformedAndTakenFolderNames()
    {
        using (Wizard w = new Wizard())
        {
            w.Next(7);
            TextBox dirName = w.Find<TextBox>("_txtbDirName");
            Button save = w.Find<Button>("_btnSaveAndExit");
            // The default folder name is accepted, so Save starts enabled.
            Assert.True(save.Enabled);

            // Setting Text runs the step's check at once, so the errors and Save's state can be
            // read right after.
            dirName.Text = "";
            Assert.Equal(new[] { "The mission folder name is empty." }, w.Errors);
            Assert.False(save.Enabled);
            dirName.Text = "bad name";
            Assert.Equal(new[] { "The mission folder name may only contain Latin letters, digits and \"_\"." }, w.Errors);
            Assert.False(save.Enabled);
            // Taken in the single-missions campaign, and also refused for the other one.
            dirName.Text = "sp_test";
            Assert.False(save.Enabled);
            dirName.Text = "mp_test";
            Assert.Equal(new[] { "A mission with this folder name already exists." }, w.Errors);
            Assert.False(save.Enabled);

            // A name that differs from a taken one only in case names the same folder.
            dirName.Text = "SP_TEST";
            Assert.Equal(new[] { "A mission with this folder name already exists." }, w.Errors);
            Assert.False(save.Enabled);
        }
    }

    [Fact]
    public void UnitsStepAddsRowsBehindASelectedOneAndAnEmptyTypeOffersNoUnits()
    {
        using (Wizard w = new Wizard())
        {
            // Maps, Territory, Weather, mission type, Army, Support.
            w.Next(6);
            DataGridView grid = w.Find<DataGridView>("_dgvUnitsList");
            // The Support and Units steps both have an _btnAdd, so the visible one is taken
            // instead of using Find.
            Button add = w.Window.Controls.Find("_btnAdd", true).Cast<Button>().Single(b => b.Visible);
            for (int i = 0; i < 3; i++)
                add.PerformClick();
            Assert.Equal(3, grid.Rows.Count);
            // Each add selects its new row, so after three clicks only the last row is selected.
            Assert.Same(grid.Rows[2], grid.SelectedRows.Cast<DataGridViewRow>().Single());

            // The Type cell opened and closed without a choice, then the Unit cell opened.
            grid.CurrentCell = grid.Rows[2].Cells["_clmnType"];
            // Opening and closing the Type cell leaves the type empty. The Unit cell's combo box
            // then has nothing to offer.
            grid.BeginEdit(false);
            grid.EndEdit();
            grid.CurrentCell = grid.Rows[2].Cells["_clmnName"];
            grid.BeginEdit(false);
            Assert.Empty(((ComboBox)grid.EditingControl).Items);
        }
    }

    [Fact]
    public void StepsWithoutAllTheirDataKeepNextDisabled()
    {
        using (Wizard w = new Wizard())
        {
            // Single player: the Units step needs units on both sides.
            w.Next(6);
            // No units have been added, so Next is disabled on entering Units.
            Assert.False(w.Find<Button>("_btnNext").Enabled);
            Assert.Equal(new[] { "Not every side has units." }, w.Errors);

            // A support added but without a type keeps Next disabled on the Support step.
            w.Logic.OnBackButtonPressed();
            w.Find<Button>("_btnAdd").PerformClick();
            Assert.False(w.Find<Button>("_btnNext").Enabled);
            Assert.Equal(new[] { "Not all supports are defined." }, w.Errors);

            // A map object that is not a support, selected alone, leaves no support selected.
            ListBox supports = w.Find<ListBox>("_lstbSupports");
            Assert.NotNull(supports.SelectedItem);
            // A1 is army 1's zone, a map object that is not a support.
            Selection.Instance.Set(w.Logic.MissionGenerator.Mission.Rects.GetRect("A1"));
            Selection.Instance.NotifySelectionChanged(eUpdateViewAction.SelectionChanged);
            Assert.Null(supports.SelectedItem);
        }
    }

    [Fact]
    public void MultiplayerZonesStepNeedsAZoneForEveryPlayer()
    {
        using (Wizard w = new Wizard())
        {
            w.Next(3);
            w.Find<RadioButton>("_rbGTypeMPAttackDefend").Checked = true;
            w.Next(3);
            // Attack and Defend start with one zone each, linked to armies 1 and 2.
            Assert.True(w.Find<Button>("_btnNext").Enabled);
            // Removing the selected zone leaves one player without a zone, so Next disables and an
            // error shows.
            w.Find<Button>("_btnZoneRemove").PerformClick();
            Assert.False(w.Find<Button>("_btnNext").Enabled);
            Assert.NotEmpty(w.Errors);
        }
    }

    [Fact]
    public void ArmyZonesTakeCornersThenEdgeMidpointsOfTheTerritory()
    {
        // With 1100 less a 50 border, corner cells start at 50 or 1050 − 200 = 850, and edge
        // midpoints at 50 + (1000 − 200) / 2 = 450. Armies 1 and 2 take opposite corners, 3 and 4
        // the other pair, and 5 to 8 the edge midpoints.
        MissionGenerator gen = Generator(1100);
        // Territory 0..1100 less a 50 border: cells of 200 from 50 to 1050.
        while (gen.Mission.Armies.Count < 9)
            gen.ArmyGenerator.AddArmy();
        var expected = new Dictionary<int, float[]>
        {
            { 1, new float[] { 50, 50 } }, { 2, new float[] { 850, 850 } }, { 3, new float[] { 850, 50 } }, { 4, new float[] { 50, 850 } },
            { 5, new float[] { 850, 450 } }, { 6, new float[] { 50, 450 } }, { 7, new float[] { 450, 850 } }, { 8, new float[] { 450, 50 } },
        };
        foreach (var pair in expected)
        {
            MissionRect rect = gen.ArmyGenerator.GetArmyRect(pair.Key);
            Assert.Equal("A" + pair.Key, rect.Name);
            Assert.Equal(pair.Value, new[] { rect.X, rect.Y });
            Assert.Equal(new float[] { 200, 200 }, new[] { rect.Width, rect.Height });
        }
        // Zones exist for eight armies only, so a further AddArmy throws.
        Assert.Throws<ArgumentOutOfRangeException>(() => gen.ArmyGenerator.AddArmy());
        gen.Dispose();
    }

    [Fact]
    public void UnitsTakeFreeGridCellsInTheirZoneFacingTheCentre()
    {
        MissionGenerator gen = Generator(1100);
        MissionArmy army = gen.Mission.Armies.GetArmy(1);
        MissionRect zone = gen.ArmyGenerator.GetArmyRect(army);
        var cells = new HashSet<string>();
        for (int i = 0; i < 8; i++)
        {
            // No unit data is given, only the classification, so each unit is placed by type
            // alone.
            MissionUnit unit = gen.UnitGenerator.AddUnit(army, ClassificationTypes.tanks, null, LevelTypes.regular);
            // Positions are multiples of 20 at least 10 inside the zone. In A1, 50 to 250, x runs
            // 60, 80, … 240: ten columns, enough for eight units.
            Assert.Equal(0, unit.Point.X % 20);
            Assert.Equal(0, unit.Point.Y % 20);
            Assert.InRange(unit.Point.X, zone.X + 10, zone.X + zone.Width - 10);
            Assert.InRange(unit.Point.Y, zone.Y + 10, zone.Y + zone.Height - 10);
            // HashSet.Add returns false on a repeat, so each unit must get its own cell.
            Assert.True(cells.Add(unit.Point.X + " " + unit.Point.Y));
            // Zone A1 is the top-left corner, so the centre lies towards +x and +y.
            Assert.InRange(unit.Azimuth, 0f, 90f);
            Assert.Equal("tanks", unit.Classification.Value);
        }
        // Turning the fortifications at save passes over these units without data.
        gen.UnitGenerator.Turn180Fortifications();
        Assert.All(gen.Mission.AllUnits.Cast<MissionUnit>(), u => Assert.InRange(u.Azimuth, 0f, 90f));
        gen.Dispose();
    }

    [Fact]
    public void SupportHeightFollowsThePresetType()
    {
        MissionGenerator gen = Generator(1024);
        MissionArmy army = gen.Mission.Armies.GetArmy(1);
        Support artillery = gen.SupportGenerator.AddSupport(army);
        artillery.Preset.Value = "artillery_usa";
        // Artillery sits 10 above the map's maximum height, rounded by adding 0.5 and truncating:
        // a maximum of 37.2 gives (int)47.7 = 47.
        Assert.Equal((int)(gen.Mission.MaxHeight + 10.5f), gen.SupportGenerator.CalculateSupportHeight(artillery));

        // A mortar flies 10 above the ground under its point, taken inside the near zone.
        Support mortar = gen.SupportGenerator.AddSupport(army);
        mortar.Preset.Value = "infantry_usa";
        // The point (-500, 300) lies left of the territory, so the height is sampled at (0, 300).
        mortar.X = -500;
        mortar.Y = 300;
        Assert.Equal((int)(gen.Mission.Height(0, 300) + 10.5f), gen.SupportGenerator.CalculateSupportHeight(mortar));
        gen.Dispose();
    }

    [Fact]
    public void AttackDefendAreasTakeOddArmiesToAttackAndEvenToDefend()
    {
        MissionGenerator gen = Generator(1100);
        gen.MissionInfo._missionType = new MissionType(MissionType.Types.MULTIPLAYER_ATTACK_DEFEND);
        gen.ApplyMissionInfo();
        while (gen.Mission.Armies.Count < 5)
            gen.ArmyGenerator.AddArmy();
        // Indices 1 to 4 are made playable before the areas are prepared.
        for (int i = 1; i < 5; i++)
            gen.Mission.Armies.GetArmy(i).SetCmdMPState(ACArmyMPState.playable_army);

        gen.MPAreaGenerator.PrepareMPAreas();

        // Odd indices 1 and 3 attack and even indices 2 and 4 defend, listed in index order.
        Assert.Equal(new[] { 1, 3 }, gen.MPAreaGenerator.MPAreaAttack.MPArmyLinks.PlayableArmies.Select(l => l.Army.Index).ToArray());
        Assert.Equal(new[] { 2, 4 }, gen.MPAreaGenerator.MPAreaDefend.MPArmyLinks.PlayableArmies.Select(l => l.Army.Index).ToArray());
        // The attack area gets two deployment places, one for each of its two armies.
        Assert.Equal(2, gen.MPAreaGenerator.MPAreaAttack.MPPlaces.DeplPlaces.Count);
        Assert.True(gen.MPAreaGenerator.AreAllMPArmiesAssigned());
        gen.Dispose();
    }
}
