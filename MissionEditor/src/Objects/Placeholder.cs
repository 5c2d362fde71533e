/*
 * Holds one placed slot for a unit: its name, unit kind (classification, country and unit type),
 * map point, azimuth and cost. Property setters mark the owning mission as modified and ask the
 * support group to recount its cost. The number and name shown in the tree are cached and built
 * again after they are cleared. The slot is saved to and loaded from child XML elements, and the
 * same XML text serves the clipboard copy. Delete runs the add-placeholder command in reverse
 * through the editor's command environment.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using Editor;
using Editor.Xml;
using MissionEditor.EditorLogic;
using MissionEditor.EditorLogic.Commands;

namespace MissionEditor.Objects
{
	/// <summary>
	/// A slot of a support group or of the reserves: where a unit of the given classification,
	/// country and type will be put, facing its azimuth.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Placeholder : IXmlObject, IRotatebleAndSelectable, IContextMenu, ITreeNodeTitle, ITreeNodeCheck
	{
		/// <summary>
		/// Null when built by the parameterless constructor, which is why SetModified checks it
		/// first.
		/// </summary>
		protected Mission _mission;
		protected MissionGroup _supportGroup;
		protected float _azimut;
		protected string _name;
		protected MissionPointBase _point;
		protected Placeholders _parent;
		protected ClassificationCountryUnit _classificationCountryUnit;

		private int _unitCost;
		private bool _visible = true;
		private bool _selected;
		/// <summary>
		/// Null means the title is rebuilt by the next GetTreeNodeTitle call.
		/// </summary>
		private string _cachedTreeNodeTitle;
		private UnitAzimuthDragger _azimuthDragger;

		public Placeholder(Mission mission, MissionGroup supportGroup)
		{
			_mission = mission;
			_supportGroup = supportGroup;
			_point = new MissionPointBase(mission);
			_classificationCountryUnit = new ClassificationCountryUnit(mission);
		}

		/// <summary>
		/// Parameterless form for clipboard loading.
		/// </summary>
		public Placeholder()
			: this(null, null)
		{
		}

		#region Properties

		[Category("Placeholder")]
		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				// The name is part of the tree title, so the cached title must be dropped.
				ClearCachedTreeNodeTitle();
				SetModified();
			}
		}

		[Category("Placeholder")]
		public ClassificationCountryUnit Data
		{
			get { return _classificationCountryUnit; }
			set
			{
				_classificationCountryUnit = value;
				// The unit kind is part of the title, so the cache is cleared here.
				ClearCachedTreeNodeTitle();
			}
		}

		/// <summary>
		/// The accepted unit kinds; this placeholder keeps the first of them.
		/// </summary>
		[Browsable(false)]
		public ClassificationCountryUnit[] ClassificationList
		{
			// A new one-element array is returned each time, so changing its items does not change
			// the placeholder; assign through the setter instead.
			get { return new ClassificationCountryUnit[] { _classificationCountryUnit }; }
			// Only the first item is kept, so [A, B] keeps A. A null or empty array puts in a
			// fresh, empty kind for the mission.
			set { Data = (value != null && value.Length > 0) ? value[0] : new ClassificationCountryUnit(_mission); }
		}

		[Category("Placeholder")]
		public int UnitCost
		{
			get { return _unitCost; }
			set
			{
				// Setting the same cost again skips both the modified flag and the group's cost
				// recount.
				if (_unitCost != value)
				{
					_unitCost = value;
					SetModified();
					// With no support group, only the field and the modified flag change.
					if (_supportGroup != null)
						_supportGroup.updateCost();
				}
			}
		}

		[Category("Location")]
		public MissionPointBase Point
		{
			get { return _point; }
			set { _point = value; }
		}

		[Category("Location")]
		public float Azimuth
		{
			get { return _azimut; }
			set
			{
				_azimut = value;
				SetModified();
			}
		}

		[Browsable(false)]
		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}

		[Browsable(false)]
		public Placeholders Parent
		{
			get { return _parent; }
			set { _parent = value; }
		}

		/// <summary>
		/// Number of the placeholder in its list, from 1; 0 when it is in no list.
		/// </summary>
		[Browsable(false)]
		public virtual int Index
		{
			// A position of 0 in the parent list gives the number 1.
			get { return _parent == null ? 0 : _parent.IndexOfThis(this) + 1; }
		}

		[Browsable(false)]
		internal UnitAzimuthDragger AzimuthDragger
		{
			get
			{
				// Made on first use and kept for later drags.
				if (_azimuthDragger == null)
					_azimuthDragger = new UnitAzimuthDragger(this);
				return _azimuthDragger;
			}
		}

		public MissionGroup getSupportGroup()
		{
			return _supportGroup;
		}

		public virtual void setSupportGroup(MissionGroup supportGroup)
		{
			_supportGroup = supportGroup;
		}

		protected void SetModified()
		{
			if (_mission != null)
				_mission.SetModified();
		}

		#endregion

		#region Copy

		public virtual IDataObject GetDataObject()
		{
			DataObject data = new DataObject();
			// The serialized XML text goes on the clipboard as plain text, and it is read back
			// through the parameterless constructor.
			data.SetData(DataFormats.Text, true, XmlObjectSerializer.GetSerializeText(this));
			return data;
		}

		/// <summary>
		/// A copy in the given mission, in no list.
		/// </summary>
		public virtual Placeholder ClonePlaceholder(Mission mission)
		{
			// The copy keeps the same support group but has no parent, so its Index is 0. Fields
			// are set directly, so copying neither marks the mission nor recounts cost.
			Placeholder ph = new Placeholder(mission, _supportGroup);
			ph._name = _name;
			ph._azimut = _azimut;
			// The point and the unit kind are built again for the target mission instead of being
			// shared with the source.
			ph._point = _point.Clone(mission);
			ph._unitCost = _unitCost;
			ph._classificationCountryUnit = new ClassificationCountryUnit(_classificationCountryUnit, mission);
			return ph;
		}

		#endregion

		#region IContextMenu Members

		public ContextMenu GetContextMenu()
		{
			ContextMenu menu = new ContextMenu();
			// Human slots of a detachment go with their detachment.
			if (!(this is PlaceholderHuman))
			{
				MenuItem item = new MenuItem("Copy placeholder");
				item.Click += OnCopy;
				item.Shortcut = Shortcut.CtrlC;
				menu.MenuItems.Add(item);

				item = new MenuItem("Delete placeholder");
				item.Click += OnDelete;
				item.Shortcut = Shortcut.Del;
				menu.MenuItems.Add(item);
			}
			return menu;
		}

		private void OnCopy(object sender, EventArgs e)
		{
			Clipboard.SetDataObject(GetDataObject());
		}

		private void OnDelete(object sender, EventArgs e)
		{
			// Deleting is the add command run in reverse through the command environment.
			Editor.Root.Instance.CmdEnv.DoInversed(new Command_MissionAddPlaceholder(_mission, this), true);
		}

		#endregion

		#region Tree node

		public string GetTreeNodeTitle()
		{
			if (_cachedTreeNodeTitle == null)
			{
				// For example, with Index 2, name "Alpha" and a kind whose text is K, the title is
				// "2. Alpha K". With an empty name it is "2. K".
				string title = Index + ". ";
				if (_name != null && _name.Length > 0)
					title += _name + " ";
				title += _classificationCountryUnit != null ? _classificationCountryUnit.ToString() : "";
				// The title keeps its number until the cache is cleared, even if the Index changes
				// later.
				_cachedTreeNodeTitle = title;
			}
			return _cachedTreeNodeTitle;
		}

		public void ClearCachedTreeNodeTitle()
		{
			_cachedTreeNodeTitle = null;
		}

		public void ResetCachedTreeNodeTitle()
		{
			ClearCachedTreeNodeTitle();
		}

		public bool GetTreeNodeCheck()
		{
			// The tree checkbox and Visible are the same flag.
			return _visible;
		}

		public void SetTreeNodeCheck(bool bCheck)
		{
			_visible = bCheck;
		}

		#endregion

		#region IViewDraggable, ISelectable Members

		public RectangleF GetWorldRect()
		{
			// The square is the same for every unit kind: its side is 2 × HUMAN_RADIUS and it is
			// centred on the point, so a radius r spans from (x−r, y−r) to (x+r, y+r).
			float size = 2 * MissionUnit.HUMAN_RADIUS;
			return new RectangleF(_point.X - size / 2, _point.Y - size / 2, size, size);
		}

		public PointF GetWorldPoint()
		{
			return _point.Value;
		}

		public void SetWorldPoint(PointF pos)
		{
			_point.Value = pos;
		}

		public void Select(bool bSelect)
		{
			_selected = bSelect;
		}

		public bool IsSelected()
		{
			return _selected;
		}

		#endregion

		#region IXmlObject Members

		public virtual void SaveToXml(XmlElement node)
		{
			Xml.AppendNode(node, "Name", _name);
			// Expects a non-null unit kind, whose three parts are written as separate elements.
			Xml.AppendNode(node, "Classification", _classificationCountryUnit.Classification.value);
			Xml.AppendNode(node, "Country", _classificationCountryUnit.Country.value);
			Xml.AppendNode(node, "Unit", _classificationCountryUnit.Name.value);
			Xml.AppendNode(node, "Point", _point.ToString());
			Xml.AppendNode(node, "Azimut", _azimut);
			Xml.AppendNode(node, "UnitCost", _unitCost);
		}

		public virtual void LoadFromXml(XmlElement node)
		{
			// A missing element loads as a null string. Point falls back to "0 0" and azimuth and
			// cost to 0.
			_name = Xml.GetValue(node, "Name", (string)null);
			// Set through the lower-case fields so the change handlers don't clear the parts below.
			_classificationCountryUnit = new ClassificationCountryUnit(_mission);
			_classificationCountryUnit.Classification.value = Xml.GetValue(node, "Classification", (string)null);
			_classificationCountryUnit.Country.value = Xml.GetValue(node, "Country", (string)null);
			_classificationCountryUnit.Name.value = Xml.GetValue(node, "Unit", (string)null);
			// The text is parsed into the existing point object rather than a new one.
			Editor.Utils.StringParser.GetConvertedValueTo(_point, Xml.GetValue(node, "Point", "0 0"));
			_azimut = Xml.GetValue(node, "Azimut", 0f);
			// Fields are set directly, so loading neither marks the mission modified nor recounts
			// the group's cost.
			_unitCost = Xml.GetValue(node, "UnitCost", 0);
			ClearCachedTreeNodeTitle();
		}

		#endregion

		public override string ToString()
		{
			// Uses the cached tree title, so it reflects the cache until it is cleared.
			return GetTreeNodeTitle();
		}
	}
}
