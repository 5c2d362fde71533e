/*
 * Stores localized strings in a dictionary keyed by the lower-cased key, so insert, lookup and
 * removal ignore case while each item keeps its key as first given.
 */
namespace Editor.Localization
{
	using System;
	using System.Collections.Generic;
	using System.Resources;
	
	/// <summary>
	/// Localization string table
	/// </summary>
	public class LocalizationTable : ILocalizationTable
	{
		private Dictionary<string, StringItem> _mapKeyToItem = new Dictionary<string, StringItem>();

		public StringItem CreateStringItem(string key, string value, bool bReplaceIfExists)
		{
			// ToLower uses the current culture, and GetStringItem and Remove normalize the same
			// way; a null key throws here.
			string _key = key.ToLower();
			StringItem si;
			_mapKeyToItem.TryGetValue(_key,out si);         
			// Creating an existing key returns the old item, and its value changes only when
			// replacement is requested.
			if(si == null)
                _mapKeyToItem[_key] = si = new StringItem(key, value);
			else if(bReplaceIfExists)
				si.Value = value;
			return si;
		}

		public StringItem[] getAllItems()
		{
			// Items come out in the dictionary's enumeration order, which is not sorted.
			Dictionary<string, StringItem>.ValueCollection keys = _mapKeyToItem.Values;
			StringItem[] items = new StringItem[keys.Count];
			int index = 0;
			foreach(StringItem si in keys)
				items[index++] = si;
			return items;
		}
		public StringItem GetStringItem(string key)
		{
			StringItem si;
			_mapKeyToItem.TryGetValue(key.ToLower(), out si);
			return si;
		}
		public string GetString(string key, string defaultValue)
		{
			string value = defaultValue;
			// A null key returns the default instead of throwing, unlike GetStringItem.
			if(key != null)
			{
				StringItem si = GetStringItem(key);
				if (si != null) 
					value = si.Value;
			}
			return value;
		}
		public void Remove(string key)
		{
			_mapKeyToItem.Remove(key.ToLower());
		}
	}
}
