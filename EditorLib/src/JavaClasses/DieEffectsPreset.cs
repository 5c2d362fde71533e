/*
 * Process-wide set of die-effect presets, read once from the DieEffects.ini settings file under
 * the WW2 data folder when Instance is first used. Each section becomes one preset, stored under
 * its lower-cased section name. A preset takes its hook names, a Vertical flag and one variety for
 * each DieEffectN key. Each variety pairs the effect names with the first sound listed under the
 * matching DieSoundN key. Presets exposes the finished table; nothing shown here changes it after
 * construction.
 */
using System;
using System.Collections;
using Editor.Configuration.WW2Project;
using Editor.SectFile;

namespace Editor.JavaClasses {
	public class DieEffectsPreset {

		public const string HOOKNAME_PIVOT = "_pivot_";
		private Hashtable _presets;

		private static DieEffectsPreset _instance;

		/// <summary>
		/// Created on first access and reused after that, so the ini file is parsed only once per
		/// process.
		/// </summary>
		public static DieEffectsPreset Instance {
			get {
				if ( _instance == null ) {
					_instance = new DieEffectsPreset("data/Settings/DieEffects.ini");
				}
				return _instance;
			}
		}

		private DieEffectsPreset(string sectFileName) {
			_presets = new Hashtable();
			
			// The relative settings path is joined onto the configured data folder.
			string staticIni = System.IO.Path.Combine(WW2Options.Instance.Path.WW2_DATA, sectFileName);
			SectFileParser parser = new SectFileParser(staticIni);
			foreach (ISection sect in parser.GetSections()) {
				DieEffectsPresetPRESET preset = new DieEffectsPresetPRESET();

				//-----------------------Hooks---------------------------
				preset._hookNames = SectFileParser.GetStringArray(sect, "Hooks", null);

				//-----------------------Vertical------------------------
				preset._vertical = SectFileParser.GetBool(sect, "Vertical", true);

				//-----------------------DieEffectN and DieSoundN parse---------------------------
				string[] keys = SectFileParser.GetKeys(sect);
				// Keys are lower-cased before the prefix test, so "DieEffect1" and "dieeffect1"
				// are both picked up.
				foreach( string k in keys) {
					string key = k.ToLower();
					if(key.StartsWith("dieeffect") ) {
						DieEffectsPresetVARIETY variety = new DieEffectsPresetVARIETY();

						// The suffix links an effect to its sound: "dieeffect2" gives "2", which
						// is then looked up as "diesound2".
						string suf = key.Substring("dieeffect".Length);

						string[] valueDieSound = SectFileParser.GetStringArray(sect, "diesound" + suf, null);
						// A missing sound is only logged; the variety is still kept, with no sound
						// preset name.
						if ( valueDieSound == null || valueDieSound.Length <= 0 ) {
							System.Diagnostics.Trace.TraceError("Cant read <diesound"+suf+"> in ["+ sect.Name +"] from " + sect.Parent.FileName );
						} else {
							if (valueDieSound.Length >= 1 ) {
								variety._sndPresetName = valueDieSound[0];
							}
						}

						string[] valueDieEffect = SectFileParser.GetStringArray(sect, key, null);
						// An effect key with no values is logged and skipped, so no variety is
						// added for it.
						if ( valueDieEffect == null || valueDieEffect.Length <= 0 ) {
							System.Diagnostics.Trace.TraceError("Cant read <" + key + "> in ["+ sect.Name +"] from " + sect.Parent.FileName );
							continue;
						}
						else if (valueDieEffect.Length == 1) {
							//Обычный dieEffectN
							variety._effectNames.Add(valueDieEffect[0]);
						}
						else if (valueDieEffect.Length > 3) {
							//Расширенный dieEffectN
							try {
								// The first value is a percentage: "25" becomes 0.25. If it fails
								// to parse, the probability is set to 0.
								variety._probability = float.Parse(valueDieEffect[0]) / 100;
							}
							catch ( Exception ex ) {
								System.Diagnostics.Trace.TraceError("" + ex);
								variety._probability = 0;
							}
							try {
								// The second and third values are the minimum and maximum timeout.
								// If either fails to parse, both are set to -1.
								variety._timeoutMin = float.Parse(valueDieEffect[1]);
								variety._timeoutMax = float.Parse(valueDieEffect[2]);
							}
							catch ( Exception ex ) {
								System.Diagnostics.Trace.TraceError("" + ex);
								variety._timeoutMin = -1;
								variety._timeoutMax = -1;
							}
							// Effect names start at index 3. For example "50 1 3 fireA fireB"
							// gives probability 0.5, timeouts 1 to 3, and two effect names.
							for (int iName = 3; iName < valueDieEffect.Length; iName++) {
								variety._effectNames.Add(valueDieEffect[iName]);
							}
						} else {
							// Reached only with exactly two or three values; such a key is logged
							// and skipped. The extended form is accepted with four or more values.
							System.Diagnostics.Trace.TraceError("Wrong number of params (need > 4) <" + key + "> in [" + sect.Name + "]" );
							continue;
						}
						preset.EffectVarieties.Add(variety);
					} //end if is DieEffectN
				}//end foreach keys
				preset._name = sect.Name.ToLower();
				// If two sections have the same name once lower-cased, the later one replaces the
				// earlier.
				_presets[preset._name] = preset;
			}//end foreach sections
		}

		public System.Collections.ICollection Presets {
			// The table's values in unspecified order; callers must not rely on the file's section
			// order.
			get { return _presets.Values; }
		}
		
	}
}
