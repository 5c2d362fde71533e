/*
 * Fills an armored part's settings from an ini section, on top of ACUnitPart.LoadFromIni. If the
 * base load fails, it returns false and reads nothing. Missing keys fall back to defaults: steel
 * armor material, six armor values of 1, zero health, no collisions and no kill-linked behavior.
 * Type ids 13 and 14 get a fixed single collision name instead of reading the Collisions key.
 */
using System;
using System.Text;
using System.Diagnostics;
using Editor.SectFile;

namespace Editor.JavaClasses {
  public class ACArmoredPart : ACUnitPart, IACArmoredPart {
    public ACArmoredPart(string typeName, int typeId, string name) : base(typeName, typeId, name) {}

    public const string DUMMY_COLLISION = "###DUMMY###";
    protected float _health;

    private float[] _armor;
    private int _damageType;
    private bool _isBox;
    private bool _isTarget;
    private bool _needDecalCreate;
    private bool _needSecondarySplashFragForInternal;
    private bool _isSeparateCollisions;
    private bool _isTraceableWhenDead;
    private float _damageThreshold;
    private string _volumeName;
    private int _volumeIdx;
    private bool _isViewable;

    private string _hookName;
    private string[] _collNames;
    private string[] _aimCollNames;
    private string[] _links;

    private bool _isLeft;
    private bool _isRight;
    private Surface _surface;
    private bool _isCritical;
    private int _isKillLinkedOnDeath;

    private int _attackModeArea;

    private string _damageRect1;
    private string _damageRect2;

    override public bool LoadFromIni(ACUnitData owner, ISection iSect) {
      if (base.LoadFromIni(owner, iSect)) {
          // For type ids 13 and 14 the Collisions key is ignored entirely.
          if(_typeId == 13) {
              _collNames = new string[1];
              _collNames[0] = "Body";
          }
          else if (_typeId == 14) {
              _collNames = new string[1];
              _collNames[0] = "Head";
          }
          else {
              _collNames = SectFileParser.GetStringArray(iSect, "Collisions", emptyCollisions);
          }

        _hookName = SectFileParser.GetString(iSect, "HookCenter", "");
        _links = SectFileParser.GetStringArray(iSect, "Links", null);
        
        string side = SectFileParser.GetString(iSect, "Side", null);
        // Side is compared case-insensitively. A missing or unrecognised value leaves both flags
        // false.
        _isLeft = side != null && side.Equals("left", StringComparison.InvariantCultureIgnoreCase);
        _isRight = side != null && side.Equals("right", StringComparison.InvariantCultureIgnoreCase);
        
        // The default is STEEL's own name, so a missing ArmorMTL key parses back to STEEL.
        _surface = SurfaceParser.Parse(SectFileParser.GetString(iSect, "ArmorMTL", SurfaceParser.GetName(Surface.STEEL)));
        _isCritical = SectFileParser.GetBool(iSect, "isCritical", false);
        if(_typeId == 13) { // always critical
          _isCritical = true;
        }

        string isKillLinkedOnDeathDef = "none";
        _isKillLinkedOnDeath = initKillLinkedOnDeath(SectFileParser.GetString(iSect, "isKillLinkedOnDeath", isKillLinkedOnDeathDef));

        _armor = SectFileParser.GetFloatArray(iSect, "Armor", defArmor);
        _health = SectFileParser.GetFloat(iSect, "Health", 0);
        _damageType = StaticPreset.InitDamageType(SectFileParser.GetString(iSect, "DamageType", "none"));
        // A part with damage type 1 and no collisions gets the placeholder name, so its collision
        // list is never empty.
        if(_damageType == 1) {
          if(_collNames == null || _collNames.Length == 0) {
            _collNames = new string[] { DUMMY_COLLISION };
          }
        }

        // The viewable flag is set only when both DamageRect1 and DamageRect2 are present;
        // otherwise it keeps its current value.
        string pdr1name = SectFileParser.GetString(iSect, "DamageRect1", null);
        if(pdr1name != null) {
          string pdr2name = SectFileParser.GetString(iSect, "DamageRect2", null);
          if(pdr2name != null) {
            _isViewable = true;
          }
        }

        return true;
      } else {
        return false;
      }
    }

    private readonly static float[] defArmor = new float[] { 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f };
    private readonly static string[] emptyCollisions = new string[0];

    const int NONE = 0;
    const int ALL = 1;
    const int ONLYGUN = 2;

    /// <summary>
    /// Case-insensitive mapping: "all" gives ALL, "onlygun" or "true" gives ONLYGUN, "none" or
    /// "false" gives NONE. For example, "True" yields 2. Any other text is logged as an error and
    /// treated as NONE.
    /// </summary>
    static int initKillLinkedOnDeath(string value) {
      if(value.Equals("all", StringComparison.InvariantCultureIgnoreCase))
        return ALL;
      if(value.Equals("onlygun", StringComparison.InvariantCultureIgnoreCase) || value.Equals("true", StringComparison.InvariantCultureIgnoreCase))
        return ONLYGUN;
      if(value.Equals("none", StringComparison.InvariantCultureIgnoreCase) || value.Equals("false", StringComparison.InvariantCultureIgnoreCase))
        return NONE;
      
      Trace.TraceError("Wrong value for isKillLinkedOnDeath: \"" + value + "\"");
      return NONE;
    }
  }
}
