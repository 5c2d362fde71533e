using System;

namespace Editor.JavaClasses
{
	/// <summary>
	/// Game file ids: paths relative to the game data folder, written with '/' and in lower case,
	/// e.g. "Data\Units\\tank\ger\panzer\" becomes "data/units/tank/ger/panzer".
	/// </summary>
	public static class JavaPath
	{
		/// <summary>
		/// Turns backslashes into slashes, folds repeated slashes, drops leading and trailing ones
		/// and lowers the case. Null stays null.
		/// </summary>
		public static string Prepare(string path)
		{
			if (path == null)
				return null;
			return Join(path).ToLowerInvariant();
		}

		/// <summary>
		/// Puts prefix and name together with one '/' between them, keeping their case. A name that
		/// already starts with the prefix, in any case and slash form, is returned without a second
		/// prefix: "data/guns" and "Data\Guns\mp40" give "Data/Guns/mp40".
		/// </summary>
		public static string AddPrefix(string prefix, string name)
		{
			string p = Join(prefix ?? "");
			string n = Join(name ?? "");
			if (p.Length == 0)
				return n;
			if (n.Equals(p, StringComparison.InvariantCultureIgnoreCase) ||
				n.StartsWith(p + "/", StringComparison.InvariantCultureIgnoreCase))
				return n;
			if (n.Length == 0)
				return p;
			return p + "/" + n;
		}

		private static string Join(string path)
		{
			string[] parts = path.Trim().Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
			return string.Join("/", parts);
		}
	}
}
