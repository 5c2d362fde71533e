/*
 * Holds a named, coloured, ordered list of links to mission objects, owned by a
 * MissionArrayCollection. The owner's Mission is used both to flag modifications and to resolve
 * saved references. Loading resolves each child element by its tag and name attribute, and drops
 * unresolved entries with a trace message. Saving writes the same shape back, skipping dead links
 * and omitting a default colour. Deletion runs the add-array command inversed through the command
 * environment. The same file holds a property converter that hides MPState for a MissionArmy in a
 * mission whose MPType is none.
 */
namespace MissionEditor.Objects {
	using System;
	using System.Collections.Generic;
	using System.Xml;
	using System.Diagnostics;
	using Editor;
	using Editor.Xml;
	using System.Windows.Forms;

	/// <summary>
	/// Миссионный массив
	/// </summary>
	public class MissionArray: IXmlObject, IGetTreeNode, IEnumerable<MissionObjectLink>, IContextMenu, Editor.Generic.IHasParent<MissionArrayCollection>, ITreeNodeTitle, ITreeNodeCheck
	{
		private MissionArrayCollection	_collection;
		private List<MissionObjectLink> _list = new List<MissionObjectLink>();
		private string					_name = string.Empty;
		/// <summary>
		/// Starts at the plugin's drawing colour; SaveToXml leaves out the colour attribute while
		/// it still equals that value.
		/// </summary>
		private System.Drawing.Color	_color = MissionEditorPlugin.Options.Drawing.ColorRect;
		/// <summary>
		/// Backs the tree-node check only; it is never written to XML and changing it does not mark
		/// the mission modified.
		/// </summary>
		private bool _visible = true;

		public MissionArray(MissionArrayCollection _collection)
		{
			this._collection = _collection;
		}

        [System.ComponentModel.Browsable(false)]
        public bool   Visible 
        { 
            get { return _visible; } 
            set { _visible = value; } 
        }


		/// <summary>
		/// Название
		/// </summary>
		public string Name
		{
			get { return _name; }
			set
			{
				// The mission is flagged only when the value actually changes, so assigning the
				// same name leaves it unmodified.
				if(_name != value)
				{
					_collection.Mission.SetModified();
					_name = value;
				}
			}
		}
		/// <summary>
		/// Цвет
		/// </summary>
		[System.ComponentModel.Description("A color of the array. It is used only in the editor")]
		[System.ComponentModel.Category("EditorOnly")] // for property grid
		public System.Drawing.Color Color
		{
			get { return _color; }
			set
			{
				if(_color != value)
				{
					_collection.Mission.SetModified();
					_color = value;
				}
			}
		}

        [System.ComponentModel.Browsable(false)]
		public MissionArrayCollection Owner { get { return _collection; } }


		// Получить все ссылки на объект target
		public void GetAllRefsTo(object target, IList<MissionObjectLink> addToResult)
		{
			// Matches by reference equality on the resolved object. Results are appended to the
			// caller's list, which is not cleared first.
			foreach(MissionObjectLink link in _list)
			{
				object obj = link.GetObject();
				if(obj == target)
					addToResult.Add(link);
			}
		}
		public void RemoveAllRefs(IList<MissionObjectLink> refs)
		{
			// Each link is removed by equality; links not held in this array are ignored.
			foreach(MissionObjectLink link in refs)
				_list.Remove(link);
		}
		public int Count
		{
			get { return _list.Count; }
		}


