/*
 * Extends armored-part loading with engine effect names and sound settings. After the base load
 * succeeds, it reads the overall RPM bounds. When SoundGearNum exceeds 1, it reads per-gear times
 * and RPM ranges clamped inside those bounds. It then fills one preset name per entry of
 * _soundVarNames into the array sized by the constructor.
 */
using System.Text;
using Editor.SectFile;

namespace Editor.JavaClasses {
	public class ACDiesel : ACArmoredPart {
		public ACDiesel(string typeName, int typeId, string name) : base(typeName, typeId, name) {
			// The presets array is sized here to match the name list, so LoadFromIni can fill it
			// by index.
			_soundPresets = new string[_soundVarNames.Length];
		}

		override public bool LoadFromIni(ACUnitData owner, ISection iSect) {
			if(base.LoadFromIni(owner, iSect)) {
        _dustEffectsName = SectFileParser.GetString(iSect, "dustEffects", "TrackDefault");
        _dieselEffectsName = SectFileParser.GetString(iSect, "dieselEffects", "Default");
        _dieEffectsName = SectFileParser.GetString(iSect, "dieEffect", "Default");

        _soundGearNum = SectFileParser.GetInt(iSect, "SoundGearNum", 1);
        _minRPM = SectFileParser.GetFloat(iSect, "SoundRPMMin", 1000);
        _maxRPM = SectFileParser.GetFloat(iSect, "SoundRPMMax", 3000);
        // Inverted bounds are only logged; loading continues with the values as read.
        if(_minRPM >= _maxRPM) { System.Diagnostics.Trace.TraceError(owner.fullName + ": Sound: minRPM(" + _minRPM + ") > maxRPM (" + _maxRPM + ")"); }
        _delay = SectFileParser.GetInt(iSect, "SoundStartDelay", 2000);
        _rpmEven = SectFileParser.GetFloat(iSect, "SoundRPMEven", 2500);
        _rpmUp = SectFileParser.GetFloat(iSect, "SoundRPMDeltaUp", 400);
        _rpmDown = SectFileParser.GetFloat(iSect, "SoundRPMDeltaDown", 400);
        // With the default single gear, the per-gear arrays are not allocated and stay null.
        if(_soundGearNum > 1) {
          _soundRPMTime = new float[_soundGearNum];
          _soundRPMRanges = new float[_soundGearNum][];
          for(int i = 0; i < _soundGearNum; i++) {
            _soundRPMRanges[i] = new float[2];
            // Keys are 1-based, so gear 0 reads "SoundRPMTime1". For example, with bounds
            // 1000–3000 and SoundRPMMin2=800, gear 1's minimum is raised to 1000.
            _soundRPMTime[i] = SectFileParser.GetFloat(iSect, "SoundRPMTime" + (i + 1), 2000);
            _soundRPMRanges[i][0] = SectFileParser.GetFloat(iSect, "SoundRPMMin" + (i + 1), 1000);
            if(_soundRPMRanges[i][0] < _minRPM) _soundRPMRanges[i][0] = _minRPM;
            _soundRPMRanges[i][1] = SectFileParser.GetFloat(iSect, "SoundRPMMax" + (i + 1), 3000);
            if(_soundRPMRanges[i][1] > _maxRPM) _soundRPMRanges[i][1] = _maxRPM;
          }
        }
        for(int i = 0; i < _soundVarNames.Length; i++) {
          // A missing key leaves a null entry for that sound.
          _soundPresets[i] = SectFileParser.GetString(iSect, _soundVarNames[i], null);
        }
        return true;
			} else {
        return false;
      }
		}

    private string[] _soundPresets;

    private string _dustEffectsName;
    private string _dieselEffectsName;
    private string _dieEffectsName;

    private int _soundGearNum;
    private float _minRPM;
    private float _maxRPM;
    private int _delay;
    private float _rpmEven;
    private float _rpmUp;
    private float _rpmDown;
    private float[] _soundRPMTime;
    private float[][] _soundRPMRanges;
    private float _heardRangeWork;

    static private readonly string[] _soundVarNames = new string[] {
      "SoundEngine",
      "SoundTrack",
      "SoundWheel",
      "SoundSwitchGear",
      "SoundStart",
      "SoundStop"
    };

		public static readonly string[] soundVarNames = new string[] {"SoundEngine", "SoundTrack", "SoundWheel", "SoundSwitchGear", "SoundStart", "SoundStop"};

    /// <summary>
    /// Returns the internal array itself, so callers share the loaded entries.
    /// </summary>
    public string[] SoundPresets {
      get { return _soundPresets; }
    }
	}
}
