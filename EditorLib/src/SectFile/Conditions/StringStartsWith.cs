/*
 * Matches items that start with a fixed prefix, ignoring case by default. It lowercases the prefix
 * once at construction and each item at match time, so "Air" matches "airfield".
 */
using System;
using Editor.Conditions;

namespace Editor.SectFile.Conditions
{
	public class StringStartsWith : IStringCondition
	{
		string PartName;

		bool bIgnoreCase;

		public StringStartsWith(string PartName) : this(PartName, true) {}

		public StringStartsWith(string PartName, bool bIgnoreCase)
		{
			this.bIgnoreCase = bIgnoreCase;

			this.PartName = bIgnoreCase ? PartName.ToLower() : PartName;
		}

		public bool ItemMatchesCondition(string Item)
		{
			string LookingName = bIgnoreCase ? Item.ToLower() : Item;

			return LookingName.StartsWith(PartName);
		}
	}
}
