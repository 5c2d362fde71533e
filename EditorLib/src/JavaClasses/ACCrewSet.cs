/*
 * Builds a crew set's places from numbered ini keys of the form CrewNN_... For each index, a place
 * is read only if its Job key exists: its owner unit, a level and rank per level, and
 * blueprint-set lists, all packed into an ACCrewSetPlace. Key names come from two builders that
 * share one static StringBuilder, so each name must be turned into a string before the next call.
 */
using System;
using System.Text;
using Editor.SectFile;

namespace Editor.JavaClasses {
  public class ACCrewSet : ACUnitPart {
    public ACCrewSet(string typeName, int typeId, string name) : base(typeName, typeId, name) {}

    private ACCrewSetPlace[] _places;
    private Country _country;

    public ACCrewSetPlace[] places {
      get {
        return this._places;
      }
    }

    public Country Country {
      get { return _country; }
    }

    override public bool LoadFromIni(ACUnitData owner, ISection iSect) {
      if (base.LoadFromIni(owner, iSect)) {

        // With no Country key, the owner unit's country is used.
        _country = CountryParser.Parse(SectFileParser.GetString(iSect, "Country", owner.country.ToString()));

        System.Collections.ArrayList placesList = new System.Collections.ArrayList();

        // The last LevelTypes value is not counted. levelAbbr is indexed by j, so it must have at
        // least levelCount entries.
        int levelCount = Enum.GetValues(typeof(LevelTypes)).Length - 1;

        // Indexes run from 1 to 19 and stop at the first missing Job key; for example, i=3 reads
        // "Crew03_Job" and i=12 reads "Crew12_Job".
        for(int i = 1; i < 20; i++) {
          string jobS = GenerateName(i, "_Job");
          string jobName = SectFileParser.GetString(iSect, jobS, null);
          if (jobName == null)
            break;
		  string unitS = GenerateName(i, "_Unit");
		  string ownerName = SectFileParser.GetString(iSect, unitS, null);
          ACUnitData ownerUnit = ACUnitData.getOrCreateACUnitData(ownerName);
          // A place whose unit cannot be obtained is skipped, but the loop moves on to the next
          // index.
          if (ownerUnit != null) {
            int[] levels = new int[levelCount];
            string[] ranks = new string[levelCount];
            string[][] bpsets = new string[levelCount][];

            for (int j = 0; j < levelCount; j++) {
              string abbr = levelAbbr[j];
              // For example, i=3 and j=1 give "Crew03_R_Level".
              string levelS = GenerateNameBig(i, abbr, "_Level");
              levelS = SectFileParser.GetString(iSect, levelS, null);

              levels[j] = (int)LevelTypesParser.Parse(levelS);
              // Negative parse results are clamped to level 0.
              if(levels[j] < 0)
                levels[j] = 0;

              string rankS = GenerateNameBig(i, abbr, "_Rank");
              ranks[j] = SectFileParser.GetString(iSect, rankS, null);
            }

            // A shared list "Crew03_BpSet1", "Crew03_BpSet2", ... takes priority, and the same
            // array is stored for every level. Otherwise each level reads its own
            // "Crew03_N_BpSet1"... list.
            string bpsetS = GenerateNameBig(i, "", "_BpSet");
            string[] tmp = GetBPSectValues(iSect, bpsetS, 0);

            if (tmp != null && tmp.Length > 0) {
              for (int j = 0; j < levelCount; j++) {
                bpsets[j] = tmp;
              }
            } else {
              for (int j = 0; j < levelCount; j++) {
                string abbr = levelAbbr[j];
                string levelS = GenerateNameBig(i, abbr, "_BpSet");
                bpsets[j] = GetBPSectValues(iSect, levelS, 1);
              }
            }

            // A level-less "Crew03_Rank" key overrides every per-level rank read above.
            string ctmp = GenerateNameBig(i, "", "_Rank");
            string rankSS = SectFileParser.GetString(iSect, ctmp, null);
            if (rankSS != null) {
              for (int j = 0; j < levelCount; j++) {
                ranks[j] = rankSS;
              }
            }

            ACCrewSetPlace place = new ACCrewSetPlace(JobParser.Parse(jobName), ownerUnit, levels, ranks, bpsets);
            placesList.Add(place);
          }
        }

        _places = (ACCrewSetPlace[]) placesList.ToArray(typeof(ACCrewSetPlace));
        placesList.Clear();
        return true;
      } else {
        return false;
      }
    }

