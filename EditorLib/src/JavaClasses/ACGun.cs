/*
 * Loads gun parameters from an ini file under the game data path and caches each gun in a static
 * Hashtable keyed by its normalized path. GetOrCreateACGun tries the name as given, then the name
 * normalized with the "data/guns/" prefix, and only on a double miss parses the file: the "Base"
 * section gives the short name and the "Properties" section feeds LoadFromIni. Ammo descriptors
 * and magazine data come from their own factory lookups. Missing or malformed values are traced as
 * errors and replaced with defaults.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using Editor.Configuration.WW2Project;
using Editor.SectFile;
using Editor.Utils;

namespace Editor.JavaClasses
{
    public class ACGun
    {
        public static ACGun GetOrCreateACGun(string gunFullName)
        {
            // A null name skips every lookup and returns null.
            ACGun res = null;
            if (gunFullName != null)
            {
                // The first lookup uses the name exactly as passed, so a caller already holding
                // the normalized path finds the entry without any path processing.
                res = (ACGun)_map[gunFullName];
                if (res == null)
                {
                    // Entries are stored only under this normalized key, so a raw name that
                    // differs from it is found here on the second lookup.
                    gunFullName = JavaPath.Prepare(JavaPath.AddPrefix("data/guns/", gunFullName));
                    res = (ACGun)_map[gunFullName];
                    if (res == null)
                    {
                        // The ini path is the data root joined with the normalized name plus
                        // ".ini".
                        string file = Path.Combine(WW2Options.Instance.Path.WW2_DATA, gunFullName + ".ini");
                        SectFileParser ini = new SectFileParser(file);
                        ISection iSectBase = ini.GetSection("Base");
                        string shortName = SectFileParser.GetString(iSectBase, "Name", null);
                        res = new ACGun(gunFullName, shortName);
                        // The variable is reused for the "Properties" section, which supplies
                        // every remaining setting read by LoadFromIni.
                        iSectBase = ini.GetSection("Properties");
                        // A failed load is not cached, so a later call parses the file again.
                        if (!res.LoadFromIni(ini, iSectBase))
                            return null;
                        _map[gunFullName] = res;
                    }
                }
            }
            return res;
        }

        public static ACGun GetOrCreateACGunThrow()
        {
            // Resolves the gun named "Throw" through the same prefixing and cache as any other
            // name.
            return GetOrCreateACGun("Throw");
        }

        private ACGun(string fullName, string shortName)
        {
            _fullName = fullName;
            _shortName = shortName;
        }

        private bool LoadFromIni(SectFileParser ini, ISection iSectBase)
        {
            _bUseHookAsRel = SectFileParser.GetBool(iSectBase, "useHookAsRel", false);
            _shells = SectFileParser.GetString(iSectBase, "shells");

            string effectStr = SectFileParser.GetString(iSectBase, "effectMode", "");
            // Matching is case-insensitive; "AUTO" selects burst mode, and any other value,
            // including the empty default, is traced and treated as single.
            if (effectStr.Equals("SINGLE", StringComparison.InvariantCultureIgnoreCase))
                _effectMode = EFFECT_SINGLE;
            else
                if (effectStr.Equals("AUTO", StringComparison.InvariantCultureIgnoreCase))
                    _effectMode = EFFECT_BURST;
                else
                {
                    Trace.TraceError("effectMode for gun " + iSectBase.Parent.FileName + " undefined!");
                    _effectMode = EFFECT_SINGLE;
                }
            
            _shotFreq = SectFileParser.GetFloat(iSectBase, "shotFreq", 1f);
			// Milliseconds between shots, rounded to the nearest integer: shotFreq 8 gives 125 +
			// 0.5 = 125.5, cast to 125; shotFreq 3 gives 333.83, cast to 333.
			_shotTimeInterval = (int) ( 1000f / _shotFreq + 0.5f ); // round

            string[] ammoUsed = SectFileParser.GetStringArray(iSectBase, "ammoUsed");
            if (ammoUsed != null)
            {
                _ammoDescriptors = new ACAmmoDescriptor[ammoUsed.Length];
                if (ammoUsed.Length > 0)
                {
                    // With at least one ammo type the minimum starts at MaxValue, so the first
                    // descriptor's ShootMinDist replaces it; an empty list leaves both limits at
                    // zero.
                    _shootMinDist = Single.MaxValue;
                    _shootMaxDist = 0;
                }
                else
                {
                    _shootMinDist = 0f;
                    _shootMaxDist = 0;
                }

                for (int i = 0; i < ammoUsed.Length; i++)
                {
                    ACAmmoDescriptor desc = ACAmmoDescriptor.GetOrCreateACAmmoDescriptor(ini, ammoUsed[i]);
                    _ammoDescriptors[i] = desc;
                    // Ranges are aggregated over all ammo types: ammo reaching 100–800 and 50–500
                    // gives 50..800. _shootMaxDistHist is not reset here and starts from its field
                    // default.
                    if (_shootMaxDist < desc.ShootMaxDist)
                        _shootMaxDist = desc.ShootMaxDist;
                    if (_shootMaxDistHist < desc.ShootHistDist)
                        _shootMaxDistHist = desc.ShootHistDist;
                    if (_shootMinDist > desc.ShootMinDist)
                        _shootMinDist = desc.ShootMinDist;
                }
            }

            _aimDistance = SectFileParser.GetFloatArray(iSectBase, "AimDistance");
            _aimRadius = SectFileParser.GetFloatArray(iSectBase, "AimRadius");
            // The length check treats the two arrays as parallel lists; on failure both point to
            // defAimParam, one static single-zero array shared by every gun that falls back.
            if (_aimDistance == null || _aimRadius == null || _aimDistance.Length != _aimRadius.Length)
            {
                Trace.TraceError("Bad AimDistance, AimRadius for <" + _fullName + "> in <" + iSectBase.Parent.FileName + ">");
                _aimDistance = defAimParam;
                _aimRadius = defAimParam;
            }

            #region magazines

            //--------[ magazines ]--------

            string[] magazines = SectFileParser.GetStringArray(iSectBase, "Magazines");
            // Without a Magazines key _magazines stays null.
            if (magazines != null)
            {
                _magazines = new ACUnitData[magazines.Length];
                for (int i = 0; i < magazines.Length; i++)
                {
                    // Each magazine name is resolved under data/items/magazines into unit data
                    // from ACUnitData's factory.
                    string fieldAddr = JavaPath.AddPrefix("data/items/magazines", magazines[i]);
                    _magazines[i] = ACUnitData.getOrCreateACUnitData(fieldAddr);
                }
            }

            string magazineDefault = SectFileParser.GetString(iSectBase, "MagazineDefault");
            if (magazineDefault != null)
            {
                string fieldAddr = JavaPath.AddPrefix("data/items/magazines", magazineDefault);
                _magazineDefault = ACUnitData.getOrCreateACUnitData(fieldAddr);
            }

            #endregion

            _sound = SectFileParser.GetString(iSectBase, "sound", "");
            _soundEcho = SectFileParser.GetString(iSectBase, "soundEcho", "");

            #region flyby sound

            _flightSounds = SectFileParser.GetString(iSectBase, "FlightSound", null);
            string flyByRegimes = SectFileParser.GetString(iSectBase, "RegimeFlightSound", null);
            // Flight sounds are enabled only when both keys are present; any regime other than
            // "Last" (case-insensitive) also sets _bEachFlightSounds.
            if (_flightSounds != null && flyByRegimes != null)
            {
                _bUseFlightSounds = true;
                if (!flyByRegimes.Equals("Last", StringComparison.InvariantCultureIgnoreCase))
                {
                    _bEachFlightSounds = true;
                }
            }

            #endregion

            // The default passed is a static two-element array of zeros, so an absent Burst value
            // fails the non-zero test below.
            int[] minMaxBurst = SectFileParser.GetIntArray(iSectBase, "Burst", tmpIntArray);
            if (minMaxBurst.Length == 2 && minMaxBurst[0] != 0 && minMaxBurst[1] != 0)
            {
                _shootBurstMin = minMaxBurst[0];
                _shootBurstMax = minMaxBurst[1];
            }
            else
            {
                if (_effectMode == EFFECT_BURST)
                {
                    Trace.TraceError("section [Properties], parameter 'Burst' not found or = 0 in \"" + ini.FileName + "\"");
                }
                // -1 marks "no burst range"; the error is traced only for guns in burst mode.
                _shootBurstMin = -1;
                _shootBurstMax = -1;
            }

            _visKThing = SectFileParser.GetFloat(iSectBase, "visKThing", 1f);

            float[] minMaxRel = SectFileParser.GetFloatArray(iSectBase, "ReloadTime");
            if (minMaxRel != null && minMaxRel.Length == 2 && minMaxRel[0] != 0f && minMaxRel[1] != 0)
            {
                // Seconds become milliseconds with truncation: ReloadTime "1.5 3" gives 1500 and
                // 3000. A missing or zero value falls back to 1000..2000 ms.
                _reloadTimeMin = (long)(minMaxRel[0] * 1000f);
                _reloadTimeMax = (long)(minMaxRel[1] * 1000f);
            }
            else
            {
                Trace.TraceError("No or bad ReloadTime in gun " + ini.FileName);
                _reloadTimeMin = 1000;
                _reloadTimeMax = 2000;
            }

            return true;
        }

        private static readonly Hashtable _map = new Hashtable();
        private static readonly float[] defAimParam = new float[1];
        private static readonly int[] tmpIntArray = new int[2];
        public const int EFFECT_BURST = 0, EFFECT_SINGLE = 1;
        private string _fullName, _shortName;
        public bool _bUseHookAsRel;
        public string _shells;
        public int _effectMode;
        public float _shotFreq;
        public int _shotTimeInterval;
        public ACAmmoDescriptor[] _ammoDescriptors;
        public float _shootMaxDist, _shootMaxDistHist, _shootMinDist;
        public ACUnitData[] _magazines;
        public ACUnitData _magazineDefault;
        private float[] _aimDistance, _aimRadius;
        public float[] _ricochetSpeed, _speedMult;
        public float _sinkSpeed;
        public int _minFlinchRadius, _maxFlinchRadius;
        public int _shootBurstMin, _shootBurstMax;
        public float _visKThing;
        public long _reloadTimeMin, _reloadTimeMax;
        public string _sound, _soundEcho;
        public bool _bUseFlightSounds;
        public string _flightSounds;
        public bool _bEachFlightSounds;
        public long _shootHintTimeout;
        public float _shootHintRange, _shootHintRadius;
    }
}
