/*
 * Shows one army's link under an MPArmyLinks owner in the editor tree. It builds a checked node
 * labelled with the army index and a context menu with one Remove item bound to Del, which hands
 * this link back to the owner to remove.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Editor;



namespace MissionEditor.Objects
{
	public class MPArmyLink : IGetTreeNode, IContextMenu
	{
		private readonly MissionArmy _army;
		private readonly MPArmyLinks _owner;

		public MPArmyLink(MissionArmy army, MPArmyLinks owner)
		{
			_army = army;
			_owner = owner;
		}//MPSpawnmArmyLink

		#region TreeView Members

		public ContextMenu GetContextMenu()
		{
			ContextMenu menu = new ContextMenu();

			//remove
			MenuItem menuItemRemove = new MenuItem("Remove Army" + _army.Index + " link");
			menuItemRemove.Click += OnRemove;
			menuItemRemove.Shortcut = Shortcut.Del;
			menu.MenuItems.Add(menuItemRemove);
			
			return menu;
		}//GetContextMenu

		internal void OnRemove(object sender, EventArgs e)
		{
			_owner.RemoveLink(this);
		}//OnRemove

		public TreeNode GetTreeNode()
		{
			TreeNode node = new TreeNode("Army" + _army.Index);
			// The tag points back to this link so code holding the node can reach the menu and the
			// Army and Owner properties.
			node.Tag = this;
			node.Checked = true;
			return node;
		}//GetTreeNode

		#endregion

		#region Variables
		[Browsable(false)]
		public MissionArmy Army
		{
			get { return _army; }
		}//Army

		[Browsable(false)]
		public MPArmyLinks Owner
		{
			get { return _owner; }
		}//Owner
		#endregion
	}//MPSpawnmArmyLink
}//MissionEditor.Objects
