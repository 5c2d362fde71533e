/*
 * Loads ammunition parameters from a section of a parsed section file and caches one descriptor
 * per file and section name. GetOrCreateACAmmoDescriptor builds the cache key, creates a
 * descriptor when the key is missing and fills it through LoadFromIni. LoadFromIni reads speed,
 * distance and penetration tables, the sign type, detonator timing and aiming distances, using a
 * default for each absent key. Only the aiming distances and the bullet data have accessors.
 */
namespace Editor.JavaClasses
{
	using System;
	using System.Collections;
    using System.Diagnostics;

    using Editor.Utils;

	using Editor.SectFile;

	public class ACAmmoDescriptor 
	{
		private static readonly Hashtable _map = new Hashtable();
		
		private string _fullName;
		private string _shortName;
		private string _guiName;
		private ACBulletData _bulletProp;
		private float[] _distance;
		private float[] _distanceHistorical;
		private float[] _armor;
		private float _bulletKV;
		private float _bulletAG;
		private float _speed;
		private float _dispersion;
		private float _detonationTimeMin;
		private float _detonationTimeMax;
		private float _shootMinDist;
		private float _shootMaxDist;
		private float _shootHistDist;
		private float _plungingMinDist;
		private float[] _plungingMaxDist;
		private float[] _plungingSpeed;
		private float[] _plungingDispersion;
        protected bool _canShootGeneric;
        protected bool _canShootPlunging;

        public static ACAmmoDescriptor GetOrCreateACAmmoDescriptor(SectFileParser ini, string ammoDescrShortName)
		{
			// A null parser or name returns null without touching the cache.
			ACAmmoDescriptor ret = null;
			if(ini != null && ammoDescrShortName != null)
			{
				// The key joins the file name and short name with '#' and is normalized by
				// JavaPath.Prepare, so the same section name in two files gives two descriptors.
				string key = JavaPath.Prepare(ini.FileName + "#" + ammoDescrShortName);
				ret = (ACAmmoDescriptor)_map[key];
				if(ret == null)
				{
					// The section is looked up by the name as passed, and only afterwards is the
					// name normalized for storing.
					ISection iSect = ini.GetSection(ammoDescrShortName);
					ammoDescrShortName = JavaPath.Prepare(ammoDescrShortName);
					ret = new ACAmmoDescriptor(key, ammoDescrShortName);
					// Loading runs before the descriptor enters the cache, so if LoadFromIni
					// throws, nothing is cached for that key.
					ret.LoadFromIni(iSect);
					_map[key] = ret;
				}
			}
			return ret;
		}
		
		private ACAmmoDescriptor(string fullName, string shortName)
		{
			_fullName = fullName;
			_shortName = shortName;
		}
		
		private bool LoadFromIni(ISection iSect)
		{
			_guiName = iSect.Name.Replace('\\', '/');
			_speed = SectFileParser.GetFloat(iSect, "Speed", 0);
			_distance = SectFileParser.GetFloatArray(iSect, "Lines", new float[0]);  
			_distanceHistorical = SectFileParser.GetFloatArray(iSect, "LinesH", new float[0]); 
			_armor = SectFileParser.GetFloatArray(iSect, "Penetration", new float[0]); 
			// The sign type is compared ignoring case. Any value other than the three known ones
			// leaves both shoot flags false, which is their default, and only traces an error.
			string signType = SectFileParser.GetString(iSect, "SignType", "BOTH");	// Can be GENERIC/PLUNGING/BOTH
			if(signType.Equals("GENERIC", StringComparison.InvariantCultureIgnoreCase))
			{
				_canShootGeneric = true;
				_canShootPlunging = false;
			}
			else if(signType.Equals("PLUNGING", StringComparison.InvariantCultureIgnoreCase))
			{
				_canShootGeneric = false;
				_canShootPlunging = true;
			}
			else if(signType.Equals("BOTH", StringComparison.InvariantCultureIgnoreCase))
			{
				_canShootGeneric = true;
				_canShootPlunging = true;
			}
			else
                System.Diagnostics.Trace.TraceError("Invalid sign type for bullet <" + _fullName + "> in <" + iSect.Parent.FileName + ">");
			// Bullet data is looked up by the normalized short name alone, not by the
			// file-qualified key.
			_bulletProp = ACBulletData.GetOrCreateACBulletData(_shortName);
			float[] detonatorArr = SectFileParser.GetFloatArray(iSect, "Detonator", null);	// array of floats
			// A missing or empty Detonator array leaves both times at 0. A one-element array such
			// as [2.5] sets only the minimum, giving min 2.5 and max 0.
			if(detonatorArr != null && detonatorArr.Length > 0)
			{	// Time of fuse-bomb action
				_detonationTimeMin = detonatorArr[0];
				if(detonatorArr.Length > 1)
					_detonationTimeMax = detonatorArr[1];
			}

			_bulletKV = SectFileParser.GetFloat(iSect, "BulletKV", 0);
			// When a key is absent the defaults are gravity -9.8, an aiming range from 10 to 80,
			// and -1 for HistMaxDist.
			_bulletAG = SectFileParser.GetFloat(iSect, "BulletAG", -9.8f);
			_shootMinDist = SectFileParser.GetFloat(iSect, "aimMinDist", 10);
			_shootMaxDist = SectFileParser.GetFloat(iSect, "aimMaxDist", 80);
			_shootHistDist = SectFileParser.GetFloat(iSect, "HistMaxDist", -1);

			return true;
		}


		#region accessor methods
		public float ShootMinDist{get{return _shootMinDist;}}
		public float ShootMaxDist{get{return _shootMaxDist;}}
		public float ShootHistDist{get{return _shootHistDist;}}
		public ACBulletData BulletProp{get{return _bulletProp;}}
		#endregion
	}
}
