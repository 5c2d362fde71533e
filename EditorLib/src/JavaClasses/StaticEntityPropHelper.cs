/*
 * Static registry of StaticEntityProp objects, one per section of static.ini in the data folder,
 * keyed by section name. Init fills the table once, and Reload forces a fresh read of the same
 * file. The other members look up, add, rename or remove entries in memory only. Until Init has
 * run the table is empty, so GetProperty returns null and ContainsProperty returns false.
 */
using System;
using System.Collections;
using Editor.Configuration.WW2Project;
using Editor.SectFile;

namespace Editor.JavaClasses {
	public static class StaticEntityPropHelper {
		private static Hashtable _tableProp = new Hashtable();
		private static bool _loaded = false;

		//**************************************************************************************
		public static void Init() {
			// The guard means repeated calls do nothing; only Reload clears the flag.
			if (_loaded ) return;
			string staticIni = System.IO.Path.Combine(WW2Options.Instance.Path.WW2_DATA, "data/Settings/static.ini");
			SectFileParser parser = new SectFileParser(staticIni);
			// Cleared so that a reload does not keep entries that are no longer in the file.
			_tableProp.Clear();

			foreach (ISection sect in parser.GetSections()) {
				StaticEntityProp prop = new StaticEntityProp(sect);
				// Hashtable keys compare with ordinary string equality, so lookups must match the
				// section name's case exactly.
				_tableProp[sect.Name] = prop;
			}
			_loaded = true;
		}
		//**************************************************************************************
		public static void Reload() {
			string staticIni = System.IO.Path.Combine(WW2Options.Instance.Path.WW2_DATA, "data/Settings/static.ini");
			// Called with the same path Init uses, before Init runs again.
			SectFileParser.removeFromCache(staticIni);
			_loaded = false;
			Init();
		}
		//**************************************************************************************
		public static IEnumerable GetAllProperties() {
			// A live view of the table's values, in unspecified order.
			return _tableProp.Values;
		}
		//**************************************************************************************
		public static StaticEntityProp GetProperty(string name) {
			StaticEntityProp res = (StaticEntityProp)_tableProp[name];
			if ( res == null ) {
				// A missing name is logged and null is returned, so callers must check the result.
				System.Diagnostics.Trace.TraceError("@StaticEntityPropHelper: Property '" + name + "' not found in file Static.ini");
			}
			return res;
		}
		//**************************************************************************************
		public static bool ContainsProperty(string name) {
			return _tableProp.ContainsKey(name);
		}
		//**************************************************************************************
		public static void RenameProperty(StaticEntityProp property, string newName) {
			// Renaming to the current name is a no-op, so it does not hit the duplicate check
			// below.
			if (property.SectionName.Equals(newName)) return;
			if (_tableProp.ContainsKey(newName)) {
				throw new ArgumentException("name " + newName + " already exists", "newName");
			}
			// The entry is removed under the old name before the name changes, because the table
			// key is taken from SectionName.
			_tableProp.Remove(property.SectionName);
			property.ChangeSectionName(newName);
			_tableProp[property.SectionName] = property;
		}
		//**************************************************************************************
		public static StaticEntityProp CreateNew(string name) {
			// Duplicate names throw rather than overwrite an existing property.
			if (_tableProp.ContainsKey(name)) {
				throw new ArgumentException("name " + name + " already exists", "name");
			}
			StaticEntityProp prop = new StaticEntityProp(name);
			_tableProp[name] = prop;
			return prop;
		}
		//**************************************************************************************
		public static void Remove(StaticEntityProp property) {
			// The entry is found by the property's current SectionName; an unknown name changes
			// nothing.
			_tableProp.Remove(property.SectionName);
		}
	}
}