		/// <summary>
		/// Загрузка
		/// </summary>
		/// <param name="node"></param>
		public void LoadFromXml(XmlElement node)
		{
			// The name is written straight to the field, bypassing the setter, so loading does not
			// flag the mission modified.
			_name = (string)node.GetAttrValue("name", string.Empty);

			// читаем ссылки
			XmlNodeList elements = node.GetChildElementsByCondition(null);
			foreach(XmlElement elem in elements)
			{
				string type = elem.Name;
                string name = (string)elem.GetAttrValue("name", null);

				// The element's tag name serves as the type key and its name attribute as the
				// object name for the mission lookup.
				IMissionArrayElement target = _collection.Mission.FindArrayElement(type, name);
				if(target != null)
				{
					MissionObjectLink link = new MissionObjectLink(this, target);
					_list.Add(link);
				}
                else
                {
                    // An unresolved entry is dropped rather than kept as a broken link, so a later
                    // save leaves it out.
                    Trace.TraceError("MissionArray.LoadFromXml(): unknown element: ( " + type + ", " + 
                                     name + " ) in array " + _name);
                }
			}

			{ // read color attribute
				string val = Editor.Xml.Xml.GetAttribute(node, "color", null);
				// If the colour attribute is absent, the array keeps its default colour.
				if(val != null)
					_color = (System.Drawing.Color)Editor.Utils.StringParser.GetConvertedValue(val,
						System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Color)));
			}
		}

		/// <summary>
		/// Сохранение
		/// </summary>
		/// <param name="parentNode"></param>
		public void SaveToXml(XmlElement parentNode)
		{
			XmlElement rootElem = parentNode.CreateNode("array");
			rootElem.AppendAttribute("name", _name);

			foreach(MissionObjectLink link in _list)
			{
                // Links whose object no longer resolves are skipped, so they vanish from the saved
                // file.
                if(link.GetObject() != null)
                {
				    XmlElement elem = rootElem.CreateNode(link.GetLinkStringType());
				    elem.AppendAttribute("name", link.Name);
                }
			}

			{ // write color attribute
				// The colour is written only when it differs from the default, which keeps files
				// small and lets them follow a changed default.
				if(_color != MissionEditorPlugin.Options.Drawing.ColorRect)
				{
					string val = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertToString(this.Color);
					rootElem.AppendAttribute("color", val);
				}
			}
		}

		/// <summary>
		/// Получить древовидную структуру, представляющую данный массив
		/// </summary>
		/// <returns></returns>
		public TreeNode GetTreeNode()
		{
			TreeNode node = new TreeNode(GetTreeNodeTitle());
			node.Tag = this;

			foreach(MissionObjectLink link in _list)
			{
				TreeNode childNode = link.GetTreeNode();
				node.Nodes.Add(childNode);
			}

			return node;
		}

		///////////////
		// IEnumerable
		///////////////
		public IEnumerator<MissionObjectLink> GetEnumerator()
		{
			return _list.GetEnumerator();
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Добавить ссылку на объект
		/// </summary>
		/// <param name="objectLink"></param>
		internal void Add(MissionObjectLink objectLink)
		{
			_list.Add(objectLink);
		}
		/// <summary>
		/// Вставить ссылку на объект
		/// </summary>
		/// <param name="index"></param>
		/// <param name="objectLink"></param>
		internal void Insert(int index, MissionObjectLink objectLink)
		{
			_list.Insert(index, objectLink);
		}
		/// <summary>
		/// Удалить ссылку на объект
		/// </summary>
		internal int Remove(MissionObjectLink objectLink)
		{
			// Returns the link's former position, or -1 when absent, so a caller can put it back
			// with Insert at the same index.
			int index = _list.IndexOf(objectLink);
			if(index >= 0)
				_list.RemoveAt(index);
			return index;
		}

		////////////////////////
		// IContextMenu methods
		////////////////////////
		public ContextMenu GetContextMenu()
		{
			ContextMenu menu = new ContextMenu();

			MenuItem item = new MenuItem("Delete Array");
			item.Click += new System.EventHandler(this.OnRemoveArray);
			item.Shortcut = System.Windows.Forms.Shortcut.Del;
			menu.MenuItems.Add(item);

			return menu;
		}
		private void OnRemoveArray(object sender, System.EventArgs e)
		{
			// Deleting is expressed as the inverse of adding this array to the mission, which
			// keeps it undoable.
			Editor.Root.Instance.CmdEnv.Do(
				new Editor.Commands.CommandInversed(
					new MissionEditor.EditorLogic.Commands.Command_MissionAddArray(_collection.Mission, this)), true);
		}


		/// <summary>
		/// Отношение
		/// </summary>
		public MissionArrayCollection GetParent()
		{
			return _collection;
		}
		/// <summary>
		/// The non-generic IHasParent view returns the same owner as the typed GetParent.
		/// </summary>
		object Editor.IHasParent.GetParent()
		{
			return _collection;
		}

		public string GetTreeNodeTitle()
		{
			return Name;
		}

		public bool GetTreeNodeCheck()
		{
			return _visible;
		}

		public void SetTreeNodeCheck(bool bCheck)
		{
			_visible = bCheck;
		}
	}

	internal class MissionArmyConverter : Editor.ComponentModel.ExpandableObjectConverterOrdered
	{
		public override System.ComponentModel.PropertyDescriptorCollection GetProperties(System.ComponentModel.ITypeDescriptorContext context, object  value, Attribute[]  attributes)
		{
			// Starts from the base property list; only MissionArmy values with a mission set are
			// filtered further.
			System.ComponentModel.PropertyDescriptorCollection attrs = base.GetProperties(context, value, attributes);

			if(value is MissionArmy)
			{
				Mission mission = (value as MissionArmy).Mission;
				if(mission != null)
				{
					Editor.ComponentModel.PropertyHelper filter = new Editor.ComponentModel.PropertyHelper(attrs);
					// Single-player missions, where MPType is none, do not show MPState; all
					// results are then sorted by their order attributes.
					if(mission.MPType == Mission.eMPType.none)
					{
						// remove MPState attribute for single players
						filter.RemoveProperty("MPState");
					}
					attrs = filter.GetPropertyDescriptorCollection();
				}
			}

			return this.SortByAttributes(attrs);
		}
	}	
}
