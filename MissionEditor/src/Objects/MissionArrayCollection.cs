/*
 * Holds a mission's arrays in insertion order and exposes them as a tree branch, an enumerable
 * list, XML content and an Add Array menu. It also removes and restores object links.
 * RemoveAllLinks records where each link sat in its parent, and RestoreLinks takes the same two
 * lists to put each link back at its recorded place.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Xml;

using System.Diagnostics;

using Microsoft.DirectX.Direct3D;

using Editor;
using Editor.Commands;
using Editor.Utils;
using Editor.Xml;
using Editor.Windows.Forms;

using Color = System.Drawing.Color;

using MissionEditor.Objects;
using MissionEditor.EditorLogic;
using MissionEditor.EditorLogic.Commands;


namespace MissionEditor.Objects
{
	public class MissionArrayCollection :
        IXmlObject,
        IGetTreeNode,
        IEnumerable<MissionArray>,
        IContextMenu
	{
		readonly Mission mission;


		readonly List<MissionArray> arrays = new List<MissionArray>();

		public Mission Mission
		{
			get
			{
				return mission;
			}
		}



		public MissionArrayCollection(Mission mission)
		{
			this.mission = mission;
		}

		public bool IsEmpty()
		{
			return arrays.Count <= 0;
		}

		public void Add(MissionArray array)
		{
			arrays.Add(array);
		}

		public void Remove(MissionArray array)
		{
			arrays.Remove(array);
		}


		public void GetAllLinksTo(object target, IList<MissionObjectLink> addToResult)
		{
			foreach (MissionArray array in arrays)
			{
				array.GetAllRefsTo(target, addToResult);
			}
		}
        /// <summary>
        /// Удаляет все ссылки на объекты
        /// </summary>
        /// <param name="links">ссылки</param>
        /// <param name="outOldPositions">порядковые номера ссылок в родительских контейнерах</param>
		public void RemoveAllLinks(IList<MissionObjectLink> links, IList<int> outOldPositions)
		{
			// The out list has to start empty so its entries line up index by index with links, as
			// RestoreLinks expects.
			if (outOldPositions.Count > 0)
			{
				throw new ArgumentException("List outOldPositions must be initially empty");
			}

			int refsCount = links.Count;
			for (int ii = 0; ii < refsCount; ii++)
			{
				MissionObjectLink empl = links[ii];
				// Each position is taken after the earlier links in the list were already removed,
				// so it is relative to the parent's contents at that moment.
				int oldPosition = empl.GetParent().Remove(empl);
				if (oldPosition < 0)
				{
					throw new Microsoft.DirectX.Direct3D.InvalidCallException("link " + empl.Name + " does not belong to its parent");
				}
				else
				{
					outOldPositions.Add(oldPosition);
				}
			}
		}
        /// <summary>
        /// Восстанавливает ссылки на объекты по порядковым номерам родительских контейнеров
        /// </summary>
        /// <param name="refs">ссылки на объекты</param>
        /// <param name="positions">порядковые номера ссылок в родительских контейнерах</param>
		public void RestoreLinks(IList<MissionObjectLink> refs, IList<int> positions)
		{
			if (positions.Count != refs.Count)
			{
				throw new ArgumentException("refs.Count != positions.Count");
			}

			// Walking backwards undoes the removals in reverse order, which makes each recorded
			// position valid again. For example, removing a and then b from [a, b, c] records 0
			// and 0. Inserting b at 0 and then a at 0 restores [a, b, c], while a forward pass
			// would give [b, a, c].
			for (int i = positions.Count - 1; i >= 0; i--)
			{
				refs[i].GetParent().Insert(positions[i], refs[i]);
			}
		}




		public void LoadFromXml(XmlElement node)
		{
			// Loading replaces all arrays, and each new array is added to the collection before it
			// reads its own XML.
			arrays.Clear();

			XmlNodeList nodeArray = Editor.Xml.Xml.GetChildElementsByName(node, "array");
			foreach (XmlElement nodeA in nodeArray)
			{
				MissionArray array = new MissionArray(this);
				Add(array);
				array.LoadFromXml(nodeA);
			}
		}

		public void SaveToXml(XmlElement parentNode)
		{
			// Each array appends its own elements to parentNode, and the collection writes no
			// wrapper element. This matches LoadFromXml, which reads the array children of the
			// given node directly.
			foreach (MissionArray array in arrays)
			{
				array.SaveToXml(parentNode);
			}
		}



		#region IGetTreeNode Members

		public TreeNode GetTreeNode()
		{
			TreeNode node = new TreeNode("Arrays");
			node.Tag = this;

			foreach (MissionArray array in arrays)
			{
				node.Nodes.Add(array.GetTreeNode());
			}

			return node;
		}

		#endregion





		#region IEnumerable<MissionArray> Members

		public IEnumerator<MissionArray> GetEnumerator()
		{
			return arrays.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return arrays.GetEnumerator();
		}

		#endregion




		#region IContextMenu Members

		public ContextMenu GetContextMenu()
		{
			ContextMenu menu = new ContextMenu();
			MenuItem item;

			item = new MenuItem("Add Array");
			item.Click += new EventHandler(OnAddArray);
			item.Shortcut = Shortcut.Ins;
			menu.MenuItems.Add(item);

			return menu;
		}

		private void OnAddArray(object sender, EventArgs e)
		{
			MissionArray array = new MissionArray(this);
			// GetOriginalName receives the base name Array, GetArrayByName to detect names already
			// taken, and MakeNewNumberedName to produce alternatives.
			array.Name = UtilsGeneric<MissionArray>.GetOriginalName("Array",
				new UtilsGeneric<MissionArray>.GetObjectByName(GetArrayByName),
				new MakeNewName(UtilsUnsorted.MakeNewNumberedName));
			Root.Instance.CmdEnv.Do(new Command_MissionAddArray(mission, array), true);
		}

		private MissionArray GetArrayByName(string name)
		{
			foreach (MissionArray array in arrays)
			{
				// The comparison ignores case, so Array and ARRAY count as the same name.
				if (string.Compare(array.Name, name, true) == 0)
				{
					return array;
				}
			}

			return null;
		}

		#endregion
	}
}
