/*
 * Army composition of a mission, holding a cost, outdated filters, compound permission filters and
 * reserves. It reads and writes these under an ArmyComposition XML element and builds a tree node
 * with Outdated, Permission and placeholder subnodes. CostSumm derives a total from reserve
 * placeholders in dynamic campaigns and from the player army otherwise; SaveToXml can write that
 * total in place of a zero cost.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Editor;
using Editor.Xml;
using MissionEditor.Objects.AC;

namespace MissionEditor.Objects.AC
{
	public class ArmyComposition : IXmlObject, IGetTreeNode
	{
		private Mission _mission;
		protected int _cost;
		private List<Filter> _outdated = new List<Filter>();
		private List<FilterCompaund> _permission = new List<FilterCompaund>();
		private Reserves _reserves;

		public ArmyComposition(Mission mission)
		{
			_mission = mission;
			_reserves = new Reserves(_mission);
		}

		[RefreshProperties(RefreshProperties.All)]
		[Category("ArmyComposition")]
		public int Cost
		{
			get { return _cost; }

			set
			{
				// The mission is only marked modified on a real change, so assigning the same
				// value does nothing.
				if (_cost != value)
				{
					_cost = value;
					_mission.SetModified();
				}
			}
		}

		[Browsable(false)]
		public List<Filter> Outdated
		{
			get { return _outdated; }
		}

		[Browsable(false)]
		public List<FilterCompaund> Permission
		{
			get { return _permission; }
		}

		[Browsable(false)]
		public Reserves Reserves
		{
			get { return _reserves; }
			set { _reserves = value; }
		}

		[Browsable(false)]
		public Mission Mission
		{
			get { return _mission; }
		}

		[Browsable(true)]
		[Category("ArmyComposition")]
		public int CostSumm
		{
			get
			{
				// Dynamic campaign: the total is the sum of placeholder unit costs, e.g.
				// placeholders costing 100 and 250 give 350. Null reserves give 0.
				if (_mission != null && _mission.DynamicCampaign)
				{
					int result = 0;
					if (_reserves != null)
					{
						foreach (Placeholder placeholder in _reserves.Placeholders.List)
						{
							result += placeholder.UnitCost;
						}
					}
					return result;
				}
					// for missions
				var playerArmy = _mission.PlayerArmy;
				// Outside dynamic campaigns, a mission with no player army reports 0.
				if (playerArmy == null)
				{
					return 0;
				}

				return playerArmy.GetSumCost();
			}
		    
		}

		#region IXmlObject Members

		public object GetPropertyGridView()
		{
			return null;
		}

		public void LoadFromXml(XmlElement parentNode)
		{
			// A missing element leaves the cost, lists and reserves as they were.
			XmlElement node = Xml.GetXmlElement(parentNode, "ArmyComposition");
			if (node == null)
			{
				return;
			}
			// Cost defaults to 0 when the Cost value is absent.
			_cost = Xml.GetValue(node, "Cost", 0);

			var outdated = Xml.GetXmlElement(node, "Outdated");
			if (outdated != null)
			{
				// Outdated children are taken by condition, not by name, unlike Permission below,
				// which reads only CompoundFilter elements. Loaded filters are appended to
				// whatever the lists already hold.
				var filterList = Xml.GetChildElementsByCondition(outdated, null);
				foreach (XmlElement filterNode in filterList)
				{
					Filter filter = new Filter(this);
					filter.LoadFromXml(filterNode);
					_outdated.Add(filter);
				}
			}
			var permission = Xml.GetXmlElement(node, "Permission");
			if (permission != null)
			{
				string s = "CompoundFilter";
				var nodelist = Xml.GetChildElementsByName(permission, s);
				foreach (XmlElement filterNode in nodelist)
				{
					FilterCompaund filter = new FilterCompaund(this);
					filter.LoadFromXml(filterNode);
					_permission.Add(filter);
				}
			}
			// Reserves reads from the same ArmyComposition element.
			Reserves.LoadFromXml(node);
		}

		public void SaveToXml(XmlElement parentNode)
		{
			var armyCompositionElem = Xml.CreateNode(parentNode, "ArmyComposition");
			// The stored cost is written unless the mission is a dynamic campaign with a cost of
			// 0, in which case CostSumm is used. For example, with cost 0 and placeholders 40 and
			// 60, 100 is written; with cost 75, 75 is written.
			int cost = _mission == null || !_mission.DynamicCampaign || _cost != 0 ? _cost : CostSumm;
			if (Mission.TemplateType == Mission.MissionTemplateType.NONE)
			{
				Xml.AppendNode(armyCompositionElem, "Cost", cost);
			}

			// The Outdated element is always created, but its filters, like Cost, are only written
			// for missions whose TemplateType is NONE.
			var outdated = Xml.CreateNode(armyCompositionElem, "Outdated");
			if (Mission.TemplateType == Mission.MissionTemplateType.NONE)
			{
				for (int i = 0; i < Outdated.Count; i++)
				{
					Filter filter = Outdated[i];
					var nodeOutdated = Xml.CreateNode(outdated, "filter");
					filter.SaveToXml(nodeOutdated);
				}
			}
			var permission = Xml.CreateNode(armyCompositionElem, "Permission");
			for (int i = 0; i < Permission.Count; i++)
			{
				FilterCompaund filter = Permission[i];
				var nodePermission = Xml.CreateNode(permission, "CompoundFilter");
				filter.SaveToXml(nodePermission);
			}

			Reserves.SaveToXml(armyCompositionElem);
		}

		#endregion

		public void AddUnit(MissionUnit unit)
		{
			Reserves.AddUnit(unit);
		}

		#region IGetTreeNode Members

		public TreeNode GetTreeNode()
		{
			var armyCompositionNode = new TreeNode("ArmyComposition");
			// The root carries this object only for non-network missions or when
			// ALLOW_NET_ARMY_COMPOSITION is set; otherwise its tag is null.
			armyCompositionNode.Tag = Mission.MPType == Mission.eMPType.none || !Mission.ALLOW_NET_ARMY_COMPOSITION ? this : null;
			armyCompositionNode.Checked = true;
			// Outdated
			var outdatedNode = new TreeNode("Outdated");
			// The group nodes are tagged with view objects wrapping this composition, while each
			// child node is tagged with its own filter.
			outdatedNode.Tag = new OutdatedView(this);
			outdatedNode.Checked = true;
			armyCompositionNode.Nodes.Add(outdatedNode);
			foreach (Filter filter in _outdated)
			{
				var fNode = new TreeNode(filter.GetTreeNodeTitle());
				fNode.Tag = filter;
				fNode.Checked = true;
				outdatedNode.Nodes.Add(fNode);
			}
			// Permission
			var permissionNode = new TreeNode("Permission");
			permissionNode.Tag = new PermissionsView(this);
			permissionNode.Checked = true;
			armyCompositionNode.Nodes.Add(permissionNode);
			foreach (FilterCompaund filter in _permission)
			{
				var fNode = new TreeNode(filter.GetTreeNodeTitle());
				fNode.Tag = filter;
				fNode.Checked = true;
				permissionNode.Nodes.Add(fNode);
			}

			// The reserve placeholder subtree is appended last, after Outdated and Permission.
			armyCompositionNode.Nodes.Add(_reserves.Placeholders.GetTreeNode());

			return armyCompositionNode;
		}

		#endregion
	}
}
