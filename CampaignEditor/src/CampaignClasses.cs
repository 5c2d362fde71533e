/*
 * Keeps the campaigns found under the game data "missions" folder, each loaded from its
 * campaign.xml. Mission folders that campaign.xml does not list can optionally be added as well.
 * Saving calls Save on every campaign, calls postSave only when no campaign reported an error, and
 * shows all errors in one message box. DynamicMissionsList is an IList of StringVariant mission
 * SIDs stored as a space-separated string. It is edited in a collection editor whose choices are
 * the current campaign's missions plus "MENU" and "END", and Add, Insert, Remove, RemoveAt and
 * Clear mark the open mission modified.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using CampaignEditor.Forms;
using Editor;
using Editor.ComponentModel.Property;
using Editor.Configuration.WW2Project;
using Editor.JavaClasses;
using Editor.Utils;
using Editor.Xml;
using MissionEditor.EditorLogic;

namespace CampaignEditor
{
    public enum eCampaignType
    {
        CAMPAIGN,
        MISSION_LIST,
        MP_LIST,
        TUTORIAL
    } ;

    #region CampaignManager (IContextMenu)

    public class CampaignManager : IContextMenu
    {
        /// <summary>
        /// Raised through SetStructureChanged after a campaign is added or removed.
        /// </summary>
        public EventHandler StructureChanged;
        private List<Campaign> _campaigns = new List<Campaign>();

        public CampaignManager()
        {
        }

        public Campaign[] Campaigns
        {
            // Returns a copy, so callers cannot add or remove campaigns through it.
            get { return _campaigns.ToArray(); }
        }

        public void Reload(string local, bool bAddNotRegisteredMissions)
        {
            Reload(GetCampaignsPath(), local, bAddNotRegisteredMissions);
        }

        /// <summary>
        /// Replaces the list outright. If enumerating or reading fails, the exception is logged,
        /// loading stops, and the campaigns read before the failure remain.
        /// </summary>
        public void Reload(string campaignPath, string local, bool bAddNotRegisteredMissions)
        {
            _campaigns = new List<Campaign>();
            try
            {
                string[] campaignDirs = Directory.GetDirectories(campaignPath);
                foreach (string dir in campaignDirs)
                {
                    Campaign campaign = ReadCampaign(dir, local, bAddNotRegisteredMissions);
                    if (campaign != null)
                    {
                        _campaigns.Add(campaign);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex);
            }
        }

        /// <summary>
        /// Returns null when the folder has no campaign.xml or Campaign.LoadFromFile returns false;
        /// otherwise returns the loaded campaign.
        /// </summary>
        private Campaign ReadCampaign(string campaignDir, string local, bool bAddNotRegisteredMissions)
        {
            Campaign result = null;

            string campaignXmlFilename = Path.Combine(campaignDir, "campaign.xml");
            if (!File.Exists(campaignXmlFilename))
            {
                return null;
            }


            Campaign campaign = new Campaign(this);
            if (campaign.LoadFromFile(campaignXmlFilename, local))
            {
                result = campaign;
            }

            // Mission directories that are not registered in the campaign.xml
            // are read anyway for backward compatibility.

            if (bAddNotRegisteredMissions)
            {
                string[] missionDirs = Directory.GetDirectories(campaignDir);
                // The scan is skipped whenever the counts match, e.g. 3 listed missions and 3
                // subfolders, regardless of their names.
                if (campaign.Missions.Count != missionDirs.Length)
                {
                    foreach (string dir in missionDirs)
                    {
                        Mission missionFound = null;
                        foreach (Mission mission in campaign.Missions)
                        {
                            // Folder names are compared case-insensitively, and
                            // GetFileNameWithoutExtension drops anything after the last dot on
                            // both sides.
                            if (string.Compare(
                                Path.GetFileNameWithoutExtension(dir),
                                Path.GetFileNameWithoutExtension(mission.FullDirName),
                                true) == 0)
                            {
                                missionFound = mission;
                                break;
                            }
                        }
                        if (missionFound == null)
                        {
                            // A mission without an entry in the campaign.xml file
                            // is loaded from the Mission.xml file in its directory.

                            string missionXmlname = Path.GetFileNameWithoutExtension(dir);
                            // The path is rebuilt from the campaign's folder plus the subfolder
                            // name, e.g. <campaign>/Mission2/Mission.xml; subfolders without that
                            // file are ignored.
                            string filename = Path.Combine(campaign.FullDirName, missionXmlname);
                            filename = Path.Combine(filename, "Mission.xml");
                            if (File.Exists(filename))
                            {
                                Mission mission = new Mission(campaign, filename, false);
                                campaign.Missions.Add(mission);
                            }
                        }
                    }
                }
            }
            return result;
        }

        #region Implementation of IContextMenu

        public ContextMenu GetContextMenu()
        {
            ContextMenu menu = new ContextMenu();
            MenuItem item = new MenuItem("Add User Campaign");
            item.Click += OnAddUserCampaign;
            menu.MenuItems.Add(item);
            item = new MenuItem("Save");
            item.Click += OnSave;
            menu.MenuItems.Add(item);
            item = new MenuItem("Statistic");
            item.Click += OnCampaignStatistic;
            menu.MenuItems.Add(item);

            return menu;
        }

        #endregion

        /// <summary>
        /// The table starts as null and is passed by reference, so each campaign can create it or
        /// add rows to it; with no campaigns the grid gets a null data source.
        /// </summary>
        private void OnCampaignStatistic(object sender, EventArgs e)
        {
            DataTable dataTable = null;

            foreach (Campaign campaign in _campaigns)
            {
                campaign.FillStatisticDataTable(ref dataTable);
            }
            StatForm form = new StatForm();
            form.DataGridView.DataSource = dataTable;
            form.ShowDialog();
        }

        private void OnSave(object sender, EventArgs e)
        {
            SaveToFile();
        }

        public void SaveToFile()
        {
            StringBuilder sb = new StringBuilder();
            XmlDocument document = new XmlDocument();
            XmlNode campaigns = Xml.CreateNode(document, "Campaigns");
            foreach (Campaign campaign in _campaigns)
            {
                XmlNode campaignNode = Xml.CreateNode(campaigns, "Campaign");
                Xml.AppendNode(campaignNode, "Name", campaign);
            }

            // Every campaign is saved even after one fails, so all errors are collected in one
            // message.
            foreach (Campaign campaign in _campaigns)
            {
                string errors = campaign.Save(null);
                if (errors.Length > 0)
                {
                    sb.Append(errors);
                }
            }
            // postSave runs only when no campaign reported an error during Save.
            if (sb.Length == 0)
            {
                foreach (Campaign campaign in _campaigns)
                {
                    string errors = campaign.postSave();
                    if (errors.Length > 0)
                    {
                        sb.Append(errors);
                    }
                }
            }
            if (sb.Length > 0)
            {
                Log.ShowMessageBox(sb.ToString(),
                                   "Error when saving campaigns list", true);
            }
        }

        /// <summary>
        /// The chosen folder name becomes both the campaign path,
        /// missions/&lt;name&gt;/campaign.xml, and its SID; the campaign is flagged as a user
        /// campaign of type CAMPAIGN.
        /// </summary>
        private void OnAddUserCampaign(object sender, EventArgs e)
        {
            CampaignNewNameForm nameForm = new CampaignNewNameForm();
            DialogResult result = nameForm.ShowDialog();
            if (DialogResult.OK == result)
            {
                string dirname = nameForm.GetDirName();

                string fileName = GetCampaignXmlFilePath(dirname);
                Campaign campaign = new Campaign(this, fileName);

                campaign.UserCampaign = true;
                campaign.Type = eCampaignType.CAMPAIGN;


                // new campaign
                campaign.SID.SetValue(dirname, false);
                // New user campaigns default to the USA country.
                campaign.UserCampaignCountry.Value = Country.USA.ToString();
                _campaigns.Add(campaign);
                SetStructureChanged();

                SaveToFile();
            }
        }

        /// <summary>
        /// Deletes the campaign folder and everything in it from disk before dropping the campaign
        /// from the list and saving the remaining campaigns.
        /// </summary>
        public void RemoveCampaign(Campaign campaign)
        {
            if (Directory.Exists(campaign.FullDirName))
            {
                Directory.Delete(campaign.FullDirName, true);
            }
            _campaigns.Remove(campaign);
            SetStructureChanged();

            SaveToFile();
        }

        public void SetStructureChanged()
        {
            if (StructureChanged != null)
            {
                StructureChanged(this, EventArgs.Empty);
            }
        }

        public override string ToString()
        {
            return "Campaigns";
        }

        public TreeNode BuildTree(TreeNode parentNode)
        {
            TreeNode campaignsNode = new TreeNode("Campaigns");
            campaignsNode.Tag = this;

            foreach (Campaign campaign in _campaigns)
            {
                TreeNode node = new TreeNode(campaign.DirName);
                node.Tag = campaign;
                foreach (Mission mission in campaign.Missions)
                {
                    mission.BuildTree(node);
                }
                campaignsNode.Nodes.Add(node);
            }
            return campaignsNode;
        }

        /// <summary>
        /// For example, "MyCamp" gives &lt;WW2_DATA&gt;/missions/MyCamp/campaign.xml.
        /// </summary>
        public static string GetCampaignXmlFilePath(string dirName)
        {
            string sDir = GetCampaignsPath();
            string fileName = Path.Combine(sDir, dirName);
            fileName = Path.Combine(fileName, "campaign.xml");
            return fileName;
        }

        private static string GetCampaignsPath()
        {
            string sDir = WW2Options.Instance.Path.WW2_DATA;
            string path = Path.Combine(sDir, "missions");

            return path;
        }
    }

    #endregion

    #region DynamicMissionsList (IList)


    [Editor(typeof (DynamicMissionsCollectionEditor), typeof (UITypeEditor))]
    public class DynamicMissionsList : IList
    {
        /// <summary>
        /// Each entry is a mission SID, or "MENU" or "END", offered as a choice from
        /// GetVariants_DynamicMissionSIDs.
        /// </summary>
        private readonly IList<StringVariant> _missionSIDs = new List<StringVariant>();
        

        #region Constructor

        public DynamicMissionsList()
		{
		}

        #endregion

        #region public ...

        public int Count
        {
            get { return _missionSIDs.Count; }
        }

        /// <summary>
        /// Joins the entries with single spaces, e.g. entries M1 and END give "M1 END"; FromString
        /// reads that form back.
        /// </summary>
        public override string ToString()
        {
            string str = "";

            foreach (StringVariant variant in _missionSIDs)
            {
                if (str.Length > 0)
                {
                    str += " ";
                }
                str += variant;
            }

            return str;
        }

        /// <summary>
        /// Always clears first, so a null or empty string leaves an empty list; each
        /// space-separated token becomes one entry.
        /// </summary>
        public void FromString(string data)
        {
            _missionSIDs.Clear();
            if (data == null || data.Length < 1)
            {
                return;
            }

            string[] missions = StringParser.GetStringArrayFromString(data, ' ');
            foreach (string mission in missions)
            {
                _missionSIDs.Add(new StringVariant(mission, GetVariants_DynamicMissionSIDs));
            }
        }

        #endregion

        #region GetVariants_DynamicMissionSIDs

        /// <summary>
        /// The choices follow whichever campaign Mission.curCampaign holds at call time; "MENU" and
        /// "END" are always offered even when there is no campaign.
        /// </summary>
        protected static IList GetVariants_DynamicMissionSIDs()
        {
            ArrayList variants = new ArrayList();
            if (Mission.curCampaign != null)
            {
                foreach (Mission mission in Mission.curCampaign.Missions)
                {
                    variants.Add(mission.SID);
                }
            }
            variants.Add("MENU");
            variants.Add("END");

            return variants;
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _missionSIDs.GetEnumerator();
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Writes the entries in order into consecutive slots starting at index.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            foreach (StringVariant stringVariant in _missionSIDs)
            {
                array.SetValue(stringVariant, index++);
            }
        }

        public object SyncRoot
        {
            get { return null; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        #endregion

        #region IList Members

        public int Add(object value)
        {
            StringVariant variant = (StringVariant) value;
            _missionSIDs.Add(variant);
            setModified();

            // The new entry is appended, so its index is the last one.
            return _missionSIDs.Count - 1;
        }

        public bool Contains(object value)
        {
            return _missionSIDs.Contains((StringVariant) value);
        }

        public void Clear()
        {
            _missionSIDs.Clear();
            setModified();
        }

        public int IndexOf(object value)
        {
            return _missionSIDs.IndexOf((StringVariant) value);
        }

        public void Insert(int index, object value)
        {
            StringVariant stringVariant = (StringVariant) value;
            _missionSIDs.Insert(index, stringVariant);
            setModified();
        }

        public void Remove(object value)
        {
            _missionSIDs.Remove((StringVariant) value);
            setModified();
        }

        public void RemoveAt(int index)
        {
            _missionSIDs.RemoveAt(index);
            setModified();
        }

        public object this[int index]
        {
            get { return _missionSIDs[index]; }
            set { _missionSIDs[index] = (StringVariant) value; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        #endregion

        #region private ...

        /// <summary>
        /// Marks the open mission as changed only when MissionSDI has a mission loaded; otherwise
        /// list changes go unrecorded.
        /// </summary>
        private void setModified()
        {
            if (MissionSDI.Mission != null)
            {
                MissionSDI.Mission.SetModified();
            }
        }

        #endregion

        #region Nested type: DynamicMissionsCollectionEditor

        /// <summary>
        /// New items start with a null value but get the same choice list as loaded entries.
        /// </summary>
        public class DynamicMissionsCollectionEditor : CollectionEditor
        {
            public DynamicMissionsCollectionEditor(Type type)
                : base(type)
            {
            }

            protected override object CreateInstance(Type itemType)
            {
                return new StringVariant(null, GetVariants_DynamicMissionSIDs);
            }

            protected override Type CreateCollectionItemType()
            {
                return typeof (StringVariant);
            }
        }

        #endregion

        #region Nested type: DynamicMissionsListConverter

        /// <summary>
        /// Shows a fixed prompt in the property grid instead of the list contents.
        /// </summary>
        public class DynamicMissionsListConverter : TypeConverter
        {
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof (string))
                {
                    return true;
                }
                return base.CanConvertTo(context, destinationType);
            }


            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
                                             object value, Type destinationType)
            {
                if ((value is DynamicMissionsList) && (destinationType == typeof (string)))
                {
                    return "Press ... to edit mission transitions";
                }

                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        #endregion
    }

    #endregion
}
