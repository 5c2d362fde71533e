/*
 * Loads projectile properties from ammo ini files and caches one shared instance per name in a
 * static table. GetOrCreateACBulletData is the only way to build one. It tries the given name
 * first, then the name with the ammo folder prefix. Only then does it read the file's Base section
 * for the short name and its Properties section for the values. Missing effects or sounds are only
 * traced, but a missing Properties section fails the load and nothing is cached.
 */
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;

using Editor.SectFile;
using Editor.Utils;
using Editor.Configuration.WW2Project;

namespace Editor.JavaClasses {
	public class ACBulletData {
		/// <summary>
		/// Keyed by the prefixed full name and shared by every caller; nothing here removes
		/// entries.
		/// </summary>
		static private readonly Hashtable _map = new Hashtable(); //all bullets

		private string _fullName;
		private string _shortName;

		/*
		 * public for speed
		 */
		public float _massa;
		public float _kalibr;
		public float _timeLife;
		public bool _explodeTimeout;
		public float _alignSpeed;
		public float _bulletTraceMeshLen;
		public string _traceTrail;

		//дым из каждого снаряда
		private float _smokeFrontLength;
		private float _smokeSideLength;
		private float _smokeBackLength;
		private float _smokeHeight;
		private int _smokeExpirationTime;

		private bool _isIncendiary;

		//effect after break
		public string _PierceEffects;
		public string _ExplosionEffects;
		public string _RicochetEffects;
		//дым из каждого снаряда
		public string _SmokeEffects;

		//sound on break
		public string _PierceSounds;
		public string _ExplosionSounds;
		public string _RicochetSounds;

		//тряска
		public string _ShotShakingCamera;
		public string _ExplosionShakingCamera;

		public float _traceLenSq;

		//ricochet

		public float _solidPower;

		public float _solidPowerRadius;

		//explosion radius and power
		public float _splashPower;
		public float _splashRadius;

		//осколки
		public float _fragmentPower;
		public float _fragmentRadius;

		//пожар
		public float _firePower;

		//кумулятивный снаряд
		public float _cumulativePower;
		public float _cumulativePenetration;
		public float _cumulativeRadius;
		public float _cumulativeDistance;
		public float _cumulativeSpeed;

		public string _traceMesh;
		private bool _isTraceMeshInitted;

		private bool _isDestroyed;

		//ai
		public Ammo _aiAmmoType;

		//create once and store in a static map
		//bullets can share their data
		public static ACBulletData GetOrCreateACBulletData(string bulletFullName) {
			ACBulletData bulletData = null;
			// A null name returns null without touching the cache.
			if (bulletFullName != null) {
				// The name as given only hits when the caller already passes the stored, prefixed
				// form.
				bulletData = (ACBulletData)_map[bulletFullName];
				if (bulletData == null) {
					bulletFullName = JavaPath.AddPrefix("data/Ammo/", bulletFullName);
					//simplify bullet name for Filterts
					bulletData = (ACBulletData)_map[bulletFullName];
					if (bulletData == null) {
						// The prefixed name is resolved below the configured data folder with
						// ".ini" appended.
						string fullPath = Path.Combine(WW2Options.Instance.Path.WW2_DATA, bulletFullName + ".ini");
						SectFileParser parser = new SectFileParser(fullPath);
						ISection iSect = parser.GetSection("Base");
						string shortName = SectFileParser.GetString(iSect, "Name", null);
						bulletData = new ACBulletData(bulletFullName, shortName);
						iSect = parser.GetSection("Properties");
						// A failed load returns null and caches nothing, so the next request reads
						// the file again.
						if (!bulletData.LoadFromIni(iSect)) {
							return null;
						}
						_map[bulletFullName] = bulletData;
					}
				}
			}
			return bulletData;
		}
		/// <summary>
		/// Private, so instances come only from the caching method above.
		/// </summary>
		ACBulletData(string fullName, string shortName) {
			this._fullName = fullName;
			this._shortName = shortName;
		}

		//load from ini
		private bool LoadFromIni(ISection iSect) {
			if (iSect != null) {
				_aiAmmoType = AmmoParser.Parse(SectFileParser.GetString(iSect, "AiAmmoType", ""));
				_massa = SectFileParser.GetFloat(iSect, "massa", 1.0f); ;
				// Stored multiplied by 1000, so the default 0.00762 becomes 7.62. The later 0.001
				// tests compare against this scaled value.
				_kalibr = SectFileParser.GetFloat(iSect, "kalibr", 0.00762f) * 1000.0f;

				_timeLife = SectFileParser.GetFloat(iSect, "lifeTime", 10.0f);
				// Any nonzero integer means true, including the default 1.
				_explodeTimeout = (SectFileParser.GetInt(iSect, "explodeTimeOut", 1) != 0);
				_alignSpeed = SectFileParser.GetFloat(iSect, "alignSpeed", 1.0f);
				_solidPower = SectFileParser.GetFloat(iSect, "solidPower", 1.0f);
				_splashPower = SectFileParser.GetFloat(iSect, "splashPower", 0.0f);
				_splashRadius = SectFileParser.GetFloat(iSect, "splashRadius", 0.0f);
				_fragmentPower = SectFileParser.GetFloat(iSect, "fragmentPower", 0.0f);
				_fragmentRadius = SectFileParser.GetFloat(iSect, "fragmentRadius", 0.0f);
				_firePower = SectFileParser.GetFloat(iSect, "firePower", 0.0f);
				_cumulativePower = SectFileParser.GetFloat(iSect, "cumulativePower", 0.0f);
				_cumulativePenetration = SectFileParser.GetFloat(iSect, "cumulativePenetration", 0.0f);
				_cumulativeRadius = SectFileParser.GetFloat(iSect, "cumulativeRadius", 0.0f);
				_traceMesh = SectFileParser.GetString(iSect, "traceMesh", null);
				_traceTrail = SectFileParser.GetString(iSect, "traceTrail", null);

				_PierceEffects = SectFileParser.GetString(iSect, "PierceEffects", null);
				_ExplosionEffects = SectFileParser.GetString(iSect, "ExplosionEffects", null);

				if (_PierceEffects == null && _kalibr > 0.001) {
					Trace.TraceError("PierceEffects not found in \"" + iSect.Parent.FileName + "\"");
				}
				// Smoke ammo is exempt. For other ammo, a missing explosion effect is reported
				// only when some splash, fragment or cumulative power is positive.
				if (_ExplosionEffects == null && _aiAmmoType != Ammo.SMOKE) {
					if (_splashPower > 0 || _fragmentPower > 0 || _cumulativePower > 0) {
						Trace.TraceError("ExplosionEffects not found in \"" + iSect.Parent.FileName + "\"");
					}
				}

				_PierceSounds = SectFileParser.GetString(iSect, "PierceSounds", null);
				_ExplosionSounds = SectFileParser.GetString(iSect, "ExplosionSounds", null);

				if (_PierceSounds == null && _kalibr > 0.001) {
					Trace.TraceError("PierceSounds not found in \"" + iSect.Parent.FileName + "\"");
				}

				// Unlike the effects check above, this one does not exempt smoke ammo.
				if (_ExplosionSounds == null) {
					if (_splashPower > 0 || _fragmentPower > 0 || _cumulativePower > 0) {
						Trace.TraceError("ExplosionSounds not found in \"" + iSect.Parent.FileName + "\"");
					}
				}

				// Missing effects or sounds still count as a successful load.
				return true;
			} else {
				Trace.TraceError("Section [Properties] not found in \"" + _fullName + "\"");
				return false;
			}
		}
	}
}
