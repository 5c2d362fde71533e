/*
 * Unit type codes with fixed integer values, UNKNOWN = -1 and the rest numbered 0 to 16.
 */
namespace Editor.JavaClasses {

/// <summary>
/// Summary description for AITypesUnit.
/// </summary>
public enum AITypesUnit
{
	/// <summary>
	/// The only negative value; all other codes run without gaps from 0 to 16.
	/// </summary>
	UNKNOWN = -1,
    ARMOREDCAR = 0,
    ARTILLERY = 1,
    ARTSUPPORT = 2,
    CAR = 3,
    DOT = 4,
    DETACHMENT = 5,
    FLAK = 6,
    FLAK_ART = 7,
    HUMAN = 8,
    HMGUN = 9,
    MORTAR = 10,
    MORTAR_CAR = 11,
    MOTORCYCLE = 12,
    PLANE = 13,
    SNOWPLANE = 14,
    SPG = 15,
    TANK = 16
}

}
