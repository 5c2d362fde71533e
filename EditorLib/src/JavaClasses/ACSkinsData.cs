/*
 * Loads the skins.ini file that sits next to a unit's mesh and sorts its sections by their Type
 * key into skin records and division records. Divisions can then be looked up by name. The
 * constructor creates both lists empty. Each LoadFromIni call adds to them without clearing what
 * was there, so loading twice keeps the earlier entries as well.
 */
namespace Editor.JavaClasses
{
    using Editor.Configuration.WW2Project;
    using Editor.SectFile;
    using System;
    using System.Collections;
    using System.IO;

    public class ACSkinsData
    {
        private IList _divisions;
        private IList _skins;

        public ACSkinsData()
        {
            _skins = new ArrayList();
            _divisions = new ArrayList();
        }

        private void addDivision(ISection iSect)
        {
            UnitDivision division = new UnitDivision();
            division.Init(iSect);
            _divisions.Add(division);
        }

        private void addSkin(ISection iSect)
        {
            UnitSkin skin = new UnitSkin();
            skin.Init(iSect);
            _skins.Add(skin);
        }

        /// <summary>
        /// Checks divisions in load order using a culture-invariant, case-insensitive comparison.
        /// The first match wins if names repeat, and null comes back when nothing matches or
        /// nothing has been loaded.
        /// </summary>
        public UnitDivision getDivision(string name)
        {
            foreach (UnitDivision division in _divisions)
            {
                if (division.name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return division;
                }
            }
            return null;
        }

        public bool LoadFromIni(string meshName)
        {
            // A null mesh name returns false before any file is read. Otherwise the result is true
            // even if no section is kept.
            if (meshName == null)
            {
                return false;
            }
            // For example, "3do\Tanks\T34\mesh.him" becomes "3do\Tanks\T34\skins.ini", which the
            // next line resolves under the WW2_DATA root.
            string path = Path.Combine(Path.GetDirectoryName(meshName), "skins.ini");
            SectFileParser parser = new SectFileParser(Path.Combine(WW2Options.Instance.Path.WW2_DATA, path));
            foreach (ISection section in parser.GetSections())
            {
                // Sections without a Type key are skipped, and Type values other than Skin or
                // Division are ignored.
                string str2 = SectFileParser.GetString(section, "Type", null);
                if (str2 != null)
                {
                    if (str2.Equals("Skin", StringComparison.InvariantCultureIgnoreCase))
                    {
                        addSkin(section);
                        continue;
                    }
                    if (str2.Equals("Division", StringComparison.InvariantCultureIgnoreCase))
                    {
                        addDivision(section);
                    }
                }
            }
            return true;
        }

        public bool LoadFromIni(ACUnitData acdata)
        {
            return LoadFromIni(acdata.meshName);
        }
    }
}
