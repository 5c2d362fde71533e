using System;

namespace Editor.JavaClasses
{
	/// <summary>
	/// A human skin of a unit, listed by name in the unit's parts.
	/// </summary>
	public class ACHumanSkin : ACBaseSkin
	{
		public ACHumanSkin(string typeName, int typeId, string name) : base(typeName, typeId, name) {}

		/// <summary>
		/// True when there are no ranges, or when the date falls in one of them: row 0 holds the
		/// start dates (inclusive), row 1 the end dates (exclusive), paired by index.
		/// </summary>
		public static bool checkRangeDate(DateTime date, DateTime[][] dateRanges)
		{
			if (dateRanges == null)
				return true;
			for (int i = 0; i < dateRanges[0].Length; i++)
			{
				if (dateRanges[0][i] <= date && date < dateRanges[1][i])
					return true;
			}
			return false;
		}
	}
}
