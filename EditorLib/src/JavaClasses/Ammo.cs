/*
 * Ammunition type codes, UNKNOWN = -1 then 0 to 14; the trailing comma after SMOKE is allowed in
 * C#.
 */
namespace Editor.JavaClasses {

/// <summary>
/// Summary description for Ammo.
/// </summary>

public enum Ammo
{
    UNKNOWN = -1,
    AP = 0,
    APC = 1,
    APCBC = 2,
    APBC = 3,
    APHEBC = 4,
    APHE = 5,
    APCR = 6,
    APDS = 7,
    API = 8,
    HE = 9,
    HEAC = 10,
    HEAT = 11,
    HEI = 12,
    INC = 13,
    SMOKE = 14,
}

}
