namespace Editor.JavaClasses {

/// <summary>
/// Summary description for LevelTypes.
/// </summary>
public enum LevelTypes
{
	/// <summary>
	/// Ordered from lowest to highest level, so numeric comparison follows rank.
	/// </summary>
	UNKNOWN = -1,
	novice = 0,
    regular = 1,
    veteran = 2,
    elite = 3
}

}
