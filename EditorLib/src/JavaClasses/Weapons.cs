/*
 * Weapon type codes, UNKNOWN = -1 then 0 to 14; names mix upper and mixed case, as in GUN and
 * Bazooka.
 */
namespace Editor.JavaClasses {

/// <summary>
/// Summary description for Weapons.
/// </summary>
public enum Weapons
{
	UNKNOWN = -1,
	GUN = 0,
    AA_GUN = 1,
    AA_MACHINE_GUN = 2,
    Panzershreck = 3,
    Bazooka = 4,
    FAUST = 5,
    PIAT = 6,
    ANTI_TANK_RIFLE = 7,
    MACHINE_GUN = 8,
    SUBMACHINE_GUN = 9,
    SNIPER_RIFLE = 10,
    RIFLE = 11,
    PISTOL = 12,
    GRENADE = 13,
    BOMB = 14
}

}
