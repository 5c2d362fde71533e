using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Editor;
using Editor.CommonInterfaces;
using Editor.Xml;
using MissionEditor.EditorLogic.Commands;

namespace MissionEditor.Objects
{
	/// <summary>
	/// Links of a multiplayer area to the playable armies that may be placed in it.
	/// </summary>
	public class MPArmyLinks : IContextMenu, IGetTreeNode, IXmlObject, IVerifiable
	{
		private readonly MPArea _areaOwner;
		private readonly IList<MPArmyLink> _playableArmies = new List<MPArmyLink>();

		public MPArmyLinks(MPArea areaOwner)
		{
			_areaOwner = areaOwner;
		}

		[Browsable(false)]
		public Mission Mission
		{
			get { return _areaOwner.Mission; }
		}

		[Browsable(false)]
		public IList<MPArmyLink> PlayableArmies
		{
			get { return _playableArmies; }
		}

		/// <summary>
		/// The exceptFor link is skipped, so a link is not counted as a duplicate of itself.
		/// </summary>
		public bool ContainsLinkToArmy(MissionArmy army, MPArmyLink exceptFor)
		{
			foreach (MPArmyLink link in _playableArmies)
			{
				if (link != exceptFor && link.Army == army)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Links the army through the add command, without touching the selection.
		/// </summary>
		public void AddLink(MissionArmy army)
		{
			Root.Instance.CmdEnv.Do(new Command_MissionAddMPArmyLink(this, new MPArmyLink(army, this)), false);
		}

		/// <summary>
		/// Removes the link to the army through the reversed add command; nothing happens when
		/// there is none.
		/// </summary>
		public void RemoveLink(MissionArmy army)
		{
			foreach (MPArmyLink link in _playableArmies)
			{
				if (link.Army == army)
				{
					Root.Instance.CmdEnv.DoInversed(new Command_MissionAddMPArmyLink(this, link), false);
					return;
				}
			}
		}

		/// <summary>
		/// Removal runs the add command in reverse, so it can be undone.
		/// </summary>
		public void RemoveLink(MPArmyLink link)
		{
			Root.Instance.CmdEnv.DoInversed(new Command_MissionAddMPArmyLink(this, link), true);
		}

		/// <summary>
		/// Drops the first link to the army and returns it, or null when there is none.
		/// </summary>
		internal MPArmyLink RemoveLinksToArmy(MissionArmy army)
		{
			foreach (MPArmyLink link in _playableArmies)
			{
				if (link.Army == army)
				{
					_playableArmies.Remove(link);
					return link;
				}
			}
			return null;
		}

		#region IContextMenu Members

		/// <summary>
		/// One "Add ArmyN link" item per playable army not yet linked to this area.
		/// </summary>
		public ContextMenu GetContextMenu()
		{
			ContextMenu menu = new ContextMenu();
			foreach (MissionArmy army in Mission.Armies)
			{
				if (army.IsMPPlayableArmy() && !ContainsLinkToArmy(army, null))
				{
					MenuItem item = new MenuItemWithTag("Add Army" + army.Index + " link", army);
					item.Click += OnAddLink;
					menu.MenuItems.Add(item);
				}
			}
			return menu;
		}

		private void OnAddLink(object sender, EventArgs e)
		{
			MenuItemWithTag item = sender as MenuItemWithTag;
			if (item != null && item.Tag is MissionArmy)
			{
				MPArmyLink link = new MPArmyLink((MissionArmy)item.Tag, this);
				Root.Instance.CmdEnv.Do(new Command_MissionAddMPArmyLink(this, link), true);
			}
		}

		#endregion

		#region IGetTreeNode Members

		public TreeNode GetTreeNode()
		{
			TreeNode node = new TreeNode("Armies");
			node.Tag = this;
			node.Checked = true;
			foreach (MPArmyLink link in _playableArmies)
				node.Nodes.Add(link.GetTreeNode());
			return node;
		}

		#endregion

		#region IVerifiable Members

		public void verify(StringBuilder result)
		{
			if (_playableArmies.Count <= 0)
				result.AppendLine("Area " + _areaOwner.Name + " does not have links to armies");

			foreach (MPArmyLink link in _playableArmies)
			{
				if (!link.Army.IsMPPlayableArmy())
					result.AppendLine("Area " + _areaOwner.Name + " is linked to unplayable army Army" + link.Army.Index);
			}
		}

		#endregion

		#region IXmlObject Members

		/// <summary>
		/// Each "army" element holds an army index; indices of armies that are not in the mission
		/// are dropped.
		/// </summary>
		public void LoadFromXml(XmlElement node)
		{
			_playableArmies.Clear();
			foreach (XmlElement element in Xml.GetChildElementsByName(node, "army"))
			{
				int index;
				if (!int.TryParse(element.InnerText, out index))
					continue;
				MissionArmy army = Mission.Armies.GetArmy(index);
				if (army != null)
					_playableArmies.Add(new MPArmyLink(army, this));
			}
		}

		public void SaveToXml(XmlElement parentNode)
		{
			foreach (MPArmyLink link in _playableArmies)
				Xml.AppendNode(parentNode, "army", link.Army.Index);
		}

		#endregion
	}
}
