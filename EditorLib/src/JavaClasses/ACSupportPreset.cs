/*
 * Loads support-call presets from the support ini under the game data path into a static table
 * keyed by lowercase section name. LoadSupports creates one preset per section and keeps it only
 * when LoadFromIni returns true. LoadFromIni throws on an unknown unit, which stops the loop for
 * the remaining sections. GetOrCreatePreset looks names up in that table and retries once with the
 * name passed through JavaPath.Prepare. Static helpers map support type names to integer codes,
 * map codes back to trigger names, and classify codes as artillery or aviation.
 */
using System;
using System.IO;
using System.Collections;

using Editor.Conditions;
using Editor.Configuration.WW2Project;
using Editor.Configuration; 
using Editor.Localization;
using Editor.SectFile;
using Editor.Xml;

using Editor.Utils;

namespace Editor.JavaClasses
{
	/// <summary>
	/// Summary description for ACSupportPreset.
	/// </summary>
	public class ACSupportPreset
	{
		/// <summary>
		/// Filled by LoadSupports. The keys are lowercase section names.
		/// </summary>
		private static readonly Hashtable map = new Hashtable();
		public const string supportIniFileName = "data/Settings/support.ini";
		public const int TYPE_ARTILLERY = 0;
		public const int TYPE_MORTAR = 1;
		public const int TYPE_RECON_PLANE = 2;
		public const int TYPE_BOMBER_PLANE = 3;
		public const int TYPE_FIGHTER_PLANE = 4;
		public const int TYPE_ATTACK_PLANE = 5;
		public const int TYPE_JET_MORTAR = 6;
		/// <summary>
		/// The number of type codes (0 through 6), not a type itself.
		/// </summary>
		public const int TYPE_TOTAL = 7;


		private Editor.Localization.StringItem _localName; 
		private int _type;

		private string _planeScript;
		private ACUnitData _unitData;
		private IList _backpackSets;
		private string _signalEffect;

		private int _defCallsCount;
		private int _defAmmoCount;
		private int _defUnitsCount;

		private float _defTimeout;
		private float _defDelay;
		private float _defCalldown;

		private string _fullName;
		private IList _formation;

 
		public float defTimeout
		{
			get { return _defTimeout; }
		}

		 
		public float defCalldown
		{
			get { return _defCalldown; }
		}

		public int defCallsCount
		{
			get { return _defCallsCount; }
		}

		public float defDelay
		{
			get { return _defDelay; }
		}

		public static void LoadSupports()
		{
			string fileName = Path.Combine(WW2Options.Instance.Path.WW2_DATA, supportIniFileName);
			var parser = new SectFileParser(fileName);
			var sects = parser.GetSections();
			foreach (var sect in sects)
			{
				// Lowercased so lookups do not depend on section case. A later section with the
				// same name replaces the earlier one.
				string name = sect.Name.ToLower();

				var support = new ACSupportPreset(name);
				if (support.LoadFromIni(sect))
				{
					map[name] = support;
				}
			}
		}

		private ACSupportPreset(string fullName)
		{
			_formation = new ArrayList();
			this._backpackSets = new ArrayList();
			_fullName = fullName;
		} 

		public ACUnitData UnitData
		{
			get { return _unitData; }
		}

		public int Type
		{
			get { return _type; }
		}

		public string LocalName
		{
			get
			{
				if (_localName == null)
				{
					// Built on first access from the key "Support." plus the full name, then
					// cached.
					_localName = Localized.Table.CreateStringItem("Support." + _fullName, _fullName, false);  
				}
				return _localName.Value;
			}
		}

		public string FullName
		{
			get { return _fullName; }
		}

		public static Hashtable All
		{
			get { return map; }
		}

		public static ACSupportPreset GetOrCreatePreset(String fullIniName)
		{
			ACSupportPreset result = null;
			if (fullIniName == null)
			{
				return result;
			}

			// A Hashtable string lookup is case-sensitive, so this first try only succeeds with
			// the lowercase name.
			result = (ACSupportPreset) map[fullIniName];
			if (result == null)
			{
				// reformat name and search
				fullIniName = JavaPath.Prepare(fullIniName);
				result = (ACSupportPreset) map[fullIniName];
			}
			return result;
		}

