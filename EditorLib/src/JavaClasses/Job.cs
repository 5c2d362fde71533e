/*
 * Crew job codes, UNKNOWN = -1 then 0 to 17; PASSENGER through PASSENGER12 take consecutive values
 * 6 to 17.
 */
namespace Editor.JavaClasses {

/// <summary>
/// Summary description for Job.
/// </summary>
public enum Job
{
    UNKNOWN = -1,
    COMMANDER = 0,
    DRIVER = 1,
    SHOOTER = 2,
    LOADER = 3,
    MACHINEGUNNER = 4,
    INFANTRY = 5,
    PASSENGER = 6,
    PASSENGER2 = 7,
    PASSENGER3 = 8,
    PASSENGER4 = 9,
    PASSENGER5 = 10,
    PASSENGER6 = 11,
    PASSENGER7 = 12,
    PASSENGER8 = 13,
    PASSENGER9 = 14,
    PASSENGER10 = 15,
    PASSENGER11 = 16,
    PASSENGER12 = 17
}

}
