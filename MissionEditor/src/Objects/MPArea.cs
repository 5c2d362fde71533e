using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Editor;
using Editor.CommonInterfaces;
using Editor.Xml;

namespace MissionEditor.Objects {
	/// <summary>
	/// Net mission area.
	/// </summary>
	public class MPArea:IContextMenu, IGetTreeNode, ITreeNodeTitle, IXmlObject, IVerifiable {
		/// <summary>
		/// Net spawn owner.
		/// </summary>
		private readonly NetSpawn _owner;
		/// <summary>
		/// Place depl areas list.
		/// </summary>
		private readonly MPPlaces _mpPlaces;
		/// <summary>
		/// Mast, links to armies for available placement.
		/// </summary>
		private readonly MPArmyLinks _mpArmyLinks;
		/// <summary>
		/// Disposition rects collection.
		/// </summary>
		private readonly MPDispositionRects _mpDispositionRects;
		/// <summary>
		/// Command points. Used in army composition.
		/// </summary>
		private int _commandPoints;
		/// <summary>
		/// Area name.
		/// </summary>
		private string _name;
		/// <summary>
		/// Alliance index -1 to 7.
		/// </summary>
		private int _alliance = -1;
		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="owner">Owner net spawn object.</param>
		/// <param name="name">Area name.</param>
		public MPArea(NetSpawn owner, string name) {
			// The three collections receive this area as their owner, so they are created once
			// here and never replaced; the properties below always hand out these same instances.
			_owner = owner;
			_mpPlaces = new MPPlaces(this);
			_mpArmyLinks = new MPArmyLinks(this);
			_mpDispositionRects = new MPDispositionRects(this);
			_name = name;
		}
		/// <summary>
		/// Area name.
		/// </summary>
		public string Name {
			get {
				return _name;
			}
			set {
				_name = value;
			}
		}
		/// <summary>
		/// Alliance index for that area (-1 - no alliance, otherwise a value from 0 to 7 inclusively)
		/// </summary>
		[Description("Alliance index for that area (-1 - no alliance, otherwise a value from 0 to 7 inclusively)")]		
		public int Alliance {
			get {
				return _alliance;
			}
			set {
				// Out-of-range values are clamped rather than rejected: 12 becomes 7 and -5
				// becomes -1, so the stored alliance always stays within -1..7.
				_alliance = value;
				if (_alliance > 7) {
					_alliance = 7;
				} else
				if (_alliance < -1) {
					_alliance = -1;
				}
			}
		}
		/// <summary>
		/// Command points, used in army composition.
		/// </summary>
		[Description("Command points, used in army composition")]
		public int CommandPoints {
			get {
				return _commandPoints;
			}
			set {
				_commandPoints = value;
			}
		}
		/// <summary>
		/// Mission.
		/// </summary>
		[Browsable(false)]
		public Mission Mission {
			get {
				// Resolved through the owning net spawn on every call, so the area holds no
				// mission reference of its own.
				return _owner.Mission;
			}
		}
		/// <summary>
		/// Mp places collection.
		/// </summary>
		[Browsable(false)]
		public MPPlaces MPPlaces {
			get {
				return _mpPlaces;
			}
		}
		/// <summary>
		/// Disposition rects collection.
		/// </summary>
		[Browsable(false)]
		public MPDispositionRects MPDispositionRects {
			get {
				return _mpDispositionRects;
			}
		}
		/// <summary>
		/// Links to armies.
		/// </summary>
		[Browsable(false)]
		public MPArmyLinks MPArmyLinks {
			get {
				return _mpArmyLinks;
			}
		}
		/// <summary>
		/// Net spawn owner object.
		/// </summary>
		[Browsable(false)]
		public NetSpawn NetSpawn {
			get {
				return _owner;
			}
		}
		/// <summary>
		/// Checks whether at least one place contains specific point in its depl zone.
		/// </summary>
		/// <param name="point">Point.</param>
		/// <param name="exceptFor">Except for the place.</param>
		/// <returns>Returns true if does, otherwise false.</returns>
		public bool ContainsLinkToPoint(MissionPoint point, MPPlace exceptFor) {
			// Only depl places are searched; the place passed as exceptFor is skipped so that a
			// place's own link is not reported as a duplicate of itself.
			foreach (MPPlace place in _mpPlaces.DeplPlaces) {
				if (place != exceptFor) {
					if (place.ContainsLinkToPoint(point)) {
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Checks whether the area contains link to army.
		/// </summary>
		/// <param name="army">Army.</param>
		/// <param name="exceptFor">Except for army links.</param>
		/// <returns>Returns true if contains, otherwise false.</returns>
		public bool ContainsLinkToArmy(MissionArmy army, MPArmyLink exceptFor) {
			return _mpArmyLinks.ContainsLinkToArmy(army, exceptFor);
		}
		/// <summary>
		/// Gets tree node text.
		/// </summary>
		/// <returns>Area name.</returns>
		public string GetTreeNodeTitle() {
			return _name;
		}
		/// <summary>
		/// Context menu items.
		/// </summary>
		/// <returns>Context menu.</returns>
		public ContextMenu GetContextMenu() {
			ContextMenu cm = new ContextMenu();
			MenuItem miAddNewArea = new MenuItem("Add New Area");
			// The handler belongs to the owning net spawn, so the new area is added beside this
			// one rather than inside it.
			miAddNewArea.Click += _owner.OnAddNewArea;
			miAddNewArea.Shortcut = Shortcut.Ins;
			cm.MenuItems.Add(miAddNewArea);
			MenuItem miRemove = new MenuItem("Delete");
			miRemove.Click += OnRemoveArea;
			miRemove.Shortcut = Shortcut.Del;
			cm.MenuItems.Add(miRemove);
			return cm;
		}
		/// <summary>
		/// On remove area.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Arguments.</param>
		private void OnRemoveArea(object sender, EventArgs e) {
			// Removal goes through the owner, which holds the area list; the area cannot detach
			// itself.
			_owner.RemoveArea(this);
		}
		/// <summary>
		/// Updates treeview.
		/// </summary>
		/// <returns>Tree node.</returns>
		public TreeNode GetTreeNode() {
			TreeNode node = new TreeNode(_name);
			node.Tag = this;
			// Area nodes always start checked, whatever state the tree showed before it was
			// rebuilt.
			node.Checked = true;
			// Child nodes are added in a fixed order: places, then armies, then disposition rects.
			TreeNode nodePlaces = _mpPlaces.GetTreeNode();
			node.Nodes.Add(nodePlaces);
			TreeNode nodeArmies = _mpArmyLinks.GetTreeNode();
			node.Nodes.Add(nodeArmies);
			TreeNode nodeDisposition = _mpDispositionRects.GetTreeNode();
			node.Nodes.Add(nodeDisposition);
			return node;
		}
		/// <summary>
		/// Verifies data and stores test errors if any.
		/// </summary>
		/// <param name="result">The result.</param>
		public void verify(StringBuilder result) {
			_mpPlaces.verify(result);
			_mpArmyLinks.verify(result);
		}
		/// <summary>
		/// Loads from xml format.
		/// </summary>
		/// <param name="node">Xml node.</param>
		public void LoadFromXml(System.Xml.XmlElement node) {
			// A missing name element yields "NoName", so the tree title is never taken from an
			// absent value.
			_name = node.GetValue("name", "NoName");
			System.Xml.XmlElement mpplaces = node.GetXmlElement("mpplaces");
			if (mpplaces != null) {
				_mpPlaces.LoadFromXml(mpplaces);
			}
			System.Xml.XmlElement links = node.GetXmlElement("armies");
			if (links != null) {
				_mpArmyLinks.LoadFromXml(links);
			}
			// Load disposition rects
			System.Xml.XmlElement dispRects = node.GetXmlElement("dispositionRects");
			if (dispRects != null) {
				_mpDispositionRects.LoadFromXml(node);
			}
			// Without an alliance element the area loads as -1 (no alliance). This value is stored
			// directly and does not pass through the property's clamping.
			_alliance = node.GetValue("alliance", -1);
			// Command points are read only when net army composition is enabled; otherwise the
			// current value is kept.
			if (Mission.ALLOW_NET_ARMY_COMPOSITION) {
				_commandPoints = node.GetValue("commandPoints", 0);
			}
		}
		/// <summary>
		/// Saves to xml format.
		/// </summary>
		/// <param name="parentNode">Parent xml node.</param>
		public void SaveToXml(System.Xml.XmlElement parentNode) {
			parentNode.AppendNode("name", _name);
			parentNode.AppendNode("alliance", _alliance);
			// Written under the same flag as in LoadFromXml, so a file saved with the flag off has
			// no commandPoints element.
			if (Mission.ALLOW_NET_ARMY_COMPOSITION) {
				parentNode.AppendNode("commandPoints", _commandPoints);
			}
			System.Xml.XmlElement mpplacesNode = parentNode.CreateNode("mpplaces");
			_mpPlaces.SaveToXml(mpplacesNode);
			System.Xml.XmlElement armiesNode = parentNode.CreateNode("armies");
			_mpArmyLinks.SaveToXml(armiesNode);
			System.Xml.XmlElement dispRectsNode = parentNode.CreateNode("DispositionRects");
			_mpDispositionRects.SaveToXml(dispRectsNode);
		}
	}
}