		private bool LoadFromIni(ISection sect)
		{
			if (sect == null)
			{
				// A null section throws instead of returning false.
				throw new ApplicationException("Unknown section name" + _fullName);
			}

			// try to read type
			_type = getTypeFromName(SectFileParser.GetString(sect, "SupportType", "Artillery"));

			// A missing count defaults to 1. An unrecognized SupportType sets _type to -1.
			_defCallsCount = SectFileParser.GetInt(sect, "NumberOfCalls", 1);
			_defUnitsCount = SectFileParser.GetInt(sect, "NumberOfUnits", 1);

			// parse Formation keys
			var KeyIsFormation = new KeyIsFormationCondition();
			// Collects every key named Formation, in any case. Each value is split and parsed into
			// a four-float entry, and missing positions stay 0.
			string[] formations = SectFileParser.GetValues(sect, KeyIsFormation, null);
			if (formations != null)
			{
				foreach (string formation in formations)
				{
					float[] values = new float[4];
					string[] splitted = SectFileParser.StringArrayFromString(formation);
					for (int i = 0; i < splitted.Length; i++)
					{
						values[i] = float.Parse(splitted[i]);
					}
					_formation.Add(values);
				}
			}

			string[] backs;
			ACBackpackSet set;
			int j;
			string unitName = SectFileParser.GetString(sect, "UnitName", "");
			// The unit name gets the Data\Units\ prefix before lookup. An unknown unit throws
			// rather than returning false.
			string unitNameFull = JavaPath.AddPrefix(@"Data\Units\", unitName);
			this._unitData = ACUnitData.getOrCreateACUnitData(unitNameFull);
			if (_unitData == null)
			{
				throw new ApplicationException("Unknown UnitData " + unitNameFull + " in supports.ini, [" + this._fullName + "]");
			}

			_signalEffect = SectFileParser.GetString(sect, "SignalEffect", null);

			// Defaults are Delay 5, Timeout 10 and Calldown 20.
			_defDelay = SectFileParser.GetFloat(sect, "Delay", 5);
			_defTimeout = SectFileParser.GetFloat(sect, "Timeout", 10);
			_defCalldown = SectFileParser.GetFloat(sect, "Calldown", 20);
			checkTimes(sect.Name, _defTimeout, _defCalldown, _defDelay);
				string[] keyes = SectFileParser.GetKeys(sect);
				foreach (string key in keyes)
				{
					if (key.StartsWith("BackpackSet"))
					{
						backs = SectFileParser.GetStringArray(sect, key, new string[0]);
						// The list is cleared for each BackpackSet key, so only the last such key
						// in the section determines the result.
						this._backpackSets.Clear();
						for (int i = 0; i < backs.Length; i++)
						{
							set = this._unitData.getPartList().getACBackpackSetByName(backs[i]);
							if (set != null)
							{
								// createIItemCounts fills the shared static scratch list. Its
								// items are copied and the list is cleared before the next set.
								set.createIItemCounts(tmpItemCounts);
								for (j = 0; j < tmpItemCounts.Count; j++)
								{
									this._backpackSets.Add(tmpItemCounts[j]);
								}
								tmpItemCounts.Clear();
							}
						}
					}
				}
				return true; 
		}

		/// <summary>
		/// Static, so every preset's LoadFromIni uses this same scratch list.
		/// </summary>
		private static ArrayList tmpItemCounts = new ArrayList();
		private class KeyIsFormationCondition : IStringCondition
		{
			public bool ItemMatchesCondition(String Item)
			{
				// A case-insensitive exact match: "formation" matches, but "Formation1" does not.
				return Item.Equals("Formation", StringComparison.InvariantCultureIgnoreCase);
			}
		} 
  
		public static void checkTimes(String text, float timeout, float calldown, float delay)
		{  
		}

		/// <summary>
		/// Matching is case-sensitive. "Artillery" gives 0 but "ARTILLERY" gives -1, and both
		/// "Attack" and "BATTLEPLANE" give 5.
		/// </summary>
		public static int getTypeFromName(String name)
		{
			/* artillery call types are:
			ARTILLERY
			MORTAR
			JETMORTAR
			BOMBER
			RECON
			FIGHTER
			BATTLEPLANE			
			*/
			if (name.Equals("Artillery"))
			{
				return TYPE_ARTILLERY;
			}
			else if (name.Equals("Mortar"))
			{
				return TYPE_MORTAR;
			}
			else if (name.Equals("Recon"))
			{
				return TYPE_RECON_PLANE;
			}
			else if (name.Equals("Bomber"))
			{
				return TYPE_BOMBER_PLANE;
			}
			else if (name.Equals("Fighter"))
			{
				return TYPE_FIGHTER_PLANE;
			}
			else if (name.Equals("Attack") || name.Equals("BATTLEPLANE"))
			{
				return TYPE_ATTACK_PLANE;
			}
			else if (name.Equals("JetMortar"))
			{
				return TYPE_JET_MORTAR;
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// Returns uppercase trigger names, and any other code, such as -1, gives "NONE". Of these
		/// names only "BATTLEPLANE" maps back through getTypeFromName, because that method compares
		/// case-sensitively.
		/// </summary>
		public static String getNameFromTypeForTrigger(int type)
		{
			if (type == TYPE_FIGHTER_PLANE)
			{
				return "FIGHTER";
			}
			else if (type == TYPE_ATTACK_PLANE)
			{
				return "BATTLEPLANE";
			}
			else if (type == TYPE_BOMBER_PLANE)
			{
				return "BOMBER";
			}
			else if (type == TYPE_RECON_PLANE)
			{
				return "RECON";
			}
			else if (type == TYPE_ARTILLERY)
			{
				return "ARTILLERY";
			}
			else if (type == TYPE_MORTAR)
			{
				return "MORTAR";
			}
			else if (type == TYPE_JET_MORTAR)
			{
				return "JETMORTAR";
			}
			else
			{
				return "NONE";
			}
		}

		public bool isArtilleryType()
		{
			return isArtilleryType(_type);
		}

		public bool isAviationType()
		{
			return isAviationType(_type);
		}

		/// <summary>
		/// Codes 2 to 5 count as aviation and 0, 1 and 6 as artillery. The code -1 belongs to
		/// neither group.
		/// </summary>
		public static bool isAviationType(int type)
		{
			switch (type)
			{
				case ACSupportPreset.TYPE_RECON_PLANE:
				case ACSupportPreset.TYPE_BOMBER_PLANE:
				case ACSupportPreset.TYPE_FIGHTER_PLANE:
				case ACSupportPreset.TYPE_ATTACK_PLANE:
					return true;
			}

			return false;
		}

		public static bool isArtilleryType(int type)
		{
			switch (type)
			{
				case ACSupportPreset.TYPE_ARTILLERY:
				case ACSupportPreset.TYPE_MORTAR:
				case ACSupportPreset.TYPE_JET_MORTAR:
					return true;
			}
			return false;
		}
	}
}
