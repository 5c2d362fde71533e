/*
 * Models one editable campaign: its type and SID, a user-campaign flag and country, movie file
 * names, a localization table for its name, description and epilogue, and its list of missions.
 * LoadFromFile records the file path, reads the Campaign XML element through LoadFromXml, and then
 * loads the texts file that FileNameTexts derives from that path. Save writes the XML, checks the
 * campaign and its missions, saves mission briefings and the texts file, and returns any problems
 * as text. The two converters choose which properties the property grid shows for a campaign or
 * for a mission.
 */
using System;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;

using Editor;
using Editor.Xml;
using Editor.Utils;
using Editor.ComponentModel;
using Editor.ComponentModel.Property;
using Editor.Localization;

using MissionEditor.Objects;

using System.Data;
using System.IO;
using System.Diagnostics;

namespace CampaignEditor
{
	/// <summary>
	/// CampaignObjectConverter builds the grid's property list and drops UserCampaignCountry unless
	/// UserCampaign is true.
	/// </summary>
	[TypeConverter(typeof(CampaignObjectConverter))]
	public class Campaign : IXmlObject, IPropertyGridView, IContextMenu, ITreeNodeTitle
	{
		/// <summary>
		/// May be null; removal and structure-change notification check for that before using it.
		/// </summary>
		private CampaignManager _manager = null;


		/// <summary>
		///  Null if campaign is new and not saved yet.
		/// </summary>
		private string _fileName = null;
		/// <summary>
		/// Starts at the enum's zero value; LoadFromXml replaces it with MISSION_LIST when the Type
		/// node is missing.
		/// </summary>
		private eCampaignType _type = 0;
		/// <summary>
		/// Its choices come from GetVariants_SIDS, and its string form is the prefix of the
		/// localization keys built by the Get...Item helpers.
		/// </summary>
		private StringVariant _stdSids;
		private bool _userCampaign = false;
		private bool _dynamicCampaign = false;

		/// <summary>
		/// Filled from and written to the file named by FileNameTexts.
		/// </summary>
		private LocalizationTable	_table = new LocalizationTable();
		/// <summary>
		/// These three items are created on first access and cached, so each key is fixed by the
		/// SID text at that moment.
		/// </summary>
		private StringItem			_fullNameItem = null;
		private StringItem			_descriptionItem = null;
		private StringItem			_epilogueItem = null;

		/// <summary>
		/// A null or empty name is left out of the saved XML.
		/// </summary>
		private string _movieStartVideoFile = null;
		private string _movieEndWinVideoFile = null;
		private string _movieEndLoseVideoFile = null;

		/// <summary>
		/// Список миссий кампании.
		/// </summary>
		List<Mission> _missions = new List<Mission>();

		/// <summary>
		/// Static, so it is shared by every Campaign: FillStatisticDataTable resets it only when it
		/// creates a new table, which lets several campaigns add columns to one table and share
		/// rows by unit name.
		/// </summary>
		static Dictionary<string, DataRow> _dicUnitToRow;

		/// <summary>
		/// Both variants start with a null value and a handler that lists their allowed choices.
		/// </summary>
		public Campaign(CampaignManager manager)
		{
			_stdSids = new StringVariant(null, new GetVariantsHandler(GetVariants_SIDS));
			_manager = manager;
			m_UserCampaignCountry = new StringVariant(null, new GetVariantsHandler(GetVariants_Country));
		}

		/// <summary>
		/// The path of the campaign XML file; FullDirName, DirName and FileNameTexts are derived
		/// from it.
		/// </summary>
		public Campaign(CampaignManager manager, string fileName)
			: this(manager)
		{
			_fileName = fileName;
		}

		public string Local
		{
			get
			{
				return CampaignEditorPlugin.Options.Local;
			}
		}

		public LocalizationTable GetTable()
		{
			return _table;
		}

		public CampaignManager getCampaignManager()
		{
			return _manager;
		}

