/*
 * Keeps one process-wide table of static presets, keyed by section name and filled from the
 * StaticTypePresets.ini sections under the configured data path. Init must run before lookups, and
 * Reload re-runs it after clearing the parser's cached copy of the file. Create, rename and remove
 * edit the table directly, and rename and remove also update every entity property that points at
 * the affected preset.
 */
namespace Editor.JavaClasses
{
    using Editor.Configuration.WW2Project;
    using Editor.SectFile;
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.IO;

    public static class StaticPresetHelper
    {
        /// <summary>
        /// Keys always equal each preset's SectionName, so lookups and renames depend on the two
        /// staying in step.
        /// </summary>
        private static Hashtable _tablePresets = new Hashtable();

        public static void Init()
        {
            string path = Path.Combine(WW2Options.Instance.Path.WW2_DATA, @"data/Settings/StaticTypePresets.ini");
            SectFileParser parser = new SectFileParser(path);
            // Clearing the table first drops presets whose sections are gone; a repeated section
            // name keeps the last parsed one.
            _tablePresets.Clear();
            foreach (ISection section in parser.GetSections())
            {
                _tablePresets[section.Name] = new StaticPreset(section);
            }
        }

        public static void Reload()
        {
            string path = Path.Combine(WW2Options.Instance.Path.WW2_DATA, @"data/Settings/StaticTypePresets.ini");
            SectFileParser.removeFromCache(path);
            Init();
        }

        public static ICollection GetAllPresets()
        {
            return _tablePresets.Values;
        }

        public static StaticPreset GetPreset(string name)
        {
            // A missing name makes the Hashtable indexer return null, so callers get null plus a
            // trace error instead of an exception.
            StaticPreset preset = (StaticPreset)_tablePresets[name];
            if (preset == null)
            {
                Trace.TraceError("StaticPresetHelper: Preset '" + name + "' not found in file StaticTypePreset.ini");
            }
            return preset;
        }

        public static bool ContainsPreset(string name)
        {
            return _tablePresets.ContainsKey(name);
        }

        public static void RenamePreset(StaticPreset preset, string newName)
        {
            // This exits early for an unchanged name, which the duplicate check below would
            // otherwise reject because the preset's own key matches.
            if (preset.SectionName.Equals(newName))
            {
                return;
            }

            if (_tablePresets.ContainsKey(newName))
            {
                throw new ArgumentException("name " + newName + " already exists", "newName");
            }

            // The old key is removed before renaming, since the key comes from SectionName.
            _tablePresets.Remove(preset.SectionName); //remove entry with old key

            preset.ChangeSectionName(newName); //update name in preset

            _tablePresets[preset.SectionName] = preset; //create entry with new key

            //update name in all props
            foreach (StaticEntityProp prop in StaticEntityPropHelper.GetAllProperties())
            {
                // Matching is by reference, so only properties holding this exact preset object
                // are updated.
                if (prop.Preset == preset)
                {
                    prop._presetName = preset.SectionName;
                }
            }
        }

        public static StaticPreset CreateNew(string name)
        {
            if (_tablePresets.ContainsKey(name))
            {
                throw new ArgumentException("name " + name + " already exists", "name");
            }
            StaticPreset preset = new StaticPreset(name);
            _tablePresets[name] = preset;
            return preset;
        }

        public static void Remove(StaticPreset preset)
        {
            _tablePresets.Remove(preset.SectionName);

            //removei n all props
            foreach (StaticEntityProp prop in StaticEntityPropHelper.GetAllProperties())
            {
                if (prop.Preset == preset)
                {
                    // Properties that used the removed preset are detached by setting their preset
                    // to null.
                    prop.Preset = null;
                }
            }
        }
    }
}
