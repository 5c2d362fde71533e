/*
 * Stores a campaign mission's data as private fields: the owning campaign, directory and full
 * names, country, description, layer, number, identifier, success and failure strings, videos, and
 * the follow-up missions for success and failure.
 */
using System.Windows.Forms;
using System.Collections;

using Editor.SectFile;
using Editor.Configuration.WW2Project;
using Editor.Features;

namespace Editor.JavaClasses {
  public class MissionRec {
    public const string
        SID_CMD_MENU = "MENU", 
        SID_CMD_END = "END";
    
    private CampaignRec _ownerCampaign = null;
    private bool _isTemporary;
    private string _dirName;
    private string _fullName;
    private Country _country;
    private string _description;
    private string _layer;
    private int    _number;
    private string _sid;
    private string _success;
    private string _failed;
    private string _startVideo;
    private string _endWinVideo;
    private string _endLoseVideo;
    private IList _successMissions;
    private IList _failureMissions;
    
    public MissionRec() {
    }
  }

}
