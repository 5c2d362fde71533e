/*
 * Classification codes with lowercase member names, UNKNOWN = -1 and the rest fixed from 0 to 13.
 */
namespace Editor.JavaClasses {

/// <summary>
/// Summary description for ClassificationTypes.
/// </summary>
public enum ClassificationTypes
{
    UNKNOWN = -1,
    artillery = 0,
    tanks = 1,
    car = 2,
    detachment = 3,
    armoredcar = 4,
    spg = 5,
    hmg = 6,
    flak = 7,
    mortar = 8,
    fortification = 9,
    human = 10,
    planes = 11,
    container = 12,
    howitzer = 13
}

}
