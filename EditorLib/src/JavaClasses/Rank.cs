/*
 * Builds a rank from a split text record. With at least four fields it takes name, K, cost and
 * experience from them; otherwise it falls back to fixed defaults.
 */
using System;
using System.Windows.Forms;
using Editor.SectFile;
using Editor.Configuration.WW2Project;

namespace Editor.JavaClasses {
  public class Rank {
    public const int SOLDIER   = 0;
    public const int OFFICER   = 1;
    
    public const int ICON_SIZE_X = 64;
    public const int ICON_SIZE_Y = 32;
    
    public int   _ID;
    public string _name;              // name
    private string _countryName;       // Country
    public int    _type;              // type
    public float  _K;                 // K
    public int    _Cost;              // cost
    public int    _Exp;               // Exp
    public int    _InflRad;
     
    public Rank(string name, string[] str, int id, string countryName) {
      // The parses use the current culture and throw on malformed numbers. With three or fewer
      // fields, the id and type are also forced to 0. Example: {"Sergeant","1.5","10","3"} gives
      // name "sergeant", K 1.5, Cost 10 and Exp 3.
      if (str.Length > 3) {
        _ID   = id;
        _type = getTypeFromName(name);
        _name = str[0].ToLower();
        _K    = float.Parse(str[1]);
        _Cost = int.Parse(str[2]);
        _Exp  = int.Parse(str[3]);
      } else {
        _ID   = 0;
        _type = 0;
        _name = "unknown";
        _K    = 1.0f;
        _Cost = 0; 
        _Exp  = 0;
      }
      _countryName = countryName;
    }
    
    /// <summary>
    /// Only "SOLDIER", ignoring case, gives SOLDIER. Any other name counts as OFFICER, and a null
    /// name throws.
    /// </summary>
    public static int getTypeFromName(string name) {
      if (name.Equals("SOLDIER", StringComparison.InvariantCultureIgnoreCase))
        return SOLDIER;
      return OFFICER;
    }
  } // End of 'Rank' class
} // Editor.JavaClasses
