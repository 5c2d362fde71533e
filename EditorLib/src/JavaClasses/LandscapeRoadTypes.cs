namespace Editor.JavaClasses
{
	/**
	 * Types of the landscape roads.
	 */
	public enum LandscapeRoadTypes
	{
		/**
		 * Asphalt road.
		 */
		Asphalt,

		/**
		 * Sand road.
		 */
		SandRoad,

		/**
		 * Snow road.
		 */
		SnowRoad,

		/**
		 * No road.
		 */
		NoRoad
	}
}
