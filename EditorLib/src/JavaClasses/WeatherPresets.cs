/*
 * Loads the weather presets once, on first access to Instance. It reads each section of
 * data/settings/weather.ini under the configured WW2 data path into a table.
 */
using System;
using Editor.SectFile;
using System.IO;
using System.Collections;
using Editor.Configuration.WW2Project;

namespace Editor.JavaClasses
{
	public class WeatherPresets
	{
		public const string defaultName = "default";
		static WeatherPresets _instance;

		Hashtable _weatherPresets;

		public static WeatherPresets Instance
		{
			get
			{
				if (_instance == null) 
				{
					_instance = new WeatherPresets();
				}

				return _instance;
			}
		}

		private WeatherPresets()
		{
			_weatherPresets = new Hashtable();

			string path = Path.Combine(WW2Options.Instance.Path.WW2_DATA, "data/settings/weather.ini");

			SectFileParser sectParser = new SectFileParser(path);

			ISection[] sects = sectParser.GetSections();
			foreach (ISection sect in sects)
			{
				// Keys are lowercased, so lookups need lowercase names, and sections whose names
				// differ only in case overwrite one another, with the last one kept.
				string key = sect.Name.ToLower();
				_weatherPresets[key] = new WeatherPreset(key, sect);
			}
		}

		public System.Collections.Hashtable Presets
		{
			get { return _weatherPresets; }
		}
	}
}
