/*
 * Converts between Ammo values and their lowercase short names in both directions. Parse tests the
 * input against fifteen names, ignoring case, and returns UNKNOWN for null or for anything it does
 * not match. GetName gives back the same lowercase spelling, so GetName(Parse("APCBC")) is
 * "apcbc". Any value outside those fifteen gives "unknown", and Parse("unknown") returns UNKNOWN
 * again.
 */
using System;

namespace Editor.JavaClasses {
	public static class AmmoParser {
		public static Ammo Parse(string name) {
			// Checked first because calling Equals on a null name would throw instead of returning
			// UNKNOWN.
			if (name == null)
				return Ammo.UNKNOWN;
			// Invariant-culture, case-insensitive comparison, so "AP", "Ap" and "ap" all give
			// Ammo.AP whatever the user's locale.
			if (name.Equals("ap", StringComparison.InvariantCultureIgnoreCase))
				return Ammo.AP;
			if (name.Equals("apc", StringComparison.InvariantCultureIgnoreCase))
				return Ammo.APC;
			if (name.Equals("apcbc", StringComparison.InvariantCultureIgnoreCase))
				return Ammo.APCBC;
			if (name.Equals("apbc", StringComparison.InvariantCultureIgnoreCase))
				return Ammo.APBC;
			if (name.Equals("aphebc", StringComparison.InvariantCultureIgnoreCase))
				return Ammo.APHEBC;
			if (name.Equals("aphe", StringComparison.InvariantCultureIgnoreCase))
				return Ammo.APHE;
			if (name.Equals("apcr", StringComparison.InvariantCultureIgnoreCase))
				return Ammo.APCR;
			if (name.Equals("apds", StringComparison.InvariantCultureIgnoreCase))
				return Ammo.APDS;
			if (name.Equals("api", StringComparison.InvariantCultureIgnoreCase))
				return Ammo.API;
			if (name.Equals("he", StringComparison.InvariantCultureIgnoreCase))
				return Ammo.HE;
			if (name.Equals("heac", StringComparison.InvariantCultureIgnoreCase))
				return Ammo.HEAC;
			if (name.Equals("heat", StringComparison.InvariantCultureIgnoreCase))
				return Ammo.HEAT;
			if (name.Equals("hei", StringComparison.InvariantCultureIgnoreCase))
				return Ammo.HEI;
			if (name.Equals("inc", StringComparison.InvariantCultureIgnoreCase))
				return Ammo.INC;
			if (name.Equals("smoke", StringComparison.InvariantCultureIgnoreCase))
				return Ammo.SMOKE;
			// Reached by any text that matches none of the fifteen names, including the empty
			// string.
			return Ammo.UNKNOWN;
		}

		public static string GetName(Ammo id) {
			switch(id) {
				case Ammo.AP:		return "ap";
				case Ammo.APC:		return "apc";
				case Ammo.APCBC:	return "apcbc";
				case Ammo.APBC:		return "apbc";
				case Ammo.APHEBC:	return "aphebc";
				case Ammo.APHE:		return "aphe";
				case Ammo.APCR:		return "apcr";
				case Ammo.APDS:		return "apds";
				case Ammo.API:		return "api";
				case Ammo.HE:		return "he";
				case Ammo.HEAC:		return "heac";
				case Ammo.HEAT:		return "heat";
				case Ammo.HEI:		return "hei";
				case Ammo.INC:		return "inc";
				case Ammo.SMOKE:	return "smoke";
				// Covers UNKNOWN and any other Ammo value not listed above; Parse reads this text
				// back as UNKNOWN.
				default:			return "unknown";
			}
		}
	}
}
