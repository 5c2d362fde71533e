/*
 * Checks EditorLib's game-data readers against a fresh copy of the game folder. Most facts call
 * OpenGame, and some first use Write to add unit or map files to the copy. They then query
 * ACDataRequests, ACUnitData, the preset helpers, Localized, DLC or TriggerManager and compare the
 * results with what the copied data holds. The last facts need little or no game data and check
 * the helpers the loaders rest on: JavaPath, CountryParser, the tab-separated text serializer,
 * StringParser and the refusal of encrypted input.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;

using Editor;
using Editor.GameObjects;
using Editor.JavaClasses;
using Editor.Localization;
using Editor.SFS;
using Editor.Utils;
using Xunit;

/// <summary>
/// The game-data jobs of EditorLib on the stub game folder: maps, countries, raids, unit data,
/// presets, localization, the DLC gate and the trigger compiler, plus the rules they rest on.
/// </summary>
public class GameDataTests
{
    /// <summary>A fresh game copy; Root's options and start-up loads are set up once.</summary>
    static string OpenGame()
    {
        // Root.Init(false) runs only while Options is null, so the first fact in the process does
        // the set-up and later facts reuse it. Each call still returns its own folder.
        string game = TestGame.Open();
        if (Root.Instance.Options == null)
            Root.Instance.Init(false);
        return game;
    }

    /// <summary>
    /// Treats id as a relative path under the game folder and creates its parent folders first, so
    /// a new unit or map folder needs just one call. An existing file is overwritten, and the full
    /// path is returned.
    /// </summary>
    static string Write(string game, string id, string text)
    {
        string path = Path.Combine(game, id);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void AvailableMaps_ListsMapFoldersWithLoadFile_AndNotLockedOnes()
    {
        OpenGame();
        // Assert.Equal compares sequences item by item, so both the single entry and its exact
        // spelling are checked.
        Assert.Equal(new[] { "testmap" }, ACDataRequests.GetAvailableMaps().Cast<string>());
        // A second folder whose name differs only in case is the same map.
        Write(OpenGame(), "maps/TestMap/load.ini", "");
        Assert.Equal(new[] { "testmap" }, ACDataRequests.GetAvailableMaps().Cast<string>());
    }

    [Fact]
    public void CountryNames_AreTheCountriesWithUnits()
    {
        OpenGame();
        // Order matters in this comparison, so USA must come before GER as GetCountryNames returns
        // them.
        Assert.Equal(new[] { "USA", "GER" }, ACDataRequests.GetCountryNames(false).Cast<string>());
    }

    [Fact]
    public void Raids_AreTheLinesOfRaidsIni()
    {
        OpenGame();
        Assert.Equal(new[] { "raid_day", "raid_night" }, ACDataRequests.GetAvailableRaids().Cast<string>());
    }

    [Fact]
    public void MissionUnits_ListOrdinaryUnitsOnly()
    {
        OpenGame();
        // Every id from FilesID is tried, and TryGetOrdinaryMissionXmlUnit gives null for any id
        // that is not an ordinary mission unit, so only those ids are kept.
        var dirs = FilesID.getInstance().Where(id => ACDataRequests.TryGetOrdinaryMissionXmlUnit(id) != null).ToList();

        Assert.Contains("data/units/tanks/ger/panzer", dirs);
        Assert.Contains("data/units/detachment/usa/rifle_squad", dirs);
        // locked by its DLC file, and a container destroyed on an empty backpack
        Assert.DoesNotContain("data/units/tanks/ger/tiger", dirs);
        Assert.DoesNotContain("data/units/container/any/ammosack", dirs);
        // Eight is the total for the copied data, so an added or lost unit folder changes this
        // count.
        Assert.Equal(8, dirs.Count);
    }

    [Fact]
    public void Tank_ReadsPartsGunAmmoCrewAndSkins()
    {
        OpenGame();
        // The id is written as the mission files spell it, with backslashes, capitals and a
        // trailing slash. The next assertion expects the normalised spelling to return this same
        // cached object.
        ACUnitData tank = ACUnitData.getOrCreateACUnitData(@"Data\Units\tanks\ger\panzer\");

        Assert.Same(tank, ACUnitData.getOrCreateACUnitData("data/units/tanks/ger/panzer"));
        Assert.Equal(Country.GER, tank.country);
        Assert.Equal(ClassificationTypes.tanks, tank.unitClassification);
        ACUnitPartList parts = tank.getPartList();
        Assert.Equal("Armored_Mask", parts.armoredMask.sectionName);
        Assert.NotNull(parts.getACTurret());
        Assert.NotNull(parts.getACDiesel());
        Assert.Single(parts.getACHatches());

        // The first static weapon's Gun holds two ammo descriptors: the first is checked for its
        // AI ammo type, the second for a 75 calibre to three decimal places.
        ACGun gun = ((ACWeaponStatic)parts.getACWeaponStatics()[0]).Gun;
        Assert.Equal(2, gun._ammoDescriptors.Length);
        Assert.Equal(Ammo.APCBC, gun._ammoDescriptors[0].BulletProp._aiAmmoType);
        Assert.Equal(75f, gun._ammoDescriptors[1].BulletProp._kalibr, 3);

        // ranks holds one entry per level, so ranks[0] is the first level's rank.
        ACCrewSetPlace commander = parts.getACCrewSetByName("crew").places[0];
        Assert.Equal(Job.COMMANDER, commander.job);
        Assert.Equal("unteroffizier", commander.ranks[0]._name);
        Assert.Equal(Rank.OFFICER, commander.ranks[0]._type);

        Assert.Equal("2pz", parts.getACVehicleSkinByName("GREY").division);
        PaintDigits digits = (PaintDigits)tank.getACSkinData().getDivision("2pz").paintDigits[0];
        // The expected values are boxed ints because the digit list is compared as objects.
        Assert.Equal(new object[] { 0, 10 }, digits._digitsMin.ToArray());
    }

    [Fact]
    public void Gun_ReadsWeaponAndCrew()
    {
        OpenGame();
        ACUnitData pak = ACUnitData.getOrCreateACUnitData("data/units/artillery/ger/pak40");

        Assert.Equal(ClassificationTypes.artillery, pak.unitClassification);
        ACGun gun = ((ACWeaponStatic)pak.getPartList().getACWeaponStatics()[0]).Gun;
        Assert.Equal(2000, gun._shotTimeInterval);
        Assert.Equal(1000f, gun._shootMaxDist);
        Assert.Equal(4000, gun._reloadTimeMax);
        // Single also asserts that the gun has exactly one crew set. places[1] is its second seat,
        // and ranks[0] and ranks[3] are the first and fourth level entries.
        ACCrewSetPlace gunner = pak.getPartList().getACCrewSets().Cast<ACCrewSet>().Single().places[1];
        Assert.Equal("soldat", gunner.ranks[0]._name);
        Assert.Equal("gefreiter", gunner.ranks[3]._name);
    }

    [Fact]
    public void InfantrySquad_ReadsMenRanksAndBackpacks()
    {
        OpenGame();
        ACUnitData squad = ACUnitData.getOrCreateACUnitData("data/units/detachment/usa/rifle_squad");

        // The crew set is looked up by the name Squad, while each man's own backpack set below is
        // found under rifleman.
        ACCrewSetPlace[] places = squad.getPartList().getACCrewSetByName("Squad").places;
        Assert.Equal(3, places.Length);
        Assert.Equal("rifleman", places[0].unitData.DirName);
        Assert.Equal(new[] { "sergeant", "sergeant", "sergeant", "sergeant" }, places[0].ranks.Select(r => r._name));
        // bpsets is indexed by level, so bpsets[3] is the fourth level's list of backpack set
        // names.
        Assert.Equal(new[] { "Rifleman" }, places[0].bpsets[3]);
        // only the novice level names a set; the others keep one empty slot
        Assert.Equal(new[] { "Rifleman" }, places[1].bpsets[0]);
        Assert.Equal(new string[] { null }, places[1].bpsets[1]);

        ACBackpackSet set = places[0].unitData.getPartList().getACBackpackSetByName("rifleman");
        // Places[1] is the set's second slot, and its first item count is the magazine, six of
        // them. Places[0] holds the weapon item, which carries a Gun.
        IItemCount clip = set.Places[1]._items[0];
        Assert.Equal(6, clip.Count);
        Assert.NotNull(clip.Data.getPartList().getACPropertiesMagazine());
        Assert.NotNull(set.Places[0]._items[0].Data.getPartList().getACPropertiesWeaponItem().Gun);
    }

    [Fact]
    public void Presets_LoadSupportsWeatherStaticsDieEffectsAndVisibility()
    {
        OpenGame();
        // The three loaders run before the lookups below, which read the support presets, static
        // presets and entity properties they fill in.
        ACSupportPreset.LoadSupports();
        StaticPresetHelper.Init();
        StaticEntityPropHelper.Init();

        ACSupportPreset support = ACSupportPreset.GetOrCreatePreset("artillery_ger");
        Assert.Equal("pak40", support.UnitData.DirName);
        Assert.Equal(2, support.defCallsCount);
        // All counts every loaded support preset, three in the copy, not only the one requested
        // above.
        Assert.Equal(3, ACSupportPreset.All.Count);

        // The keys are sorted before comparing because the dictionary keeps no order.
        Assert.Equal(new[] { "default", "rain" }, WeatherPresets.Instance.Presets.Keys.Cast<string>().OrderBy(k => k));

        StaticEntityProp house = StaticEntityPropHelper.GetProperty("buildings.House$house1");
        Assert.Equal("house", house.Preset.SectionName);
        Assert.Equal(300f, house.Preset.Health);
        // The fence has no preset section of its own, so its preset is the _default_ section.
        Assert.Equal("_default_", StaticEntityPropHelper.GetProperty("buildings.Fence$fence1").Preset.SectionName);

        // Single also asserts that there is just one preset named tank.
        DieEffectsPresetPRESET tankDie = DieEffectsPreset.Instance.Presets.Cast<DieEffectsPresetPRESET>().Single(p => p._name == "tank");
        DieEffectsPresetVARIETY variety = (DieEffectsPresetVARIETY)tankDie.EffectVarieties[0];
        Assert.Equal(0.5f, variety._probability);
        // The effect names are compared in file order.
        Assert.Equal(new object[] { "fire", "smoke" }, variety._effectNames.Cast<object>());

        Assert.Equal("Tank", ACUnitData.getOrCreateACUnitData("data/units/tanks/usa/sherman").visibPreset.name);
        // getPreset returns null for a name that has no preset, instead of throwing.
        Assert.Null(VisibPreset.getPreset("Submarine"));
    }

    [Fact]
    public void Localization_GivesUnitSupportAndWeatherNames()
    {
        OpenGame();
        // Localization is loaded first, so LocalName, LocalShortName and LocName below read from
        // the loaded tables.
        Localized.Load();

        Assert.Equal("Panzer IV", ACUnitData.getOrCreateACUnitData("data/units/tanks/ger/panzer").LocalName);
        Assert.Equal("Sherman", ACUnitData.getOrCreateACUnitData("data/units/tanks/usa/sherman").LocalShortName);
        // no ".Short" entry: the short name falls back to the full one
        Assert.Equal("Rifle squad", ACUnitData.getOrCreateACUnitData("data/units/detachment/usa/rifle_squad").LocalShortName);
        Assert.Equal("German artillery", ACSupportPreset.GetOrCreatePreset("artillery_ger").LocalName);
        Assert.Equal("Rain", ((WeatherPreset)WeatherPresets.Instance.Presets["rain"]).LocName);
    }

    [Fact]
    public void DlcGate_RefusesContentWithGuid_AndPassesContentWithout()
    {
        OpenGame();

        // A unit that a DLC file guards is refused outright: the loader returns null instead of
        // data.
        Assert.Null(ACUnitData.getOrCreateACUnitData("data/units/tanks/ger/tiger"));
        // the mission files' spelling of a unit path finds the same DLC file
        Assert.Null(ACUnitData.getOrCreateACUnitData(@"Data\Units\tanks\ger\tiger"));
        Assert.False(DLC.isAllowed(DLC.getEntityGUID("maps/dlcmap")));
        // isAllowed(null) is false, so the value returned for testmap is not null; isAllowed
        // passes it, while dlcmap's value is refused.
        Assert.True(DLC.isAllowed(DLC.getEntityGUID("maps/testmap")));
        Assert.False(DLC.isAllowed(null));
    }

    [Fact]
    public void TriggerCompiler_GivesSectionHeaders_AndChecksTheTriggerFile()
    {
        string game = OpenGame();
        TriggerManager.InitKeywords();
        Assert.Empty(TriggerManager.Functions);

        string mission = Path.Combine(game, "missions", "check_me");
        Directory.CreateDirectory(mission);
        // With no trigger.ini the result starts with an error text. An empty trigger file gives
        // the empty string, meaning nothing was found.
        Assert.StartsWith("error: no trigger.ini", TriggerManager.CheckMission(mission));
        File.WriteAllText(Path.Combine(mission, "trigger.ini"), "");
        Assert.Equal("", TriggerManager.CheckMission(mission));

        // Without the compiler there are no keywords and no check result.
        File.Delete(Path.Combine(game, "triggercompiler.exe"));
        TriggerManager.InitKeywords();
        Assert.Empty(TriggerManager.Functions);
        // A caller has to tell null (no compiler) apart from the empty string of a clean check.
        Assert.Null(TriggerManager.CheckMission(mission));
    }

    [Fact]
    public void UnitLoad_SkipsUnknownParts_AndFailsWithoutBaseOrOnABadValue()
    {
        string game = OpenGame();
        // The Odd section's Type names no known part, so only Hull is kept. The file names no
        // country, yet GER is expected.
        Write(game, "data/units/tanks/ger/broken/unit.ini", "[Base]\nClass UNIT\nName Broken\n\n[Odd]\nType Hovercraft\n\n[Hull]\nType Armored\n");
        // With no Base section the loader returns null.
        Write(game, "data/units/tanks/ger/nobase/unit.ini", "[Other]\nClass UNIT\n");
        // Cost many does not parse as a number, and the whole load then returns null instead of
        // skipping the line.
        Write(game, "data/units/tanks/ger/badcost/unit.ini", "[Base]\nClass UNIT\nName BadCost\nCost many\n");

        ACUnitData broken = ACUnitData.getOrCreateACUnitData("data/units/tanks/ger/broken");
        Assert.Equal(Country.GER, broken.country);
        Assert.Equal(new[] { "Hull" }, broken.getPartList().allParts.Select(p => p.sectionName));
        Assert.Null(ACUnitData.getOrCreateACUnitData("data/units/tanks/ger/nobase"));
        Assert.Null(ACUnitData.getOrCreateACUnitData("data/units/tanks/ger/badcost"));
    }

    [Fact]
    public void ArmoredBodyAndHead_GetFixedCollisions()
    {
        OpenGame();
        ACUnitPart[] all = ACUnitData.getOrCreateACUnitData("data/units/human/ger/grenadier").getPartList().allParts;

        // Body and Head take the armored type ids from Registry, and the human skin can still be
        // looked up by name afterwards.
        Assert.Equal(Registry.TYPEID_ARMORED_BODY, all.Single(p => p.sectionName == "Body").typeId);
        Assert.Equal(Registry.TYPEID_ARMORED_HEAD, all.Single(p => p.sectionName == "Head").typeId);
        Assert.NotNull(ACUnitData.getOrCreateACUnitData("data/units/human/ger/grenadier").getPartList().getACHumanSkinByName("feldgrau"));
    }

    [Fact]
    public void JavaPath_PreparesIdsAndAddsPrefixOnce()
    {
        // Backslashes become slashes, repeated and edge separators go, and the text is
        // lower-cased: \\Data\Units//tanks\ger\panzer\ becomes data/units/tanks/ger/panzer.
        Assert.Equal("data/units/tanks/ger/panzer", JavaPath.Prepare(@"\\Data\Units//tanks\ger\panzer\"));
        // A bare name is joined to the prefix without doubling the slash of data/guns/.
        Assert.Equal("data/guns/Throw", JavaPath.AddPrefix("data/guns/", "Throw"));
        // A path that already starts with the prefix in another case or with backslashes is kept
        // with its own case and only gets slashes: Data\Guns\mp40 gives Data/Guns/mp40.
        Assert.Equal(@"Data/Guns/mp40", JavaPath.AddPrefix("data/guns", @"Data\Guns\mp40"));
        // The prefix is matched by whole folder: data/gunsmith only shares letters with data/guns,
        // so the prefix is still added.
        Assert.Equal("data/guns/data/gunsmith/x", JavaPath.AddPrefix("data/guns", "data/gunsmith/x"));
    }

    [Fact]
    public void CountryParser_RoundTripsAndGivesUnknown()
    {
        // Every enum value must survive GetName followed by Parse, so names and parsing stay in
        // step for each country.
        foreach (Country c in Enum.GetValues(typeof(Country)))
            Assert.Equal(c, CountryParser.Parse(CountryParser.GetName(c)));
        Assert.Equal(Country.GER, CountryParser.Parse("GER"));
        Assert.Equal(Country.UNKNOWN, CountryParser.Parse("narnia"));
        // Unknown text and null both give UNKNOWN instead of an exception.
        Assert.Equal(Country.UNKNOWN, CountryParser.Parse(null));
    }

    [Fact]
    public void TextTable_SavesAndLoadsMultiLineEntries_AndSkipsNullOnes()
    {
        string file = Path.Combine(TestGame.Open(), "texts.utf8");
        LocalizationTable table = new LocalizationTable();
        // The value holds a blank line, CR LF pairs and a tab, so the round trip checks that the
        // text format keeps all three.
        table.CreateStringItem("Mission.Description", "First paragraph\r\n\r\nSecond\twith tab", false);
        // A null value is not written, so after loading no item exists for FullName.
        table.CreateStringItem("Mission.FullName", null, false);
        table.CreateStringItem("Mission.Success", "Won", false);
        new Serializer_TextWithTabs().SaveToFile(file, table);

        LocalizationTable read = new LocalizationTable();
        // The target already holds the key in lower case. The load overwrites that entry with Won
        // and adds no second one, so keys match without regard to case: two items, not three.
        read.CreateStringItem("mission.success", "old", false);
        new Serializer_TextWithTabs().LoadFromFile(file, read);
        Assert.Equal("First paragraph\r\n\r\nSecond\twith tab", read.GetString("mission.description", null));
        Assert.Equal("Won", read.GetString("Mission.Success", null));
        Assert.Null(read.GetStringItem("Mission.FullName"));
        // Each entry is written under a [key] header, and Description, created first, comes first
        // in the file.
        Assert.StartsWith("[Mission.Description]", File.ReadAllText(file));

        // Loading a file that does not exist leaves the table as it was, with its two items, and
        // throws nothing.
        new Serializer_TextWithTabs().LoadFromFile(file + ".missing", read);
        Assert.Equal(2, read.getAllItems().Length);
    }

    [Fact]
    public void StringParser_ConvertsListsAndRejectsBadWords()
    {
        // Extra and edge spaces are skipped, while a word that is not an int throws
        // FormatException.
        Assert.Equal(new object[] { 1, 3 }, StringParser.ObjectArrayFromString(typeof(int), " 1  3 "));
        Assert.Throws<FormatException>(() => StringParser.ObjectArrayFromString(typeof(int), "1 x"));
        Assert.Equal(new[] { 0.5f, 2f }, StringParser.FloatArrayFromString("0.5 2", null));
        float[] none = new float[0];
        // FloatArrayFromString handles a bad word differently: it returns the fallback array
        // object itself, which Assert.Same checks by reference.
        Assert.Same(none, StringParser.FloatArrayFromString("1 two 3", none));
        Assert.Equal(-1, StringParser.GetInt("x1", -1));
        // The target type is taken from the first argument, so a Country parses USA. A name
        // outside the enum throws.
        Assert.Equal(Country.USA, StringParser.GetConvertedValue(Country.GER, "USA"));
        Assert.Throws<FormatException>(() => StringParser.GetConvertedValue(Country.GER, "Mars"));
    }

    [Fact]
    public void EncryptedFiles_AreRefused()
    {
        // The filter throws NotSupportedException from its constructor, whatever stream and key it
        // is given.
        Assert.Throws<NotSupportedException>(() => new KryptoInputFilter(new MemoryStream(new byte[4]), new[] { 1, 2 }));
        // The sfs mount command returns false instead of mounting the archive.
        Assert.False(CmdSfs.Exec(new[] { "sfs", "mount", "data.sfs" }));
    }
}
