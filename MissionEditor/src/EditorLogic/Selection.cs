/*
 * Keeps one shared list of selected editor objects and mirrors each change into the object's own
 * selected flag and into a Formation of the draggable members. Add, Remove and ClearSelection only
 * mark a change as pending, and SelectionChanged is raised once, later, when
 * NotifySelectionChanged is called. It also owns the unit picked for insertion: it disposes the
 * old one when replaced, moves it to the cursor and puts clones of it into a mission.
 * CalcDraggableObjects rebuilds, on each call, the list of objects the view may drag, based on
 * render flags and edit mode. When several items are selected, the context menu deletes them
 * through a macro command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Editor;
using System.Drawing;
using MissionEditor.Render;
using MissionEditor.Objects;
using MissionEditor.EditorLogic.Commands;
using Editor.Commands;
using System.Windows.Forms;

namespace MissionEditor.EditorLogic
{
	public class Selection : IEnumerable, IContextMenu
	{
		/// <summary>
		/// Every instance starts with this shared options object, so changing its fields affects
		/// each selection that has not been given its own Options.
		/// </summary>
		public static readonly SelectionInstanceOptions DefaultOptions = new SelectionInstanceOptions();

		public delegate void SelectionChangedHandler(eUpdateViewAction action);

		public event EventHandler DragObjectChanged;
		/// <summary>
		/// Raised only from NotifySelectionChanged, never directly by Add, Remove or
		/// ClearSelection.
		/// </summary>
		public event SelectionChangedHandler SelectionChanged;
		public event EventHandler EditModeChanged;
		public event EventHandler UnitToInsertChanged;

		/// <summary>
		/// Created on first access; the constructor is private, so this is the only way to get a
		/// Selection.
		/// </summary>
		public static Selection Instance
		{
			get
			{
				if (_instance == null) _instance = new Selection();
				return _instance;
			}
		}
		/// <summary>
		/// Kept in insertion order with no duplicates (Add checks Contains); index 0 is what First
		/// and InsertUnitToInsert rely on.
		/// </summary>
		ArrayList _selectedItems = new ArrayList();

		private static Selection _instance = null;

		EditMode _editMode = EditMode.Units;
		public EditMode EditMode
		{
			get { return _editMode; }
			set 
			{
				if (_editMode != value)
				{
					_editMode = value;
					if (EditModeChanged != null) EditModeChanged(this, EventArgs.Empty);
				}
			}
		}

		SelectionInstanceOptions _options = DefaultOptions;
		public SelectionInstanceOptions Options
		{
			get { return _options; }
			set { _options = value; }
		}

		/// <summary>
		/// Owned by the selection: it is disposed when replaced or by ClearAll, and only clones of
		/// it are put into missions.
		/// </summary>
		MissionUnit _unitToInsert = null;
		public MissionUnit UnitToInsert
		{
			get { return _unitToInsert; }
			set
			{
				// Assigning the same reference again does nothing, so the current candidate is
				// never disposed and then kept.
				if (!object.ReferenceEquals(value, _unitToInsert))
				{
					// удалить старого кандидата
					if (_unitToInsert != null)
					{
						_unitToInsert.Dispose();
						_unitToInsert = null;
					}

					// установить нового кандидата
					_unitToInsert = value;

					if (UnitToInsertChanged != null)
						UnitToInsertChanged(this, EventArgs.Empty);

					// A non-null candidate forces Units mode, so UnitToInsertChanged fires before
					// any EditModeChanged.
					if (_unitToInsert != null) EditMode = EditMode.Units;
				}
			}
		}

		public enum UNIT_TO_INSERT_RESULT
		{
			OK = 0,
			ERR_NO_UNIT,
			ERR_NO_MISSION,
			ERR_BAD_MODE,
			ERR_NO_GROUP_TO_INSERT,
			ERR_GROUP_TO_INSERT_IS_FULL,
		}

		/// <summary>
		/// Вставка кандидата, предварительно выбранного в окне выбора юнита.
		/// Если toArmyComposition = true, юнит вставляется в состав армии без привязки ко взводу.
		/// Если toArmyComposition = false и EditMode == Units, юнит вставляется во взвод первого
		/// выделенного объекта (сам взвод или взвод выделенного юнита).
		/// </summary>
		/// <param name="toArmyComposition">
		///		если true, юнит вставляется в состав армии без привязки ко взводу.
		/// </param>
		/// <param name="mission">
		///		Mission, к которой принадлежит вставляемый юнит
		/// </param>
		/// <returns>
		///		OK при успешной вставке во взвод, иначе код ошибки.
		/// </returns>
		public UNIT_TO_INSERT_RESULT InsertUnitToInsert(bool toArmyComposition, Mission mission)
		{
			// The unit is checked before the mission, so with neither set the result is
			// ERR_NO_UNIT.
			if (_unitToInsert == null) return UNIT_TO_INSERT_RESULT.ERR_NO_UNIT;
			if (mission == null) return UNIT_TO_INSERT_RESULT.ERR_NO_MISSION;
			// This path ignores the selection and the edit mode, adds directly rather than through
			// the command environment, leaves Modified unset and falls through to OK.
			if (toArmyComposition)
			{
				mission.ArmyComposition.AddUnit(_unitToInsert.Clone(mission));
			}
			else
			{
				if (_editMode == EditMode.Units)
				{
					if (_selectedItems.Count <= 0)
						return UNIT_TO_INSERT_RESULT.ERR_NO_GROUP_TO_INSERT;

					MissionGroup group = null;
					// Only the first selected item picks the group; for a selection of unit A in
					// group G followed by group H, the unit goes into G.
					object item = _selectedItems[0];
					if (item is MissionGroup)
						group = (MissionGroup)item;
					else if (item is MissionUnit)
						group = ((MissionUnit)item).OwnerGroup;
					else 
						return UNIT_TO_INSERT_RESULT.ERR_NO_GROUP_TO_INSERT;

					if (group.CanAddUnit(_unitToInsert))
					{
						// A clone is inserted, so the candidate stays available for further
						// inserts at other places.
						Command_AddUnitToGroup command = new Command_AddUnitToGroup(group, _unitToInsert.Clone(mission));
						Root.Instance.CmdEnv.Do(command, true);
						mission.Modified = true;
						return UNIT_TO_INSERT_RESULT.OK;
					}
					else
					{
						return UNIT_TO_INSERT_RESULT.ERR_GROUP_TO_INSERT_IS_FULL;
					}
				}
				else
				{
					return UNIT_TO_INSERT_RESULT.ERR_BAD_MODE;
				}
			}
			return UNIT_TO_INSERT_RESULT.OK;
		}

		object _dragObject;
		public object DragObject
		{
			get
			{
				return _dragObject;
			}
			set
			{
				// The event fires only when the stored reference actually changes; assigning the
				// same object again is silent.
				var prev = _dragObject;
				_dragObject = value;

				if (DragObjectChanged != null && !object.ReferenceEquals(_dragObject, prev))
					DragObjectChanged(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Pending-change flag set by every mutation and cleared only by NotifySelectionChanged.
		/// </summary>
		bool _notifySelChanged;

		// формация выделения. когда выделяем разрозненные юниты, образуем временную группу
		readonly Formation _formation;
		public Formation Formation
		{
			get { return _formation; }
		}

		private Selection()
		{
			// The formation receives this selection at construction; its membership is kept in
			// step by Add, Remove and ClearSelection.
			_formation = new Formation(this);
		}

		public void ClearAll()
		{
			ClearSelection();
			// Disposes the candidate directly, so unlike setting UnitToInsert to null no
			// UnitToInsertChanged is raised.
			if (_unitToInsert != null)
			{
				_unitToInsert.Dispose();
				_unitToInsert = null;
			}
		}

		/// <summary>удаляем всё выделение</summary>
		public void ClearSelection()
		{
			// A copy is taken because the list is emptied before the items are told they are
			// deselected; any Contains check made during Select(false) therefore already sees an
			// empty selection.
			ArrayList temp = new ArrayList(_selectedItems);

			_selectedItems.Clear(); 
			// The flag is set even when nothing was selected, so the next NotifySelectionChanged
			// still fires.
			_notifySelChanged = true; 

			foreach (object o in temp)
				if (o is ISelectable)
					((ISelectable)o).Select(false);

			_formation.Clear();
		}

		/// <summary>количество выделенных объектов</summary>
		public int Count
		{
			get { return _selectedItems.Count; }
		}

		public object First
		{
			get { return _selectedItems.Count > 0 ? _selectedItems[0] : null; }
		}

		/// <summary>добавляем элемент к выделению</summary>
		public void Add(object item)
		{
			// Null and already-selected items are ignored without marking a change.
			if (item != null && !_selectedItems.Contains(item))
			{
				_selectedItems.Add(item);
				_notifySelChanged = true;

				if (item is ISelectable)
					((ISelectable)item).Select(true);

				if (item is IViewDraggable)
					_formation.Add((IViewDraggable)item);
			}
		}

		/// <summary>удаляем элемент из выделения</summary>
		public void Remove(object obj)
		{
			// The flag is set and Select(false) is called even if obj was not in the selection.
			_selectedItems.Remove(obj);
			_notifySelChanged = true;

			if (obj is ISelectable)
				((ISelectable)obj).Select(false);

			if (obj is IViewDraggable)
				_formation.Remove((IViewDraggable)obj);
		}

		/// <summary>удаляем всё выделение и указанный элемент выделяем</summary>
		public void Set(object obj)
		{
			// Set(null) just clears the selection, because Add ignores null.
			ClearSelection();
			Add(obj);
		}

		public void NotifySelectionChanged(eUpdateViewAction updateFlags)
		{
			// Several changes between calls collapse into one event carrying these flags; the flag
			// is reset even when there are no subscribers.
			if (_notifySelChanged)
			{
				if (SelectionChanged != null) SelectionChanged(updateFlags);
				_notifySelChanged = false;
			}
		}

		/// <summary>
		/// Square of side 2r centred on the point; for (10, 20, 5) it gives x 5, y 15, width 10,
		/// height 10.
		/// </summary>
		public static RectangleF GetWorldRect(float xWorld, float yWorld, float rWorld)
		{
			return new RectangleF(
				(float)(xWorld - rWorld),
				(float)(yWorld - rWorld),
				(float)(2.0f * rWorld),
				(float)(2.0f * rWorld));
		}

		public IList<IViewDraggable> CalcDraggableObjects(MissionRenderFlags flags, Mission mission)
		{
			// List order is the order of addition: sounds, effects, mode-specific items, then the
			// formation last; a null mission yields an empty list.
			List<IViewDraggable> result = new List<IViewDraggable>(256);
			if (mission == null) return result;

			// Sounds
			if (flags.Sounds)
				foreach (MissionEditor.Objects.Sounds.MissionSound sound in mission.Sounds)
					result.Add(sound);

			// Effects
			if (flags.Effects)
				foreach (MissionEditor.Objects.Effects.MissionEffect effect in mission.Effects)
					result.Add(effect);

			switch (_editMode)
			{
				case EditMode.Units:
					#region EditMode.Units
					// First selector pass: azimuth draggers for selected units and visible
					// placeholders, added ahead of the objects themselves.
					if (flags.Selectors)
					{
						if (flags.Units)
						{
							// units
							foreach (MissionUnit unit in mission.AllUnitsEnumerator)
								if (unit.IsSelected())
									result.Add(new UnitAzimuthDragger(unit));
							
							// net army units
							if (mission.MPType != Mission.eMPType.none && Mission.ALLOW_NET_ARMY_COMPOSITION)
								foreach (MissionArmy army in mission.Armies)
									if (army != null && army.getMPArmyComposition() != null && army.getMPArmyComposition().Reserves != null)
										foreach (MissionUnit unit in army.getMPArmyComposition().Reserves.Army.AllUnitsEnumerator)
											if (unit.IsSelected())
												result.Add(new UnitAzimuthDragger(unit));
						}

						// net army units outside the groups
						if (mission.MPType != Mission.eMPType.none && Mission.ALLOW_NET_ARMY_COMPOSITION)
						{
							foreach (MissionArmy army in mission.Armies)
								if (army != null && army.getMPArmyComposition() != null && army.getMPArmyComposition().Reserves != null)
									foreach (Placeholder holder in army.getMPArmyComposition().Reserves.Placeholders)
										if (holder.Visible)
											result.Add(new UnitAzimuthDragger(holder));
						}
						else
						{
							// placeholders outside the groups
							foreach (Placeholder holder in mission.ArmyComposition.Reserves.Placeholders)
								if (holder.Visible)
									result.Add(new UnitAzimuthDragger(holder));
						}

						// placeholders in support groups
						foreach (MissionArmy army in mission.Armies)
							foreach (MissionGroup group in army.Groups)
								if (group.SupportGroup)
									foreach (Placeholder holder in group.GroupPlaceholders)
										if (holder.Visible)
											result.Add(new UnitAzimuthDragger(holder));
					}

					// support units
					if (flags.Supports)
						foreach (Support support in mission.Supports)
							if (support.Visible && support.SupportPreset != null)
								result.Add(support);

					// Only visible units are added; selection is not required here, unlike the
					// azimuth draggers above.
					if (flags.Units)
					{
						// units
						foreach (MissionUnit unit in mission.AllUnits)
							if (unit.Visible)
								result.Add(unit);

						// net army units
						if (mission.MPType != Mission.eMPType.none && Mission.ALLOW_NET_ARMY_COMPOSITION)
							foreach (MissionArmy army in mission.Armies)
								if (army != null && army.getMPArmyComposition() != null && army.getMPArmyComposition().Reserves != null)
									foreach (MissionUnit unit in army.getMPArmyComposition().Reserves.Army.AllUnitsEnumerator)
										if (unit.Visible)
											result.Add(unit);
					}

					// Second selector pass adds the placeholders themselves through
					// addPlaceholder, which also brings in visible detachment children with their
					// draggers.
					if (flags.Selectors)
					{
						// net army units outside the groups
						if (mission.MPType != Mission.eMPType.none && Mission.ALLOW_NET_ARMY_COMPOSITION)
						{
							foreach (MissionArmy army in mission.Armies)
								if (army != null && army.getMPArmyComposition() != null && army.getMPArmyComposition().Reserves != null)
									foreach (Placeholder holder in army.getMPArmyComposition().Reserves.Placeholders)
										addPlaceholder(result, holder);
						}
						else
						{
							// placeholders outside the groups
							foreach (Placeholder holder in mission.ArmyComposition.Reserves.Placeholders)
								addPlaceholder(result, holder);
						}

						// placeholders in support groups
						foreach (MissionArmy army in mission.Armies)
							foreach (MissionGroup group in army.Groups)
								if (group.SupportGroup)
									foreach (Placeholder placeholder in group.GroupPlaceholders)
										addPlaceholder(result, placeholder);
					}

					// просто точки для показа маркеров
					if (flags.MPPlaces && mission.MPType != Mission.eMPType.none) 
					{
						// A place contributes both its position and target points, and only when
						// both exist and the place is visible.
						NetSpawn sp = mission.NetSpawn;
						foreach (MPArea area in sp.Areas) 
						  foreach (MPPlace place in area.MPPlaces.DeplPlaces) 
							if (place.Visible && place.Pos != null && place.Target != null) 
							{
							  result.Add(place.Pos);
							  result.Add(place.Target);
							}
					}
					#endregion // EditMode.Units
					break;

				// In Rects mode only visible points are added, though sounds and effects from
				// above stay in the list.
				case EditMode.Rects:
					#region EditMode.Rects
					// добавляем точки-инкрементаторы
					foreach (MissionPoint p in mission.Points)
						if (p.Visible)
							result.Add(p);
					#endregion // EditMode.Rects
					break;

				default:
					break; // no such mode
			}

			// array formation
			if (flags.Formation && _formation.Count > 0)
				result.Add(_formation);

			// The formation is appended only when flags.Formation is set and it has members.
			return result;
		}

		/// <summary>
		/// Subclasses match too, because IsInstanceOfType is used; a new list is returned in
		/// selection order.
		/// </summary>
		public IList GetSelectedByType(Type type)
		{
			ArrayList arrayList = new ArrayList();
			foreach (object o in _selectedItems)
			{
				if (type.IsInstanceOfType(o))
				{
					arrayList.Add(o);
				}
			}
			return arrayList;
		}

		/// <summary>
		/// Returns the earliest selected match, or null when none matches.
		/// </summary>
		public object GetFirstSelectedByType(Type type)
		{
			object res = null;
			foreach (object o in _selectedItems)
			{
				if (type.IsInstanceOfType(o))
				{
					res = o;
					break;
				}
			}
			return res;
		}

		public IEnumerator GetEnumerator()
		{
			// Enumerates the live list, so changing the selection while enumerating makes the
			// ArrayList enumerator throw.
			return _selectedItems.GetEnumerator();
		}

		public bool IsEmpty()
		{
			return _selectedItems.Count == 0;
		}

		public bool Contains(object obj)
		{
			return _selectedItems.Contains(obj);
		}

		public object[] Tags
		{
			get
			{
				// Same length and order as the selection; objects implementing IPropertyGridView
				// are replaced by what GetPropertyGridView returns, others are kept as they are.
				object[] array = new object[_selectedItems.Count];
				for (int i = 0; i < _selectedItems.Count; i++)
				{
					object o = _selectedItems[i];
					if (o is IPropertyGridView)
					{
						// заменяем объект на тэг, если это IPropertyGridView
						o = ((IPropertyGridView)o).GetPropertyGridView();
					}
					array[i] = o;
				}
				return array;
			}
		}

		#region IContextMenu Members
		public System.Windows.Forms.ContextMenu GetContextMenu()
		{
			// Returns null when disabled; with nothing selected, or one item that is not
			// IContextMenu, an empty menu is returned instead.
			if (!_options._enableContextMenu) return null;

			var menu = new ContextMenu();
			if (_selectedItems.Count == 1)
			{
				IContextMenu context = _selectedItems[0] as IContextMenu;
				if (context != null)
				{
					// A single selected IContextMenu supplies its own menu, whatever it returns.
					menu = context.GetContextMenu();
				}
			}
			else if (_selectedItems.Count > 1)
			{
				menu = new ContextMenu();

				var removeAllMenuItem = new MenuItem("Remove Selected");
				removeAllMenuItem.Click += OnRemoveAll;
				removeAllMenuItem.Shortcut = Shortcut.Del;

				menu.MenuItems.Add(removeAllMenuItem);
			}
			return menu;
		}

		/// <summary>
		/// Deletion is expressed as the inverse of the matching add command; PlaceholderHuman and
		/// any unlisted type give null, and the caller skips them.
		/// </summary>
		private ICommand CreateDeleteCommand(Object Tag, Mission mission)
		{
			if (mission == null) return null;

			ICommand cmd = null;
			if (Tag is MissionUnit)
			{
				cmd = new Command_RemoveUnitFromGroup(Tag as MissionUnit);
			}
			else if (Tag is MissionRect)
			{
				cmd = new CommandInversed(new Command_MissionAddRect(mission, Tag as MissionRect));
			}
			else if (Tag is MissionPoint)
			{
				cmd = new CommandInversed(new Command_MissionAddPoint(mission, Tag as MissionPoint));
			}
			else if (Tag is Placeholder && !(Tag is PlaceholderHuman))
			{
				cmd = new CommandInversed(new Command_MissionAddPlaceholder(mission, Tag as Placeholder));
			}
			else if (Tag is MissionEditor.Objects.Sounds.MissionSound)
			{
				cmd = new CommandInversed(new Command_AddSound(mission.Sounds, Tag as MissionEditor.Objects.Sounds.MissionSound));
			}
			else if (Tag is MissionEditor.Objects.Effects.MissionEffect)
			{
				cmd = new CommandInversed(new Command_AddEffect(Tag as MissionEditor.Objects.Effects.MissionEffect));
			}

			return cmd;
		}

		private void OnRemoveAll(object sender, EventArgs e)
		{
			// Uses the mission from MissionSDI, not one passed in, and returns without action when
			// there is none.
			Mission mission = MissionSDI.Mission;
			if (mission != null && _selectedItems.Count > 0)
			{
				// The macro gets the selection count, but only the non-null delete commands are
				// added, and nothing runs if none were created.
				MacroCommand cmd = new Command_SelectionRemoveAll(mission, _selectedItems.Count);
				foreach (object Tag in _selectedItems)
				{
					ICommand c = CreateDeleteCommand(Tag, mission);
					if (c != null)
						cmd.Add(c);
				}
				if (!cmd.IsEmpty)
					Root.Instance.CmdEnv.Do(cmd, true);
			}
		}
		#endregion

		public void GetAllDraggableFromSelection(List<IViewDraggable> result)
		{
			// Fills the caller's list after clearing it, so the caller can reuse one list across
			// calls.
			result.Clear();

			foreach (object obj in _selectedItems)
				if (obj is IViewDraggable)
					result.Add((IViewDraggable)obj);
		}

		// put placeholder auxiliary actions to a new list
		private void addPlaceholder(IList<IViewDraggable> list, Placeholder placeholder) 
		{
			// A hidden placeholder hides its children too; each visible child of a detachment adds
			// both itself and an azimuth dragger.
			if (placeholder.Visible) 
			{
				list.Add(placeholder);
				
				if (placeholder is PlaceholderDetachment) 
				{
					foreach (Placeholder child in ((PlaceholderDetachment)placeholder).Children) 
					{
						if (child.Visible) 
						{
							list.Add(child);
							list.Add(new UnitAzimuthDragger(child));
						}
					}
				}
			}
		}

		// cursor world position support
		private PointF _curMousePos;
		public PointF CurWorldMousePos { get { return _curMousePos; } }

		private bool _curMousePosValid = false;
		public bool curMousePosValid { get { return _curMousePosValid; } }

		public void SetCurMousePos(PointF pos, bool valid) 
		{ 
			_curMousePos = pos;
			_curMousePosValid = valid;
			// The candidate follows the cursor only while the position is valid; an invalid
			// position is still stored, but flagged as invalid.
			if (valid && UnitToInsert != null)
			{
				UnitToInsert.Point.Value = _curMousePos;
			}
		}
	}
}