		[Description("Campaign type")]
		[PropertyOrder(1)]
		[Category("Campaign")]
		public eCampaignType Type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}
        
		[Category("Campaign")]
		[ReadOnly(true)]
		[Description("If true - it is a user campaign")]
		[PropertyOrder(1)]
		public bool UserCampaign
		{
			get
			{
				return _userCampaign;
			}
			set
			{
				_userCampaign = value;
			}
		}

		/// <summary>
		/// The getter returns false whatever is set, so MissionObjectConverter always takes its
		/// non-dynamic branch.
		/// </summary>
		[Browsable(false)]
		[PropertyOrder(2)]
		public bool DynamicCampaign
		{
			set
			{
			}
			get
			{
				return false;
			}
		}

		[PropertyOrder(2)]
		[Category("Campaign")]
		[Description("String identifier of the campaign (used in single player campaigns, must be one of the predefined values)")]
		public StringVariant SID
		{
			get
			{
				return _stdSids;
			}
			set
			{
				_stdSids = value;
			}
		}

		StringVariant m_UserCampaignCountry = null;
		[Description("User campaign country")]
		[Category("Campaign")]
		[PropertyOrder(3)]
		public StringVariant UserCampaignCountry
		{
			get
			{
				return m_UserCampaignCountry;
			}

			set
			{
				m_UserCampaignCountry = value;
			}
		}

		/// <summary>
		/// The folder that holds the campaign file, e.g. "D:\Camps\C1\campaign.xml" gives
		/// "D:\Camps\C1".
		/// </summary>
		internal string FullDirName
		{
			get
			{
				return Path.GetDirectoryName(_fileName);
			}
		}

		[Description("Directory campaign name")]
		[PropertyOrder(4)]
		[Category("Campaign")]
		public string DirName
		{
			get
			{
				// Takes the last folder name: "D:\Camps\C1" gives "C1"; a folder named "My.Camp"
				// would give "My", because the text after the dot is treated as an extension.
				return Path.GetFileNameWithoutExtension(FullDirName);
			}
		}

		[PropertyOrder(4.1f)]
		[Category("Campaign")]
		[Description("Campaign name")]
		public string FullName
		{
			get
			{
				return GetFullNameItem().Value;
			}
			set
			{
				GetFullNameItem().Value = value;
			}
		}
		/// <summary>
		/// Builds the key from the SID's string form plus ".FullName" on first use; a later SID
		/// change does not re-key the cached item.
		/// </summary>
		private StringItem GetFullNameItem(){
			if(_fullNameItem == null){
				_fullNameItem = _table.CreateStringItem(SID + ".FullName", null, false);
			}
			return _fullNameItem;
		}


