/*
 * Maps weapon names to the Weapons enum and back. Parse compares each candidate with the whole
 * string, ignoring case under the invariant culture, so branch order does not matter: "rifle"
 * never matches "sniper_rifle". Null or unlisted names give UNKNOWN. GetName returns the
 * lower-case name, which Parse accepts again.
 */
using System;

namespace Editor.JavaClasses
{
	public static class WeaponsParser
	{
		public static Weapons Parse(string name)
		{
			// Null is handled first because Equals cannot be called on a null reference.
			if (name == null)
				return Weapons.UNKNOWN;
			else if (name.Equals("gun", StringComparison.InvariantCultureIgnoreCase))
				return Weapons.GUN;
			else if (name.Equals("aa_gun", StringComparison.InvariantCultureIgnoreCase))
				return Weapons.AA_GUN;
			else if (name.Equals("aa_machine_gun", StringComparison.InvariantCultureIgnoreCase))
				return Weapons.AA_MACHINE_GUN;
			else if (name.Equals("panzershreck", StringComparison.InvariantCultureIgnoreCase))
				return Weapons.Panzershreck;
			else if (name.Equals("bazooka", StringComparison.InvariantCultureIgnoreCase))
				return Weapons.Bazooka;
			else if (name.Equals("faust", StringComparison.InvariantCultureIgnoreCase))
				return Weapons.FAUST;
			else if (name.Equals("piat", StringComparison.InvariantCultureIgnoreCase))
				return Weapons.PIAT;
			else if (name.Equals("anti_tank_rifle", StringComparison.InvariantCultureIgnoreCase))
				return Weapons.ANTI_TANK_RIFLE;
			else if (name.Equals("machine_gun", StringComparison.InvariantCultureIgnoreCase))
				return Weapons.MACHINE_GUN;
			else if (name.Equals("submachine_gun", StringComparison.InvariantCultureIgnoreCase))
				return Weapons.SUBMACHINE_GUN;
			else if (name.Equals("sniper_rifle", StringComparison.InvariantCultureIgnoreCase))
				return Weapons.SNIPER_RIFLE;
			else if (name.Equals("rifle", StringComparison.InvariantCultureIgnoreCase))
				return Weapons.RIFLE;
			else if (name.Equals("pistol", StringComparison.InvariantCultureIgnoreCase))
				return Weapons.PISTOL;
			else if (name.Equals("grenade", StringComparison.InvariantCultureIgnoreCase))
				return Weapons.GRENADE;
			else if (name.Equals("bomb", StringComparison.InvariantCultureIgnoreCase))
				return Weapons.BOMB;
			else
				return Weapons.UNKNOWN;
		}

		/// <summary>
		/// Output is lower case even where the enum member is mixed case, as with Panzershreck or
		/// Bazooka. Any value without a case, UNKNOWN included, gives "unknown".
		/// </summary>
		public static string GetName(Weapons id)
		{
			switch (id)
			{
				case Weapons.GUN:
					return "gun";
				case Weapons.AA_GUN:
					return "aa_gun";
				case Weapons.AA_MACHINE_GUN:
					return "aa_machine_gun";
				case Weapons.Panzershreck:
					return "panzershreck";
				case Weapons.Bazooka:
					return "bazooka";
				case Weapons.FAUST:
					return "faust";
				case Weapons.PIAT:
					return "piat";
				case Weapons.ANTI_TANK_RIFLE:
					return "anti_tank_rifle";
				case Weapons.MACHINE_GUN:
					return "machine_gun";
				case Weapons.SUBMACHINE_GUN:
					return "submachine_gun";
				case Weapons.SNIPER_RIFLE:
					return "sniper_rifle";
				case Weapons.RIFLE:
					return "rifle";
				case Weapons.PISTOL:
					return "pistol";
				case Weapons.GRENADE:
					return "grenade";
				case Weapons.BOMB:
					return "bomb";
				default:
					return "unknown";
			}
		}
	}
}
