/*
 * Maps classification names from unit data to ClassificationTypes and back. Parse compares whole
 * strings, ignoring case under the invariant culture, so "Tanks" and "TANKS" both give tanks. Null
 * or any unlisted name gives UNKNOWN. For every listed name, GetName returns the same lower-case
 * spelling, so GetName(Parse(s)) is s in lower case.
 */
using System;

namespace Editor.JavaClasses
{
	public static class ClassificationTypesParser
	{
		public static ClassificationTypes Parse(string name)
		{
			// Null is tested first because calling Equals on a null name would throw
			// NullReferenceException.
			if (name == null)
				return ClassificationTypes.UNKNOWN;
			else if (name.Equals("artillery", StringComparison.InvariantCultureIgnoreCase))
				return ClassificationTypes.artillery;
			else if (name.Equals("tanks", StringComparison.InvariantCultureIgnoreCase))
				return ClassificationTypes.tanks;
			else if (name.Equals("car", StringComparison.InvariantCultureIgnoreCase))
				return ClassificationTypes.car;
			else if (name.Equals("detachment", StringComparison.InvariantCultureIgnoreCase))
				return ClassificationTypes.detachment;
			else if (name.Equals("armoredcar", StringComparison.InvariantCultureIgnoreCase))
				return ClassificationTypes.armoredcar;
			else if (name.Equals("spg", StringComparison.InvariantCultureIgnoreCase))
				return ClassificationTypes.spg;
			else if (name.Equals("hmg", StringComparison.InvariantCultureIgnoreCase))
				return ClassificationTypes.hmg;
			else if (name.Equals("flak", StringComparison.InvariantCultureIgnoreCase))
				return ClassificationTypes.flak;
			else if (name.Equals("mortar", StringComparison.InvariantCultureIgnoreCase))
				return ClassificationTypes.mortar;
			else if (name.Equals("fortification", StringComparison.InvariantCultureIgnoreCase))
				return ClassificationTypes.fortification;
			else if (name.Equals("human", StringComparison.InvariantCultureIgnoreCase))
				return ClassificationTypes.human;
			else if (name.Equals("planes", StringComparison.InvariantCultureIgnoreCase))
				return ClassificationTypes.planes;
			else if (name.Equals("container", StringComparison.InvariantCultureIgnoreCase))
				return ClassificationTypes.container;
			else if (name.Equals("howitzer", StringComparison.InvariantCultureIgnoreCase))
				return ClassificationTypes.howitzer;
			else
				return ClassificationTypes.UNKNOWN;
		}

		/// <summary>
		/// Any value without a case here, including UNKNOWN, yields "unknown", which Parse maps
		/// back to UNKNOWN.
		/// </summary>
		public static string GetName(ClassificationTypes id)
		{
			// A new enum member needs a branch in both methods; otherwise it prints as "unknown"
			// and parses as UNKNOWN.
			switch (id)
			{
				case ClassificationTypes.artillery:
					return "artillery";
				case ClassificationTypes.tanks:
					return "tanks";
				case ClassificationTypes.car:
					return "car";
				case ClassificationTypes.detachment:
					return "detachment";
				case ClassificationTypes.armoredcar:
					return "armoredcar";
				case ClassificationTypes.spg:
					return "spg";
				case ClassificationTypes.hmg:
					return "hmg";
				case ClassificationTypes.flak:
					return "flak";
				case ClassificationTypes.mortar:
					return "mortar";
				case ClassificationTypes.fortification:
					return "fortification";
				case ClassificationTypes.human:
					return "human";
				case ClassificationTypes.planes:
					return "planes";
				case ClassificationTypes.container:
					return "container";
				case ClassificationTypes.howitzer:
					return "howitzer";
				default:
					return "unknown";
			}
		}
	}
}
