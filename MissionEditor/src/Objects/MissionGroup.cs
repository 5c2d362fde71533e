using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Editor;
using Editor.JavaClasses;
using Editor.Xml;
using MissionEditor.EditorLogic;
using MissionEditor.EditorLogic.Commands;

namespace MissionEditor.Objects
{
	/// <summary>
	/// A group of units. A group sits in an army, or is the crew of a unit (CrewOwner), or the
	/// passengers of a unit (Autobus). A sleeping group is not deployed at the mission start; a
	/// support group is a sleeping reinforcement made of placeholders.
	/// </summary>
	public class MissionGroup : IXmlObject, IContextMenu, IGetTreeNode, IDocumentData, IDataSource, IEnumerable, ITreeNodeTitle
	{
		private Mission _mission;
		private string _name;
		private MissionArmy _army;
		private readonly List<MissionUnit> _units = new List<MissionUnit>();
		private MissionUnit _crewOwner;
		private MissionUnit _autobus;
		private bool _sleep;
		private bool _supportGroup;
		private int _cost;
		private Placeholders _groupPlaceholders;

		/// <summary>
		/// Set by Copy and Cut: whether the group put on the clipboard was a support group.
		/// </summary>
		private static bool _supportGroupCopied;

		public MissionGroup(Mission mission)
		{
			_mission = mission;
		}

		/// <summary>
		/// Parameterless form for clipboard loading.
		/// </summary>
		public MissionGroup()
			: this(null)
		{
		}

		#region Properties