		[TypeConverter(typeof(FirstLineStringConverter))]
		[Editor(typeof(SimpleTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[PropertyOrder(5)]
		[Category("Campaign")]
		[Description("Short description of the campaign")]
		public string Description
		{
			get
			{
				return GetDescriptionItem().Value;
			}
			set
			{
				GetDescriptionItem().Value = value;
			}
		}
		private StringItem GetDescriptionItem()
		{
			if( _descriptionItem == null ){
				_descriptionItem = _table.CreateStringItem(SID + ".Description", null, false);
			}
			return _descriptionItem;
		}

		[TypeConverter(typeof(FirstLineStringConverter))]
		[Editor(typeof(SimpleTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[PropertyOrder(6)]
		[Category("Campaign")]
		[Description("Campaign epilogue")]
		public string Epilogue
		{
			get
			{
				return GetEpilogueItem().Value;
			}
			set
			{
				GetEpilogueItem().Value = value;
			}
		}
		private StringItem GetEpilogueItem()
		{
			if( _epilogueItem == null ){
				_epilogueItem = _table.CreateStringItem(SID + ".Epilogue", null, false);
			}
			return _epilogueItem;
		}

		[Description("File name of the movie played when the campaign begins")]
		[PropertyOrder(1)]
		[Category("Movie")]
		public string MovieStartVideo
		{
			get
			{
				return _movieStartVideoFile;
			}
			set
			{
				_movieStartVideoFile = value;
			}
		}

		[Description("File name of the movie played when the campaign is successfully completed")]
		[PropertyOrder(2)]
		[Category("Movie")]
		public string MovieEndWinVideo
		{
			get
			{
				return _movieEndWinVideoFile;
			}
			set
			{
				_movieEndWinVideoFile = value;
			}
		}

		[Description("File name of the movie played when the campaign is failed")]
		[PropertyOrder(3)]
		[Category("Movie")]
		public string MovieEndLoseVideo
		{
			get
			{
				return _movieEndLoseVideoFile;
			}
			set
			{
				_movieEndLoseVideoFile = value;
			}
		}

		/// <summary>
		/// Missions list
		/// </summary>
		[Description("Missions list")]
		[Browsable(false)]
		[PropertyOrder(5)]
		[Category("Missions")]
		public List<Mission> Missions
		{
			get
			{
				return _missions;
			}
			set
			{
				_missions = value;
			}
		}

		/// <summary>
		/// Resolves the texts file beside the given file. When a Local option is set, a subfolder
		/// with that name is used. If that subfolder is missing, it is created and the base
		/// texts.utf8 is copied into it without overwriting. For example,
		/// "D:\Camps\C1\campaign.xml" with Local "rus" gives "D:\Camps\C1\rus\texts.utf8".
		/// </summary>
		public string GetFileNameTexts(string fileName)
		{
			string dirNameMission = Path.GetDirectoryName(fileName);

			if (Local != null)
			{
				string pathToLocal = Path.Combine(dirNameMission, Local);
				if (Directory.Exists(pathToLocal))
				{
					dirNameMission = pathToLocal;
				}
				else
				{
					try
					{
						Directory.CreateDirectory(pathToLocal);
						File.Copy(Path.Combine(dirNameMission, "texts.utf8"),
							Path.Combine(pathToLocal, "texts.utf8"), false);
						dirNameMission = pathToLocal;
					}
					catch (Exception ex)
					{
						Log.WriteLog(ex);
					}
				}
			}
			return Path.Combine(dirNameMission, "texts.utf8");
		}

		/// <summary>
		/// Recomputed on every read from the current Local option, so a read can create a folder
		/// and copy a file.
		/// </summary>
		public string FileNameTexts
		{
			get
			{
				return GetFileNameTexts(_fileName);
			}
		}

		/// <summary>
		/// A user campaign is offered only its own directory name; any other campaign gets the four
		/// fixed country codes.
		/// </summary>
		private IList GetVariants_SIDS()
		{
			ArrayList list;
			if( _userCampaign ){
				list = new ArrayList(1);
				list.Add(DirName);
			}else{
				list = new ArrayList(4);
				list.Add("USA");
				list.Add("UK");
				list.Add("GER");
				list.Add("ITA");
			}
			return list;
		}

		/// <summary>
		/// The same four codes that Save accepts as a user campaign country.
		/// </summary>
		private IList GetVariants_Country()
		{
			ArrayList list;
			list = new ArrayList(4);
			list.Add("USA");
			list.Add("UK");
			list.Add("GER");
			list.Add("ITA");

			return list;
		}

		/// <summary>
		/// Writes elements into parentNode. Country is written only for user campaigns. A Movie
		/// element appears only if at least one movie name is non-empty, and it holds only the
		/// non-empty names. Registered missions are then appended as siblings under the same
		/// parent.
		/// </summary>
		public void SaveToXml(XmlElement parentNode)
		{
			Xml.AppendNode(parentNode, "Type", Type);
			Xml.AppendNode(parentNode, "SID", SID);
			Xml.AppendNode(parentNode, "UserCampaign", _userCampaign);

			if (UserCampaign)
				Xml.AppendNode(parentNode, "Country", UserCampaignCountry);

			if ((MovieStartVideo != null && MovieStartVideo.Length > 0) ||
				(MovieEndWinVideo != null && MovieEndWinVideo.Length > 0) ||
				(MovieEndLoseVideo != null && MovieEndLoseVideo.Length > 0))
			{
				XmlNode nodeMovie = Xml.CreateNode(parentNode, "Movie");
				if (MovieStartVideo != null && MovieStartVideo.Length > 0)
					Xml.AppendNode(nodeMovie, "StartVideo", MovieStartVideo);
				if (MovieEndWinVideo != null && MovieEndWinVideo.Length > 0)
					Xml.AppendNode(nodeMovie, "EndWinVideo", MovieEndWinVideo);
				if (MovieEndLoseVideo != null && MovieEndLoseVideo.Length > 0)
					Xml.AppendNode(nodeMovie, "EndLoseVideo", MovieEndLoseVideo);
			}

			foreach( Mission miss in Missions ){
				if( miss.RegisteredMission ){
					miss.SaveToXml(parentNode);
				}
			}
		}

		/// <summary>
		/// Missing values fall back to defaults: Type to MISSION_LIST, SID to an empty string,
		/// Country to null. Missions read from XML are appended to the existing list without
		/// clearing it, and each is marked registered so that SaveToXml writes it back.
		/// </summary>
		public void LoadFromXml(XmlElement node)
		{
			_userCampaign = Xml.GetValue(node, "UserCampaign", false);
			_dynamicCampaign = Xml.GetValue(node, "DynamicCampaign", false);

			Type = (eCampaignType)Xml.GetValue( node, "Type", (object)eCampaignType.MISSION_LIST);
			SID.Value = Xml.GetValue( node, "SID", string.Empty );

			UserCampaignCountry.Value = Xml.GetValue( node, "Country", (string)null);

			XmlNode nodeMovie = Xml.GetXmlElement(node, "Movie");
			// Without a Movie element, the movie names already set are kept.
			if( nodeMovie != null ){
				MovieStartVideo = Xml.GetValue(nodeMovie ,"StartVideo" ,(string)null);
				MovieEndWinVideo = Xml.GetValue(nodeMovie ,"EndWinVideo" ,(string)null);
				MovieEndLoseVideo = Xml.GetValue(nodeMovie ,"EndLoseVideo" ,(string)null);
			}

			XmlNodeList nodesMission = Xml.GetChildElementsByName(node, "Mission");
			foreach( XmlElement nodeMis in nodesMission ){
				Mission newMission = new Mission(this);
				newMission.LoadFromXml(nodeMis);
				newMission.RegisteredMission = true;
				Missions.Add(newMission);
			}
		}

		
		public object GetPropertyGridView()
		{
			return this;
		}

		public override string ToString()
		{
			return DirName;
		}


		/// <summary>
		/// The remove item appears only for user campaigns; the statistic item is always present.
		/// </summary>
		public ContextMenu GetContextMenu()
		{
			ContextMenu menu = new ContextMenu();

			if( _userCampaign ){
				MenuItem itemRemove = new MenuItem( "Remove User Campaign" );
				itemRemove.Enabled = true;
				itemRemove.Click += new EventHandler(OnRemoveUserCampaign);
				menu.MenuItems.Add(itemRemove);
			}

			MenuItem itemStatistic = new MenuItem( "Campaign statistic" );
			itemStatistic.Enabled = true;
			itemStatistic.Click += new EventHandler(OnCampaignStatistic);
			menu.MenuItems.Add(itemStatistic);


			return menu;
		}

		private void OnCampaignStatistic(object sender, EventArgs e)
		{
			// Passing null makes FillStatisticDataTable create a fresh table and reset the shared
			// row map.
			System.Data.DataTable dataTable = null;
			FillStatisticDataTable(ref dataTable);

			StatForm frm = new StatForm();
			frm.DataGridView.DataSource = dataTable;
			frm.ShowDialog();
		}


		/// <summary>
		/// Adds one sum column named after DirName, plus one column per mission whose Mission.xml
		/// loads, named "DirName\MissionName". Each statistic entry gets the row for its unit name,
		/// creating it if needed, and its value is added into the sum. For example, "Tank" with 3
		/// in mission A and 2 in mission B gives 3, 2 and a sum of 5. A passed-in table must come
		/// from an earlier call so that it has the Unit column.
		/// </summary>
		public DataTable FillStatisticDataTable(ref DataTable dataTable)
		{
			DataColumn nameColumn;

			if (dataTable == null)
			{
				dataTable = new DataTable("CampaignStatistic");
				nameColumn = dataTable.Columns.Add("Unit", typeof(string));
				_dicUnitToRow = new Dictionary<string, DataRow>();
			}
			else
			{
				nameColumn = dataTable.Columns["Unit"];
			}

			string nameColumnSum = DirName;
			// DataColumnCollection.Add throws a DuplicateNameException if a column with this name
			// exists, for example when two campaigns share a DirName.
			DataColumn columnSumMis = dataTable.Columns.Add(nameColumnSum, typeof(int));

			foreach (Mission mis in _missions)
			{
				MissionEditor.Objects.Mission document = new MissionEditor.Objects.Mission();
				string fileName = Path.Combine(mis.FullDirName, "Mission.xml");
				// A mission whose file fails to load adds no column and no values.
				if (document.LoadFromFile(fileName))
				{
					DataColumn column = dataTable.Columns.Add(nameColumnSum + "\\" + document.Name, typeof(int));

					PropertyTable table = document.StatisticFull;
					foreach (PropertySpec spec in table.Properties)
					{
						string str = spec.Name;
						DataRow row;

						if (!_dicUnitToRow.TryGetValue(str, out row))
						{
							row = dataTable.NewRow();
							dataTable.Rows.Add(row);
							_dicUnitToRow[str] = row;
							row[nameColumn] = str;
						}
						
						row[column] = table[str];

						// A new row, or one that earlier campaigns left unset, holds DBNull here,
						// and the is-int test turns that into 0.
						object obj = row[columnSumMis];

						int sum = (obj is int ? (int)obj : 0);
						int curValue = (int)row[column];

						row[columnSumMis] = sum + curValue;
					}
				}
			}
			return dataTable;
		}

		private void OnRemoveUserCampaign(object sender, EventArgs e)
		{
			// Acts only for user campaigns with a manager, and the dialog defaults to No.
			if( _manager != null && _userCampaign ){
				DialogResult ret = MessageBox.Show( "Do you really want to delete " + FullDirName + " and all its files?",
					"Deleting campaign directory", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 );
				if( DialogResult.Yes == ret ){
					_manager.RemoveCampaign(this);
				}
			}
		}

		public bool LoadFromFile( string fileName, string local)
		{
			// The path is set first because FileNameTexts, used below, is derived from it.
			_fileName = fileName;
			bool ret = false;
			XmlDocument document = Xml.ReadXmlDocument(fileName);
			if( document != null ){
				XmlElement nodeCampaign = Xml.GetXmlElement(document, "Campaign");
				if( nodeCampaign != null ){
					LoadFromXml(nodeCampaign);
					ret = true;
				}
			}
			// Texts are loaded even when the XML failed to load, so the return value reflects only
			// the XML part.
			new Serializer_TextWithTabs().LoadFromFile( FileNameTexts, _table );
			return ret;
		}
		public bool LoadFromFile( string fileName)
		{
			return LoadFromFile( fileName, null);
		}

		public string GetTreeNodeTitle()
		{
			return DirName;
		}

		/// <summary>
		/// Returns accumulated error text, and an empty string means no problems were found. Errors
		/// do not stop the writes: the campaign XML, the mission briefings and the texts file are
		/// still saved. Write access errors are reported in the text, while other exceptions from
		/// the XML and briefing writes are only traced.
		/// </summary>
		public string Save(Mission onlyThisMisBriefingSave)
		{
			StringBuilder s = new StringBuilder();

				// SID and country checks apply to every type except MISSION_LIST and MP_LIST.
				if (Type != eCampaignType.MISSION_LIST && Type != eCampaignType.MP_LIST)
				{ 
					if (SID == null || SID.Value == null || SID.Value.Length < 1)
					{
						s.Append("SID for campaign " + ToString() + " is not defined");
						s.Append(Environment.NewLine);
					}
					else if (SID.Value.Contains(" "))
					{
						s.Append("SID for campaign " + ToString() + " contains space(s), which is not permitted");
						s.Append(Environment.NewLine);
					}
					if (UserCampaign)
					{
						// The country must match one of the four codes exactly, including case.
						if (UserCampaignCountry.IsEmpty || UserCampaignCountry.Value == null || (!UserCampaignCountry.Value.Equals("USA") && !UserCampaignCountry.Value.Equals("UK") && !UserCampaignCountry.Value.Equals("GER") && !UserCampaignCountry.Value.Equals("ITA")))
						{
							s.Append("Invalid country is defined for user campaign " + ToString());
							s.Append(Environment.NewLine);
						}
					}
				}

			XmlDocument document = new XmlDocument();
			XmlElement rootCampaign = Xml.CreateNode( document, "Campaign" );

			SaveToXml(rootCampaign);

			// Creates the campaign folder if it is absent, so the XML write below has somewhere to
			// go.
			Directory.CreateDirectory(FullDirName);

			string fileName = _fileName;
			if( fileName == null ){
				fileName = Path.Combine( FullDirName, "campaign.xml" );
			}

			try{
				Xml.WriteXmlDocument( document, fileName );
			}catch(UnauthorizedAccessException ex){
				s.Append( ex.Message );
				s.Append(". Check readonly attributes");
				s.Append(Environment.NewLine);
			}catch(Exception ex){
				Trace.Write(ex.Message);
			}

			foreach( Mission missionObject in Missions ){
				// A non-null argument limits the mission checks and briefing save to that one
				// mission; the campaign XML and texts are still written in full.
				if (onlyThisMisBriefingSave == null || missionObject == onlyThisMisBriefingSave)
				{
					if (missionObject.RegisteredMission)
					{
							if (missionObject.SID == null || missionObject.SID.Length < 1)
							{
								s.Append("SID for mission " + missionObject.ToString() + " is not defined");
								s.Append(Environment.NewLine);
							}
							// Space and duplicate-number checks apply only to CAMPAIGN and
							// TUTORIAL types.
							if (Type == eCampaignType.CAMPAIGN || Type == eCampaignType.TUTORIAL)
							{
								if (missionObject.SID != null && missionObject.SID.Contains(" "))
								{
									s.Append("SID for mission " + missionObject.ToString() + " contains space(s), which is not permitted");
									s.Append(Environment.NewLine);
								}
								// Compares against all missions, including unregistered ones. A
								// clash between two registered missions is reported once from each
								// side, giving two messages.
								foreach (Mission mis2 in Missions)
								{
									if (mis2 != missionObject && mis2.Number == missionObject.Number)
									{
										s.Append("Mission " + missionObject.ToString() + " has the same number as mission " + mis2.ToString());
										s.Append(Environment.NewLine);
									}
								}
							}

						if (missionObject.Briefing != null)
						{
							try
							{
								missionObject.Briefing.SaveToFile();
							}
							catch (UnauthorizedAccessException ex)
							{
								s.Append(ex.Message);
								s.Append(". Check readonly attributes");
								s.Append(Environment.NewLine);
							}
							catch (Exception ex)
							{
								Trace.Write(ex.Message);
							}
						}
					}
				}
			}

			// The texts are saved last; only access errors are caught here, so any other exception
			// reaches the caller.
			try
			{
				if (FileNameTexts != null)
				{
					new Serializer_TextWithTabs().SaveToFile(FileNameTexts, _table);
				}
			}
			catch (UnauthorizedAccessException ex)
			{
				s.Append(ex.Message);
				s.Append(". Check readonly attributes");
				s.Append(Environment.NewLine);
			}

			return s.ToString();
		}

		/// <summary>
		/// Meant to run after Save: calls moveMissionToCampaignFolder for every mission, registered
		/// or not, and passes the builder that gathers their messages.
		/// </summary>
		public string postSave()
		{
			StringBuilder s = new StringBuilder();
			foreach (Mission missionObject in Missions)
			{
				missionObject.moveMissionToCampaignFolder(this,s);
			}
			return s.ToString();
		}

		public void SaveWithDlgMsg()
		{
			// A null argument checks every mission and saves every briefing.
			string errors = Save(null);
			if( errors.Length > 0 ){
				MessageBox.Show( errors, "Error when saving campaign " + DirName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		public bool ContainsMission(Mission mission)
		{
			foreach (Mission mis in _missions)
				if (mission == mis)
				{
					return true;
				}
			return false;
		}

		public bool RemoveMission(Mission mission)
		{
			return _missions.Remove(mission);
		}

		public void AddMission(Mission mission)
		{
			_missions.Add(mission);
		}

		/// <summary>
		/// Does nothing when the campaign has no manager.
		/// </summary>
		internal void StructureChanged()
		{
			if( _manager != null ){
				_manager.SetStructureChanged();
			}
		}

		/// <summary>
		/// The first entry is null for a campaign that was never given a file name; reading
		/// FileNameTexts may create the local folder.
		/// </summary>
		public List<string> GetFiles()
		{
			List<string> files = new List<string>();
			files.Add(_fileName);
			files.Add(FileNameTexts);
			return files;
		}
	}


	class CampaignObjectConverter : ExpandableObjectConverterOrdered
	{
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, false);

			List<PropertyDescriptor> filterList = new List<PropertyDescriptor>();
            // The cast throws InvalidCastException for a non-Campaign value.
            Campaign campaign = (Campaign)value;
            for (int i = 0; i < pdc.Count; i++)
            {
                PropertyDescriptor pd = pdc[i];
                if (pd.IsBrowsable)
                {
                    if (null != campaign && !campaign.UserCampaign && pd.Name.Equals("UserCampaignCountry"))
                        continue;
                    filterList.Add(pd);
                }
            }
            return new PropertyDescriptorCollection(filterList.ToArray());     
        }
    }

	/// <summary>
	/// For a mission with a campaign, dynamic campaigns hide Success and Failed, and other
	/// campaigns hide SuccessMissions and FailureMissions. Since DynamicCampaign returns false, the
	/// latter pair is hidden whenever the campaign is known, and a mission without a campaign shows
	/// every browsable property.
	/// </summary>
	class MissionObjectConverter : ExpandableObjectConverterOrdered
	{
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, false);

			List<PropertyDescriptor> filterList = new List<PropertyDescriptor>();
			Mission mission = (Mission)value;
			for (int i = 0; i < pdc.Count; i++)
			{
				PropertyDescriptor pd = pdc[i];
				if (pd.IsBrowsable)
				{
					if (null != mission && null != mission.GetCampaign())
					{
						bool dynamic = mission.GetCampaign().DynamicCampaign;
						if (dynamic && (pd.Name.Equals("Success") || pd.Name.Equals("Failed")))
							continue;
						if (!dynamic && (pd.Name.Equals("SuccessMissions") || pd.Name.Equals("FailureMissions")))
							continue;
					}
					filterList.Add(pd);
				}
			}
			return new PropertyDescriptorCollection(filterList.ToArray());
		}
	}
}
