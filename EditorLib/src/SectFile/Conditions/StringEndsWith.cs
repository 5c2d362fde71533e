/*
 * Matches items that end with a fixed suffix, ignoring case by default. It lowercases the suffix
 * once at construction and each item at match time, so "Gun" matches "machinegun".
 */
using System;
using Editor.Conditions;

namespace Editor.SectFile.Conditions
{
	public class StringEndsWith : IStringCondition
	{
		string PartName;

		bool bIgnoreCase;

		public StringEndsWith(string PartName) : this(PartName, true) {}

		public StringEndsWith(string PartName, bool bIgnoreCase)
		{
			this.bIgnoreCase = bIgnoreCase;

			this.PartName = bIgnoreCase ? PartName.ToLower() : PartName;
		}

		public bool ItemMatchesCondition(string Item)
		{
			string LookingName = bIgnoreCase ? Item.ToLower() : Item;

			return LookingName.EndsWith(PartName);
		}
	}
}
