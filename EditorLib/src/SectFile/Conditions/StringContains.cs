/*
 * Matches items that contain a fixed substring, ignoring case by default. In that case the pattern
 * and each item are lowercased before IndexOf, so "Wing" matches "leftwing".
 */
using System;
using Editor.Conditions;

namespace Editor.SectFile.Conditions
{
	public class StringContains : IStringCondition
	{
		string PartName;

		bool bIgnoreCase;

		public StringContains(string PartName) : this(PartName, true) {}

		public StringContains(string PartName, bool bIgnoreCase)
		{
			this.bIgnoreCase = bIgnoreCase;

			this.PartName = bIgnoreCase ? PartName.ToLower() : PartName;
		}

		public bool ItemMatchesCondition(string Item)
		{
			string LookingName = bIgnoreCase ? Item.ToLower() : Item;

			return LookingName.IndexOf(PartName) >= 0;
		}
	}
}
