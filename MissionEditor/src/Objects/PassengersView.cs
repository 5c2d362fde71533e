/*
 * Shows a unit's passenger slot as a tree node with a context menu, and lets it take pasted data.
 * The menu can paste a detachment group or unit from the clipboard, pick a passenger group from
 * the unit's variants, and copy, cut or go to the current passenger group. PasteInfo decodes the
 * clipboard, so the menu label, IsPasteAvailable and PasteData all read it the same way. Each
 * change ends by refreshing the selection or the document views so the tree shows the new
 * passengers.
 */
using System;
using System.Windows.Forms;
using Editor;
using MissionEditor.EditorLogic;

namespace MissionEditor.Objects
{
    public class PassengersView : IContextMenu, IPasteTarget, ITreeNodeTitle
    {
		private MissionUnit _unit;

		public PassengersView(MissionUnit unit)
        {
            _unit = unit;
        }

		public ContextMenu GetContextMenu()
		{
			ContextMenu cm = new ContextMenu();

			if (_unit.CanSetPassengers())
			{
				MenuItem mi;

				mi = new MenuItem("Paste ");
				mi.Click += new EventHandler(OnPaste);
				mi.Shortcut = Shortcut.CtrlV;

				PasteInfo pi = new PasteInfo(Clipboard.GetDataObject());
				mi.Enabled = pi.IsNotEmpty();

				if (pi._group != null)
				{
					mi.Text += "Group [" + pi._group.Name + "]";
				}
				else if (pi._unit != null)
				{
					mi.Text += "Detachment [" + pi._unit.Name + "]";
				}

				// This final enabled state requires CanSetPassengers and, when a single unit is on
				// the clipboard, that any existing passenger group accepts it.
				mi.Enabled = IsPasteAvailable(Clipboard.GetDataObject());
				cm.MenuItems.Add(mi);

				System.Collections.IList passengerVariants = _unit.GetVariants_Passengers();

				mi = new MenuItem("Set Passengers ");
				mi.Enabled = false;

				MenuItem mi2;
				// A "none" entry tagged with null appears only when passengers exist, so
				// OnSetPassengers can clear the group.
				if (_unit.PassengerGroup != null)
				{
					mi2 = new MenuItemWithTag("none", null);
					mi2.Click += new EventHandler(OnSetPassengers);
					mi.MenuItems.Add(mi2);
					mi.Enabled = true;
				}

				foreach (object o in passengerVariants)
				{
					MissionGroup vg = o as MissionGroup;
					if (vg != null)
					{
						mi2 = new MenuItemWithTag(vg.Name, vg);
						mi2.Click += new EventHandler(OnSetPassengers);
						mi.MenuItems.Add(mi2);
						mi.Enabled = _unit.CanSetPassengers();
					}
				}
				cm.MenuItems.Add(mi);
                
				if (_unit.PassengerGroup != null)
				{
					mi = new MenuItem("Copy Passenger Group");
					mi.Click += new EventHandler(_unit.PassengerGroup.OnCopy);
					mi.Shortcut = Shortcut.CtrlC;
					cm.MenuItems.Add(mi);

					mi = new MenuItem("Cut Passenger Group");
					mi.Click += new EventHandler(_unit.PassengerGroup.OnCut);
					mi.Shortcut = Shortcut.CtrlX;
					cm.MenuItems.Add(mi);

					mi = new MenuItem("Go to passengers");		
					mi.Click+=new EventHandler(_unit.OnGoToPassengers);
					cm.MenuItems.Add(mi);
				}
			}

			return cm;
		}

		private void OnPaste(object sender, EventArgs e)
		{
			PasteData(Clipboard.GetDataObject(), DragDropEffects.Copy, new DnDContext());
		}

		private void OnSetPassengers(object sender, EventArgs e)
		{
			MenuItemWithTag miwt = sender as MenuItemWithTag;
			if (miwt != null)
			{
				// The "none" entry carries a null tag, so passengers becomes null and the unit is
				// left without passengers.
				MissionGroup passengers = miwt.Tag as MissionGroup;
				MissionGroup prevPassengers = _unit.PassengerGroup;

				_unit.PassengerGroup = passengers;

				// The replaced group is handed back to the owner army so it stays in the mission.
				// The last check skips this if the setter did not actually change the group.
				if (prevPassengers != null && prevPassengers != passengers && _unit.PassengerGroup != prevPassengers)
				{
					_unit.OwnerGroup.Army.AddGroup(prevPassengers);
				}

	            Selection.Instance.Set(_unit);
    	        Selection.Instance.NotifySelectionChanged(eUpdateViewAction.AddDeleteGroups);
			}
		}

		/// <summary>
		/// Decodes clipboard data into at most one field. A detachment group is checked first, and
		/// a detachment unit is read only when no detachment group is there.
		/// </summary>
		struct PasteInfo
		{
			public readonly MissionGroup _group;
			public readonly MissionUnit _unit;

			public PasteInfo(IDataObject dataObject)
			{
				MissionGroup mg = null;
				MissionUnit mu = null;
				
				MissionGroup data = ClipboardHelper.GetData(dataObject, typeof(MissionGroup)) as MissionGroup;
				if (data != null && data.isDetachmentGroup())
				{
					mg = data;
				}
				else 
				{
					MissionUnit data2 = ClipboardHelper.GetData(dataObject, typeof(MissionUnit)) as MissionUnit;
					if (data2 != null && data2.IsDetachment())
					{
						mu = data2;
					}
				}

				_group = mg;
				_unit = mu;
			}

			public bool IsNotEmpty()
			{
				return _group != null || _unit != null;
			}
		}

		public bool IsPasteAvailable(IDataObject dataObject)
		{

			bool result = false;

			PasteInfo pi = new PasteInfo(dataObject);
			if (pi.IsNotEmpty() && _unit.CanSetPassengers())
			{
				result = true;
				// A group paste replaces the whole passenger group, and with no existing group a
				// new one is created. So only a unit added to an existing group must pass
				// CanAddUnit.
				if (pi._unit != null && _unit.PassengerGroup != null)
				{
					result = _unit.PassengerGroup.CanAddUnit(pi._unit);
				}
			}

			return result;
		}

		public void PasteData(IDataObject dataObject, DragDropEffects action, DnDContext context)
		{
			PasteInfo pi = new PasteInfo(dataObject);
			if (pi._group != null)
			{
				// The pasted group becomes a deep copy for this unit's mission and is taken out of
				// sleep.
				_unit.PassengerGroup = pi._group.DeepCopy(_unit.Mission);
				_unit.PassengerGroup.SetSleep(false);
			}
			else if (pi._unit != null)
			{
				// A single unit needs a container, so an empty group is first created in the
				// owner's army.
				if (_unit.PassengerGroup == null)
				{
					_unit.PassengerGroup = _unit.OwnerGroup.Army.NewGroup();
				}

				MissionUnit mu = pi._unit.DeepCopy(_unit.Mission);
				_unit.PassengerGroup.AddUnit(mu);
			}

			DocumentManager.Instance.UpdateViews(_unit, UpdateViewArgs.UpdateTree);
		}

		public string GetTreeNodeTitle()
		{
			string title = "passengers";
			// Gives "passengers" alone, or, for example, "passengers: Alpha" when a group named
			// Alpha is set.
			if (_unit != null && _unit.PassengerGroup != null)
			{
				title = title + ": " + _unit.PassengerGroup.Name;
			}
			return title;
		}

    }
}
