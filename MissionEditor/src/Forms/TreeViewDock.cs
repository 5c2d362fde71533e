/*
 * Wraps one fill-docked tree view in a dockable panel, exposing the tree, a multi-selection
 * feature for it, and an optional key for saving the dock layout.
 */
using System;
using System.Windows.Forms;

using WeifenLuo.WinFormsUI.Docking;

using MissionEditor.Forms;

namespace MissionEditor.Forms
{
	public partial class TreeViewDock : DockContent
	{
		public TreeViewDock()
		{
			InitializeComponent();
		}

		Editor.Features.Feature_TreeView_MultySelection _selection;
		/// <summary>
		/// Takes the feature FeatureManager already holds for _treeView, or else creates and
		/// activates a new one; either is cached for later calls.
		/// </summary>
		public Editor.Features.Feature_TreeView_MultySelection TreeViewSelection
		{
			get
			{
				if (_selection == null)
				{
					_selection = (Editor.Features.Feature_TreeView_MultySelection)Editor.Features.FeatureManager.Instance.GetFeature(_treeView, typeof(Editor.Features.Feature_TreeView_MultySelection));
					if (_selection == null)
					{
						_selection = new Editor.Features.Feature_TreeView_MultySelection(_treeView);
						_selection.Activate();
					}
				}
				return _selection;
			}
		}

		public TreeView TreeView
		{
			get
			{
				return _treeView;
			}
			set
			{
				_treeView = value;
			}
		}

		string _persistTag;
		public string PersistTag
		{
			get
			{
				return _persistTag;
			}
			set
			{
				_persistTag = value;
			}
		}

		/// <summary>
		/// A non-empty PersistTag replaces the default persist string, letting each instance supply
		/// its own key.
		/// </summary>
		protected override string GetPersistString()
		{
			if (PersistTag != null && PersistTag != String.Empty)
				return PersistTag;
			return base.GetPersistString();
		}
	}
}
