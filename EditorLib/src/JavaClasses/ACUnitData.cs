/*
 * Loads and caches the data of one unit folder below the game data folder. getOrCreateACUnitData
 * is the entry point: it applies the DLC check, looks the folder up in a static cache, and
 * otherwise reads the unit ini through LoadFromIni, caching only units that load. LoadFromIni
 * fills the base values, animator, move type and transmission, plus the hierarchy for some unit
 * classes. The part list, skins and localized names are built only on first use. Unit kinds are
 * told apart by the integer class from EntityCreator: 6 for vehicles, 1 for item containers and 7
 * for humans.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Collections;

using Editor.Configuration.WW2Project;
using Editor.Utils;

namespace Editor.JavaClasses
{
	/// <summary>
	/// Unit info loaded from the units folder.
	/// </summary>
	public class ACUnitData
	{
		private readonly string _dirName;

		private Localization.StringItem _localName;
		private Localization.StringItem _localNameShort;

		private string _fullName;
		private int _unitClass;
		private string _systemName;
		private bool _isTempDetachment;
		private AITypesUnit _aiType;
		private int _cost;
		private bool _isUserUnit;

		private float _mass;
		private string _meshName;

		private string _smallDetachmentIconPath;
		private string _bigDetachmentIconPath;

		VisibPreset _visibPreset;
		float _magnification;

		public ACHier _achier;
		/// <summary>
		/// There is one sound key per entry. soundPresets has the same length and holds each key's
		/// value at the same index, or null when the key is absent.
		/// </summary>
		static readonly string[] _soundVarNames = new string[] {
                                                              "SoundBrake"
                                                          };
		string[] _soundPresets;

		ClassificationTypes _unitClassification;

		Country _country;

		//- ##### Nested objects in some case never loaded -> lazy initialization #####  -
		ACUnitPartList _partList;
		// - ####  HookInfoIcon ####     -
		string _hookInfoIcon;
		// - ####  HookTargetIcon ####  -
		string _hookTargetIcon;
		//----------------------
		string[] _scripts;
		// - ####  ANIMATOR  ####  -
		// types of animator required ( 0=human | 1=crew | 2=mesh )
		int _animator;
		// specific crew only
		// -
		string _shell;
		string _MeshMap;
		bool _meshCopy;
		string _dieEffect;
		// - ####  MOVE TYPE ####  -
		bool _useGround;
		int _moveType;
		bool _absVert;
		// specific only if hasTransmission == true
		// -
		float[] _transmK;
		float[] _transmMoveMax;
		float _transmFriction;
		float _transmAccScale;
		float _transmHitScale;
		float _transmShootScale;
		float _transmNoiseFreq;
		float _transmNoiseAmplMax;
		float _transmNoiseAmplMin;
		float _transmNoiseScale;
		//
		bool _hasTransmission;
		ACSkinsData _acSkinData;
		bool _acSkinDataInitted;

		float _power;

		float _speedRoad;
		float _heardRangeMove;

		string _selectMarkerPresetName;
		string _regimentName;
		bool _bGrenade;

		public static ACUnitData getOrCreateACUnitData(string fullIniName)
		{
			ACUnitData data = null;
			// A null name gives null.
			if (fullIniName != null)
			{
                //check dlc
                object dlcID = SFS.DLC.getEntityGUID(fullIniName);
                // The DLC check runs on the name as given, before any cache lookup, so a
                // disallowed unit is refused even when it is cached.
                if (!SFS.DLC.isAllowed(dlcID))
                {
                    return null;
                }

				// first compare Path as it is in the mission xml, which could have lots of slashes at the beginning
				data = (ACUnitData)map[fullIniName];
				// The first lookup uses the raw name. Only on a miss is the JavaPath.Prepare form
				// tried, and the cache stores units under that prepared form alone.
				if (data == null)
				{
					// only attempt to prepare path if the first path fails to find an object
					fullIniName = JavaPath.Prepare(fullIniName);
					data = (ACUnitData)map[fullIniName];
					if (data == null)
					{
						data = new ACUnitData(fullIniName);
						// A failed load is not cached, so the next call reads the file again.
						if (!(data.LoadFromIni()))
						{
							return null;
						}
						map[fullIniName] = data;
					}
				}
			}
			return data;
		}

		public ACUnitData()
		{
            // This constructor only sizes the sound slots; it sets no name and loads nothing.
            _soundPresets = new string[_soundVarNames.Length];
		}

		/// <summary>
		/// Reads the unit ini below the game data folder. It returns false when the [Base]
		/// section is missing or reading the unit fails.
		/// </summary>
		bool LoadFromIni()
		{
			try
			{
				string fullFile = Path.Combine(_fullName, JavaPaths.ENTITY_UNIT_WO_DELIMITER);
				string fullFilePath = Path.Combine(WW2Options.Instance.Path.WW2_DATA, fullFile);

				Editor.SectFile.SectFileParser parser = new Editor.SectFile.SectFileParser(fullFilePath);
				Editor.SectFile.ISection iSect;

				iSect = parser.GetSection("Base");
				if (iSect == null)
				{
					Trace.TraceError("ACUnitData.LoadFromIni(): Loading failed: " + fullFilePath);
					return false;
				}

                _unitClass = EntityCreator.getClassByClassName(iSect.GetValue("Class", null));

                _systemName = iSect.GetValue("Name", "NONAME");

				string strCountry = iSect.GetValue("Country", null);
				_country = CountryParser.Parse(strCountry);
				// When the Country key is missing or not recognized, the parent folder name
				// decides. For tempItemContainerFullName that folder is "any".
				if (_country == Country.UNKNOWN)
				{
					_country = CountryParser.Parse(Path.GetFileName(Path.GetDirectoryName(_fullName)));
				}

				string strClass = iSect.GetValue("Classification", "");
				_unitClassification = ClassificationTypesParser.Parse(strClass);

				_aiType = AITypesUnitParser.Parse(iSect.GetValue("AIType", ""));

				_cost = Editor.SectFile.SectFileParser.GetInt(iSect, "Cost", 0);

				// Only GuiType "Plane", in any letter case, makes a unit not a user unit; a
				// missing key counts as a user unit.
				_isUserUnit = !iSect.GetValue("GuiType", "").Equals("Plane", StringComparison.InvariantCultureIgnoreCase);

				// Mass defaults to 80 when the key is absent.
				_mass = parser.GetFloat(iSect.Name, "Mass", 80F);
				_meshName = iSect.GetValue("MeshName", null);

				_hookInfoIcon = iSect.GetValue("HookInfoIcon", null);
				_hookTargetIcon = iSect.GetValue("HookTargetIcon", null);

				_visibPreset = VisibPreset.getPreset(Editor.SectFile.SectFileParser.GetString(iSect, "VisibilityType", "Item"));

				for (int i = 0; i < _soundVarNames.Length; i++)
				{
					soundPresets[i] = Editor.SectFile.SectFileParser.GetString(iSect, _soundVarNames[i], null);
				}

				// Animator####################
				// convert string to number enumerators for faster comparison later
				strClass = iSect.GetValue("Animator", "None");
				// The Animator text becomes a number for later comparisons: Human gives 0, Crew 1,
				// Mesh 2, and "None" or anything else gives -1.
				_animator = -1;
				if (strClass.Equals("Human", StringComparison.InvariantCultureIgnoreCase))
					_animator = 0;
				else if (strClass.Equals("Crew", StringComparison.InvariantCultureIgnoreCase))
					_animator = 1;
				else if (strClass.Equals("Mesh", StringComparison.InvariantCultureIgnoreCase))
					_animator = 2;

				_dieEffect = iSect.GetValue("dieEffect", null);

				iSect = parser.GetSection("Animator");
				if (iSect == null)
				{
					// A missing [Animator] section is warned about only for AI types outside this
					// list. In either case _shell, _MeshMap and _meshCopy stay unset.
					if (_aiType != AITypesUnit.UNKNOWN &&
						_aiType != AITypesUnit.HUMAN &&
						_aiType != AITypesUnit.ARTSUPPORT &&
						_aiType != AITypesUnit.DETACHMENT &&
						_aiType != AITypesUnit.PLANE)
					{
						// exclusions because they dont have crew animations
						Trace.TraceWarning("AnimatorFactory.CreateAnimator:  Crew Animator load faild  -> section [Animator] not present in unit " + _fullName);
					}
				}
				else
				{

					_shell = iSect.GetValue("Shell", "");
					_MeshMap = iSect.GetValue("MeshMap", "");
					_meshCopy = Editor.SectFile.SectFileParser.GetBool(iSect, "MeshCopy", false);
				}

				iSect = parser.GetSection("MoveType");
				if (iSect != null)
				{
					_useGround = Editor.SectFile.SectFileParser.GetBool(iSect, "UseGround", false);
					strClass = iSect.GetValue("Class", null);
					if (strClass == null)
					{
						// Class 8 units and fortifications may omit Class without an error; all of
						// them still get GROUND.
						if (_unitClass != 8 && _unitClassification != ClassificationTypes.fortification)
						{
							Trace.TraceError("ACUnitData.LoadFromIni(): no Class in section [MoveType], assuming GROUND, unit: " + _fullName);
						}
						_moveType = 1;
					}
					else
					{
						// GROUND and any unrecognized text give 1, FLY gives 3, TOSS gives 4 and
						// NONE gives 0.
						_moveType = 1;
						if (strClass.Equals("GROUND", StringComparison.InvariantCultureIgnoreCase))
							_moveType = 1;
						else if (strClass.Equals("FLY", StringComparison.InvariantCultureIgnoreCase))
							_moveType = 3;
						else if (strClass.Equals("TOSS", StringComparison.InvariantCultureIgnoreCase))
							_moveType = 4;
						else if (strClass.Equals("NONE", StringComparison.InvariantCultureIgnoreCase))
							_moveType = 0;
					}

					_absVert = Editor.SectFile.SectFileParser.GetInt(iSect, "AbsoluteVertical", 0) == 1;
					_hasTransmission = false;

					Editor.SectFile.ISection iSect2;
					// With transmPreset set, the values come from the named section of
					// transmission.ini and the hasTransmission key is ignored. A preset that is
					// not found means no transmission. Without transmPreset, both hasTransmission
					// and the values come from [MoveType].
					string prefix = iSect.GetValue("transmPreset", null);
					if (prefix != null)
					{
						Editor.SectFile.SectFileParser parserTrans = new Editor.SectFile.SectFileParser(Path.Combine(WW2Options.Instance.Path.WW2_DATA, transmPresetIniName));
						iSect2 = parserTrans.GetSection(prefix);
						if (iSect2 == null)
						{
                            Trace.TraceError("ACUnitData.LoadFromIni(): Transmission preset <" + prefix + "> not found in <" + parser.FileName + ">.");
							_hasTransmission = false;
						}
						else
						{
							_hasTransmission = true;
						}
					}
					else
					{
						_hasTransmission = Editor.SectFile.SectFileParser.GetBool(iSect, "hasTransmission", false);

						iSect2 = iSect;
					}
					// Missing keys take the defaults shown, for example friction 0.95 and a noise
					// amplitude of 5 to 15. transmK and transmMoveMax stay null when absent.
					if (_hasTransmission)
					{
						_transmK = Editor.SectFile.SectFileParser.GetFloatArray(iSect2, "transmK", null);
						_transmMoveMax = Editor.SectFile.SectFileParser.GetFloatArray(iSect2, "transmMoveMax", null);

						_transmFriction = Editor.SectFile.SectFileParser.GetFloat(iSect2, "transmFriction", 0.95F);
						_transmAccScale = Editor.SectFile.SectFileParser.GetFloat(iSect2, "transmAccScale", 0.2F);
						_transmHitScale = Editor.SectFile.SectFileParser.GetFloat(iSect2, "transmHitScale", 0.2F);
						_transmShootScale = Editor.SectFile.SectFileParser.GetFloat(iSect2, "transmShootScale", 0.2F);
						_transmNoiseScale = Editor.SectFile.SectFileParser.GetFloat(iSect2, "transmNoiseScale", 1.0F);
						_transmNoiseFreq = Editor.SectFile.SectFileParser.GetFloat(iSect2, "transmNoiseFreq", 1.0F);
						_transmNoiseAmplMax = Editor.SectFile.SectFileParser.GetFloat(iSect2, "transmNoiseAmplMax", 15F);
						_transmNoiseAmplMin = Editor.SectFile.SectFileParser.GetFloat(iSect2, "transmNoiseAmplMin", 5F);
					}
				}
				else
				{
					// As with a missing Class key, class 8 units are not reported here.
					if (_unitClass != 8)
					{
						Trace.TraceError("ACUnitData.LoadFromIni(): section [MoveType] not found, assuming type GROUND, unit: " + _fullName);
					}
					_moveType = 1;
				}

				// Only classes 6, 1 and 5 load an ACHier hierarchy.
				if (_unitClass == 6 ||
					_unitClass == 1 ||
					_unitClass == 5)
				{
					_achier = new ACHier(_fullName);
					_achier.LoadFromIni();
				}
			}
			catch (Exception ex)
			{
				// Any exception is traced and makes the load fail, which keeps the unit out of the
				// cache; fields set before the exception keep their values.
				Trace.TraceError("ACUnitData.LoadFromIni(): Loading failed: " + _fullName + ": " + ex.Message);
				return false;
			}
			return true;
		}

		public string LocalName
		{
			get
			{
				if (_localName == null)
				{
					// Created once, on first read, from LocalKey, with the system name as the
					// fallback text.
					_localName = Localization.Localized.Table.CreateStringItem(LocalKey, _systemName, false);
				}
				return _localName.Value;
			}
		}

		public string LocalShortName
		{
			get
			{
				if (_localNameShort == null)
				{
					// The key is LocalKey plus ".Short" and the fallback is LocalName, so a
					// missing short entry shows the full local name.
					_localNameShort = Localization.Localized.Table.CreateStringItem(LocalKey + ".Short", LocalName, false);
				}
				return _localNameShort.Value;
			}
		}

		public string LocalKey
		{
			get
			{
				ClassificationTypes classificationTypes = unitClassification;
				string prefix = ClassificationTypesParser.GetName(classificationTypes);
				// The classification part comes from ClassificationTypesParser, while the country
				// part is the Country enum value's own name, so the key has the form
				// "<classification name>.<Country value>.<Name key>".
				return prefix + "." + country + "." + _systemName;
			}
		}

		public string DirName
		{
			get { return _dirName; }
		}

		public string meshName
		{
			get { return _meshName; }
		}

		public string[] soundPresets
		{
			get { return _soundPresets; }
		}


		public int unitClass
		{
			get { return _unitClass; }
		}

		public string fullName
		{
			get { return _fullName; }
		}

		public VisibPreset visibPreset
		{
			get { return _visibPreset; }
		}

		public bool IsUserUnit
		{
			get { return _isUserUnit; }
		}

		public AITypesUnit aiType
		{
			get { return _aiType; }
		}

		public ClassificationTypes unitClassification
		{
			get { return _unitClassification; }
		}

		public Country country
		{
			get { return _country; }
		}

		public int Cost
		{
			get { return _cost; }
		}

        public bool IsVehicle()
        {
            return unitClass == 6;
        }


		public bool IsItemContainer
		{
			get
			{
				return unitClass == 1;
			}
		}


        public bool IsHuman()
        {
            return unitClass == 7;
        }

		/// <summary>
		/// For class == 6, skins are loaded only when needed.
		/// </summary>
		public ACSkinsData getACSkinData()
		{
			//initialize only when needed
			if (!_acSkinDataInitted)
			{
				if (_unitClass == 6)
				{
					// Only class 6 units read their skins; for other units the empty ACSkinsData
					// made in the constructor is returned. The flag is set either way, so this
					// block runs only once.
					_acSkinData.LoadFromIni(this);
				}
				_acSkinDataInitted = true;
			}
			return _acSkinData;
		}

		public ACUnitPartList getPartList()
		{
			//initialize only when needed
			if (_partList == null)
			{
				// Assigned before the parts load, so later calls return this same list without
				// reloading it.
				_partList = new ACUnitPartList();

				Editor.SectFile.SectFileParser sectFileParser = null;

				string fullFile = Path.Combine(_fullName, JavaPaths.ENTITY_UNIT_WO_DELIMITER);

				// If the unit file fails to open, the parser stays null, and LoadParts receives
				// null.
				try
				{
					sectFileParser = new Editor.SectFile.SectFileParser(Path.Combine(WW2Options.Instance.Path.WW2_DATA, fullFile));
				}
				catch (Exception) // file not found, then dont bother and catch silently
				{
				}


				Editor.SectFile.SectFileParser sectFileParserParts = null;

				// The separate parts file is opened only for classes 6, 7, 8 and 1. For other
				// classes, or when opening fails, the parts parser stays null.
				if (_unitClass == 6 || _unitClass == 7 ||
					_unitClass == 8 || _unitClass == 1)
				{
					try
					{
						string partsFile = Path.Combine(_fullName, JavaPaths.UNIT_Parts_WO_DELIMITER);
						sectFileParserParts = new Editor.SectFile.SectFileParser(Path.Combine(WW2Options.Instance.Path.WW2_DATA, partsFile));
					}
					catch (Exception)
					{

					}
				}

				_partList.LoadParts(this, sectFileParser, sectFileParserParts);
			}
			return _partList;
		}

		private ACUnitData(string name)
		{
			this._fullName = name;
			this._acSkinData = new ACSkinsData();

			// The last path segment of the name, for example "ammosack" for
			// tempItemContainerFullName.
			_dirName = Path.GetFileName(name);

            _soundPresets = new string[_soundVarNames.Length];
		}

		public const string tempItemContainerFullName = "data/units/container/any/ammosack";
        public const string transmPresetIniName = "data/settings/transmission.ini";

		/// <summary>
		/// Cache of loaded units, shared by all callers and keyed by path. Hashtable's default
		/// comparer makes these keys case-sensitive.
		/// </summary>
		private static readonly Hashtable map = new Hashtable();

		public const int MAX_VOLUMES = 10;
		public const string VOLUME_DEFAULT_NAME = "--unknown--";
		public const string VOLUME_NONE_NAME = "--none--";
		public const int VOLUME_DEFAULT_COLOR = -1;
		public const int VOLUME_NONE_COLOR = -6250336;
		private IList _volumes;
	}
}
