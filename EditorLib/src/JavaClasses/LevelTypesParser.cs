/*
 * Converts experience level names to LevelTypes and back. Parse ignores case under the invariant
 * culture and returns UNKNOWN for null or any name but the four listed. GetName returns the
 * lower-case name, or "unknown" for any other value.
 */
using System;

namespace Editor.JavaClasses
{
	public static class LevelTypesParser
	{
		public static LevelTypes Parse(string name)
		{
			if (name == null)
				return LevelTypes.UNKNOWN;
			else if (name.Equals("novice", StringComparison.InvariantCultureIgnoreCase))
				return LevelTypes.novice;
			else if (name.Equals("regular", StringComparison.InvariantCultureIgnoreCase))
				return LevelTypes.regular;
			else if (name.Equals("veteran", StringComparison.InvariantCultureIgnoreCase))
				return LevelTypes.veteran;
			else if (name.Equals("elite", StringComparison.InvariantCultureIgnoreCase))
				return LevelTypes.elite;
			else
				return LevelTypes.UNKNOWN;
		}

		public static string GetName(LevelTypes id)
		{
			switch (id)
			{
				case LevelTypes.novice:
					return "novice";
				case LevelTypes.regular:
					return "regular";
				case LevelTypes.veteran:
					return "veteran";
				case LevelTypes.elite:
					return "elite";
				default:
					return "unknown";
			}
		}
	}
}