    /// <summary>
    /// Counts consecutive keys prefix1, prefix2, ..., starting after minimumCount. With
    /// minimumCount 0 and no prefix1, it returns null. With 1, prefix1 is not checked, so at least
    /// one slot is returned, possibly null. For example, with minimumCount 1 and keys 1–3 present,
    /// i goes 1→2→3 and stops at prefix4, giving 3 entries. "_empty_" values become null.
    /// </summary>
    private static string[] GetBPSectValues(ISection iSect, string prefixName, int minimumCount) {
      int i = minimumCount;
      while (SectFileParser.GetString(iSect, prefixName + (i + 1), null) != null) {
        i++;
      }
      if (i <= 0) {
        return null;
      }
      string[] strs = new string[i];
      for (int j = 0; j < i; j++) {
        strs[j] = SectFileParser.GetString(iSect, prefixName + (j + 1), null);
        if (strs[j] != null && String.Equals(strs[j], "_empty_", StringComparison.InvariantCultureIgnoreCase)) {
          strs[j] = null;
        }
      }
      return strs;
    }

		private static System.Text.StringBuilder tmpBuf = new System.Text.StringBuilder(30);
		/// <summary>
		/// Produces "Crew" plus the index zero-padded to two digits plus the suffix; for example,
		/// (5, "_Job") gives "Crew05_Job".
		/// </summary>
		private static string GenerateName(int i, string suffix) {
			tmpBuf.Length = 0;
			tmpBuf.Append("Crew");
			if(i < 10) {
				tmpBuf.Append("0");
        }
        tmpBuf.Append(i);
        tmpBuf.Append(suffix);
        return tmpBuf.ToString();
      }

		private static readonly string[] levelAbbr = new string[] {"_N", "_R", "_V", "_E"};
    private static string GenerateNameBig(int i, string level, string suffix) {
			tmpBuf.Length = 0;
      tmpBuf.Append("Crew");
      if (i < 10) {
				tmpBuf.Append("0");
          }
			tmpBuf.Append(i);
      tmpBuf.Append(level);
      tmpBuf.Append(suffix);
      return tmpBuf.ToString();
    }
  }

  public class ACCrewSetPlace {
    public Job _job;
    public ACUnitData _unitData;
    public int[] _levels;
    public Editor.JavaClasses.Rank[] _ranks;
    public string _CP;
    public string[][] _bpsets;

    public Job job {
      get { return _job; }
    }

    public ACUnitData unitData {
      get { return _unitData; }
    }

    public int[] levels {
      get { return _levels; }
    }

    public Editor.JavaClasses.Rank[] ranks {
      get { return _ranks; }
    }

    public string[][] bpsets {
      get { return _bpsets; }
    }

    /// <summary>
    /// Rank names are resolved to Rank objects through the rank set of the unit's human part. The
    /// unit's full name is also passed to the lookup.
    /// </summary>
    public ACCrewSetPlace(Job job, ACUnitData unitData, int[] levels, string[] ranks, string[][] bpsets) {
	    this._job = job;
	    this._unitData = unitData;
	    this._levels = levels;

	    this._ranks = new Editor.JavaClasses.Rank[ranks.Length];
	    string rankSet = unitData.getPartList().getACHuman().rankSet;
	    for (int i = 0; i < ranks.Length; i++) {
		    this._ranks[i] = RanksIni.getRankFromName(rankSet, ranks[i], unitData.fullName);
	    }
	    this._bpsets = bpsets;
	  }
	  }
}