		[Category("Group")]
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					_name = value;
					if (_mission != null) _mission.SetModified();
				}
			}
		}

		[Browsable(false)]
		public MissionArmy Army
		{
			get { return _army; }
			set { _army = value; }
		}

		[Browsable(false)]
		public Mission Mission
		{
			get { return _mission; }
		}

		[Browsable(false)]
		public List<MissionUnit> Units
		{
			get { return _units; }
		}

		/// <summary>
		/// The unit this group is the crew of.
		/// </summary>
		[Browsable(false)]
		public MissionUnit CrewOwner
		{
			get { return _crewOwner; }
			set { _crewOwner = value; }
		}

		/// <summary>
		/// The unit that carries this group as passengers.
		/// </summary>
		[Browsable(false)]
		public MissionUnit Autobus
		{
			get { return _autobus; }
			set { _autobus = value; }
		}

		[Category("Group")]
		[Description("A sleeping group is not deployed at the mission start")]
		public bool Sleep
		{
			get { return _sleep; }
			set
			{
				if (_sleep != value)
				{
					_sleep = value;
					if (_mission != null) _mission.SetModified();
				}
			}
		}

		[Browsable(false)]
		public bool SupportGroup
		{
			get { return _supportGroup; }
			set { _supportGroup = value; }
		}

		[Category("Group")]
		public int Cost
		{
			get { return _cost; }
			set
			{
				if (_cost != value)
				{
					_cost = value;
					if (_mission != null) _mission.SetModified();
				}
			}
		}

		/// <summary>
		/// Placeholders of a support group; created on first use.
		/// </summary>
		[Browsable(false)]
		public Placeholders GroupPlaceholders
		{
			get
			{
				if (_groupPlaceholders == null)
					_groupPlaceholders = new Placeholders(_mission, this);
				return _groupPlaceholders;
			}
		}

		/// <summary>
		/// Units of the group, each followed by the units of its crew and passengers.
		/// </summary>
		[Browsable(false)]
		public IEnumerable<MissionUnit> AllUnitsEnumerator
		{
			get
			{
				foreach (MissionUnit unit in _units.ToArray())
				{
					yield return unit;
					if (unit.CrewGroup != null)
						foreach (MissionUnit crewUnit in unit.CrewGroup.AllUnitsEnumerator)
							yield return crewUnit;
					if (unit.PassengerGroup != null)
						foreach (MissionUnit passenger in unit.PassengerGroup.AllUnitsEnumerator)
							yield return passenger;
				}
			}
		}

		#endregion

		#region Units

		/// <summary>
		/// Unit-to-group rules: a crew takes humans only, passengers take detachments only, a group of
		/// the deployment or the reserves holds one vehicle or detachment; a unit is never added
		/// twice.
		/// </summary>
		public bool CanAddUnit(MissionUnit unit)
		{
			if (unit == null || _units.Contains(unit))
				return false;
			if (isCrewGroup())
				return unit.IsHuman();
			if (isPassengerGroup())
				return unit.IsDetachment();
			if (isDeploymentGroup() || isReserveGroup())
				return _units.Count == 0 && (unit.IsVehicle() || unit.IsDetachment());
			return true;
		}

		public void AddUnit(MissionUnit unit)
		{
			if (_units.Contains(unit))
				return;
			_units.Add(unit);
			unit.OwnerGroup = this;
			if (_mission != null && unit.Mission != _mission)
				unit.Mission = _mission;
		}

		/// <summary>
		/// Takes the unit out of the group and clears its crew, passengers and towing links.
		/// </summary>
		public void RemoveUnit(MissionUnit unit)
		{
			if (!_units.Contains(unit))
				return;
			unit.UnLink();
			unit.CrewGroup = null;
			_units.Remove(unit);
			unit.OwnerGroup = null;
		}

		/// <summary>
		/// A new unit with a fresh id, placed at the current mouse position; it is not added.
		/// </summary>
		public MissionUnit NewUnit()
		{
			MissionUnit unit = new MissionUnit(_mission);
			if (_mission != null)
				unit.UnitID = _mission.GetNewUnitID();
			unit.Name = "Unit" + unit.UnitID;
			unit.Point.Value = Selection.Instance.CurWorldMousePos;
			return unit;
		}

		public void UnlinkAllUnits()
		{
			foreach (MissionUnit unit in _units)
				unit.UnLink();
		}

		/// <summary>
		/// Detaches the group from the unit it is the crew or the passengers of.
		/// </summary>
		public void UnLink()
		{
			if (_crewOwner != null)
			{
				if (_crewOwner.CrewGroup == this)
					_crewOwner.CrewGroup = null;
				_crewOwner = null;
			}
			if (_autobus != null)
			{
				if (_autobus.PassengerGroup == this)
					_autobus.PassengerGroup = null;
				_autobus = null;
			}
		}

		/// <summary>
		/// Lays the units out on a ring of the given radius around the centre.
		/// </summary>
		public void ReArrangeUnits(PointF center, float radius)
		{
			ReArrangeUnits(_units, center, radius);
		}

		/// <summary>
		/// Lays the draggable objects out evenly on a ring of the given radius around the centre,
		/// the first one at azimuth 0.
		/// </summary>
		public static void ReArrangeUnits<T>(IList<T> items, PointF center, float radius) where T : IViewDraggable
		{
			int count = items.Count;
			for (int i = 0; i < count; i++)
			{
				double angle = 2 * Math.PI * i / count;
				items[i].SetWorldPoint(new PointF(
					center.X + (float)(radius * Math.Cos(angle)),
					center.Y + (float)(radius * Math.Sin(angle))));
			}
		}

		/// <summary>
		/// A group of humans built from the unit's crew set for the given level, with each place's
		/// job and backpack set. Null when the unit has no such crew set.
		/// </summary>
		public static MissionGroup CreateCrewSet(MissionUnit unit, string crewSetName, string level)
		{
			if (unit.Data == null)
				return null;
			ACCrewSet crewSet = unit.Data.getPartList().getACCrewSetByName(crewSetName);
			if (crewSet == null || crewSet.places == null)
				return null;

			int levelIndex = (int)LevelTypesParser.Parse(level);
			if (levelIndex < 0)
				levelIndex = 0;

			Mission mission = unit.Mission;
			MissionGroup crew = new MissionGroup(mission);
			crew._name = mission != null ? mission.GetOriginalGroupName2(unit.Name + "_crew") : unit.Name + "_crew";
			foreach (ACCrewSetPlace place in crewSet.places)
			{
				MissionUnit human = new MissionUnit(mission, place.unitData);
				if (mission != null)
					human.UnitID = mission.GetNewUnitID();
				human.Job.SetValue(JobParser.GetName(place.job), false);
				if (place.bpsets != null && levelIndex < place.bpsets.Length && place.bpsets[levelIndex] != null
					&& place.bpsets[levelIndex].Length > 0 && place.bpsets[levelIndex][0] != null)
				{
					human.BpSet.BpSetName.Value = place.bpsets[levelIndex][0];
				}
				crew.AddUnit(human);
			}
			return crew;
		}

		/// <summary>
		/// Path of a unit's icon in the editor's icons folder, named after the unit's mesh; e.g.
		/// mesh "units\t34.msh" gives "icons/t34.tga".
		/// </summary>
		public static string GetTextureName(string meshName, string unitId)
		{
			if (meshName == null)
				return null;
			return "icons/" + Path.GetFileNameWithoutExtension(meshName.Replace('\\', '/')) + ".tga";
		}

		/// <summary>
		/// Whether the group last put on the clipboard was a support group.
		/// </summary>
		public static bool WasSupportGroupCopied()
		{
			return _supportGroupCopied;
		}

		#endregion

		#region Kind of group

		public bool IsInArmy()
		{
			return _army != null && _army.Groups.Contains(this);
		}

		public bool isCrewGroup()
		{
			return _crewOwner != null;
		}

		public bool isPassengerGroup()
		{
			return _autobus != null;
		}

		/// <summary>
		/// A group of a reserves army (index 0 or below).
		/// </summary>
		public bool isReserveGroup()
		{
			return _army != null && _army.IsNonGameArmy();
		}

		/// <summary>
		/// An awake group that stands under the deployment node of its army.
		/// </summary>
		public bool isDeploymentGroup()
		{
			if (_army == null || !_army.IsGameArmy() || _sleep || _mission == null)
				return false;
			return _army.IsPlayerArmy()
				|| (_mission.MPType != Mission.eMPType.none && Mission.ALLOW_NET_ARMY_COMPOSITION);
		}

		public bool isVehicleGroup()
		{
			return AllUnitsAre(UnitCheckHandlers.IsVehicle);
		}

		public bool isDetachmentGroup()
		{
			return AllUnitsAre(UnitCheckHandlers.IsDetachment);
		}

		private bool AllUnitsAre(UnitCheck check)
		{
			if (_units.Count == 0)
				return false;
			foreach (MissionUnit unit in _units)
			{
				if (!check(unit))
					return false;
			}
			return true;
		}

		#endregion

		#region Sleep and cost

		/// <summary>
		/// Sets the sleep state and passes it on to the passengers and towed units.
		/// </summary>
		public void SetSleep(bool sleep)
		{
			Sleep = sleep;
			_UpdateAttachedGroupsSleep();
		}

		/// <summary>
		/// Passenger groups and the groups of towed units sleep when this group sleeps.
		/// </summary>
		public void _UpdateAttachedGroupsSleep()
		{
			foreach (MissionUnit unit in _units)
			{
				if (unit.PassengerGroup != null && unit.PassengerGroup != this)
					unit.PassengerGroup.Sleep = _sleep;
				MissionUnit trailer = unit.GetUnitToAttach();
				if (trailer != null && trailer.OwnerGroup != null && trailer.OwnerGroup != this)
					trailer.OwnerGroup.Sleep = _sleep;
			}
		}

		/// <summary>
		/// A support group costs its own Cost; otherwise the cost of its units and their passengers.
		/// </summary>
		public int GetSumCost()
		{
			if (_supportGroup)
				return _cost;
			int sum = 0;
			foreach (MissionUnit unit in _units)
			{
				sum += unit.Cost;
				if (unit.PassengerGroup != null)
					sum += unit.PassengerGroup.GetSumCost();
			}
			return sum;
		}

		/// <summary>
		/// The cost of a support group is the sum of its placeholders' costs.
		/// </summary>
		public void updateCost()
		{
			int cost = 0;
			foreach (Placeholder placeholder in GroupPlaceholders)
				cost += placeholder.UnitCost;
			Cost = cost;
		}

		#endregion

		#region Copy

		/// <summary>
		/// A copy in the given mission: units are deep-copied with new ids, placeholders cloned.
		/// The copy belongs to no army.
		/// </summary>
		public MissionGroup DeepCopy(Mission mission)
		{
			MissionGroup group = new MissionGroup(mission);
			group._name = _name;
			group._sleep = _sleep;
			group._supportGroup = _supportGroup;
			group._cost = _cost;
			foreach (MissionUnit unit in _units)
				group.AddUnit(unit.DeepCopy(mission));
			if (_groupPlaceholders != null)
			{
				foreach (Placeholder placeholder in _groupPlaceholders.List)
				{
					Placeholder copy = placeholder.ClonePlaceholder(mission);
					copy.setSupportGroup(group);
					group.GroupPlaceholders.AddPlaceholder(copy);
				}
			}
			return group;
		}

		public void OnCopy(object sender, EventArgs e)
		{
			try
			{
				CopyToClipboard();
			}
			catch (InvalidOperationException ex)
			{
				MessageBox.Show("MissionEditor cannot copy the group. Reason: " + ex.Message, "Error when copying a group",
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		public void OnCut(object sender, EventArgs e)
		{
			try
			{
				CopyToClipboard();
				Remove();
			}
			catch (InvalidOperationException ex)
			{
				MessageBox.Show("MissionEditor cannot cut the group. Reason: " + ex.Message, "Error when cutting a group",
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		private void CopyToClipboard()
		{
			Clipboard.SetDataObject(GetDataObject());
			_supportGroupCopied = _supportGroup;
		}

		/// <summary>
		/// Removes the group from its army through the command environment.
		/// </summary>
		public void Remove()
		{
			Editor.Root.Instance.CmdEnv.Do(new Command_ArmyRemoveGroup(this), true);
		}

		#endregion

		#region IDataSource Members

		public IDataObject GetDataObject()
		{
			DataObject o = new DataObject();
			o.SetData(DataFormats.Text, true, XmlObjectSerializer.GetSerializeText(this));
			return o;
		}

		public DragDropEffects GetAllowedEffects()
		{
			return DragDropEffects.Copy | DragDropEffects.Move;
		}

		#endregion

		#region IContextMenu Members

		public ContextMenu GetContextMenu()
		{
			ContextMenu menu = new ContextMenu();
			string title = "[" + Name + "] ";

			MenuItem item = new MenuItem(title + "Add New Unit");
			item.Click += OnAddUnit;
			item.Shortcut = Shortcut.Ins;
			menu.MenuItems.Add(item);

			item = new MenuItem(title + "Copy");
			item.Click += OnCopy;
			item.Shortcut = Shortcut.CtrlC;
			menu.MenuItems.Add(item);

			item = new MenuItem(title + "Cut");
			item.Click += OnCut;
			item.Shortcut = Shortcut.CtrlX;
			menu.MenuItems.Add(item);

			item = new MenuItem(title + "Delete");
			item.Click += OnDelete;
			item.Shortcut = Shortcut.Del;
			menu.MenuItems.Add(item);

			return menu;
		}

		private void OnAddUnit(object sender, EventArgs e)
		{
			MissionUnit unit = NewUnit();
			Editor.Root.Instance.CmdEnv.Do(new Command_AddUnitToGroup(this, unit), true);
		}

		private void OnDelete(object sender, EventArgs e)
		{
			Remove();
		}

		#endregion

		#region ITreeNodeTitle Members

		public string GetTreeNodeTitle()
		{
			return Name;
		}

		#endregion

		#region IGetTreeNode Members

		public TreeNode GetTreeNode()
		{
			TreeNode node = new TreeNode(Name);
			node.Tag = this;
			node.Checked = true;
			node.ForeColor = _getColor();
			foreach (MissionUnit unit in _units)
				node.Nodes.Add(unit.GetTreeNode());
			if (_supportGroup)
				node.Nodes.Add(GroupPlaceholders.GetTreeNode());
			return node;
		}

		/// <summary>
		/// The colour of the group's army; a sleeping group is drawn grey.
		/// </summary>
		public Color _getColor()
		{
			if (_sleep)
				return Color.Gray;
			MissionArmy army = _army;
			if (army == null && _crewOwner != null && _crewOwner.OwnerGroup != null)
				army = _crewOwner.OwnerGroup.Army;
			if (army == null && _autobus != null && _autobus.OwnerGroup != null)
				army = _autobus.OwnerGroup.Army;
			return army != null ? army.Color : Color.Black;
		}

		#endregion

		#region IDocumentData Members

		public IDocument GetDocument()
		{
			return _mission;
		}

		#endregion

		#region IXmlObject Members

		public void LoadFromXml(XmlElement node)
		{
			_name = Xml.GetValue(node, "Name", "Group");
			_sleep = Xml.GetValue(node, "Sleep", false);
			_supportGroup = Xml.GetValue(node, "SupportGroup", false);
			_cost = Xml.GetValue(node, "Cost", 0);

			foreach (XmlElement nodeUnit in Xml.GetChildElementsByName(node, "unit"))
			{
				MissionUnit unit = new MissionUnit(_mission);
				// The owner is set first: the unit's loading looks at its group.
				unit.OwnerGroup = this;
				unit.LoadFromXml(nodeUnit);
				AddUnit(unit);
			}

			XmlElement nodePlaceholders = Xml.GetXmlElement(node, "Placeholders");
			if (nodePlaceholders != null)
				GroupPlaceholders.LoadFromXml(nodePlaceholders);
		}

		public void SaveToXml(XmlElement node)
		{
			Xml.AppendNode(node, "Name", Name);
			Xml.AppendNode(node, "Sleep", _sleep);
			if (_supportGroup)
			{
				Xml.AppendNode(node, "SupportGroup", _supportGroup);
				Xml.AppendNode(node, "Cost", _cost);
			}
			foreach (MissionUnit unit in _units)
			{
				XmlElement nodeUnit = Xml.CreateNode(node, "unit");
				unit.SaveToXml(nodeUnit);
			}
			if (_groupPlaceholders != null && _groupPlaceholders.List.Count > 0)
			{
				XmlElement nodePlaceholders = Xml.CreateNode(node, "Placeholders");
				_groupPlaceholders.SaveToXml(nodePlaceholders);
			}
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return _units.GetEnumerator();
		}

		#endregion

		public override string ToString()
		{
			return Name;
		}
	}
}
