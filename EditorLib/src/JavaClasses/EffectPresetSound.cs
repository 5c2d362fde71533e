/*
 * Builds a per-surface sound table from one section. Slot i holds the value of the key that
 * SurfaceParser.GetName gives for the i-th Surface enum name. The array is one shorter than the
 * enum's name list, so the last name in that list gets no slot. A slot stays null when the key is
 * missing or empty, or when parsing throws, because the exception is swallowed.
 */
using System;
using Editor.Configuration.WW2Project;
using Editor.SectFile;

namespace Editor.JavaClasses {
	public class EffectPresetSound {
		private string[] _sounds;
		public string _name;

		public EffectPresetSound(ISection sect) {
			string[] enumNames = Enum.GetNames(typeof(Surface));
			_sounds = new string[enumNames.Length-1];
			_name = sect.Name;
			for(int i=0; i<_sounds.Length; i++) {
				_sounds[i] = null;
				try {
					Surface surf = SurfaceParser.Parse(enumNames[i]);
					string sound = sect.GetValue(SurfaceParser.GetName(surf), null);
					if(sound != null && sound.Length>0) {
						_sounds[i] = sound;
					}
				}
				catch(Exception ) {
				}
			}
		}
		
		public string Name {
			get { return _name; }
		}

		public string[] Sounds {
			get { return _sounds; }
		}
		
	}
}
