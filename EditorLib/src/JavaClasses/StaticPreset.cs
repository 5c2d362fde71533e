/*
 * Holds the settings of one static-object preset, read from and written back to a named section of
 * a sect file. The ISection constructor first chains to the name-only constructor, which sets
 * every default, and then overrides each field from its key. Enum-like keys are text in the file
 * and ints in memory. The Init* methods turn text into an int, returning -1 for unknown text, and
 * the Get*Name methods turn ints back into text for SaveToSect. Pixel lists are kept as 2×N jagged
 * arrays and stored as space-separated text. The two text/array converters share static scratch
 * buffers across all instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Editor.SectFile;
using Editor.SectFile.Conditions;
using Editor.SectFile.Section;

namespace Editor.JavaClasses {
    public class StaticPreset {
        /// <summary>
        /// Scratch buffer for PixelsToString. It is shared by every call and reset to length 0 at
        /// the start of each one, so its earlier contents never leak into a result.
        /// </summary>
        private static readonly StringBuilder tmpPixelToStringsBuilder = new StringBuilder();
        /// <summary>
        /// Scratch token list for StringToPixels. It is cleared both before parsing and in the
        /// finally block, so it is empty between calls.
        /// </summary>
        private static readonly IList<String> tmpStringToStringsArray = new List<String>();

        #region Constants

        public const int PLACEMENT_TYPE_REGULAR = 0;
        public const int PLACEMENT_TYPE_ABSOLUTEVERTICAL = 1;
        public const int PLACEMENT_TYPE_ALIGNONWATER = 2;
        /// <summary>
        /// Each *_COUNT constant is the last value plus one; here 2 + 1 = 3. Because the values run
        /// from 0 without gaps, the count equals the number of defined values.
        /// </summary>
        public const int PLACEMENT_TYPE_COUNT = PLACEMENT_TYPE_ALIGNONWATER + 1;

        public const int OBSTACLE_TYPE_NONE = 0;
        public const int OBSTACLE_TYPE_LIGHT = 1;
        public const int OBSTACLE_TYPE_NORMAL = 2;
        public const int OBSTACLE_TYPE_HEAVY = 3;
        public const int OBSTACLE_TYPE_COUNT = OBSTACLE_TYPE_HEAVY + 1;

        public const int PFSLOCK_TYPE_COLLISION = 0;
        public const int PFSLOCK_TYPE_FENCE = 1;
        public const int PFSLOCK_TYPE_PILLAR = 2;
        public const int PFSLOCK_TYPE_COUNT = PFSLOCK_TYPE_PILLAR + 1;

        public const int GROUND_TYPE_NONE = 0;
        public const int GROUND_TYPE_ALIVE = 1;
        public const int GROUND_TYPE_DEAD = 2;
        public const int GROUND_TYPE_ALL = 3;
        public const int GROUND_TYPE_COUNT = GROUND_TYPE_ALL + 1;

        public const int DAMAGE_TYPE_NONE = 0;
        public const int DAMAGE_TYPE_NORMAL = 1;
        public const int DAMAGE_TYPE_INVULNERABLE = 2;
        public const int DAMAGE_TYPE_COUNT = DAMAGE_TYPE_INVULNERABLE + 1;

        public const int DIEMETHOD_INSTANT = 0;
        public const int DIEMETHOD_FALL = 1;
        public const int DIEMETHOD_TIMED = 2;
        public const int DIEMETHOD_COUNT = DIEMETHOD_TIMED + 1;

        public const int GAME_TYPE_BRIDGE = 0;
        public const int GAME_TYPE_MONOSTATIC = 1;
        public const int GAME_TYPE_COMPLEXHOUSE = 2;
        public const int GAME_TYPE_GAMEHOUSE = 3;
        public const int GAME_TYPE_COUNT = GAME_TYPE_GAMEHOUSE + 1;

        #endregion

        #region Fields

        /// <summary>
        /// Used as the section header by SaveToSect. Outside the constructors, only
        /// ChangeSectionName changes it, and CopyTo does not copy it.
        /// </summary>
        private string _SectionName;

        /// <summary>
        /// Stored as a parsed Surface and exposed as text through ArmorMtl, so a name that does not
        /// parse is not kept as written.
        /// </summary>
        private Surface _surface;

        // Properties
        private float[] _Armor = new float[6];
        private float _Health;
        private int _PlacementType;
        /// <summary>
        /// Always three ints read as R, G, B by the EditorColor getter and written space-separated
        /// by SaveToSect. The constructor resets any other length to {255, 0, 0}.
        /// </summary>
        private int[] _editorColor;
        private int _ObstacleType;
        private int _pfsLockType;
        private int _GroundType;
        private int _GameType;
        private int _DamageType;
        private int _DieMethod = DIEMETHOD_INSTANT;
        private string _dieSoundPreset;
        private bool _fallAlign;
        /// <summary>
        /// Holds strings, lower-cased when loaded from the file. It stays null when the section has
        /// no FireEffect keys.
        /// </summary>
        private IList _fireEffects;
        private bool _isTransparent;
        private bool _isTransparentDead;
        private bool _isLOFTransparent;
        private bool _isLOFTransparentDead;
        private bool _isBulletTransparent;
        private bool _isBox;
        private bool _isRemoveOnDeath;
        private bool _isDecals;
        private bool _isMoved;
        private bool _useGround;
        private string _dieEffectName;
        private bool _isSnappable;
        /// <summary>
        /// A 2×N array in which [0] holds the first and [1] the second number of each pair. It is
        /// null when the key is absent or its text fails to parse.
        /// </summary>
        private int[][] _transparentLand;
        private int[][] _trenchPixels;
        private bool _isTransparentDirectOnly;
        private bool _eligibleForCover;
        private bool _eligibleForCoverAfterDeath;
        private bool _isVehicleAboveLandscape;

        // GroundType's extension
        protected string _groundPrefix;
        /// <summary>
        /// Written back unchanged by SaveToSect. The default matches the one set by the name-only
        /// constructor.
        /// </summary>
        protected string _barPrefix;
        protected string _ignorePrefix;

        #endregion

        #region Construct

        /// <summary>
        /// Chaining to the name-only constructor sets every default first, so fields that are only
        /// read when a key exists, such as _fireEffects, still hold a defined value. Each key read
        /// below uses the same default as that constructor.
        /// </summary>
        internal StaticPreset(ISection iSect) : this(iSect.Name) {
            _SectionName = iSect.Name;
            // Properties
            _surface = SurfaceParser.Parse(SectFileParser.GetString(iSect, "ArmorMtl", "").ToUpperInvariant());
            _Health = SectFileParser.GetFloat(iSect, "Health", 1.0f);
            // The Init* helpers return -1 for text they do not recognize. Each check below logs a
            // trace error and falls back to a fixed default, so a bad key never leaves a negative
            // type in the preset.
            _PlacementType = InitPlacementType(SectFileParser.GetString(iSect, "PlacementType", "regular"));
            if (_PlacementType < 0) {
                System.Diagnostics.Trace.TraceError("StaticTypePreset.ini - unknown type for PlacementType in preset [" +
                                                    iSect.Name + "]");
                _PlacementType = PLACEMENT_TYPE_REGULAR;
            }
            _ObstacleType = InitObstacleType(SectFileParser.GetString(iSect, "ObstacleType", "none"));
            if (_ObstacleType < 0) {
                System.Diagnostics.Trace.TraceError("StaticTypePreset.ini - unknown type for ObstacleType in preset [" +
                                                    iSect.Name + "]");
                _ObstacleType = OBSTACLE_TYPE_NONE;
            }
            _GroundType = InitGroundType(SectFileParser.GetString(iSect, "GroundType", "none"));
            if (_GroundType < 0) {
                System.Diagnostics.Trace.TraceError("StaticTypePreset.ini - unknown type for GroundType in preset [" +
                                                    iSect.Name + "]");
                _GroundType = GROUND_TYPE_NONE;
            }
            _GameType = InitGameType(SectFileParser.GetString(iSect, "GameType", "none"));
            if (_GameType < 0) {
                System.Diagnostics.Trace.TraceError("StaticTypePreset.ini - unknown type for GameType in preset [" +
                                                    iSect.Name + "]");
                // An unknown GameType falls back to MONOSTATIC, the same default the name-only
                // constructor sets, not to the first constant.
                _GameType = GAME_TYPE_MONOSTATIC;
            }
            _groundPrefix = SectFileParser.GetString(iSect, "groundPrefix", "x_bridge");
            _barPrefix = SectFileParser.GetString(iSect, "barPrefix", "x_bar");
            // Parsed before DamageType but independent of it; an unknown value falls back to
            // INSTANT.
            _DieMethod = InitDieMethod(SectFileParser.GetString(iSect, "DieMethod", "instant"));
            if (_DieMethod < 0) {
                System.Diagnostics.Trace.TraceError("StaticTypePreset.ini - unknown type for DieMethod in preset [" +
                                                    iSect.Name + "]");
                _DieMethod = DIEMETHOD_INSTANT;
            }
            _dieSoundPreset = SectFileParser.GetString(iSect, "dieSoundPreset", null);
            _DamageType = InitDamageType(SectFileParser.GetString(iSect, "DamageType", "none"));
            if (_DamageType < 0) {
                System.Diagnostics.Trace.TraceError("StaticTypePreset.ini - unknown type for DamageType in preset [" +
                                                    iSect.Name + "]");
                _DamageType = DAMAGE_TYPE_NONE;
            }
            // isBox must be read before Armor, because it decides whether Armor needs six values
            // or one.
            _isBox = SectFileParser.GetBool(iSect, "isBox", false);
            // For example, with isBox false, "Armor 5" fills all six slots with 5.0. With isBox
            // true, "1 2 3 4 5 6" is copied as is. A wrong number of values logs an error and sets
            // every slot to 1.0.
            float[] armor = SectFileParser.GetFloatArray(iSect, "Armor", null);
            if (armor == null) {
                // A missing Armor is logged only when DamageType is NORMAL. In every case the six
                // slots fall back to 1.0.
                if (_DamageType == DAMAGE_TYPE_NORMAL) {
                    System.Diagnostics.Trace.TraceError("StaticTypePreset.ini - field 'Armor' not defined in preset [" +
                                                        iSect.Name + "]");
                }
                for (int i = 0; i < _Armor.Length; i++) {
                    _Armor[i] = 1.0f;
                }
            } else if (_isBox) {
                if (armor.Length != 6) {
                    System.Diagnostics.Trace.TraceError("Field 'Armor' must have 6 values [" + iSect.Name +
                                                        "]; using default values");
                    for (int i = 0; i < _Armor.Length; i++) {
                        _Armor[i] = 1.0f;
                    }
                } else {
                    // Copies into the existing six-slot array, so _Armor keeps its length of 6.
                    armor.CopyTo(_Armor, 0);
                }
            } else {
                if (armor.Length != 1) {
                    System.Diagnostics.Trace.TraceError("Field 'Armor' must have 1 value [" + iSect.Name +
                                                        "]; using default values");
                    for (int i = 0; i < _Armor.Length; i++) {
                        _Armor[i] = 1.0f;
                    }
                } else {
                    // The single value is repeated into all six slots, so later code can read any
                    // face the same way.
                    for (int i = 0; i < _Armor.Length; i++) {
                        _Armor[i] = armor[0];
                    }
                }
            }
            _isTransparent = SectFileParser.GetBool(iSect, "isTransparent", false);
            _isTransparentDead = SectFileParser.GetBool(iSect, "isTransparentDead", true);
            // The default for isLOFTransparent is the isTransparent value read on the line above,
            // so these two reads must stay in this order.
            _isLOFTransparent = SectFileParser.GetBool(iSect, "isLOFTransparent", _isTransparent);
            _isLOFTransparentDead = SectFileParser.GetBool(iSect, "isLOFTransparentDead", true);
            _isBulletTransparent = SectFileParser.GetBool(iSect, "isBulletTransparent", false);
            _isRemoveOnDeath = SectFileParser.GetBool(iSect, "isRemoveOnDeath", false);
            _isDecals = SectFileParser.GetBool(iSect, "isDecals", false);
            _dieEffectName = SectFileParser.GetString(iSect, "dieEffectName", null);
            _isSnappable = SectFileParser.GetBool(iSect, "isSnappable", false);
            _fallAlign = SectFileParser.GetBool(iSect, "isFallAlign", false);
            // A missing key passes null, which InitPFSLockType maps to COLLISION. Unknown text
            // also maps to COLLISION, which is why there is no error branch here.
            _pfsLockType = InitPFSLockType(SectFileParser.GetString(iSect, "PFSLockType", null));

            // ReadPixels returns null both when the key is absent and when its text does not form
            // whole integer pairs.
            _transparentLand = ReadPixels(iSect, "pixelsTransparent");
            _trenchPixels = ReadPixels(iSect, "pixelsTrench");
            _isTransparentDirectOnly = SectFileParser.GetBool(iSect, "isTransparentDirectOnly", false);
            _isVehicleAboveLandscape = SectFileParser.GetBool(iSect, "VehicleAboveLandscape", true);

            // The default is red. A list of any length other than three is logged and replaced,
            // which keeps the three-element rule that EditorColor and CopyTo rely on.
            _editorColor = SectFileParser.GetIntArray(iSect, "EditorColor", new [] {255, 0, 0});
            if (_editorColor.Length != 3) {
                System.Diagnostics.Trace.TraceError("Field 'EditorColor' has wrong number of values(editorColor.Length = " + _editorColor.Length);
                _editorColor = new[] { 255, 0, 0 };
            }
            _useGround = SectFileParser.GetBool(iSect, "UseGround", false);
            _isMoved = SectFileParser.GetBool(iSect, "isMoved", false);
            _eligibleForCover = SectFileParser.GetBool(iSect, "EligibleForCover", false);

            // Gathers the values of every key that matches the FireEffect prefix, in the order the
            // section returns them. When GetValues returns null, _fireEffects keeps the null set
            // by the chained constructor.
            String[] fireEffectNames = iSect.GetValues(new StringStartsWith("FireEffect", true), null);
            if (fireEffectNames != null) {
                _fireEffects = new ArrayList(fireEffectNames.Length);
                for (int i = 0; i < fireEffectNames.Length; i++) {
                    _fireEffects.Add(fireEffectNames[i].ToLower());
                }
            }
        }

        /// <summary>
        /// Sets the defaults for a new preset. The ISection constructor runs this first and uses
        /// the same values as its key defaults.
        /// </summary>
        internal StaticPreset(String name) {
            _SectionName = name;
            _surface = Surface.UNKNOWN;
            // Properties
            _Health = 1.0f;
            _PlacementType = PLACEMENT_TYPE_REGULAR;
            this._ObstacleType = OBSTACLE_TYPE_NONE;
            _GroundType = GROUND_TYPE_NONE;
            _groundPrefix = "x_bridge";
            _barPrefix = "x_bar";
            _GameType = GAME_TYPE_MONOSTATIC;
            _DieMethod = DIEMETHOD_INSTANT;
            _dieSoundPreset = null;
            _DamageType = DAMAGE_TYPE_NONE;
            _isBox = false;
            for (int i = 0; i < _Armor.Length; i++) {
                _Armor[i] = 1.0f;
            }
            _isTransparent = false;
            _isTransparentDead = true;
            // Mirrors the file default, in which isLOFTransparent follows isTransparent.
            _isLOFTransparent = _isTransparent;
            _isLOFTransparentDead = true;
            _isBulletTransparent = false;
            _isRemoveOnDeath = false;
            _isDecals = false;
            _dieEffectName = null;
            _isSnappable = false;
            _fallAlign = false;
            _pfsLockType = PFSLOCK_TYPE_COLLISION;
            _transparentLand = null;
            _trenchPixels = null;
            _isTransparentDirectOnly = false;
            _isVehicleAboveLandscape = true;
            // Editor properties
            _useGround = false;
            _isMoved = false;
            _eligibleForCover = false;
            _fireEffects = null;
            _editorColor = new[] { 255, 0, 0 };
        }

        #endregion

        #region Methods
        /// <summary>
        /// Copies every setting except the section name into another preset. The arrays and the
        /// fire-effect list are rebuilt, so later edits to one preset do not reach the other. The
        /// fire-effect strings themselves are shared by reference.
        /// </summary>
        public void CopyTo(StaticPreset to) {
            // Properties
            to._DieMethod = this._DieMethod;

            to._surface = this._surface;
            to._Health = this._Health;
            to._PlacementType = this._PlacementType;
            to._ObstacleType = this._ObstacleType;
            to._GroundType = this._GroundType;
            to._groundPrefix = this._groundPrefix;
            to._barPrefix = this._barPrefix;
            to._GameType = this._GameType;
            to._DieMethod = this._DieMethod;
            to._dieSoundPreset = this._dieSoundPreset;
            to._DamageType = this._DamageType;
            to._isBox = this._isBox;
            // Writes into the target's own Armor array element by element, so the two presets do
            // not share one array.
            for (int i = 0; i < _Armor.Length; i++) {
                to._Armor[i] = _Armor[i];
            }
            to._isTransparent = this._isTransparent;
            to._isTransparentDead = this._isTransparentDead;
            to._isLOFTransparent = this._isLOFTransparent;
            to._isLOFTransparentDead = this._isLOFTransparentDead;
            to._isBulletTransparent = this._isBulletTransparent;
            to._isRemoveOnDeath = this._isRemoveOnDeath;
            to._isDecals = this._isDecals;
            to._dieEffectName = this._dieEffectName;
            to._isSnappable = this._isSnappable;
            to._fallAlign = this._fallAlign;
            to._pfsLockType = this._pfsLockType;
            // Deep copy of the jagged array. Each row is allocated at its own length, so a 2×N
            // array stays 2×N.
            if (_transparentLand == null) {
                to._transparentLand = null;
            } else {
                to._transparentLand = new int[_transparentLand.Length][];
                for (int i = 0; i < _transparentLand.Length; i++) {
                    to._transparentLand[i] = new int[_transparentLand[i].Length];
                    for (int j = 0; j < _transparentLand[i].Length; j++) {
                        to._transparentLand[i][j] = _transparentLand[i][j];
                    }
                }
            }
            if (_trenchPixels == null) {
                to._trenchPixels = null;
            } else {
                to._trenchPixels = new int[_trenchPixels.Length][];
                for (int i = 0; i < _trenchPixels.Length; i++) {
                    to._trenchPixels[i] = new int[_trenchPixels[i].Length];
                    for (int j = 0; j < _trenchPixels[i].Length; j++) {
                        to._trenchPixels[i][j] = _trenchPixels[i][j];
                    }
                }
            }
            to._isTransparentDirectOnly = this._isTransparentDirectOnly;
            to._isVehicleAboveLandscape = this._isVehicleAboveLandscape;
            to._useGround = this._useGround;
            to._isMoved = this._isMoved;
            to._eligibleForCover = this._eligibleForCover;
            // The foreach casts each item to String, so a non-string item in the list throws
            // InvalidCastException.
            if (_fireEffects == null) {
                to._fireEffects = null;
            } else {
                to._fireEffects = new ArrayList(_fireEffects.Count);
                foreach (String fireEffect in _fireEffects) {
                    to._fireEffects.Add(fireEffect);
                }
            }
            // Editor properties
            to._editorColor = new[]{_editorColor[0], _editorColor[1], _editorColor[2]};
        }

        /// <summary>
        /// Creates a new section named after the preset, adds it to the file data, then appends
        /// keys in a fixed order. An enum field is written only when it is 0 or more; the Get*Name
        /// call throws for values above the defined range.
        /// </summary>
        public void SaveToSect(ISectFile ini) {
            ISection iSect = new SectFileSection_KeyValueList(ini, _SectionName);
            ini.Data.AddSection(iSect);

            if (_PlacementType >= 0) {
                iSect.AddValue("PlacementType", GetPlacementTypeName(_PlacementType));
            }
            if (_ObstacleType >= 0) {
                iSect.AddValue("ObstacleType", GetObstacleTypeName(_ObstacleType));
            }

            // bool.ToString writes "True" or "False". GetBool reads these back when the file is
            // loaded again.
            iSect.AddValue("isTransparent", this.isTransparent.ToString());
            iSect.AddValue("isLOFTransparent", this.isLOFTransparent.ToString());

            iSect.AddValue("isTransparentDead", this.isTransparentDead.ToString());
            iSect.AddValue("isLOFTransparentDead", this.isLOFTransparentDead.ToString());

            iSect.AddValue("isBulletTransparent", this.isBulletTransparent.ToString());

            if (_DamageType >= 0) {
                iSect.AddValue("DamageType", GetDamageTypeName(_DamageType));
            }
            iSect.AddValue("Health", this.Health.ToString());
            iSect.AddValue("ArmorMtl", ArmorMtl);
            iSect.AddValue("isBox", _isBox.ToString());
            // Armor is truncated to int when written. For example, 2.7 becomes "2". A box writes
            // all six values; any other preset writes only slot 0, matching the single value the
            // constructor expects.
            if (isBox) {
                iSect.AddValue("Armor",
                               ((int) _Armor[0]) + " " +
                               ((int) _Armor[1]) + " " +
                               ((int) _Armor[2]) + " " +
                               ((int) _Armor[3]) + " " +
                               ((int) _Armor[4]) + " " +
                               ((int) _Armor[5]));
            } else {
                iSect.AddValue("Armor", "" + ((int) _Armor[0]));
            }

            if (_DieMethod >= 0) {
                iSect.AddValue("DieMethod", GetDieMethodName(_DieMethod));
            }
            iSect.AddValue("isFallAlign", _fallAlign.ToString());

            // The die effect and die sound keys are left out when the value is null or empty, so
            // loading again gives back null.
            if ((_dieEffectName != null) && (_dieEffectName.Length > 0)) {
                iSect.AddValue("DieEffectName", _dieEffectName);
            }
            if ((_dieSoundPreset != null) && (_dieSoundPreset.Length > 0)) {
                iSect.AddValue("DieSoundPreset", _dieSoundPreset);
            }

            iSect.AddValue("isRemoveOnDeath", this.isRemoveOnDeath.ToString());
            iSect.AddValue("isDecals", this.isDecals.ToString());

            if (_GroundType >= 0) {
                iSect.AddValue("GroundType", GetGroundTypeName(GroundType));
            }
            iSect.AddValue("UseGround", this._useGround.ToString());
            iSect.AddValue("isMoved", this._isMoved.ToString());
            iSect.AddValue("EligibleForCover", this._eligibleForCover.ToString());
            if (_GameType >= 0) {
                iSect.AddValue("GameType", GetGameTypeName(GameType));
            }
            iSect.AddValue("isSnappable", this.isSnappable.ToString());
            // Pixel lists are written only when present. isTransparentDirectOnly is written only
            // alongside pixelsTransparent.
            if (_transparentLand != null) {
                iSect.AddValue("pixelsTransparent", PixelsToString(_transparentLand));
            }
            if (_trenchPixels != null) {
                iSect.AddValue("pixelsTrench", PixelsToString(_trenchPixels));
            }
            if (_transparentLand != null) {
                iSect.AddValue("isTransparentDirectOnly", this._isTransparentDirectOnly.ToString());
            }

            iSect.AddValue("groundPrefix", _groundPrefix);
            iSect.AddValue("barPrefix", _barPrefix);

            // GetPFSLockTypeName has no -1 case, so this check is what keeps a negative value from
            // throwing.
            if (_pfsLockType >= 0) {
                iSect.AddValue("PFSLockType", GetPFSLockTypeName(_pfsLockType));
            }

            // Empty and null entries are skipped and the keys are numbered from 0 with no gaps.
            // For example, ["a", "", "b"] becomes FireEffect0=a and FireEffect1=b.
            if (this.fireEffects != null) {
                int cnt = 0;
                for (int i = 0; i < this.fireEffects.Count; i++) {
                    String fe = (string) this.fireEffects[i];
                    if ((fe != null) && (fe.Length > 0)) {
                        iSect.AddValue("FireEffect" + cnt, fe);
                        cnt++;
                    }
                }
            }

            // Editor properties
            iSect.AddValue("EditorColor", "" + _editorColor[0] + " " + _editorColor[1] + " " + _editorColor[2]);
            // Written last, after the EditorColor line. Both keys are written whatever their
            // values.
            iSect.AddValue("VehicleAboveLandscape", _isVehicleAboveLandscape.ToString());
        }

        /// <summary>
        /// Renames the section that the next SaveToSect call will create. The key values are not
        /// touched.
        /// </summary>
        internal void ChangeSectionName(String newName) {
            _SectionName = newName;
        }

        #endregion

        #region Properties

        public string DieSoundPreset {
            get { return _dieSoundPreset; }
            set { _dieSoundPreset = value; }
        }

        public string SectionName {
            get { return this._SectionName; }
        }

        /// <summary>
        /// Converts between the stored Surface and its text name in both directions through
        /// SurfaceParser.
        /// </summary>
        public string ArmorMtl {
            get { return SurfaceParser.GetName(_surface); }
            set { _surface = SurfaceParser.Parse(value); }
        }

        /// <summary>
        /// Returns the live array, so writing an element changes this preset directly. The setter
        /// stores the given array without copying it.
        /// </summary>
        public float[] Armor {
            get { return this._Armor; }
            set { this._Armor = value; }
        }

        public float Health {
            get { return this._Health; }
            set { this._Health = value; }
        }

        public int PlacementType {
            get { return this._PlacementType; }
            set { this._PlacementType = value; }
        }

        public int ObstacleType {
            get { return this._ObstacleType; }
            set { this._ObstacleType = value; }
        }

        public int pfsLockType {
            get { return this._pfsLockType; }
            set { this._pfsLockType = value; }
        }

        public int GroundType {
            get { return this._GroundType; }
            set { this._GroundType = value; }
        }

        public int GameType {
            get { return this._GameType; }
            set { this._GameType = value; }
        }

        public int DamageType {
            get { return this._DamageType; }
            set { this._DamageType = value; }
        }

        public int DieMethod {
            get { return this._DieMethod; }
            set { this._DieMethod = value; }
        }

        public bool fallAlign {
            get { return _fallAlign; }
            set { _fallAlign = value; }
        }

        public IList fireEffects {
            get { return this._fireEffects; }
            set { this._fireEffects = value; }
        }

        public bool isTransparent {
            get { return _isTransparent; }
            set { _isTransparent = value; }
        }

        public bool isTransparentDead {
            get { return _isTransparentDead; }
            set { _isTransparentDead = value; }
        }

        public bool isLOFTransparent {
            get { return _isLOFTransparent; }
            set { _isLOFTransparent = value; }
        }

        public bool isLOFTransparentDead {
            get { return _isLOFTransparentDead; }
            set { _isLOFTransparentDead = value; }
        }

        public bool isBulletTransparent {
            get { return _isBulletTransparent; }
            set { _isBulletTransparent = value; }
        }

        public bool isBox {
            get { return _isBox; }
            set { _isBox = value; }
        }

        public bool isRemoveOnDeath {
            get { return this._isRemoveOnDeath; }
            set { this._isRemoveOnDeath = value; }
        }

        public bool isDecals {
            get { return _isDecals; }
            set { _isDecals = value; }
        }

        public bool useGround {
            get { return _useGround; }
            set { _useGround = value; }
        }

        public bool isMoved {
            get { return _isMoved; }
            set { _isMoved = value; }
        }

        public bool eligibleForCover {
            get { return _eligibleForCover; }
            set { _eligibleForCover = value; }
        }

        public String dieEffectName {
            get { return this._dieEffectName; }
            set { this._dieEffectName = value; }
        }

        public bool isSnappable {
            get { return _isSnappable; }
            set { _isSnappable = value; }
        }

        public int[][] transparentLand {
            get { return _transparentLand; }
            set { _transparentLand = value; }
        }

        public int[][] trenchPixels {
            get { return _trenchPixels; }
            set { _trenchPixels = value; }
        }

        public bool isTransparentDirectOnly {
            get { return _isTransparentDirectOnly; }
            set { _isTransparentDirectOnly = value; }
        }

        public bool isVehicleAboveLandscape {
            get { return _isVehicleAboveLandscape; }
            set { _isVehicleAboveLandscape = value; }
        }

        public string groundPrefix {
            get { return _groundPrefix; }
            set { _groundPrefix = value; }
        }

        public string barPrefix {
            get { return _barPrefix; }
            set { _barPrefix = value; }
        }

        /// <summary>
        /// The getter builds a Color from the three stored ints; Color.FromArgb throws
        /// ArgumentException if any of them is outside 0..255. The setter keeps R, G and B and
        /// drops alpha.
        /// </summary>
        public Color EditorColor {
            get { return Color.FromArgb(_editorColor[0], _editorColor[1], _editorColor[2]); }
            set { _editorColor = new int[] { value.R, value.G, value.B }; }
        }
        #endregion

        #region Enum methods

        /// <summary>
        /// Matching ignores case and uses the invariant culture. Unknown text returns -1, and null
        /// text throws, because Equals is called on it.
        /// </summary>
        public static int InitDamageType(string str) {
            if (str.Equals("none", StringComparison.InvariantCultureIgnoreCase)) {
                return DAMAGE_TYPE_NONE;
            }
            if (str.Equals("normal", StringComparison.InvariantCultureIgnoreCase)) {
                return DAMAGE_TYPE_NORMAL;
            }
            if (str.Equals("invulnerable", StringComparison.InvariantCultureIgnoreCase)) {
                return DAMAGE_TYPE_INVULNERABLE;
            }
            return -1;
        }

        /// <summary>
        /// The inverse of InitDamageType. The -1 that marks "unknown" maps to an empty string, and
        /// any other undefined value throws. The title-case names read back correctly, because the
        /// Init methods ignore case.
        /// </summary>
        public static string GetDamageTypeName(int type) {
            switch (type) {
                case DAMAGE_TYPE_NONE:
                    return "None";
                case DAMAGE_TYPE_NORMAL:
                    return "Normal";
                case DAMAGE_TYPE_INVULNERABLE:
                    return "Invulnerable";
                case -1:
                    return "";
            }
            throw new System.ArgumentOutOfRangeException("type", type, "Unknown value of damage type");
        }

        /// <summary>
        /// Same pattern as InitDamageType: a case-insensitive match, or -1 for anything else.
        /// </summary>
        public static int InitDieMethod(string str) {
            if (str.Equals("instant", StringComparison.InvariantCultureIgnoreCase)) {
                return DIEMETHOD_INSTANT;
            }
            if (str.Equals("fall", StringComparison.InvariantCultureIgnoreCase)) {
                return DIEMETHOD_FALL;
            }
            if (str.Equals("timed", StringComparison.InvariantCultureIgnoreCase)) {
                return DIEMETHOD_TIMED;
            }
            return -1;
        }

        /// <summary>
        /// Maps 0..2 to title-case names and -1 to an empty string; any other value throws.
        /// </summary>
        public static string GetDieMethodName(int type) {
            switch (type) {
                case DIEMETHOD_INSTANT:
                    return "Instant";
                case DIEMETHOD_FALL:
                    return "Fall";
                case DIEMETHOD_TIMED:
                    return "Timed";
                case -1:
                    return "";
            }
            throw new System.ArgumentOutOfRangeException("type", type, "Unknown value of placement type");
        }

        /// <summary>
        /// "regular" is the file default passed by the constructor. It matches here because the
        /// comparison ignores case.
        /// </summary>
        public static int InitPlacementType(string str) {
            if (str.Equals("REGULAR", StringComparison.InvariantCultureIgnoreCase)) {
                return PLACEMENT_TYPE_REGULAR;
            }
            if (str.Equals("AbsoluteVertical", StringComparison.InvariantCultureIgnoreCase)) {
                return PLACEMENT_TYPE_ABSOLUTEVERTICAL;
            }
            if (str.Equals("AlignOnWater", StringComparison.InvariantCultureIgnoreCase)) {
                return PLACEMENT_TYPE_ALIGNONWATER;
            }
            return -1;
        }

        /// <summary>
        /// Round-trips with InitPlacementType. -1 gives an empty string and any other undefined
        /// value throws.
        /// </summary>
        public static string GetPlacementTypeName(int type) {
            switch (type) {
                case PLACEMENT_TYPE_REGULAR:
                    return "Regular";
                case PLACEMENT_TYPE_ABSOLUTEVERTICAL:
                    return "AbsoluteVertical";
                case PLACEMENT_TYPE_ALIGNONWATER:
                    return "AlignOnWater";
                case -1:
                    return "";
            }
            throw new System.ArgumentOutOfRangeException("type", type, "Unknown value of placement type");
        }

        /// <summary>
        /// Four accepted values; anything else returns -1, which the constructor replaces with
        /// NONE.
        /// </summary>
        public static int InitObstacleType(string str) {
            if (str.Equals("none", StringComparison.InvariantCultureIgnoreCase)) {
                return OBSTACLE_TYPE_NONE;
            }
            if (str.Equals("light", StringComparison.InvariantCultureIgnoreCase)) {
                return OBSTACLE_TYPE_LIGHT;
            }
            if (str.Equals("normal", StringComparison.InvariantCultureIgnoreCase)) {
                return OBSTACLE_TYPE_NORMAL;
            }
            if (str.Equals("heavy", StringComparison.InvariantCultureIgnoreCase)) {
                return OBSTACLE_TYPE_HEAVY;
            }
            return -1;
        }

        /// <summary>
        /// Title-case names for 0..3, an empty string for -1, and an exception for anything else.
        /// </summary>
        public static string GetObstacleTypeName(int type) {
            switch (type) {
                case OBSTACLE_TYPE_NONE:
                    return "None";
                case OBSTACLE_TYPE_LIGHT:
                    return "Light";
                case OBSTACLE_TYPE_NORMAL:
                    return "Normal";
                case OBSTACLE_TYPE_HEAVY:
                    return "Heavy";
                case -1:
                    return "";
            }
            throw new System.ArgumentOutOfRangeException("type", type, "Unknown value of obstacle type");
        }

        /// <summary>
        /// Four accepted values; anything else returns -1, which the constructor replaces with
        /// NONE.
        /// </summary>
        public static int InitGroundType(string str) {
            if (str.Equals("none", StringComparison.InvariantCultureIgnoreCase)) {
                return GROUND_TYPE_NONE;
            }
            if (str.Equals("alive", StringComparison.InvariantCultureIgnoreCase)) {
                return GROUND_TYPE_ALIVE;
            }
            if (str.Equals("dead", StringComparison.InvariantCultureIgnoreCase)) {
                return GROUND_TYPE_DEAD;
            }
            if (str.Equals("all", StringComparison.InvariantCultureIgnoreCase)) {
                return GROUND_TYPE_ALL;
            }
            return -1;
        }

        /// <summary>
        /// Title-case names for 0..3, an empty string for -1, and an exception for anything else.
        /// </summary>
        public static string GetGroundTypeName(int type) {
            switch (type) {
                case GROUND_TYPE_NONE:
                    return "None";
                case GROUND_TYPE_ALIVE:
                    return "Alive";
                case GROUND_TYPE_DEAD:
                    return "Dead";
                case GROUND_TYPE_ALL:
                    return "All";
                case -1:
                    return "";
            }
            throw new System.ArgumentOutOfRangeException("type", type, "Unknown value of ground type");
        }

        /// <summary>
        /// "none" is not one of the accepted texts, so it returns -1 like any other unknown value.
        /// </summary>
        public static int InitGameType(string str) {
            if (str.Equals("monostatic", StringComparison.InvariantCultureIgnoreCase)) {
                return GAME_TYPE_MONOSTATIC;
            }
            if (str.Equals("bridge", StringComparison.InvariantCultureIgnoreCase)) {
                return GAME_TYPE_BRIDGE;
            }
            if (str.Equals("complexhouse", StringComparison.InvariantCultureIgnoreCase)) {
                return GAME_TYPE_COMPLEXHOUSE;
            }
            if (str.Equals("gamehouse", StringComparison.InvariantCultureIgnoreCase)) {
                return GAME_TYPE_GAMEHOUSE;
            }
            return -1;
        }

        /// <summary>
        /// "MonoStatic" matches "monostatic" in InitGameType because the comparison ignores case.
        /// </summary>
        public static string GetGameTypeName(int type) {
            switch (type) {
                case GAME_TYPE_BRIDGE:
                    return "Bridge";
                case GAME_TYPE_MONOSTATIC:
                    return "MonoStatic";
                case GAME_TYPE_COMPLEXHOUSE:
                    return "ComplexHouse";
                case GAME_TYPE_GAMEHOUSE:
                    return "GameHouse";
                case -1:
                    return "";
            }
            throw new System.ArgumentOutOfRangeException("type", type, "Unknown value of game type");
        }

        /// <summary>
        /// Unlike the other Init methods, this one never returns -1. Null and unknown text both
        /// give COLLISION.
        /// </summary>
        public static int InitPFSLockType(string str) {
            if (str == null || str.Equals("collision", StringComparison.InvariantCultureIgnoreCase)) {
                return PFSLOCK_TYPE_COLLISION;
            }
            if (str.Equals("fence", StringComparison.InvariantCultureIgnoreCase)) {
                return PFSLOCK_TYPE_FENCE;
            }
            if (str.Equals("pillar", StringComparison.InvariantCultureIgnoreCase)) {
                return PFSLOCK_TYPE_PILLAR;
            }
            return PFSLOCK_TYPE_COLLISION;
        }

        /// <summary>
        /// Writes lower-case names and, unlike the other Get*Name methods, has no case for -1, so
        /// every value outside 0..2 throws.
        /// </summary>
        public static string GetPFSLockTypeName(int type) {
            switch (type) {
                case PFSLOCK_TYPE_COLLISION:
                    return "collision";
                case PFSLOCK_TYPE_FENCE:
                    return "fence";
                case PFSLOCK_TYPE_PILLAR:
                    return "pillar";
            }
            throw new System.ArgumentOutOfRangeException("type", type, "Unknown value of PFS lock type");
        }

        #endregion

        /// <summary>
        /// Returns null without logging when the key is absent. When the key is present but
        /// StringToPixels cannot parse it, this logs a trace error and still returns null.
        /// </summary>
        private static int[][] ReadPixels(ISection iSect, string name) {
            string pixelsS = SectFileParser.GetString(iSect, name, null);
            if (pixelsS != null) {
                int[][] result = StaticPreset.StringToPixels(pixelsS);
                if (result == null) {
                    System.Diagnostics.Trace.TraceError("StaticTypePreset.ini - not enough coords for " + name + " in preset [" + iSect.Name + "]");
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Writes the pairs in order, each first number followed by its second. For example, {{1,
        /// 2}, {3, 4}} gives "1 3 2 4". Null gives "", and so does a 2×0 array. Any shape other
        /// than two rows of equal length throws ArgumentException.
        /// </summary>
        public static string PixelsToString(int[][] pixels) {
            if (pixels == null) {
                return "";
            }
            if (2 != pixels.Length) {
                throw new ArgumentException("pixels is expected to be 2 x N array", "pixels");
            }
            if (pixels[0].Length != pixels[1].Length) {
                throw new ArgumentException("pixels[0].Length != pixels[1].Length", "pixels");
            }

            tmpPixelToStringsBuilder.Length = 0;
            for (int i = 0; i < pixels[0].Length; i++) {
                for (int j = 0; j < 2; j++) {
                    tmpPixelToStringsBuilder.Append(pixels[j][i]);
                    // A space follows every value except the very last one, which is the second
                    // number of the final pair, so there is no trailing space.
                    if (pixels[0].Length - 1 != i || 1 != j) {
                        tmpPixelToStringsBuilder.Append(" ");
                    }
                }
            }
            return tmpPixelToStringsBuilder.ToString();
        }

        /// <summary>
        /// The inverse of PixelsToString. Split() with no arguments splits on whitespace, and empty
        /// tokens are dropped. For example, "1 3 2 4" gives res[0] = {1, 2} and res[1] = {3, 4}.
        /// Empty text gives two empty rows, not null.
        /// </summary>
        public static Int32[][] StringToPixels(string value) {
            if (value == null) {
                return null;
            }

            String[] words = value.Split();
            try {
                tmpStringToStringsArray.Clear();
                foreach (String str in words) {
                    if (str.Length > 0) {
                        tmpStringToStringsArray.Add(str);
                    }
                }
                // An odd number of tokens skips the parse and falls through to return null.
                if (0 == tmpStringToStringsArray.Count % 2) {
                    int cnt = tmpStringToStringsArray.Count / 2;
                    Int32[][] res = new int[2][];
                    res[0] = new Int32[cnt];
                    res[1] = new Int32[cnt];
                    // Even-indexed tokens fill row 0 and odd-indexed tokens fill row 1, both at
                    // index i / 2.
                    for (int i = 0; i < tmpStringToStringsArray.Count; i += 2) {
                        res[0][i / 2] = int.Parse(tmpStringToStringsArray[i]);
                        res[1][i / 2] = int.Parse(tmpStringToStringsArray[i + 1]);
                    }
                    return res;
                }
            } catch (FormatException) {
            } catch (OverflowException) {
            } finally {
                // Clears the shared list even when int.Parse throws, so the next call starts
                // empty.
                tmpStringToStringsArray.Clear();
            }
            // Reached for an odd token count, or when a token is not an integer or is out of Int32
            // range.
            return null;
        }
    }
}
