/*
 * Converts between the text names of unit AI types and the AITypesUnit values, in both directions.
 * Parse matches the whole string ignoring case under the invariant culture, and GetName returns
 * the lowercase form. As a result, Parse(GetName(x)) gives back x for each of the seventeen named
 * values. Anything unrecognised maps to UNKNOWN one way and to "unknown" the other.
 */
using System;

namespace Editor.JavaClasses {

	public static class AITypesUnitParser {
		public static AITypesUnit Parse(string name) {
			// Null is treated like an unknown name rather than raising an error.
			if (name == null) {
				return AITypesUnit.UNKNOWN;
			}
			// Only exact matches count, so "TANK" parses to TANK but " tank" with a space or
			// "tanks" does not.
			if (name.Equals("armoredcar", StringComparison.InvariantCultureIgnoreCase)) {
				return AITypesUnit.ARMOREDCAR;
			} else if (name.Equals("artillery", StringComparison.InvariantCultureIgnoreCase)) {
				return AITypesUnit.ARTILLERY;
			} else if (name.Equals("artsupport", StringComparison.InvariantCultureIgnoreCase)) {
				return AITypesUnit.ARTSUPPORT;
			} else if (name.Equals("car", StringComparison.InvariantCultureIgnoreCase)) {
				return AITypesUnit.CAR;
			} else if (name.Equals("dot", StringComparison.InvariantCultureIgnoreCase)) {
				return AITypesUnit.DOT;
			} else if (name.Equals("detachment", StringComparison.InvariantCultureIgnoreCase)) {
				return AITypesUnit.DETACHMENT;
			} else if (name.Equals("flak", StringComparison.InvariantCultureIgnoreCase)) {
				return AITypesUnit.FLAK;
			} else if (name.Equals("flak_art", StringComparison.InvariantCultureIgnoreCase)) {
				return AITypesUnit.FLAK_ART;
			} else if (name.Equals("human", StringComparison.InvariantCultureIgnoreCase)) {
				return AITypesUnit.HUMAN;
			} else if (name.Equals("hmgun", StringComparison.InvariantCultureIgnoreCase)) {
				return AITypesUnit.HMGUN;
			} else if (name.Equals("mortar", StringComparison.InvariantCultureIgnoreCase)) {
				return AITypesUnit.MORTAR;
			} else if (name.Equals("mortar_car", StringComparison.InvariantCultureIgnoreCase)) {
				return AITypesUnit.MORTAR_CAR;
			} else if (name.Equals("motorcycle", StringComparison.InvariantCultureIgnoreCase)) {
				return AITypesUnit.MOTORCYCLE;
			} else if (name.Equals("plane", StringComparison.InvariantCultureIgnoreCase)) {
				return AITypesUnit.PLANE;
			} else if (name.Equals("snowplane", StringComparison.InvariantCultureIgnoreCase)) {
				return AITypesUnit.SNOWPLANE;
			} else if (name.Equals("spg", StringComparison.InvariantCultureIgnoreCase)) {
				return AITypesUnit.SPG;
			} else if (name.Equals("tank", StringComparison.InvariantCultureIgnoreCase)) {
				return AITypesUnit.TANK;
			}

			// Reached by any other text, including "unknown" itself.
			return AITypesUnit.UNKNOWN;
		}
		public static string GetName(AITypesUnit id) {
			// A new enum member needs a case here and a branch in Parse to round-trip.
			switch (id) {
				case AITypesUnit.ARMOREDCAR :
					return "armoredcar";
				case AITypesUnit.ARTILLERY :
					return "artillery";
				case AITypesUnit.ARTSUPPORT : 
					return "artsupport";
				case AITypesUnit.CAR :
					return "car";
				case AITypesUnit.DOT :
					return "dot";
				case AITypesUnit.DETACHMENT :
					return "detachment";
				case AITypesUnit.FLAK :
					return "flak";
				case AITypesUnit.FLAK_ART :
					return "flak_art";
				case AITypesUnit.HUMAN :
					return "human";
				case AITypesUnit.HMGUN :
					return "hmgun";
				case AITypesUnit.MORTAR :
					return "mortar";
				case AITypesUnit.MORTAR_CAR :
					return "mortar_car";
				case AITypesUnit.MOTORCYCLE :
					return "motorcycle";
				case AITypesUnit.PLANE :
					return "plane";
				case AITypesUnit.SNOWPLANE :
					return "snowplane";
				case AITypesUnit.SPG : 
					return "spg";
				case AITypesUnit.TANK :
					return "tank";
			}

			// UNKNOWN and any value without a case end up here.
			return "unknown";
		}
	}
}
