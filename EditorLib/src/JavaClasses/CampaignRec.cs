/*
 * Data holder for one campaign entry: a type code, three movie file names, a directory, user and
 * dynamic flags, a description, identifiers, a country and mission collections, with only an empty
 * constructor shown.
 */
using System.Collections;
using Editor.SectFile;
using Editor.Configuration.WW2Project;
using Editor.Conditions;

namespace Editor.JavaClasses 
{
	//----------------------------------------------------------------
	public class CampaignRec {
		/// <summary>
		/// Integer codes 0 to 3 for the kind of campaign list, set beside the private _type field.
		/// </summary>
		public const int TYPE_CAMPAIGN = 0;
		public const int TYPE_MISSIONLIST = 1;
		public const int TYPE_MPLIST = 2;
		public const int TYPE_TUTORIAL = 3;

		private string _movieStartVideoFile;
		private string _movieEndWinVideoFile;
		private string _movieEndLoseVideoFile;
		private string _dirName;
		private bool _userCampaign;
		private bool _dynamicCampaign;
		private string _description;
		private int _type;
		private string _sid;
		private string _fullName;
		private Country _country;
		private Hashtable _missions;
		private IList _overridenMissions;

		public CampaignRec() {
		}
	}
}
