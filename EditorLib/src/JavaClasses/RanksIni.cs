using System;
using System.Collections;
using System.Diagnostics;
using System.IO;

using Editor.Configuration.WW2Project;
using Editor.SectFile;
using Editor.SectFile.Section;

namespace Editor.JavaClasses
{
	/// <summary>
	/// The rank sets of ranks.ini: one section per set, one line per rank in rising order,
	/// "SOLDIER private 1.0 0 0" or "OFFICER lieutenant 1.2 30 100" (type, name, K, cost, exp).
	/// </summary>
	public static class RanksIni
	{
		public const string ranksIniName = "data/settings/ranks.ini";

		private static Hashtable _sets;

		/// <summary>
		/// The ranks of a set, or null for an unknown or null set name. The file is read on first
		/// use.
		/// </summary>
		public static IList getRanks(string rankSet)
		{
			if (rankSet == null)
				return null;
			if (_sets == null)
				Load();
			return (IList)_sets[rankSet.ToLower()];
		}

		/// <summary>
		/// The rank of that name in the set, compared without case. A null rank name gives null;
		/// an unknown one is traced with the unit name and gives null.
		/// </summary>
		public static Rank getRankFromName(string rankSet, string rankName, string unitName)
		{
			if (rankName == null)
				return null;
			IList ranks = getRanks(rankSet);
			if (ranks != null)
			{
				foreach (Rank rank in ranks)
				{
					if (rank._name.Equals(rankName, StringComparison.InvariantCultureIgnoreCase))
						return rank;
				}
			}
			Trace.TraceError("RanksIni: rank " + rankName + " not found in rank set " + rankSet + ", unit " + unitName);
			return null;
		}

		private static void Load()
		{
			Hashtable sets = new Hashtable();
			SectFileParser parser = new SectFileParser(Path.Combine(WW2Options.Instance.Path.WW2_DATA, ranksIniName));
			foreach (ISection sect in parser.GetSections())
			{
				ArrayList ranks = new ArrayList();
				foreach (SectFileSection_KeyValueList.SingleLine line in sect.Items)
				{
					ranks.Add(new Rank(line.Key, SectFileParser.StringArrayFromString(line.Value), ranks.Count, sect.Name));
				}
				sets[sect.Name.ToLower()] = ranks;
			}
			_sets = sets;
		}
	}
}
