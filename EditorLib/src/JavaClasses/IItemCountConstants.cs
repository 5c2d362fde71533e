namespace Editor.JavaClasses
{
	/**
	 * Constants of item count.
	 */
	public static class IItemCountConstants
	{
		/// <summary>
		/// TYPE_* and SRC_* are separate sets of values; TYPE_TOTAL and SRC_OTHER share the number
		/// one.
		/// </summary>
		public const int TYPE_NONE = -1;
		public const int TYPE_WEAPON = 0;
		public const int TYPE_MAGAZINE = 1;
		public const int TYPE_TOTAL = 2;

		/// <summary>
		/// Means, the crew of this unit has got ammo from another unit.
		/// </summary>
		public const int SRC_OTHER = 1;
		/// <summary>
		/// Means, this crew itself has this ammo.
		/// </summary>
		public const int SRC_SELF = 2;
	}
}
