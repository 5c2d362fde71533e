/*
 * Holds one army of a mission: its country, color, multiplayer state, starting experience, groups
 * of units, ally and enemy lists, a spawn place and an optional army composition. Most property
 * setters mark the mission modified, while adding groups and changing the multiplayer state go
 * through the editor's command environment. The army also builds its own tree node and context
 * menu, and it accepts pasted groups or units, placing copies at the world position recorded when
 * its context menu was last opened. The Index decides whether the army is a game army, and with
 * the mission's multiplayer type and the state it decides whether the army is playable, which in
 * turn controls what is saved, verified and shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;

using Editor;
using Editor.JavaClasses;
using Editor.Xml;
using Editor.Utils;
using Editor.CommonInterfaces;
using Editor.GameObjects;
using MissionEditor.Objects.AC;
using PointF = System.Drawing.PointF;

namespace MissionEditor.Objects
{
	[Serializable]
	[TypeConverter(typeof(MissionArmyConverter))]
	public class MissionArmy : IComparable, IContextMenu, IXmlObject, IDocumentData, IGetTreeNode, IPasteTarget, IVerifiable
	{
		/// <summary>
		/// Created on first read of Country, which also picks the first listed country as the
		/// default.
		/// </summary>
		private Editor.ComponentModel.Property.StringVariant _country;
		
		private ACArmyMPState _mpState = ACArmyMPState.static_army; 
		private Color _color = Color.Lime;
		/// <summary>
		/// Positive values mark game armies and zero or below non-game ones; Name and the tree
		/// label are built from it, e.g. 3 gives "Army3".
		/// </summary>
		private int _armyIndex;
		private ArrayList _groups = new ArrayList();
		private readonly MPPlace _armyPlace;
		private int _initialExperiencePoints;
		/// <summary>
		/// SetEnemy and SetAlly take an army out of one list when adding it to the other, and never
		/// add this army itself.
		/// </summary>
		private readonly ArrayList _enemies = new ArrayList();
		private readonly ArrayList _allies = new ArrayList();

		/// <summary>
		/// May be null: it is only created when the constructor asks for it and the static switch
		/// allows it; load, save and tree code here check for null.
		/// </summary>
		private ArmyComposition _armyComposition;

		/// <summary>
		/// Set by GetContextMenu and read by the copy branch of PasteGroup and by PasteUnit, so a
		/// paste uses the last recorded spot, or (0,0) if no menu was opened yet.
		/// </summary>
		private System.Drawing.PointF contextMenuActivationPos;

		private readonly Mission _mission;


		//during the loading of the mission, mission parameter may be null.
		public MissionArmy(Mission mission, int index, bool bCreateAC)
		{
			_mission = mission;
			_armyIndex = index;
			// _mission is assigned first because the place and the composition below are both
			// built from it.
			_armyPlace = new MPPlace(mission, null, this);
			// With Mission.ALLOW_NET_ARMY_COMPOSITION off, no composition is created even when
			// bCreateAC is true.
			if (bCreateAC && MissionEditor.Objects.Mission.ALLOW_NET_ARMY_COMPOSITION)
				_armyComposition = new ArmyComposition(this.Mission);
		}//MissionArmy

		public ArmyComposition getMPArmyComposition()
		{
			return _armyComposition;
		}//getACU

		[Category("Army")]
		[Editor.ComponentModel.PropertyOrder(1.0f)]
		public Editor.ComponentModel.Property.StringVariant Country
		{
			get
			{
				if (_country == null)
				{
					// The policy makes the value uneditable by the user and unsorted, and the
					// handler marks the mission modified after each change.
					_country = new Editor.ComponentModel.Property.StringVariant(null, GetVariants_Country);
					_country.SetPolicy(new Editor.ComponentModel.Property.StringVariantPolicy(true, false));//uneditable(от пользователя) and not sorted

					_country.ValueAfterChange += ValueAfterChange_Country;

					{//getting default country
						// Needs at least one country name, since Variants()[0] is taken as the
						// default.
						string defaultCountryName = _country.Variants()[0].ToString();
						_country.SetValue(defaultCountryName, false);
					}
				}
				return _country;
			}
			set
			{
				_country = value;
			}
		}

		private static IList GetVariants_Country()
		{
			return ACDataRequests.GetCountryNames(false);
		}//GetVariants_Country

		private void ValueAfterChange_Country(Editor.ComponentModel.Property.StringVariant sender, string newValue)
		{
			this.Mission.Modified = true;
		}//ValueAfterChange_Country


		[Browsable(false)]
		public ArrayList Enemies
		{
			get { return _enemies; }
		}//Enemies

		[Browsable(false)]
		public ArrayList Allies
		{
			get { return _allies; }
		}//Allies

		[Category("Army")]
		[Editor.ComponentModel.PropertyOrderAttribute(2.0f)]
		public Color Color
		{
			get { return _color; }
			set
			{
				// Only a real change marks the mission modified and refreshes all views.
				if (_color != value)
				{
					_color = value;
					_mission.SetModified();
					DocumentManager.Instance.UpdateViews(this, UpdateViewArgs.UpdateAll);
				}//if
			}
		}//Color

		[Editor.ComponentModel.PropertyOrder(3.0f)]
		[Category("Army")]
		[Description("Player army or static army in the multiplayer mode")]
		public ACArmyMPState MPState
		{
			get { return _mpState; }
			set
			{
				if (_mpState != value)
				{
					// The change is not stored here; it is wrapped in a command that gets the old
					// and new state, and SetCmdMPState is the direct setter.
					Editor.Root.Instance.CmdEnv.Do(new EditorLogic.Commands.Command_SetArmyMPState(this, _mpState, value), true);
				}
			}
		}//MPState

		[Category("Army")]
		[Editor.ComponentModel.PropertyOrderAttribute(4.0f)]
		public int InitialExperiencePoints
		{
			get { return _initialExperiencePoints; }
			set
			{
				if (_initialExperiencePoints != value)
				{
					_initialExperiencePoints = value;
					_mission.SetModified();
				}//if
			}
		}//InitialExperiencePoints

		[Browsable(false)]
		public MPPlace ArmyPlace
		{
			get { return _armyPlace; }
		}//ArmyPlace


		[Category("Army")]
		[Browsable(false)]
		public int Index
		{
			get { return _armyIndex; }
		}//Index

		[Category("Army")]
		[Browsable(false)]
		public string Name
		{
			get { return "Army" + _armyIndex; }
		}//Name

		[Browsable(false)]
		public Mission Mission
		{
			get { return _mission; }
		}//Mission

		[Browsable(false)]
		public IList Groups
		{
			get { return _groups; }
		}//Groups

		public void AddGroup(MissionGroup group)
		{
			// A group belongs to one army at a time, so it is first removed from its old army,
			// which also unlinks its units; the Contains check prevents a duplicate entry.
			if (group.Army != null && group.Army != this)
				group.Army.RemoveGroup(group);

			if (!_groups.Contains(group))
			{
				_groups.Add(group);
				group.Army = this ;//set group's parent
			}//if
		}//AddGroup

		public bool RemoveGroup(MissionGroup group)
		{
			if (_groups.Contains(group))
			{
				_groups.Remove(group);
				// The group's Army reference is not cleared here; AddGroup overwrites it when the
				// group joins another army.
				group.UnlinkAllUnits();
				return true;
			}
			else
				return false;
		}//RemoveGroup

		public void Clear()
		{
			// Unlike RemoveGroup, this empties the list without unlinking any units.
			_groups.Clear();
		}//Clear

		public MissionGroup GetGroup(int index)
		{
			return _groups[index] as MissionGroup;
		}//GetGroup

		//recursive search for group
		public MissionGroup GetGroup(string groupName)
		{
			foreach (MissionGroup group in _groups)
			{
				// Names are matched ignoring case; on a miss the group's units are searched for
				// nested groups, so the first hit in list order wins, depth first.
				if (String.Compare(group.Name, groupName, true) == 0)//found
					return group;
				else
				{
					//search group among group's units
					foreach (MissionUnit iUnit in group.Units)
					{
						MissionGroup tmpGroup = iUnit.GetGroup(groupName);
						if (tmpGroup != null)
							return tmpGroup;
					}//if
				}//if
			}//for in _groups

			return null;//not found
		}//GetGroup


		//recursive
		[Browsable(false)]
		public IEnumerable<MissionUnit> AllUnitsEnumerator
		{
			get
			{
				// Joins each group's recursive unit sequence into one; the group list is read at
				// the moment the property is read.
				Editor.Utils.MultyEnumerable<MissionUnit> unitsEnum = new Editor.Utils.MultyEnumerable<MissionUnit>(256);

				foreach (MissionGroup g in Groups)
				{
					unitsEnum.AddEnumerable(g.AllUnitsEnumerator);
				}//foreach

				return unitsEnum;
			}//get
		}//AllUnitsEnumerator

		public override string ToString()
		{
			return Name;
		}//ToString

		//sets 'army' to enemy
		public void SetEnemy(MissionArmy army)
		{
			if (army != this && !Enemies.Contains(army))
			{
				_enemies.Add(army);
				_allies.Remove(army);
			}//if
		}//SetEnemy

		//sets 'army' to ally
		public void SetAlly(MissionArmy army)
		{
			if (army != this && !Allies.Contains(army))
			{
				_allies.Add(army);
				_enemies.Remove(army);
			}//if
		}//SetAlly

		//sets 'army' to neutral
		public void SetNeutral(MissionArmy army)
		{
			if (army != this)
			{
				_allies.Remove(army);
				_enemies.Remove(army);
			}//if
		}//SetNeutral

		public int CompareTo(object obj)
		{
			if (obj is MissionArmy)
			{
				MissionArmy a = (MissionArmy)obj;
				// Armies sort by ascending Index, e.g. Army2 against Army5 gives -3; any object
				// that is not an army compares as equal.
				return this.Index - a.Index;
			}//if
			return 0;
		}//CompareTo


		public int GetSumCost()
		{
			int sum = 0;
			foreach (MissionGroup grp in _groups)
			{
				// Sleeping groups, such as the support groups made by OnAddSupportGroup, do not
				// count toward the cost.
				if (!grp.Sleep)
					sum += grp.GetSumCost();
			}//foreach
			return sum;
		}//GetSumCost

		public MissionGroup NewGroup()
		{
			MissionGroup group = new MissionGroup(_mission);
			// The name comes from the mission-wide group count plus one, e.g. 4 groups give
			// "Group5", passed through GetOriginalGroupName2; the group is not added to this army
			// here.
			group.Name = _mission.GetOriginalGroupName2("Group" + (_mission.GetGroupCount() + 1));
			return group;
		}//NewGroup

		public MissionUnit GetUnit(int id)
		{
			foreach (MissionUnit u in this.AllUnitsEnumerator)
			{
				// Linear search over all units, nested ones included; returns null when no unit
				// has the id.
				if (id == u.UnitID)
					return u;
			}

			return null;
		}//GetUnit





		public void SetCmdMPState(ACArmyMPState mpState)
		{
			// Sets the state directly, with no command, modified flag or view refresh.
			_mpState = mpState;
		}//SetCmdMPState


		#region IContextMenu Members

		public ContextMenu GetContextMenu()
		{
			// Recorded before the menu is built so that a later paste from this menu lands at the
			// clicked spot.
			this.contextMenuActivationPos = EditorLogic.Selection.Instance.CurWorldMousePos;

			ContextMenu menu = new ContextMenu();

			MenuItem menuItemAddGroup;

			string prefix = "[" + Name + "] ";

			menuItemAddGroup = new MenuItem(prefix + "Add New Group");
			menuItemAddGroup.Click += OnAddGroup;
			menuItemAddGroup.Shortcut = Shortcut.Ins;
			menu.MenuItems.Add(menuItemAddGroup);

			// The support group item is left out in template edit mode.
			if (!MissionEditor.Objects.Mission.TemplateEditMode)
			{
				//adding support group might not be allowed depending on missiontype
				menuItemAddGroup = new MenuItem(prefix + "Add New Support Group");
				menuItemAddGroup.Click += OnAddSupportGroup;
				menuItemAddGroup.Shortcut = Shortcut.CtrlIns;
				menu.MenuItems.Add(menuItemAddGroup);
			}//if

			//add paste
			menuItemAddGroup = new MenuItem(prefix + "Paste ");
			menuItemAddGroup.Shortcut = Shortcut.CtrlV;
			// A group on the clipboard takes priority and a unit is only looked for when there is
			// none; the click handler is attached only when one is found, while Enabled is decided
			// separately by IsPasteAvailable.
			MissionGroup grp = Editor.ClipboardHelper.GetData(typeof(MissionGroup)) as MissionGroup;
			if (grp != null)
			{
				menuItemAddGroup.Click += OnPasteGroup;
				menuItemAddGroup.Text += "Group [" + grp.Name + "]";
			}
			else
			{
				MissionUnit unit = Editor.ClipboardHelper.GetData(typeof(MissionUnit)) as MissionUnit;
				if (unit != null)
				{
					menuItemAddGroup.Click += OnPasteUnit;
					menuItemAddGroup.Text += "Unit [" + unit.Name + "]";
				}
			}

			menuItemAddGroup.Enabled = IsPasteAvailable(Clipboard.GetDataObject());

			menu.MenuItems.Add(menuItemAddGroup);

			// The player army cannot be deleted from this menu.
			if (!IsPlayerArmy())
			{
				menuItemAddGroup = new MenuItem(prefix + "Delete Army");
				menuItemAddGroup.Click += OnDeleteArmy;
				menuItemAddGroup.Shortcut = Shortcut.Del;
				menu.MenuItems.Add(menuItemAddGroup);
			}//if

			return menu;
		}//GetContextMenu

		public bool CanAddGroupToDetachmentOrReserves(MissionGroup group)
		{
			bool retVal = false;
			// An empty group always passes; a single-unit group passes only if it is a vehicle or
			// detachment group; two or more units always fail.
			if ((group.Units.Count == 0 || group.Units.Count == 1)&&(group.Units.Count == 0 || group.isVehicleGroup() || group.isDetachmentGroup()))//able to add group with one vehicle only
						retVal = true;
			return retVal;
		}//CanAddGroupToDetachmentOrReserves(...)

		private bool CanAddGroup(MissionGroup group)
		{
			bool retVal = false;

			if (group != null)
			{
				// Limits apply only to the player army: awake groups must pass
				// CanAddGroupToDetachmentOrReserves and sleeping ones always pass; other armies
				// accept any non-null group.
				if (IsPlayerArmy())
				{
					if (!group.Sleep)
						retVal = CanAddGroupToDetachmentOrReserves(group);
					else
						retVal = true;
				}//if
				else
					retVal = true;
			}//if

			return retVal;
		}//CanAddGroup

		internal void OnAddGroup(object sender, EventArgs e)
		{
			MissionGroup group = NewGroup();
			Editor.Root.Instance.CmdEnv.Do(new EditorLogic.Commands.Command_ArmyAddGroup(this, group), true);
			this.Mission.Modified = true;
		}//OnAddGroup

		internal void OnAddSupportGroup(object sender, EventArgs e)
		{
			MissionGroup newGroup = NewGroup();
			// Flagging the group as support and sleeping keeps it out of GetSumCost and, when a
			// Deployment node exists, puts it directly under the army node in the tree.
			newGroup.Name += " [Reinforcement]";
			newGroup.SupportGroup = true;
			newGroup.Sleep = true;
			Editor.Root.Instance.CmdEnv.Do(new EditorLogic.Commands.Command_ArmyAddGroup(this, newGroup), false);
			this.Mission.Modified = true;
		}//OnAddGroup

		internal void OnAddUnit(object sender, EventArgs e)
		{
			MissionUnit unit = AddNewUnitInNewGroup();
			EditorLogic.Selection.Instance.Set(unit);
			EditorLogic.Selection.Instance.NotifySelectionChanged(eUpdateViewAction.ItemModified);
		}//OnAddUnit

		public MissionUnit AddNewUnitInNewGroup()
		{
			MissionGroup group = NewGroup();
			// The group is added to the army before the new unit is created in it and joined to
			// it.
			Editor.Root.Instance.CmdEnv.Do(new EditorLogic.Commands.Command_ArmyAddGroup(this, group), true);
			MissionUnit unit = group.NewUnit();
			group.AddUnit(unit);

			return unit;
		}//AddNewUnitInNewGroup

		internal void AddUnit(MissionUnit unit)
		{
			MissionGroup group = NewGroup();
			group.AddUnit(unit);
			Editor.Root.Instance.CmdEnv.Do(new EditorLogic.Commands.Command_ArmyAddGroup(this, group), true);
		}//AddUnit

		internal void OnDeleteArmy(object sender, EventArgs e)
		{
			_mission.Armies.RemoveArmy(this);
		}//OnDeleteArmy

		#region post proc
		internal void OnPasteGroup(object sender, EventArgs e)
		{
			PasteData(Clipboard.GetDataObject(), DragDropEffects.Copy, new DnDContext());
		}//OnPasteGroup

		internal void OnPasteUnit(object sender, EventArgs e)
		{
			PasteData(Clipboard.GetDataObject(), DragDropEffects.Copy, new DnDContext());
		}//OnPasteGroup
		#endregion
		#endregion


		#region IVerifiable Members

		public void verify(StringBuilder result)
		{
			// Only multiplayer-playable armies must have a valid place and a link from a spawn
			// area; units of every army are verified.
			if (this.IsMPPlayableArmy())
			{
				this.ArmyPlace.verify(result);
				if (!this.Mission.NetSpawn.ContainsLinkToArmy(this, null))
					result.AppendLine("Playable army Army" + this.Index + " does not belong to any spawn area");
			}//if

			foreach (MissionUnit unit in this.AllUnitsEnumerator)
			{
				unit.verify(result);
			}//foreach					
		}//verify

		#endregion


		#region IXmlObject Members

		public void LoadFromXml(XmlElement parentNode)
		{
			// Reading Country first creates the default value, which is then replaced by the
			// stored name, or by null when the node has none.
			Country.SetValue(parentNode.GetValue<string>("Country", null), false);

			// A missing color loads as "Yellow", while a newly built army starts as Lime.
			string colorText = parentNode.GetValue<string>("Color", "Yellow");
			_color = (Color)StringParser.GetConvertedValue(colorText, TypeDescriptor.GetConverter(typeof(Color)));

			//utilize _initialExperiencePoints if present
			_initialExperiencePoints = parentNode.GetValue<int>("InitialExperiencePoints", 0);

			try
			{
				// If the state text fails to convert with a FormatException, the error is logged
				// and the army falls back to static_army instead of failing the load.
				_mpState = (ACArmyMPState)StringParser.GetConvertedValue(_mpState,
					parentNode.GetValue<string>("state", ACArmyMPState.static_army.ToString()));
			}
			catch (FormatException er)
			{
				Trace.TraceError("Bad army state: " + er.ToString());
				_mpState = ACArmyMPState.static_army;
			}



			XmlElement armyPlaceElt = parentNode.GetXmlElement("armyplace");
			if (armyPlaceElt != null)
			{
				_armyPlace.LoadFromXml(armyPlaceElt);
			}//if

			// The composition reads its data from the same parent node as the army.
			if (_armyComposition != null)
				_armyComposition.LoadFromXml(parentNode);

			XmlElement groupsNode = parentNode.GetXmlElement("groups");
			XmlNodeList groupsEnum = groupsNode.GetChildElementsByName("group");


			foreach (XmlElement node in groupsEnum)
			{
				MissionGroup group = new MissionGroup(_mission);
				group.LoadFromXml(node);
				// Each group is fully loaded before AddGroup sets this army as its parent.
				AddGroup(group);
			}//foreach enabled
		}//LoadFromXml

		public void SaveToXml(XmlElement parentNode)
		{
			//whether to save this army
			if (this.IsGameArmy())//player army or playable static multiplayer army
			{
				// ArmyId is written only when no template type is set.
				if (MissionEditor.Objects.Mission.TemplateType == MissionEditor.Objects.Mission.MissionTemplateType.NONE)
					parentNode.AppendNode("ArmyId", Index);

				parentNode.AppendNode("Country", Country);

				parentNode.AppendNode("InitialExperiencePoints", _initialExperiencePoints);
				
				// Color, state, place and composition are also written only outside template mode.
				if (MissionEditor.Objects.Mission.TemplateType == MissionEditor.Objects.Mission.MissionTemplateType.NONE)
				{
				string colorText = TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(this.Color);
				parentNode.AppendNode("Color", colorText);

				parentNode.AppendNode("state", _mpState);

				//armyplace
				if (IsMPPlayableArmy())
				{
					XmlElement armyPlaceNode = parentNode.CreateNode("armyplace");
					_armyPlace.SaveToXml(armyPlaceNode);
				}//if

				// The composition is saved only for a multiplayer mission with the switch on, the
				// same test that shows it in the tree.
				if (_armyComposition != null && this.Mission.MPType != Mission.eMPType.none && MissionEditor.Objects.Mission.ALLOW_NET_ARMY_COMPOSITION)
					_armyComposition.SaveToXml(parentNode);
				}//if TEMPLATE mode
			}//if

			XmlElement groups = parentNode.CreateNode("groups");


			foreach (MissionGroup grp in _groups)
			{
				// Passenger groups are not written in this list.
				if (!grp.isPassengerGroup())
				{
                    // In generator mode a one-unit group is saved with the unit name appended;
                    // the in-memory name is restored after saving.
                    string savedName = grp.Name;
                    if (this.Mission.GeneratorMode && grp.Units.Count == 1){
                        // e.g. "Group3" holding the unit "Tank" is written as "Group3_Tank".
                        grp.Name = grp.Name + "_" + grp.Units[0].Name;
                    }

					XmlElement node = groups.CreateNode("group");
					grp.SaveToXml(node);
					grp.Name = savedName;
				}//if
			}//foreach
		}//SaveToXml

		#endregion

		public IDocument GetDocument()
		{
			return _mission;
		}//GetDocument

		public bool IsNonGameArmy()
		{
			return Index <= 0;
		}//IsNonGameArmy

		public bool IsGameArmy()
		{
			return Index > 0;
		}//IsGameArmy

		public bool IsPlayerArmy()
		{
			// A multiplayer mission has no player army; otherwise this army is the player army
			// only if it is the mission's PlayerArmy.
			if (_mission.MPType != Mission.eMPType.none)
				return false;

			return (this == _mission.PlayerArmy);
		}//IsPlayerArmy

		public bool IsMPPlayableArmy()
		{
			// All three must hold: positive index, multiplayer mission and a non-static state;
			// e.g. Army2 in a multiplayer mission with static_army is not playable.
			if (!IsGameArmy())
				return false;

			if (_mission.MPType == Mission.eMPType.none)
				return false;

			if (ACArmyMPState.static_army == _mpState)
				return false;

			return true;
		}//IsMPPlayerArmy

		public ArrayList GetFreeDetachmentGroups()
		{
			ArrayList retVal = new ArrayList();
			foreach (MissionGroup grp in _groups)
			{
				// Free means a detachment group with no Autobus assigned.
				if (grp.isDetachmentGroup()&&grp.Autobus==null)
					retVal.Add(grp);
			}
			return retVal;
		}//getFreeDetachmentGroups


		#region IGetTreeNode Members

		public TreeNode GetTreeNode()
		{
			string prefix = "";
			TreeNode groupsNode;

			TreeNode thisArmy = new TreeNode(prefix + Name);
			thisArmy.Tag = this;
			thisArmy.Checked = true;
			thisArmy.ForeColor = Color;

			

			TreeNode armyNode = thisArmy;
			{
				// The ArmyPlace node is shown only for multiplayer-playable armies.
				if (IsMPPlayableArmy())
				{
					TreeNode tmpNode;

					//mpArmyPlace
					tmpNode = new TreeNode("ArmyPlace");
					tmpNode.Tag = _armyPlace;
					tmpNode.Checked = true;
					thisArmy.Nodes.Add(tmpNode);
				}//if

				//army composition
				if (_armyComposition != null && this.Mission.MPType != Mission.eMPType.none && MissionEditor.Objects.Mission.ALLOW_NET_ARMY_COMPOSITION)
				{
					TreeNode acNode = _armyComposition.GetTreeNode();
					thisArmy.Nodes.Add(acNode);

					if (_armyComposition.Reserves != null)
					{
						TreeNode resNode = _armyComposition.Reserves.GetTreeNode();
						thisArmy.Nodes.Add(resNode);
					}
				}//if
			}

			//groups node
			bool isPlayerArmy = IsPlayerArmy();
			// The Deployment node exists only for the player army or for multiplayer missions with
			// composition allowed; only in the latter case does its tag hold a new Deployment,
			// otherwise it is null.
			if (isPlayerArmy || (this.Mission.MPType != Mission.eMPType.none && MissionEditor.Objects.Mission.ALLOW_NET_ARMY_COMPOSITION))
			{
				groupsNode = new TreeNode(prefix + "Deployment");
				groupsNode.Checked = true;
				groupsNode.Tag = (this.Mission.MPType != Mission.eMPType.none && MissionEditor.Objects.Mission.ALLOW_NET_ARMY_COMPOSITION) ? new Deployment(_mission) : null;
				armyNode.Nodes.Add(groupsNode);
			}
			else
				groupsNode = null;

			{
				// Passenger groups hang off units rather than _groups, so they are gathered here
				// to be shown beside the ordinary groups.
				ArrayList coll = new ArrayList();
				coll.AddRange(this.Groups);
				foreach (MissionUnit u in this.AllUnitsEnumerator)
				{
					if (u.PassengerGroup != null)
						coll.Add(u.PassengerGroup);
				}//foreach

				foreach (MissionGroup grp in coll)//step by step adding groups
				{
					// With a Deployment node, sleeping groups go straight under the army and the
					// rest under Deployment; without one, armyNode stays the army node.
					if (isPlayerArmy || (this.Mission.MPType != Mission.eMPType.none && MissionEditor.Objects.Mission.ALLOW_NET_ARMY_COMPOSITION))
						armyNode = grp.Sleep ? thisArmy : groupsNode;

					armyNode.Nodes.Add(grp.GetTreeNode());
				}//foreach in enumerator
			}

			return thisArmy;
		}//GetTreeNode

		#endregion

		#region IPasteTarget Members

		public bool IsPasteAvailable(IDataObject dataObject)
		{
			bool retVal = false;
			// A group must pass CanAddGroup, while any unit is accepted.
			MissionGroup grp = Editor.ClipboardHelper.GetData(dataObject, typeof(MissionGroup)) as MissionGroup;
			if (grp != null)
				retVal = CanAddGroup(grp);
			else
			{
				MissionUnit unit = Editor.ClipboardHelper.GetData(dataObject, typeof(MissionUnit)) as MissionUnit;
				if (unit != null)
					retVal = true;
			}//if

			return retVal;
		}//IsPasteAvailable

		public void PasteData(IDataObject dataObject, DragDropEffects action, DnDContext context)
		{
			_PasteData(dataObject, action, context);
			EditorLogic.Selection.Instance.NotifySelectionChanged(eUpdateViewAction.StructureModified);
		}
		public object _PasteData(IDataObject dataObject, DragDropEffects action, DnDContext context)
		{
			object retVal = null;

			// Group and unit are tried independently; if the data holds both, the returned value
			// is the pasted unit.
			MissionGroup grp = (MissionGroup)Editor.ClipboardHelper.GetData(dataObject, typeof(MissionGroup));
			if (grp != null)
				retVal = PasteGroup(grp, action, context);

			MissionUnit unit = (MissionUnit)Editor.ClipboardHelper.GetData(dataObject, typeof(MissionUnit));
			if (unit != null)
				retVal = PasteUnit(unit);

			return retVal;
		}//PasteData

		public MissionGroup PasteGroup(MissionGroup group, DragDropEffects action, DnDContext context)
		{
			if (group != null)
			{
				// Read once before branching, so a moved or copied group takes the support and
				// sleep flags in either branch.
				bool WasSupportGroupCopied = MissionGroup.WasSupportGroupCopied();

				// A move whose drag source is a group relocates that exact group: it leaves its
				// old army, unlinking its units, and RemoveSourceAfterPaste is cleared so the
				// source is not removed again.
				if ((action & DragDropEffects.Move) == DragDropEffects.Move && context.Source is MissionGroup)
				{
					group = context.Source as MissionGroup;
					if (group != null)
					{
						group.Army.RemoveGroup(group);
						context.RemoveSourceAfterPaste = false;//setting false, because we already removed it

						if (WasSupportGroupCopied)
						{
							group.SupportGroup = true;
							group.Sleep = true;
						}//if
					}//if

					Editor.Root.Instance.CmdEnv.Do(new EditorLogic.Commands.Command_ArmyAddGroup(this, group), true);
				}
				else
				{//copy
					// A copy pastes a deep copy, leaving the clipboard group unchanged.
					group = group.DeepCopy(_mission);

					if (WasSupportGroupCopied)
					{
						group.SupportGroup = true;
						group.Sleep = true;
					}//if

					//shifting group to context menu activation position
					PointF point = contextMenuActivationPos;

					//shifting group
					foreach (MissionUnit unit in group.Units)
					{
						// The offset is taken before the unit moves, so crew units keep their
						// relative places; e.g. a unit at (10,10) pasted at (50,30) shifts its
						// crew by (40,20).
						float shiftX = point.X - unit.Point.X;
						float shiftY = point.Y - unit.Point.Y;
						unit.Point.Value = point;

						MissionGroup crewGroup = unit.CrewGroup;

						if (crewGroup != null)
							foreach (MissionUnit iUnit in crewGroup)
							{
								iUnit.Point.Offset(shiftX, shiftY);
							}//foreach
					}//foreach

					Editor.Root.Instance.CmdEnv.Do(new EditorLogic.Commands.Command_ArmyAddGroup(this, group), true);
				}//if
			}//if
			return group;
		}//PasteGroup

		public MissionUnit PasteUnit(MissionUnit unit)
		{
			if (unit != null)
			{
				// The unit is copied, placed at the menu position and wrapped in a new group by
				// AddUnit.
				unit = unit.DeepCopy(_mission);
				unit.Point.Value = contextMenuActivationPos;

				AddUnit(unit);//calls creation of new group for pasted unit
			}//if
			return unit;
		}//PasteUnit

		#endregion
	}//MissionArmy
}//MissionEditor.Objects
