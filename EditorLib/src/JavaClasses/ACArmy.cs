/*
 * Stores an army's identifier, country, color, starting experience, AC data and default group list
 * IDs as private fields.
 */
using System.Collections;

using Editor.SectFile;

namespace Editor.JavaClasses {
  public class ACArmy {

    #region Variables

    private int _armyID;
    private Country _country;
    private string _color;
    private int _initialExperiencePoints;
    
    private AC _acData;

    private IList _defaultGroupListIDs;

    #endregion
  }
}
