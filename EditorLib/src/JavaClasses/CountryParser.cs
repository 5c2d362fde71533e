using System;

namespace Editor.JavaClasses
{
	public static class CountryParser
	{
		/// <summary>
		/// Matching ignores case, so "ger", "GER" and the enum name all give GER. Null or an
		/// unrecognized name gives UNKNOWN.
		/// </summary>
		public static Country Parse(string name)
		{
			if (name == null)
				return Country.UNKNOWN;
			else if (name.Equals("rus", StringComparison.InvariantCultureIgnoreCase))
				return Country.RUS;
			else if (name.Equals("uk", StringComparison.InvariantCultureIgnoreCase))
				return Country.UK;
			else if (name.Equals("fr", StringComparison.InvariantCultureIgnoreCase))
				return Country.FR;
			else if (name.Equals("usa", StringComparison.InvariantCultureIgnoreCase))
				return Country.USA;
			else if (name.Equals("ger", StringComparison.InvariantCultureIgnoreCase))
				return Country.GER;
			else if (name.Equals("pol", StringComparison.InvariantCultureIgnoreCase))
				return Country.POL;
			else if (name.Equals("ita", StringComparison.InvariantCultureIgnoreCase))
				return Country.ITA;
			else if (name.Equals("any", StringComparison.InvariantCultureIgnoreCase))
				return Country.ANY;
			else
				return Country.UNKNOWN;
		}

		/// <summary>
		/// Kept in step with Parse so names round-trip, in lower case. Anything else becomes
		/// "unknown".
		/// </summary>
		public static string GetName(Country id)
		{
			switch (id)
			{
				case Country.RUS:
					return "rus";
				case Country.UK:
					return "uk";
				case Country.FR:
					return "fr";
				case Country.USA:
					return "usa";
				case Country.GER:
					return "ger";
				case Country.POL:
					return "pol";
				case Country.ITA:
					return "ita";
				case Country.ANY:
					return "any";
				default:
					return "unknown";
			}
		}
	}
}
