using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using MissionEditor.EditorLogic;
using MissionEditor.EditorLogic.Commands;

namespace MissionEditor.Objects
{
	/// <summary>
	/// The mission's named rects, the territory included; names are matched without regard to case.
	/// </summary>
	public class MissionRects : IEnumerable<MissionRect>, Editor.IContextMenu, Editor.IGetTreeNode
	{
		private readonly Mission _mission;
		private readonly List<MissionRect> _rects = new List<MissionRect>();

		public MissionRects(Mission mission)
		{
			_mission = mission;
		}

		public int Count
		{
			get { return _rects.Count; }
		}

		[Browsable(false)]
		public Mission Mission
		{
			get { return _mission; }
		}

		/// <summary>
		/// Adding the same rect twice is ignored.
		/// </summary>
		public void Add(MissionRect rect)
		{
			if (!_rects.Contains(rect))
				_rects.Add(rect);
		}

		public void Remove(MissionRect rect)
		{
			_rects.Remove(rect);
		}

		public MissionRect GetRect(int index)
		{
			return _rects[index];
		}

		public MissionRect GetRect(string name)
		{
			foreach (MissionRect rect in _rects)
			{
				if (String.Compare(rect.Name, name, true) == 0)
					return rect;
			}
			return null;
		}

		public void SetModified()
		{
			_mission.SetModified();
		}

		/// <summary>
		/// Keeps names unique, ignoring case, by trying numbered names until no rect has it.
		/// </summary>
		public string GetOriginalName(string name)
		{
			return Editor.Utils.UtilsGeneric<MissionRect>.GetOriginalName(name,
				new Editor.Utils.UtilsGeneric<MissionRect>.GetObjectByName(this.GetRect),
				new Editor.Utils.MakeNewName(Editor.UtilsUnsorted.MakeNewNumberedName_));
		}

		/// <summary>
		/// Orders the rects by name; the territory rect, which has no number, sorts with them.
		/// </summary>
		internal void Sort()
		{
			_rects.Sort(delegate(MissionRect rect1, MissionRect rect2)
			{
				return String.Compare(rect1.Name, rect2.Name, StringComparison.Ordinal);
			});
		}

		#region IContextMenu Members

		public ContextMenu GetContextMenu()
		{
			ContextMenu cm = new ContextMenu();
			MenuItem menuItemAddRect = new MenuItem("Add Rect");
			menuItemAddRect.Click += new EventHandler(this.OnAddRect);
			menuItemAddRect.Shortcut = Shortcut.Ins;
			cm.MenuItems.Add(menuItemAddRect);
			return cm;
		}

		private void OnAddRect(object sender, EventArgs e)
		{
			System.Drawing.PointF pt = Selection.Instance.CurWorldMousePos;
			// A 100 by 100 rect with its corner at the mouse; the name is made unique on the way in.
			MissionRect rect = new MissionRect(this, GetOriginalName("Rect_1"));
			rect.Set(pt.X, pt.Y, 100, 100);
			Editor.Root.Instance.CmdEnv.Do(new Command_MissionAddRect(_mission, rect), true);
		}

		#endregion

		#region IGetTreeNode Members

		public TreeNode GetTreeNode()
		{
			TreeNode node = new TreeNode("Rects");
			node.Tag = this;
			node.Checked = true;
			foreach (MissionRect rect in _rects)
				node.Nodes.Add(rect.GetTreeNode());
			return node;
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator<MissionRect> GetEnumerator()
		{
			return _rects.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _rects.GetEnumerator();
		}

		#endregion
	}
}
