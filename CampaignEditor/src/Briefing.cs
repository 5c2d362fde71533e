/*
 * Loads and saves a mission's briefing, which has two parts: submissions kept in briefing.xml in
 * the mission folder, and SID/message strings kept in a separate text table file whose path the
 * campaign derives from the briefing path. The constructor calls LoadFromFile. That method reads
 * the XML submissions and Stringtable element first, then loads the text table through a shared
 * serializer. Any "stringtable." keys found there replace the string entries read from the XML.
 * SaveToFile writes the XML and then rebuilds those keys in the text table from the grid's
 * entries. Tree and context-menu methods expose submissions and strings to the editor UI.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Editor;
using Editor.ComponentModel;
using Editor.Configuration.WW2Project;
using Editor.Localization;
using Editor.SFS;
using Editor.Utils;
using Editor.Xml;

namespace CampaignEditor
{
    [TypeConverter(typeof (ExpandableObjectConverter))]
    public class Briefing : IXmlObject, IContextMenu, IGetTreeNode
    {
        /// <summary>
        /// Holds the briefing's SID/message pairs for the property grid; in XML each pair is one
        /// "String" element with SID and Message children.
        /// </summary>
        [TypeConverter(typeof (ExpandableObjectConverter))]
        public class BriefingStringTable : IXmlObject
        {
            [TypeConverter(typeof (ExpandableObjectConverterOrdered))]
            public struct StringTableObject
            {
                private string m_sid;
                private string m_message;

                [PropertyOrder(1f)]
                public string SID
                {
                    get { return m_sid; }
                    set { m_sid = value; }
                }

                [PropertyOrder(2f)]
                public string Message
                {
                    get { return m_message; }
                    set { m_message = value; }
                }

                public StringTableObject(string sid, string message)
                {
                    m_sid = sid;
                    m_message = message;
                }

                /// <summary>
                /// Writes the children directly into parentNode, so the caller must first create
                /// the enclosing "String" element, as BriefingStringTable.SaveToXml does.
                /// </summary>
                public void SaveToXml(XmlElement parentNode)
                {
                    Xml.AppendNode(parentNode, "SID", SID);
                    Xml.AppendNode(parentNode, "Message", Message);
                }

                /// <summary>
                /// A missing SID or Message child loads as an empty string.
                /// </summary>
                public void LoadFromXml(XmlElement node)
                {
                    m_sid = Xml.GetValue(node, "SID", string.Empty);
                    m_message = Xml.GetValue(node, "Message", string.Empty);
                }

                public override string ToString()
                {
                    return "SID=" + SID + "; Message=" + Message;
                }
            }

            /// <summary>
            /// Public because Briefing.LoadFromFile clears and fills it directly while merging text
            /// table keys.
            /// </summary>
            public List<StringTableObject> m_strings = new List<StringTableObject>();

            [TypeConverter(typeof (ArrayConverter))]
            [Category("StringTable")]
            public StringTableObject[] Strings
            {
                // Returns a new array each call, and the entries are structs, so edits reach the
                // list only when an array is assigned back through the setter.
                get { return m_strings.ToArray(); }
                set
                {
                    m_strings.Clear();
                    m_strings.AddRange(value);
                }
            }

            public void SaveToXml(XmlElement parentNode)
            {
                foreach (StringTableObject stringTableObject in m_strings)
                {
                    XmlElement element = Xml.CreateNode(parentNode, "String");
                    stringTableObject.SaveToXml(element);
                }
            }

            /// <summary>
            /// Appends to the existing entries without clearing them first.
            /// </summary>
            public void LoadFromXml(XmlElement node)
            {
                XmlNodeList xmlNodeList = Xml.GetChildElementsByName(node, "String");
                foreach (XmlElement element in xmlNodeList)
                {
                    StringTableObject item = new StringTableObject();
                    item.LoadFromXml(element);
                    m_strings.Add(item);
                }
            }

            public override string ToString()
            {
                return "BriefingStringTable";
            }
        }

        private const string BriefingRoot = "Briefing";
        /// <summary>
        /// One serializer instance is shared by every Briefing for reading and writing text table
        /// files.
        /// </summary>
        private static Serializer_TextWithTabs serializer = new Serializer_TextWithTabs();

        /// <summary>
        /// Set by LoadFromFile; FileNameTexts derives the text table path from it, so that path is
        /// not meaningful before a load.
        /// </summary>
        private string m_fileName;

        internal Mission mission;

        /// <summary>
        /// Holds every key read from the text table file; SaveToFile replaces only the
        /// "stringtable." keys and writes the rest back unchanged.
        /// </summary>
        public LocalizationTable m_table = new LocalizationTable();

        public Briefing(Mission mission)
        {
            this.mission = mission;
            // The briefing file is always briefing.xml in the mission's folder; SaveToFile uses
            // the same path.
            string fileName = Path.Combine(mission.FullDirName, "briefing.xml");
            LoadFromFile(fileName);
        }

        public string FileNameTexts
        {
            get
            {
                return mission.GetCampaign().GetFileNameTexts(m_fileName);
            }
        }

        [Browsable(false)]
        public SubMission[] SubMissions
        {
            get { return subMissions; }
            set { subMissions = value; }
        }

        [Category("Briefing")]
        public BriefingStringTable StringTable
        {
            get { return m_stringTable; }
            set { m_stringTable = value; }
        }

        #region Implementation of IXmlObject

        /// <summary>
        /// Writes only the Mission element with its submissions; the string table is not saved to
        /// XML but to the text table in SaveToFile.
        /// </summary>
        public void SaveToXml(XmlElement parentNode)
        {
            XmlElement missionNode = Xml.CreateNode(parentNode, "Mission");

            foreach (SubMission submission in subMissions)
            {
                submission.SaveToXml(missionNode);
            }
        }

        /// <summary>
        /// Submissions are appended through AddSubmission to whatever the array already holds, then
        /// the Stringtable element fills the string list.
        /// </summary>
        public void LoadFromXml(XmlElement node)
        {
            XmlElement missionNode = Xml.GetXmlElement(node, "Mission");
            XmlNodeList nodes = Xml.GetChildElementsByName(missionNode, "SubMission");

            foreach (XmlElement submissionNode in nodes)
            {
                SubMission subMission = new SubMission(this);
                subMission.LoadFromXml(submissionNode);
                AddSubmission(subMission);
            }

            // Load SubMissionBriefing Stringtable
            XmlElement stringTableNode = Xml.GetXmlElement(node, "Stringtable");
            m_stringTable.LoadFromXml(stringTableNode);
        }

        #endregion

        /// <summary>
        /// Returns true only when the file exists, parses and has a Briefing root element; the text
        /// table is loaded and merged whatever the result.
        /// </summary>
        public bool LoadFromFile(string fileName)
        {
            m_fileName = fileName;
            bool result = false;
            if (File.Exists(fileName))
            {
                XmlDocument document = Xml.ReadXmlDocument(fileName);
                if (document != null)
                {
                    XmlElement missionNode = Xml.GetXmlElement(document, BriefingRoot);
                    if (missionNode != null)
                    {
                        LoadFromXml(missionNode);
                        result = true;
                    }
                }
            }


            // Without a text table file, m_table stays as it is and the XML-loaded strings are
            // kept.
            if (SFSStream.Exists(FileNameTexts))
            {
                serializer.LoadFromFile(FileNameTexts, m_table);
            }


            // The list is cleared at the first matching key, so XML entries are discarded only if
            // the text table has at least one string key.
            bool first = true;
            StringItem[] si = m_table.getAllItems();

            const string prefix = "stringtable.";
            foreach (StringItem item in si)
            {
                // The lowercased key is used only for the prefix test; the SID keeps the original
                // casing, e.g. key "StringTable.Intro" gives SID "Intro".
                string key = item.Key.ToLower();
                if (key.StartsWith(prefix))
                {
                    if (first)
                    {
                        this.StringTable.m_strings.Clear();
                        first = false;
                    }

                    this.StringTable.m_strings.Add(
                                    new BriefingStringTable.StringTableObject(item.Key.Substring(prefix.Length), item.Value));
                }
            }

            return result;
        }


        private string GetFileNameTexts(string fileName)
        {
            string fileNameTextTable = mission.GetCampaign().GetFileNameTexts(fileName);

            return fileNameTextTable;
        }

        /// <summary>
        /// Steps run in this order: write briefing.xml, strip every "stringtable." key from
        /// m_table, re-add one key per grid entry, then write the text table. Two entries with the
        /// same SID go to the same key.
        /// </summary>
        public void SaveToFile()
        {
            XmlDocument document = new XmlDocument();
            XmlElement missionNode = Xml.CreateNode(document, BriefingRoot);
            SaveToXml(missionNode);
            string fileName = Path.Combine(mission.FullDirName, "briefing.xml");
            Xml.WriteXmlDocument(document, fileName);

            // save briefing texttable file
            foreach (StringItem item in m_table.getAllItems())
            {
                if (item.Key.ToLower().StartsWith("stringtable."))
                {
                    m_table.Remove(item.Key);
                }
            }

            foreach (BriefingStringTable.StringTableObject obj in m_stringTable.Strings)
            {
                // Existing "StringTable." keys were dropped above, so only the SIDs currently in
                // the grid are written.
                m_table.CreateStringItem("StringTable." + obj.SID, obj.Message, true);
            }

            // The text table path is derived from the briefing.xml path just built, not from
            // m_fileName.
            serializer.SaveToFile(GetFileNameTexts(fileName), m_table);
        }

        /// <summary>
        /// Only UnauthorizedAccessException is caught and shown in a message box; any other
        /// exception from SaveToFile propagates to the caller.
        /// </summary>
        public void SaveWithDlgMsg()
        {
            StringBuilder errors = new StringBuilder();
            try
            {
                SaveToFile();
            }
            catch (UnauthorizedAccessException ex)
            {
                errors.Append(ex.Message);
                errors.Append(". Check readonly attributes");
                errors.Append(Environment.NewLine);
            }
            if (errors.Length > 0)
            {
                MessageBox.Show(errors.ToString(), "Error when saving briefing.xml", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns a detached "submissions" node with one child per submission, tagged with the
        /// submission; unlike BuildTree it adds no Stringtable node.
        /// </summary>
        public TreeNode GetTreeNode()
        {
            TreeNode infosNode = new TreeNode("submissions");
            infosNode.Tag = this;

            foreach (SubMission submission in subMissions)
            {
                TreeNode node = new TreeNode(submission.SID);
                node.Tag = submission;
                infosNode.Nodes.Add(node);
            }

            return infosNode;
        }

        /// <summary>
        /// Adds two sibling nodes under parentNode: "submissions", tagged with this briefing, and
        /// "Stringtable", tagged with the string table object.
        /// </summary>
        public void BuildTree(TreeNode parentNode)
        {
            TreeNode infosNode = new TreeNode("submissions");
            infosNode.Tag = this;
            parentNode.Nodes.Add(infosNode);


            foreach (SubMission submission in subMissions)
            {
                TreeNode node = new TreeNode(submission.SID);
                node.Tag = submission;
                infosNode.Nodes.Add(node);
            }

            {
                TreeNode sntn = new TreeNode("Stringtable");
                sntn.Tag = this.StringTable;
                parentNode.Nodes.Add(sntn);
            }
        }

        public void AddSubmission(SubMission subMission)
        {
            // The helper returns a new array, so the field is replaced rather than grown in place.
            subMissions = (SubMission[]) UtilsUnsorted.AddToArray(subMissions, subMission);
        }

        public void RemoveSubmission(SubMission subMission)
        {
            subMissions = (SubMission[]) UtilsUnsorted.RemoveFromArray(subMissions, subMission);
        }

        #region Implementation of IContextMenu

        public ContextMenu GetContextMenu()
        {
            ContextMenu menu = new ContextMenu();
            MenuItem item = new MenuItem("Add Submission");
            item.Click += OnAddSubmission;
            menu.MenuItems.Add(item);

            return menu;
        }

        #endregion

        /// <summary>
        /// The new submission gets the placeholder SID "NewSubmission". It is saved to disk
        /// immediately, and the campaign is then told its structure changed.
        /// </summary>
        private void OnAddSubmission(object sender, EventArgs e)
        {
            SubMission subMission = new SubMission(this);
            subMission.SID = "NewSubmission";
            AddSubmission(subMission);
            SaveWithDlgMsg();
            mission.GetCampaign().StructureChanged();
        }

        private SubMission[] subMissions = new SubMission[0];

        private BriefingStringTable m_stringTable = new BriefingStringTable();
    }
}
