/*
 * Static int constants for armored parts, in two separate groups: kill-linking modes 0 to 2 and
 * part types 0 to 7.
 */
namespace Editor.JavaClasses
{
	/**
	 * Constants of armored part.
	 */
	public static class IACArmoredPartConstants
	{
		public const int KILL_LINKED_NONE = 0;
		public const int KILL_LINKED_ALL = 1;
		public const int KILL_LINKED_ONLY_GUN = 2;

		/// <summary>
		/// Part type codes reuse 0 to 2 from the kill group, so a bare value does not show its
		/// group.
		/// </summary>
		public const int PART_TYPE_UNKNOWN = 0;
		public const int PART_TYPE_TOWER = 1;
		public const int PART_TYPE_HULL = 2;
		public const int PART_TYPE_CABIN = 3;
		public const int PART_TYPE_WEAPON = 4;
		public const int PART_TYPE_WEAPON_MASK = 5;
		public const int PART_TYPE_TRACK = 6;
		public const int PART_TYPE_WHEEL = 7;
	}
}
