namespace Editor.JavaClasses
{
	/// <summary>
	/// Slots of ACUnitPartList.listByType. Each value is also the _typeId that Registry gives the
	/// parts of that slot, so it must stay below 29. Type ids 12 (crew places), 13 (human body
	/// armor) and 14 (human head armor) have slots but no name here.
	/// </summary>
	public enum LISTBYTYPE_INDEX
	{
		ARMORED = 0,
		HUMAN = 1,
		HUMAN_SKINS = 2,
		WRECKAGE_PARTS = 3,
		WEAPON_STATIC = 4,
		DIESELS = 5,
		TURRET = 6,
		HATCH = 7,
		AEROCONTROLS = 8,
		VEHICLE_SKINS = 9,
		THROW_ABILITY = 10,
		CREWSETS = 11,
		SIMPLEABILITIES = 15,
		BACKPACKSETS = 16,
		PROPERTIES = 17
	}
}
