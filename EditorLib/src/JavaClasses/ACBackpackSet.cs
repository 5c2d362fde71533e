using System.Collections;
using System.Diagnostics;

using Editor.SectFile;

namespace Editor.JavaClasses
{
	/// <summary>
	/// A named backpack set: places read from keys Place01, Place02, ... up to the first gap. Each
	/// value is the place's item limit followed by pairs of item and count, the item being a unit
	/// under data/items, e.g. "Place01 4 magazines/mp40_mag 3".
	/// </summary>
	public class ACBackpackSet : ACUnitPart
	{
		public const string ITEMS_PREFIX = "data/items";

		private ACBackpackSetPlace[] _places;

		public ACBackpackSet(string typeName, int typeId, string name) : base(typeName, typeId, name) {}

		public ACBackpackSetPlace[] Places
		{
			get { return _places; }
		}

		/// <summary>
		/// An item that cannot be loaded is traced and left out; an odd trailing word is ignored.
		/// </summary>
		public override bool LoadFromIni(ACUnitData owner, ISection iSect)
		{
			if (base.LoadFromIni(owner, iSect))
			{
				ArrayList places = new ArrayList();
				for (int i = 1; i < 100; i++)
				{
					string key = "Place" + (i < 10 ? "0" : "") + i;
					string[] words = SectFileParser.GetStringArray(iSect, key, null);
					if (words == null || words.Length == 0)
						break;

					ArrayList items = new ArrayList();
					for (int k = 1; k + 1 < words.Length; k += 2)
					{
						ACUnitData data = ACUnitData.getOrCreateACUnitData(JavaPath.AddPrefix(ITEMS_PREFIX, words[k]));
						if (data == null)
						{
							Trace.TraceError("ACBackpackSet.LoadFromIni: cannot get item " + words[k] + " in [" + iSect.Name + "] of " + iSect.Parent.FileName);
							continue;
						}
						items.Add(new ItemCountRequest(data, int.Parse(words[k + 1])));
					}
					places.Add(new ACBackpackSetPlace(int.Parse(words[0]), (IItemCount[])items.ToArray(typeof(IItemCount))));
				}
				_places = (ACBackpackSetPlace[])places.ToArray(typeof(ACBackpackSetPlace));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Adds a copy of every item of every place to the list, in place order.
		/// </summary>
		public void createIItemCounts(IList list)
		{
			if (_places == null)
				return;
			foreach (ACBackpackSetPlace place in _places)
			{
				foreach (IItemCount item in place._items)
				{
					list.Add(item.Copy());
				}
			}
		}
	}
}
