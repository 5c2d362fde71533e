namespace Editor.JavaClasses {

/// <summary>
/// Summary description for Country.
/// </summary>
public enum Country
{    
	/// <summary>
	/// ANY (7) stands for no particular country.
	/// </summary>
	UNKNOWN = -1,
	RUS = 0,
    UK = 1,
    FR = 2,
    USA = 3,
    GER = 4,	
    POL = 5,
    ITA = 6,
    ANY = 7
}

}
