/*
 * Models one campaign mission for a property-grid editor and a tree view, plus the submissions
 * listed in a mission's briefing. A Mission keeps its number, SID, country, next-mission links and
 * movie names, and writes them to and reads them from XML. Its name and description are kept in
 * the campaign's string table under keys built from the SID. Choosing another campaign in the
 * Campaign variant moves the mission object there at once and flags it. A later call to
 * moveMissionToCampaignFolder then moves its folder and its texts.utf8 sections. A SubMission
 * keeps its texts in the briefing's table, and its commander choices depend on the owning
 * mission's country.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using System.Xml;

using Editor;
using Editor.Xml;
using Editor.Localization;

using System.IO;

using Editor.ComponentModel;
using Editor.ComponentModel.Property;

using System.Collections;
using System.Text;

namespace CampaignEditor
{
    /// <summary>
    /// A mission as shown in the property grid and the campaign tree. Its context menu adds it to
    /// or removes it from the campaign's registered list.
    /// </summary>
    [TypeConverter(typeof(MissionObjectConverter))]
    public class Mission : IXmlObject,IContextMenu,ITreeNodeTitle
    {
        #region mission fields
        
        /// <summary>
        /// The campaign the mission belongs to now. String items, LoadFromXml paths and the
        /// Success/Failed choices are resolved against it, and onCampaignChange replaces it.
        /// </summary>
        private Campaign m_campaign = null;
		private Briefing m_briefing = null;
		/// <summary>
		/// Full path of the mission's Mission.xml. FullDirName and DirName are derived from it, so
		/// both stay unusable until the constructor or LoadFromXml sets it.
		/// </summary>
		private string m_fileName = null;
		private string m_StartVideo;
		private string m_EndWinVideo;
		private string m_EndLoseVideo;
        /// <summary>
        /// Set by onCampaignChange and cleared by moveMissionToCampaignFolder. It is the only thing
        /// that lets the folder move run.
        /// </summary>
        private bool bShouldBeMoved = false;
        /// <summary>
        /// The campaign the mission was taken from. moveLocalizationData reads its texts.utf8 files
        /// to find this mission's sections.
        /// </summary>
        private Campaign prevCampaign = null;
        #endregion

		/// <summary>
		/// Next-mission lists used in place of Success/Failed when the campaign is dynamic, as
		/// SaveToXml shows.
		/// </summary>
		private DynamicMissionsList m_SuccessMissionsList;
        private DynamicMissionsList m_FailureMissionsList;

        /// <summary>
        /// Shared by all instances. GetTreeNodeTitle overwrites it with the campaign of whichever
        /// mission was titled last.
        /// </summary>
        public static Campaign curCampaign = null;

        #region Constructors

		/// <summary>
		/// No file name and not registered, so FullDirName and DirName stay unusable until
		/// LoadFromXml sets the path.
		/// </summary>
		public Mission(Campaign campaign) : this(campaign, null, false)
        {
        }

        /// <summary>
        /// The campaign variant must exist before its initial value is set. The ValueAfterChange
        /// handler is attached only after that value is set, so setting it cannot yet call
        /// onCampaignChange or move the mission.
        /// </summary>
        public Mission(Campaign campaign, string fileName, bool bRegisteredMission)
        {
            m_campaign = campaign;
            m_fileName = fileName;
            m_bRegisteredMission = bRegisteredMission;

            // mission variants
            m_Country = new StringVariant(null, new GetVariantsHandler(GetVariants_Country));
            m_campaignVariant = new StringVariant(null, new GetVariantsHandler(GetVariants_Campaign));
            m_Success = new StringVariant(null, new GetVariantsHandler(GetVariants_Success));
            m_Failed = new StringVariant(null, new GetVariantsHandler(GetVariants_Failed));

            if (m_campaign != null) Campaign.Value = m_campaign.ToString();
            
            m_campaignVariant.SetPolicy((IStringVariantPolicy)new StringVariantPolicy(true, false));
            m_campaignVariant.ValueAfterChange += new ValueChangedDelegate(ValueAfterChange_Campaign);

			m_SuccessMissionsList = new DynamicMissionsList();
			m_FailureMissionsList = new DynamicMissionsList();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The directory name serves as the display text and is also used in move error messages.
        /// </summary>
        public override string ToString()
        {
            return DirName;
        }


        private int number = 0;
        [PropertyOrder(1.0f)]
        [Category("1.Mission")]
        [Description("Ordering number of the mission in the single missions (in campaigns mission starts with the lowest order)")]
        public int Number
        {
            get { return number; }
            set { number = value; }
        }

        private string sid = string.Empty;
        [Category("1.Mission")]
        [Description("String identifier (must be unique in campaign)")]
        [PropertyOrder(1.1f)]
        public string SID
        {
            get { return sid; }
            set { sid = value; }
        }

        private bool m_bRegisteredMission = false;
		[Browsable(false)]
        public bool RegisteredMission
        {
            get { return m_bRegisteredMission; }
            set { m_bRegisteredMission = value;}
        }

        /// <summary>
        /// Example: m_fileName "C:\Camp\M1\Mission.xml" gives "C:\Camp\M1".
        /// </summary>
        public string FullDirName
        {
			get { return Path.GetDirectoryName(m_fileName); }
        }

		internal Campaign GetCampaign()
		{
			return m_campaign;
		}

        [Description("Directory name, where mission is placed")]
        [PropertyOrder(2.0f)]
        [Category("1.Mission")]
        public string DirName
        {
            // Takes the last segment of FullDirName: "C:\Camp\M1" gives "M1". Because it strips an
            // extension, a folder named "M1.v2" would give "M1".
            get { return Path.GetFileNameWithoutExtension(FullDirName); }
        }

        private Editor.Localization.StringItem fullNameItem;
        
		[Description("Mission name in the list")]
        [Category("1.Mission")]
        [PropertyOrder(3.0f)]
        public string FullName
        {
			get { return GetFullNameItem().Value; }
			set { GetFullNameItem().Value = value; }
        }

		/// <summary>
		/// Created on first access under the key SID + ".FullName" in the current campaign's table.
		/// The SID at that moment fixes the key, and m_campaign must be non-null by then.
		/// </summary>
		private Editor.Localization.StringItem GetFullNameItem()
		{
			if (fullNameItem == null)
				fullNameItem = m_campaign.GetTable().CreateStringItem(SID + ".FullName", null, false);
			return fullNameItem;
        }


        private StringVariant m_campaignVariant = null;
        [Description("Campaign in which mission is included")]
        [Category("1.Mission")]
        [PropertyOrder(4.0f)]
        public StringVariant Campaign
        {
            get { return m_campaignVariant; }
            // Assigning a whole new variant also runs onCampaignChange at once, just as a value
            // change on the current variant does.
            set {
				m_campaignVariant = value;
                onCampaignChange();
            }
        }

        private StringVariant m_Country;
		[PropertyOrder(4.0f)]
        [Category("1.Mission")]
        [Description("Player country of the mission (a flag type in mission list)")]
        public StringVariant Country
        {
            get { return m_Country; }
            set { m_Country = value; }
        }

        private Editor.Localization.StringItem descriptionItem;

        [Category("1.Mission")]
        [TypeConverter(typeof(FirstLineStringConverter))]
        [Description("Description of the mission")]
        [Editor(typeof(SimpleTextEditor), typeof(UITypeEditor))]
        [PropertyOrder(5.0f)]
        public string Description
        {
			get { return GetDescriptionItem().Value; }
			set { GetDescriptionItem().Value = value; }
        }

		/// <summary>
		/// Built lazily under SID + ".Description", like GetFullNameItem, so SID and m_campaign
		/// must be set before the first read or write.
		/// </summary>
		private Editor.Localization.StringItem GetDescriptionItem()
		{
			if (descriptionItem == null)
				descriptionItem = m_campaign.GetTable().CreateStringItem(SID + ".Description", null, false);
			return descriptionItem;
        }

        /// <summary>
        /// A single next-mission link. It is written to XML only for non-dynamic campaigns, and its
        /// choices come from GetVariants_Success.
        /// </summary>
        private StringVariant m_Success = null;
        [Category("2.Conditions")]
        [Description("Next mission in campaign in case of success")]
        [PropertyOrder(6.0f)]
        public StringVariant Success
        {
            get { return m_Success; }
            set { m_Success = value; }
        }

        /// <summary>
        /// Like Success, but its choices come from GetVariants_Failed.
        /// </summary>
        private StringVariant m_Failed = null;
		[Category("2.Conditions")]
        [Description("Next mission in campaign in case of fail")]
        [PropertyOrder(7.0f)]
        public StringVariant Failed
        {
            get { return m_Failed; }
            set { m_Failed = value; }
        }

        [Category("2.Transitions")]
        [TypeConverter(typeof(DynamicMissionsList.DynamicMissionsListConverter))]
        [Description("Next missions in dynamic campaign in case of success")]
        [PropertyOrder(6.0f)]
        public DynamicMissionsList SuccessMissions
        {
			get { return m_SuccessMissionsList; }
            set { m_SuccessMissionsList = value; }
        }

        [Category("2.Transitions")]
        [TypeConverter(typeof(DynamicMissionsList.DynamicMissionsListConverter))]
        [Description("Next missions in dynamic campaign in case of failure")]
        [PropertyOrder(7.0f)]
        public DynamicMissionsList FailureMissions
        {
            get { return m_FailureMissionsList; }
            set { m_FailureMissionsList = value; }
        }

        [Category("3.Movie")]
		[Description("File name of the movie played when the mission begins")]
        [PropertyOrder(8.0f)]
		public string StartVideo { get { return m_StartVideo; } set { m_StartVideo = value; } }
        
		[Category("3.Movie")]
		[Description("File name of the movie played when the mission is successfully completed")]
        [PropertyOrder(9.0f)]
		public string EndWinVideo { get { return m_EndWinVideo; } set { m_EndWinVideo = value; } }

        [PropertyOrder(10.0f)]
        [Category("3.Movie")]
		[Description("File name of the movie played when the mission is failed")]
		public string EndLoseVideo { get { return m_EndLoseVideo; } set { m_EndLoseVideo = value; } }

        [PropertyOrder(11.0f)]
        [Browsable(false)]
        [Description("Briefing")]
        [Category("4.Briefing")]
        public Briefing Briefing
        {
            // Created on first access with this mission as its owner. BuildTree and GetFiles use
            // this getter, so they always get a briefing.
            get
            {
                if (m_briefing == null) m_briefing = new Briefing(this);
                return m_briefing;
            }
            set{ m_briefing = value; }
        }
        #endregion

        #region IXmlObject Members
        
		/// <summary>
		/// Writes DirName, not the full path; LoadFromXml rebuilds the path from the campaign
		/// folder. Which link format is written depends on the campaign's DynamicCampaign flag.
		/// </summary>
		public void SaveToXml(XmlElement parentNode)
        {            
            XmlElement node = Xml.CreateNode(parentNode, "Mission");
			Xml.AppendNode(node, "Number", Number);
            Xml.AppendNode(node, "SID", SID);
            Xml.AppendNode(node, "Name", DirName);
			Xml.AppendNode(node, "Country", Country);
			// A mission with no campaign falls through to the single Success/Failed links.
			if(this.GetCampaign() != null && this.GetCampaign().DynamicCampaign) {
                Xml.AppendNode(node, "SuccessMissions", SuccessMissions.ToString());
                Xml.AppendNode(node, "FailureMissions", FailureMissions.ToString());
			}
			else {
                Xml.AppendNode(node, "Success", Success);
                Xml.AppendNode(node, "Failed", Failed);
			}
            Xml.AppendNode(node, "StartVideo", StartVideo);
            Xml.AppendNode(node, "EndWinVideo", EndWinVideo);
            Xml.AppendNode(node, "EndLoseVideo", EndLoseVideo);
        }

        /// <summary>
        /// m_campaign must already be set, because the file path is built from the campaign folder.
        /// Both link formats are read whatever the campaign type, and absent ones come back as
        /// null.
        /// </summary>
        public void LoadFromXml(XmlElement node)
        {
			Number = Xml.GetValue(node, "Number", -1);
			string missionDirName = Xml.GetValue(node, "Name", (string)null);

            // When SID is absent, the directory name becomes the SID.
            SID = Xml.GetValue(node, "SID", missionDirName);

			// Example: campaign folder "C:\Camp" and Name "M1" give "C:\Camp\M1\Mission.xml".
			m_fileName = Path.Combine(m_campaign.FullDirName, missionDirName);
			m_fileName = Path.Combine(m_fileName, "Mission.xml");
			Country.Value = Xml.GetValue(node, "Country", (string)null);
			Success.Value = Xml.GetValue(node, "Success", (string)null);
			Failed.Value = Xml.GetValue(node, "Failed", (string)null);
			SuccessMissions.FromString(Xml.GetValue(node, "SuccessMissions", (string)null));
			FailureMissions.FromString(Xml.GetValue(node, "FailureMissions", (string)null));			
            StartVideo = Xml.GetValue(node, "StartVideo", "");
            EndWinVideo = Xml.GetValue(node, "EndWinVideo", "");
            EndLoseVideo = Xml.GetValue(node, "EndLoseVideo", "");
        }

        #endregion
        
        #region Mission methods

        /// <summary>
        /// The names of these members are used as language subfolder names (ru, en, pol) when
        /// localized texts are moved.
        /// </summary>
        private enum Localizations
        {
			ru,
            en,
            pol
        }

        /// <summary>
        /// The mission node carries the mission in Tag, and the briefing's nodes are hung under it
        /// before the node is added to the parent.
        /// </summary>
        public void BuildTree(TreeNode parent)
        {
            TreeNode T = new TreeNode(GetTreeNodeTitle());
            T.Tag = this;

            Briefing.BuildTree(T);

            parent.Nodes.Add(T);
        }
        /// <summary>
        /// Only one of the two items is offered, chosen by the current RegisteredMission value.
        /// </summary>
        public ContextMenu GetContextMenu()
        {
            ContextMenu menu = new ContextMenu();

            if (!RegisteredMission)
				UtilsUnsorted.CreateMenuItem(menu, "Include Mission to Campaign", new EventHandler(OnIncludeMissionToCampaign));
            else
				UtilsUnsorted.CreateMenuItem(menu, "Exclude Mission from Campaign", new EventHandler(OnExcludeMissionFromCampaign));
            
            return menu;
        }

        /// <summary>
        /// The flag changes only when the mission is actually in its campaign's Missions list;
        /// otherwise the click does nothing.
        /// </summary>
        private void OnIncludeMissionToCampaign(object sender, EventArgs e)
        {
			if(m_campaign != null && m_campaign.Missions.Contains(this)) {
				RegisteredMission = true;
			}
        }
        private void OnExcludeMissionFromCampaign(object sender, EventArgs e)
        {
			if(m_campaign != null && m_campaign.Missions.Contains(this)) {
				RegisteredMission = false;
			}
        }
		
		/// <summary>
		/// These codes must match the ones GetVariants_CommanderSID checks, or a submission gets no
		/// commander choices.
		/// </summary>
		private IList GetVariants_Country()
		{
			ArrayList arrayList = new ArrayList();
			arrayList.Add("USA");
			arrayList.Add("UK");
			arrayList.Add("GER");
			arrayList.Add("ITA");
			return arrayList;
        }
		/// <summary>
		/// Choices are the campaigns' ToString texts. onCampaignChange finds the target campaign by
		/// comparing the same text.
		/// </summary>
		private IList GetVariants_Campaign()
		{
			ArrayList arrayList = new ArrayList();
			
            CampaignManager campaignManager = CampaignEditorPlugin.Instance.CampaignManager;
            if (campaignManager != null)
            {
                foreach (Campaign campaign in campaignManager.Campaigns) {
					arrayList.Add(campaign.ToString());
                }
            }
			return arrayList;
        }

		/// <summary>
		/// Runs after the campaign variant's value changes, so a pick in the grid moves the mission
		/// to another campaign.
		/// </summary>
		private void ValueAfterChange_Campaign(StringVariant sender, string newValue)
		{
			onCampaignChange();
		}
        
		/// <summary>
		/// The SIDs of all missions in the same campaign, this one included, with empty or null
		/// SIDs skipped, followed by the fixed targets MENU and END.
		/// </summary>
		private IList GetVariants_Success()
		{
			ArrayList arrayList = new ArrayList();
			if(this.m_campaign != null)
			{
                foreach (Mission mission in m_campaign.Missions)
                {
                    if (mission.SID != null && mission.SID.Length > 0)
					    arrayList.Add(mission.SID);
                }
            }
            arrayList.Add("MENU");
            arrayList.Add("END");
            return arrayList;
        }
        
		/// <summary>
		/// Same list as GetVariants_Success, except that SIDs are added without the empty/null
		/// check.
		/// </summary>
		private IList GetVariants_Failed()
		{
            ArrayList arrayList = new ArrayList();
			if(this.m_campaign != null)
            {
                foreach (Mission mission in m_campaign.Missions)
                {
                    arrayList.Add(mission.SID);
                }
            }
			arrayList.Add("MENU");
			arrayList.Add("END");
            return arrayList;
        }

        /// <summary>
        /// First the mission leaves its current campaign and is unregistered. Then it looks for the
        /// campaign whose text equals the variant's value. On a match it is added there, becomes
        /// its campaign, is registered again and is flagged for a folder move. With no match it
        /// stays removed and unregistered, and m_campaign still points to the old campaign.
        /// </summary>
        private void onCampaignChange()
        {
            if (GetCampaign()!=null) {
				GetCampaign().RemoveMission(this);
				RegisteredMission = false;
            }
            // campaigns
            CampaignManager campaignManager = CampaignEditorPlugin.Instance.CampaignManager;
			if(campaignManager != null) {
	            foreach (Campaign campaign in campaignManager.Campaigns)
	            {
	                if (campaign.ToString().Equals(this.Campaign.Value))
	                {
						campaign.AddMission(this);
                        // Saved before m_campaign is overwritten. If the campaign changes twice
                        // before a move, this holds the in-between campaign.
                        prevCampaign = m_campaign;
                        m_campaign = campaign;
						// Registration succeeds only if AddMission put the mission into
						// campaign.Missions, since OnIncludeMissionToCampaign checks for that.
						OnIncludeMissionToCampaign(this, null);
                        campaignManager.SetStructureChanged();
                        bShouldBeMoved = true;
                        break;
                    }
                }
            }

        }

        /** all mission folders should be in campaign folder, but
         *  after changing campaign in the list, mission will be still in its old folder
         *  so it should be moved
         */ 
        public bool moveMissionToCampaignFolder(Campaign campaign, StringBuilder errMessages)
        {
            // Returns false when no campaign change is pending, so calling it repeatedly is
            // harmless.
            if (!bShouldBeMoved)
                return false;

            // move files
            moveMissionToFolder(FullDirName, campaign.FullDirName + "\\" + DirName, errMessages);

            // change localization
            if (prevCampaign != null)
            {
                // Texts are moved for the root texts.utf8 ("" language) and for each language
                // subfolder, but only when the mission came from another campaign.
                string[] localizationData = Enum.GetNames(typeof(Localizations));
                moveLocalizationData(campaign, "", errMessages);
                foreach (string loc in localizationData)
                {
                    moveLocalizationData(campaign, loc, errMessages);
                }
            }
            // Clearing the flag makes further calls return false until the campaign changes again.
            prevCampaign = m_campaign;
            bShouldBeMoved = false;
            return true;
        }
        /// <summary>
        /// Recursive move. Subfolders are handled first, then files, and the source folder is
        /// deleted only if nothing is left. Hidden entries are skipped, so they stay behind and
        /// keep the source folder alive. Any exception stops work at that level and is recorded in
        /// errMessages instead of being thrown.
        /// </summary>
        private void moveMissionToFolder(string curDirectory, string destinationFolder, StringBuilder errMessages)
        {
            // Moving into the same path would delete files onto themselves, so it returns at once.
            if (curDirectory.Equals(destinationFolder))
                return;
            
            try
            {
                DirectoryInfo directoryInf = new DirectoryInfo(curDirectory);
                
                // all directories
                DirectoryInfo[] dirinfo = directoryInf.GetDirectories();
                {
                    // The destination is created before the child folders, which are moved into
                    // it.
                    if (!Directory.Exists(destinationFolder)) // create if it doesn't exist
                    {
                        Directory.CreateDirectory(destinationFolder);
                    }
                    
                    // move directories
                    int index;
                    string dirName;
                    foreach (DirectoryInfo k in dirinfo)
                    {
                        // Hidden subfolders stay in the old folder.
                        if ((k.Attributes & FileAttributes.Hidden) != 0)
                            continue;
                        
                        index = k.FullName.LastIndexOf(Path.DirectorySeparatorChar);
                        if (index != -1)
                        {
                            // The name keeps its leading separator, so plain concatenation makes
                            // the child path, e.g. "C:\A\Sub" becomes destinationFolder + "\Sub".
                            dirName = k.FullName.Substring(index, k.FullName.Length - index);
                            moveMissionToFolder(k.FullName, destinationFolder + dirName, errMessages);
                        }
                        
                    }
                }
                
                // move files
                int ind;
                string fl, newFileName;
                string[] fles = Directory.GetFiles(directoryInf.FullName);
                foreach (string s in fles)
                {
                    if ((File.GetAttributes(s) & FileAttributes.Hidden) != 0)
                        continue;
                    
                    ind = s.LastIndexOf(Path.DirectorySeparatorChar);
                    if (ind != -1)
                    {
                        // fl keeps its leading separator, so "C:\A\x.xml" becomes
                        // destinationFolder + "\x.xml".
                        fl = s.Substring(ind, s.Length - ind);
                        newFileName = destinationFolder + fl;
                        // A file already at the destination is replaced, because File.Move fails
                        // when the target exists.
                        if (File.Exists(newFileName)) File.Delete(newFileName);
                        File.Move(s, newFileName);
                    }
                }
                
                // if directory is empty - remove it
                if (directoryInf.GetDirectories().Length == 0 && directoryInf.GetFiles().Length == 0)
                    Directory.Delete(directoryInf.FullName); 
                
            }
            catch (Exception ex)
            {
                // Messages pile up so the caller can report all failed missions at once.
                errMessages.Append("Can't move mission " + this.ToString());
                errMessages.Append(". Error: " + ex.Message);
                errMessages.Append(Environment.NewLine);
            }
        }

        // move localization data between campaigns
        private bool moveLocalizationData(Campaign newCampaign, string loc, StringBuilder errMessages)
        {
            // "" addresses the campaign's root texts.utf8, while "ru" becomes "ru\" for
            // ru\texts.utf8.
            if (loc.Length > 0)
                loc += "\\";

            StreamReader sr = null;
            StreamWriter swTemp = null;
            bool isError = false;
            try
            {
                // build localization name (ex: ru\texts.utf8)
                string locFileName = prevCampaign.FullDirName + "\\" + loc + "texts.utf8";
                // Nothing is done for a language the previous campaign has no texts file for.
                if (File.Exists(locFileName))
                {
                    string newCampaignFolder = newCampaign.FullDirName + "\\";
                    if (!Directory.Exists(newCampaignFolder + loc))
                        Directory.CreateDirectory(newCampaignFolder + loc);

                    // create new campaign localization file if it doesn't exist yet
                    string newLocFileName = newCampaignFolder + loc + "texts.utf8";
                    // Decides whether a blank separator line is written before the appended
                    // sections.
                    bool newFileExisted = true;

                    FileStream locFstream;
                    if (!File.Exists(newLocFileName))
                    {
                        locFstream = File.Create(newLocFileName);
                        if (locFstream != null) locFstream.Close();
                        newFileExisted = false;
                    }


                    // create a copy of old localization file without the data of this mission
                    string tmpLocfileName = newCampaignFolder + loc + "__temp__.tmp";
                    // The temp file is built in the new campaign's folder and later moved over the
                    // old campaign's file.
                    if (File.Exists(tmpLocfileName))
                        File.Delete(tmpLocfileName);
                    FileStream tmpLocFstream = File.Create(tmpLocfileName);
                    if (tmpLocFstream != null) tmpLocFstream.Close();

                    // The old file is read line by line. Every line outside this mission's
                    // sections goes to the temp copy, and the mission's sections are gathered in
                    // memory.
                    sr = File.OpenText(locFileName);
                    swTemp = File.AppendText(tmpLocfileName);

             
                    // Sections are matched by SID, the key of the mission's texts.
                    string missionFullName = "[" + SID + ".FullName]";
                    // Header lines are matched by substring, so any header containing
                    // "[SID.Description]" counts.
                    string missionDesc = "[" + SID + ".Description]";
                    // However many mission sections are dropped, one blank line replaces them, and
                    // only once in the whole file.
                    bool isFirstEmptyLine = true;
                    bool isMissionFullNameSection = false;
                    bool isMissionDescSection = false;
                    string overallMissionFullNameSection = "";
                    string overallMissionDescSection = "";

                    string text = "";           
                    do
                    {
                        text = sr.ReadLine();
                        if (text != null)
                        {
                            // A line starting with '[' opens a section and resets both flags. A
                            // section is captured only while nothing has been gathered for that
                            // key yet, so a later repeat is copied through unchanged.
                            if (text.Length > 0 && text[0] == '[') // check if this is start of new section
                            {
                                isMissionFullNameSection = (overallMissionFullNameSection.Length == 0 && text.Contains(missionFullName));
                                isMissionDescSection = (overallMissionDescSection.Length == 0 && text.Contains(missionDesc));
                            }
                            else // inside a section
                            {
                                // Name lines are gathered without empty lines, each followed by
                                // CRLF. Example: "Alpha" then "" gives "Alpha\r\n".
                                if (isMissionFullNameSection)
                                {
                                    if (text.Length > 0)
                                        overallMissionFullNameSection += text + "\r\n";
                                }
                                else if (isMissionDescSection)
                                {
                                    // Description lines are joined with a blank line, and empty
                                    // lines add nothing. Example: "A", "", "B" gives "A\r\n\r\nB".
                                    if (text.Length > 0 && overallMissionDescSection.Length > 0)
                                        overallMissionDescSection += "\r\n\r\n";
                                    overallMissionDescSection += text;
                                }                            
                            }
                            // The flags are updated before this check, so the mission's own header
                            // lines are dropped along with their contents.
                            if (!isMissionFullNameSection && !isMissionDescSection)
                                swTemp.WriteLine(text);
                            else if (isFirstEmptyLine)
                            {
                                swTemp.WriteLine();
                                isFirstEmptyLine = false;
                            }
                        }
                    } while (text != null);
                    // Both streams are closed before the files are reopened or moved below.
                    sr.Close();
                    swTemp.Close();
                    
                    

                    // append moved mission data to new localization file
                      
                    swTemp = File.AppendText(newLocFileName);
                    // A blank line keeps the appended sections apart from existing content. A
                    // newly created, empty file gets none.
                    if (newFileExisted)
                        swTemp.WriteLine();
                    // Both headers are written even when nothing was gathered, so the new campaign
                    // always gets both keys.
                    swTemp.WriteLine(missionFullName);
                    swTemp.WriteLine(overallMissionFullNameSection);
                    swTemp.WriteLine(missionDesc);
                    swTemp.WriteLine(overallMissionDescSection);
                    swTemp.Close();
                    
                    // replace localization file of old campaign by interim temp file  
                    File.Delete(locFileName);
                    // The old campaign's file is deleted and the temp copy, now without this
                    // mission's sections, is moved into its place.
                    File.Move(tmpLocfileName, locFileName);

                }
            }
            catch (Exception ex)
            {
                // Errors are gathered and not thrown, so the other languages are still attempted.
                errMessages.Append("Can't save localization data. Error: ");
                errMessages.Append(ex.Message);
                errMessages.Append(Environment.NewLine);
                isError = true;
                // Streams are closed here because a failure can leave either one open.
                if (sr != null) sr.Close();
                if (swTemp != null) swTemp.Close();
            }
            // true means a failure occurred, which is the reverse of a success flag.
            return isError;
        }

		#endregion
		
		#region Tree methods

        /// <summary>
        /// Besides building the title, this sets the shared curCampaign. Unregistered missions get
        /// the "_Not_In_List_" prefix.
        /// </summary>
        public string GetTreeNodeTitle()
        {
            curCampaign = m_campaign;

            if (!RegisteredMission) return "_Not_In_List_" + DirName;
            return DirName;
        }
		
		/// <summary>
		/// Mission.xml, the briefing texts and three fixed-name files are listed whether or not
		/// they exist. After them come the .mat and .tga files that UtilsUnsorted.GetFileTree finds
		/// under the mission folder.
		/// </summary>
		public List<string> GetFiles()
		{
			string folder = FullDirName;
			
			List<string> fileList = new List<string>();
			fileList.Add(m_fileName);
			fileList.Add(Briefing.FileNameTexts);
			fileList.Add(Path.Combine(folder, "trigger.ini"));
			fileList.Add(Path.Combine(folder, "Briefing.xml"));
			fileList.Add(Path.Combine(folder, "ambient.xml"));
			
			string[] files = UtilsUnsorted.GetFileTree(FullDirName, false, "*.mat", "*.tga");
			fileList.AddRange(files);
			
			return fileList;
		}
        #endregion
    }

    /// <summary>
    /// One submission of a briefing. Its number, SID, commander, state and EXP go to XML, while its
    /// four texts live in the briefing's string table under keys prefixed with its SID.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverterOrdered))]
	public class SubMission : IXmlObject, ITreeNodeTitle, IContextMenu
	{
		/// <summary>
		/// HIDE is the default for new submissions and the fallback when State is missing in XML.
		/// </summary>
		public enum eSubMissionState
		{
			ACTIVE,FAIL,HIDE,WIN
		}
		
		/// <summary>
		/// The owning briefing, which supplies the string table and the mission. Texts and
		/// commander choices need it to be non-null.
		/// </summary>
		public Briefing		parent;
		
		/// <summary>
		/// The commander's first choice is preselected. With a null or unrecognized country the
		/// list is empty and the value stays unset.
		/// </summary>
		public SubMission(Briefing parent)
		{
			this.parent = parent;
			
			commanderSID = new StringVariant(null, new GetVariantsHandler(GetVariants_CommanderSID));
			IList list = GetVariants_CommanderSID();
			if (list != null && list.Count > 0) commanderSID.Value = list[0].ToString();
		}
		
		#region SubMission properties

		private int number = 0;
		[PropertyOrder(1.0f)]
		[Category("Submission")]
		[Description("Submission ordering number")]
		public int Number { get { return number; } set { number = value; } }

		private string sid;
		[PropertyOrder(2.0f)]
		[Category("Submission")]
		[Description("Submission string identifier (must be unique in the mission)")]
		public string SID
		{
			get { return sid; }
			// The old SID is captured first so that the texts already created under it can be
			// renamed to the new one.
			set
			{
				string oldSID = sid; 
				sid = value;
				
				RemoveStringItem(ref objectivesItem, oldSID);
				RemoveStringItem(ref descriptionItem, oldSID);
			}
		}
		
		/// <summary>
		/// Moves an item's text to the key rebuilt with the new SID and clears the cached field.
		/// The next access then fetches the item under the new key.
		/// </summary>
		private void RemoveStringItem(ref StringItem item, string oldSID)
		{
			if (item != null)
			{
				parent.m_table.Remove(item.Key);
				// String.Replace swaps every occurrence: old "S1" and new "S2" turn
				// "S1.Objectives" into "S2.Objectives".
				parent.m_table.CreateStringItem(item.Key.Replace(oldSID, sid), item.Value, true);
				item = null;
			}
		}

		private StringVariant commanderSID;
		[PropertyOrder(3.0f)]
		[Category("Submission")]
		[Description("Commander name SID string identifier")]
		public StringVariant CommanderSID { get { return commanderSID; } set { commanderSID = value; } }
		
		/// <summary>
		/// Cached item for SID + ".Objectives", created on first access and re-keyed when SID
		/// changes.
		/// </summary>
		private StringItem objectivesItem;
        [PropertyOrder(4.0f)]
		[Category("Submission")]
		[Description("Short description of the submission (will be shown in briefing)")]
		[Editor(typeof(SimpleTextEditor), typeof(UITypeEditor))]
		public string Objectives { get { return GetObjectivesItem().Value; } set { GetObjectivesItem().Value = value; } }
		
		private StringItem GetObjectivesItem()
		{
			if (objectivesItem == null)
				objectivesItem = parent.m_table.CreateStringItem(SID + ".Objectives", null, false);
			return objectivesItem;
		}
		
		/// <summary>
		/// Submissions start hidden.
		/// </summary>
		private eSubMissionState state = eSubMissionState.HIDE;
		[PropertyOrder(5.0f)]
		[Category("Submission")]
		[Description("Submission state “ACTIVE” || “FAIL” || “HIDE” || “WIN”")]
		public eSubMissionState State { get { return state; } set { state = value; } }
		
		/// <summary>
		/// Experience granted for completion. LoadFromXml sets -1 when the value is missing.
		/// </summary>
		private int m_EXP;
        [PropertyOrder(5.1f)]
		[Category("Submission")]
		[Description("Experience that each player soldier obtains if this submission is completed")]
		public int EXP { get { return m_EXP; } set { m_EXP = value; } }

		/// <summary>
		/// Cached item for SID + ".Description", re-keyed together with Objectives when SID
		/// changes.
		/// </summary>
		private StringItem descriptionItem;
        [PropertyOrder(6.0f)]
		[Category("Submission")]
		[Description("Detailed description of the submission")]
		[Editor(typeof(SimpleTextEditor), typeof(UITypeEditor))]
		public string Description { get { return GetDescriptionItem().Value; } set { GetDescriptionItem().Value = value; } }
		
		private StringItem GetDescriptionItem()
		{
			if (descriptionItem == null)
				descriptionItem = parent.m_table.CreateStringItem(SID + ".Description", null, false);
			return descriptionItem;
		}

		/// <summary>
		/// Cached item for SID + ".Success", created on first access.
		/// </summary>
		private StringItem successItem;
        [PropertyOrder(7.0f)]
		[Category("Submission")]
		[Description("Text in briefing window, that becomes available if this submission is completed")]
		[Editor(typeof(SimpleTextEditor), typeof(UITypeEditor))]
		public string Success { get { return GetSuccessItem().Value; } set { GetSuccessItem().Value = value; } }
		
		private StringItem GetSuccessItem()
		{
			if (successItem == null)
				successItem = parent.m_table.CreateStringItem(SID + ".Success", null, false);
			return successItem;
		}

		/// <summary>
		/// Cached item for SID + ".Failed", created on first access.
		/// </summary>
		private StringItem failedItem;
		[PropertyOrder(8.0f)]
		[Category("Submission")]
		[Description("Text in briefing window, that becomes available if this submission is failed")]
		[Editor(typeof(SimpleTextEditor), typeof(UITypeEditor))]
		public string Failed { get { return GetFailedItem().Value; } set { GetFailedItem().Value = value; } }
		
		private StringItem GetFailedItem()
		{
			if (failedItem == null)
				failedItem = parent.m_table.CreateStringItem(SID + ".Failed", null, false);
			return failedItem;
		}

        #endregion

        #region ISubMission implemeantation
        
        /// <summary>
        /// Only the non-text fields go to XML. Objectives, Description, Success and Failed stay in
        /// the briefing's string table.
        /// </summary>
        public void SaveToXml(XmlElement parentNode)
        {
            XmlElement node = Xml.CreateNode(parentNode, "Submission");
			
            Xml.AppendNode(node, "Number", Number);
            Xml.AppendNode(node, "SID", SID);
            Xml.AppendNode(node, "CommanderSID", CommanderSID.Value);
			Xml.AppendNode(node, "State", State);
			Xml.AppendNode(node, "EXP", EXP);
        }

        /// <summary>
        /// Missing Number and EXP come back as -1. SID is set before the commander so that the SID
        /// setter runs first.
        /// </summary>
        public void LoadFromXml(XmlElement node)
        {
            Number = Xml.GetValue(node, "Number", -1);
			SID = Xml.GetValue(node, "SID", (string)null);
			
			CommanderSID.Value = Xml.GetValue(node, "CommanderSID", (string)null);
			
			// The object overload returns the value boxed, hence the cast, with HIDE when State is
			// missing.
			State = (eSubMissionState)Xml.GetValue(node, "State", (object)eSubMissionState.HIDE);
			EXP = Xml.GetValue(node, "EXP", -1);
        }
		
		#endregion
		
		#region ITreeNodeTitle implementation
		
        /// <summary>
        /// The SID alone is the tree label, so a null SID gives a node with no title text.
        /// </summary>
        public string GetTreeNodeTitle()
        {
            return SID;
        }
		
		#endregion
		
		#region IContectMenu implementation
		
		/// <summary>
		/// Returns a context menu for this object
		/// </summary>
		/// <returns>ContextMenu</returns>
		public ContextMenu GetContextMenu()
		{
			ContextMenu menu = new ContextMenu();
			
			UtilsUnsorted.CreateMenuItem(menu, "Remove Submission", new EventHandler(OnRemoveSubmission));
			
			return menu;
		}

		/// <summary>
		/// Removes the submission
		/// </summary>
        private void OnRemoveSubmission(object sender, EventArgs e)
        {
			// Removes the submission, saves the briefing through its dialog-reporting save, then
			// marks the campaign structure as changed. The mission's campaign must be non-null.
			if (parent != null)
			{
				parent.RemoveSubmission(this);
				parent.SaveWithDlgMsg();
				parent.mission.GetCampaign().StructureChanged();
			}
        }
		
		#endregion
		
		#region members
		
		/// <summary>
		/// Compares the country case-insensitively. ITA shares the GER commanders, and any other or
		/// null country gives an empty list.
		/// </summary>
		private IList GetVariants_CommanderSID()
		{
			ArrayList arrayList = new ArrayList();
			
			string country = parent.mission.Country.Value;
			if (country != null)
			{
				if (country.Equals("USA", StringComparison.CurrentCultureIgnoreCase))
				{
					arrayList.Add("Eisenhower");
					arrayList.Add("USALieutenantColonel");
					arrayList.Add("USASergeant");
				}
				else if (country.Equals("UK", StringComparison.CurrentCultureIgnoreCase))
				{
					arrayList.Add("Montgomery");
					arrayList.Add("UKMajor");
					arrayList.Add("UKSergeant");
				}
				else if (	country.Equals("GER", StringComparison.CurrentCultureIgnoreCase) ||
							country.Equals("ITA", StringComparison.CurrentCultureIgnoreCase))
				{
					arrayList.Add("Rommel");
					arrayList.Add("GERMajor");
					arrayList.Add("GERCorporal");
				}
			}
			
            return arrayList;
		}
		
		#endregion
	}
}
