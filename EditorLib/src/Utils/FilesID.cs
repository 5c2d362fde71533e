using System;
using System.Collections.Generic;
using System.IO;

using Editor.Configuration.WW2Project;
using Editor.JavaClasses;

namespace Editor.Utils {
  /// <summary>
  /// The ids of the game's files and folders: every path under the game data folder, in the form
  /// of JavaPath.Prepare ("data/units/tank/ger/panzer", "maps/testmap/load.ini"). The folder is
  /// scanned on first use, and again when the data folder resolves to another place.
  /// </summary>
  public static class FilesID {
    public const string UNITS_PREFIX = "data/units/";
    public const string MAPS_PREFIX = "maps/";
    public const string SOUND_AMBIENT_PRESETS_PREFIX = "presets/sounds/";

    private static string _root;
    private static List<string> _ids;
    private static HashSet<string> _set;

    /// <summary>
    /// All ids, folders before their contents, in name order.
    /// </summary>
    public static IEnumerable<string> getInstance() {
      string root = Path.GetFullPath(WW2Options.Instance.Path.WW2_DATA.Replace('\\', Path.DirectorySeparatorChar));
      if (_ids == null || _root != root) {
        List<string> ids = new List<string>();
        Scan(root, "", ids);
        _set = new HashSet<string>(ids);
        _ids = ids;
        _root = root;
      }
      return _ids;
    }

    private static void Scan(string dir, string id, List<string> ids) {
      List<string> entries = new List<string>(Directory.GetFileSystemEntries(dir));
      entries.Sort(StringComparer.InvariantCultureIgnoreCase);
      foreach (string entry in entries) {
        string entryId = JavaPath.Prepare(id + "/" + Path.GetFileName(entry));
        ids.Add(entryId);
        if (Directory.Exists(entry)) {
          Scan(entry, entryId, ids);
        }
      }
    }

    private static bool Contains(string id) {
      getInstance();
      return _set.Contains(id);
    }

    /// <summary>
    /// A unit folder: data/units/&lt;kind&gt;/&lt;country&gt;/&lt;unit&gt; holding the unit file.
    /// </summary>
    public static bool IsUnitDir(string dir) {
      string id = JavaPath.Prepare(dir);
      return id != null && id.StartsWith(UNITS_PREFIX) &&
        id.Split('/').Length == 5 && Contains(id + "/" + JavaPaths.ENTITY_UNIT_WO_DELIMITER);
    }

    /// <summary>
    /// A map folder: maps/&lt;map&gt; holding the map's load file.
    /// </summary>
    public static bool IsMapDir(string dir) {
      string id = JavaPath.Prepare(dir);
      return id != null && id.StartsWith(MAPS_PREFIX) &&
        id.Split('/').Length == 2 && Contains(id + "/" + JavaPaths.MISSION_FILENAMELOADINI_WO_DELIMITER);
    }

    /// <summary>
    /// An ambient sound preset: an .xml file under presets/sounds/.
    /// </summary>
    public static bool IsSoundAmbientPreset(string file) {
      string id = JavaPath.Prepare(file);
      return id != null && id.StartsWith(SOUND_AMBIENT_PRESETS_PREFIX) &&
        id.EndsWith(".xml") && Contains(id);
    }
  }
}
