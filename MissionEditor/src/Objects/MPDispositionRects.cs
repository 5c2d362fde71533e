/*
 * Collection of disposition rectangles owned by one MP area, whose mission it reports as its own.
 * Adding and removing go through a command run by the command environment, and removal runs the
 * same add command inversed. Its tree node lists the rects numbered from 1, and its context menu
 * offers adding one. XML loading replaces the list from rect elements inside DispositionRects, and
 * saving writes each rect under the given parent.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Editor;
using Editor.Commands;
using Editor.Xml;
using MissionEditor.EditorLogic.Commands;

namespace MissionEditor.Objects
{
	public class MPDispositionRects : IContextMenu, IGetTreeNode, IXmlObject
	{
		private readonly MPArea _areaOwner;
		private readonly IList<MPDispositionRect> _dispositionRects = new List<MPDispositionRect>();

		public MPDispositionRects(MPArea areaOwner)
		{
			_areaOwner = areaOwner;
		}

		#region Properties

		[Browsable(false)]
		public Mission Mission
		{
			get { return _areaOwner.Mission; }
		}

		[Browsable(false)]
		public MPArea MPArea
		{
			get { return _areaOwner; }
		}

		[Browsable(false)]
		public IList<MPDispositionRect> DispositionRects
		{
			get { return _dispositionRects; }
		}

		#endregion

		#region IGetTreeNode

		public TreeNode GetTreeNode()
		{
			var root = new TreeNode("MPDispositionRects");
			root.Tag = this;
			root.Checked = true;

			// Numbers follow list order, e.g. three rects give DispositionRect1 to
			// DispositionRect3, so labels shift after a removal.
			int i = 1;
			foreach (MPDispositionRect dispositionRect in _dispositionRects)
			{
				var node = new TreeNode("DispositionRect" + i);
				node.Tag = dispositionRect;
				node.Checked = true;
				root.Nodes.Add(node);

				++i;
			}

			return root;
		}

		#endregion

		#region IContextMenu

		public ContextMenu GetContextMenu()
		{
			var root = new ContextMenu();

			var addNewDispositionArea = new MenuItem("Add New Disposition Area");
			addNewDispositionArea.Click += OnAddDispositionRect;
			addNewDispositionArea.Shortcut = Shortcut.Ins;
			root.MenuItems.Add(addNewDispositionArea);

			return root;
		}

		internal void OnAddDispositionRect(object sender, System.EventArgs e)
		{
			AddDispositionRect();
		}

		#endregion

		public MPDispositionRect AddDispositionRect()
		{
			var dispositionRect = new MPDispositionRect(Mission, this);

			// The new rect is handed to the add command, which runs through the command
			// environment so it can be undone. The rect is returned so the caller can work with
			// it.
			ICommand addCommand = new Command_ArmyMPPlacesAddDispositionRect(this, dispositionRect);
			Root.Instance.CmdEnv.Do(addCommand, true);

			return dispositionRect;
		}

		public void RemoveDispositionRect(MPDispositionRect dispositionRect)
		{
			// Removal reuses the add command run inversed, which pairs it with the add logic for
			// undo and redo.
			ICommand removeCommand = new Command_ArmyMPPlacesAddDispositionRect(this, dispositionRect);
			Root.Instance.CmdEnv.DoInversed(removeCommand, true);
		}

		#region IXmlObject Members

		public void LoadFromXml(XmlElement node)
		{
			// The list is cleared first so loading replaces the rects instead of appending to
			// them.
			_dispositionRects.Clear();

			var node1 = Xml.GetXmlElement(node, "DispositionRects");
			var list = Xml.GetChildElementsByName(node1, "rect");
			foreach (XmlElement elem in list)
			{
				var rect = new MPDispositionRect(Mission, this);
				rect.LoadFromXml(elem);
				_dispositionRects.Add(rect);
			}
		}

		public void SaveToXml(XmlElement parentNode)
		{
			foreach (MPDispositionRect dispositionRect in _dispositionRects)
			{
				// Each rect saves itself directly under parentNode; this method creates no wrapper
				// element.
				dispositionRect.SaveToXml(parentNode);
			}
		}

		#endregion
	}
}
