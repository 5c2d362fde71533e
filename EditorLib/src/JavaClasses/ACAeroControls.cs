/*
 * Holds movement limits, accelerations, safe roll, pitch and radius, and engine sound settings for
 * a unit part. These values are read from an ini section only after the base part has loaded it.
 * Each key in the sound list fills the matching slot of the presets array, which the constructor
 * sizes from that list.
 */
using System.Diagnostics;

using Editor.SectFile;

namespace Editor.JavaClasses {
	public class ACAeroControls : ACUnitPart {
		public static readonly string[] soundVarNames = new string[]{"SoundAero"};
		/// <summary>
		/// Sets both the preset array size and the keys that LoadFromIni reads into it.
		/// </summary>
		private static readonly string[] _soundVarNames = new string[] {
			"SoundAero"
		};


		private string[] _soundPresets;

		//yaw pitch roll
		private float _maxYawSpeed;
		private float _maxPitchSpeed;
		private float _maxRollSpeed;
		private float _yawAccel;
		private float _pitchAccel;
		private float _rollAccel;

		//линейные характеристики
		private float _maxSpeed;
		private float _minSpeed;
		private float _maxAccel;

		//когда этот крен/тангаж или большее будет достигнут, то можно терять скорость
		private float _safeRoll;
		private float _safePitch;

		//если не указано, считается равным бесконечности (для танков)
		private float _safeRadius;
		
		//sound
		private float _minRPM;
		private float _maxRPM;
		private float _rpmTime;

		public ACAeroControls(
			string typeName,
			int typeId,
			string name)
			: base(typeName, typeId, name) {

			_soundPresets = new string[_soundVarNames.Length];

		}


		public override bool LoadFromIni(ACUnitData owner, ISection iSect) {
			if (base.LoadFromIni(owner, iSect)) {
				// Each key falls back to the field's current value. An absent key therefore keeps
				// 0 on a fresh part, or the value from an earlier load.
				_maxSpeed = SectFileParser.GetFloat(iSect, "maxSpeed", _maxSpeed);
				_minSpeed = SectFileParser.GetFloat(iSect, "minSpeed", _minSpeed);
				_maxAccel = SectFileParser.GetFloat(iSect, "maxAccel", _maxAccel);
				_maxYawSpeed = SectFileParser.GetFloat(iSect, "maxYawSpeed", _maxYawSpeed);
				_maxPitchSpeed = SectFileParser.GetFloat(iSect, "maxPitchSpeed", _maxPitchSpeed);
				_maxRollSpeed = SectFileParser.GetFloat(iSect, "maxRollSpeed", _maxRollSpeed);
				_yawAccel = SectFileParser.GetFloat(iSect, "yawAccel", _yawAccel);
				_pitchAccel = SectFileParser.GetFloat(iSect, "pitchAccel", _pitchAccel);
				_rollAccel = SectFileParser.GetFloat(iSect, "rollAccel", _rollAccel);
				_safeRoll = SectFileParser.GetFloat(iSect, "safeRoll", _safeRoll);
				_safePitch = SectFileParser.GetFloat(iSect, "safePitch", _safePitch);
				_safeRadius = SectFileParser.GetFloat(iSect, "safeRadius", _safeRadius);

				_minRPM = SectFileParser.GetFloat(iSect, "SoundRPMMin", 1000f);
				_maxRPM = SectFileParser.GetFloat(iSect, "SoundRPMMax", 3000f);
				// An equal or inverted range is only logged and the values are kept as read, so
				// min 3000 with max 3000 stays as it is.
				if (_minRPM >= _maxRPM) {
					Trace.TraceError(owner.fullName + ": Sound: minRPM(" + _minRPM + ") > maxRPM (" + _maxRPM + ")");
				}
				_rpmTime = SectFileParser.GetFloat(iSect, "SoundRPMTime", 4000f);

				for (int i = 0; i < _soundVarNames.Length; ++i) {
					// A missing key leaves a null slot.
					_soundPresets[i] = SectFileParser.GetString(iSect, _soundVarNames[i], null);
				}

				return true;
			}

			// Nothing here is read when the base part fails to load.
			return false;
		}

		public string[] SoundPresets {
			get {
				return _soundPresets;
			}
		}
	}
}
