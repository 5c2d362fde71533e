namespace Editor.JavaClasses
{
	/// <summary>
	/// File and folder names of the game data, relative to a unit, map or the data folder, without
	/// a leading or trailing delimiter.
	/// </summary>
	public static class JavaPaths
	{
		/// <summary>The unit file in a unit folder: sections [Base], [Animator], [MoveType] and parts.</summary>
		public const string ENTITY_UNIT_WO_DELIMITER = "unit.ini";
		/// <summary>The parts file in a unit folder, one section per part.</summary>
		public const string UNIT_Parts_WO_DELIMITER = "parts.ini";
		/// <summary>The hierarchy file in a unit folder, one section per node.</summary>
		public const string UNIT_Hier_WO_DELIMITER = "hier.ini";
		/// <summary>The load file in a map folder, sections [MAP], [WWMAP] and [TREES].</summary>
		public const string MISSION_FILENAMELOADINI_WO_DELIMITER = "load.ini";
		/// <summary>The folder of the road skins, one folder of textures per skin.</summary>
		public const string MAPS_ROADS_PATH_WO_DELIMITER = "maps/roads";
	}
}
