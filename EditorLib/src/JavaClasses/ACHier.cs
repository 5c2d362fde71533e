/*
 * Loads a unit's hierarchy file: LoadFromIni joins the unit name with a fixed file name under the
 * game data path, parses it and wraps each section in an ACSectionHier. The list is never cleared,
 * so a second call appends the sections again.
 */
using System.IO;
using System.Collections;
using Editor.SectFile;
using Editor.Configuration.WW2Project;
using Editor.JavaClasses;

namespace Editor.JavaClasses
{
	public class ACHier
	{
		internal bool LoadFromIni()
		{
			string hierFilename = Path.Combine(_fullName, JavaPaths.UNIT_Hier_WO_DELIMITER);
			string path = Path.Combine(WW2Options.Instance.Path.WW2_DATA, hierFilename);
			SectFileParser parser = new SectFileParser(path);
			ISection[] sections = parser.GetSections();
			foreach (ISection iSect in sections)
			{
				ACSectionHier section = new ACSectionHier(iSect);
				_sections.Add(section);
			}

			return true;
		}

		internal ACHier(string name)
		{
			_fullName = name;
			_sections = new ArrayList();
		}
		
		private string _fullName;
		private IList _sections;
	}
}
