/*
 * Matches items equal to a fixed name, ignoring case by default through String.Compare rather than
 * lowercasing, so "Rain" matches "rain".
 */
using System;
using Editor.Conditions;

namespace Editor.SectFile.Conditions
{
	public class StringEquals : IStringCondition
	{
		string Name;

		bool bIgnoreCase;

		public StringEquals(string PartName) : this(PartName, true) {}

		public StringEquals(string PartName, bool bIgnoreCase)
		{
			this.bIgnoreCase = bIgnoreCase;

			Name = PartName;
		}

		public bool ItemMatchesCondition(string Item)
		{
			return String.Compare(Item, Name, bIgnoreCase) == 0;
		}
	}
}
