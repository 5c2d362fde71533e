/*
 * Surface material codes, UNKNOWN = -1 then 0 to 27 with no gaps; STEEL, STEEL2 and STEEL3 are
 * separate codes 14, 26 and 27.
 */
namespace Editor.JavaClasses
{
	/**
	 * Types of surface
	 */
	public enum Surface
	{
		UNKNOWN = -1,
		GROUND = 0,
		ASPHALT = 1,
		SAND = 2,
		SANDROAD = 3,
		SNOW = 4,
		SNOWROAD = 5,
		FIELD = 6,
		TILLAGE = 7,
		GRASS = 8,
		CLAY = 9,
		ROCK = 10,
		SWAMP = 11,
		WATER = 12,
		SKY = 13,
		STEEL = 14,
		BRICK = 15,
		CONCRETE = 16,
		WOOD = 17,
		EQUIPMENT = 18,
		GASOLINE = 19,
		BODY = 20,
		GLASS = 21,
		LOAM = 22,
		FABRIC = 23,
		STONE = 24,
		BOARD = 25,
		STEEL2 = 26,
		STEEL3 = 27,
	}
}
