using System.Collections;
using System.Diagnostics;
using System.IO;

using Editor.Configuration.WW2Project;
using Editor.SectFile;

namespace Editor.JavaClasses
{
	/// <summary>
	/// A visibility preset, one per section of visibility.ini, named by the section.
	/// </summary>
	public class VisibPreset
	{
		private static Hashtable _presets;

		private string _name;

		private VisibPreset(string name)
		{
			_name = name;
		}

		public string name
		{
			get { return _name; }
		}

		/// <summary>
		/// Looks the name up without case; the file is read on first use. An unknown name is
		/// traced and gives null.
		/// </summary>
		public static VisibPreset getPreset(string name)
		{
			if (_presets == null)
			{
				Hashtable presets = new Hashtable();
				SectFileParser parser = new SectFileParser(Path.Combine(WW2Options.Instance.Path.WW2_DATA, Visib.visibilityIniName));
				foreach (ISection sect in parser.GetSections())
				{
					presets[sect.Name.ToLower()] = new VisibPreset(sect.Name);
				}
				_presets = presets;
			}
			VisibPreset preset = name == null ? null : (VisibPreset)_presets[name.ToLower()];
			if (preset == null)
				Trace.TraceError("VisibPreset: preset '" + name + "' not found in " + Visib.visibilityIniName);
			return preset;
		}
	}
}
