/*
 * Represents the army deployment node of a mission: it offers a context menu for adding groups and
 * units, and it acts as a paste target for groups and units taken from the clipboard or a drag and
 * drop. The target army is the player army captured at construction. It is the mission's currently
 * selected multiplayer army instead when the mission is a multiplayer one and net army composition
 * is allowed. A pasted group may hold at most one unit, and a single-unit group must be a vehicle
 * or detachment group.
 */
using System;
using System.Windows.Forms;
using Editor;
using Editor.Commands;

namespace MissionEditor.Objects
{
  public class Deployment : IContextMenu, IPasteTarget
  {
    private readonly Mission _mission;
    private MissionArmy _army;

    public Deployment(Mission mission)
    {
      _mission = mission;
      // The player army is read once here and used for single-player menus and pastes.
      _army = _mission.PlayerArmy;
    }

    [System.ComponentModel.Browsable(true)]
    public int CostSumm
    {
      get
      {
        // Cost is taken from the selected multiplayer army even in single-player mode, and is 0
        // when no army is selected.
        var army = _mission.getMPSelectedArmy();
        if (army == null)
        {
          return 0;
        }
        return army.GetSumCost();
      }
    }

    #region IContextMenu Members

    public ContextMenu GetContextMenu()
    {
      var menu = new ContextMenu();

      MissionArmy army = (_mission.MPType == Mission.eMPType.none || !Mission.ALLOW_NET_ARMY_COMPOSITION) ? _army : _mission.getMPSelectedArmy();

      if (army == null)
      {
        return menu;
      }

      var prefix = "[" + army.Name + "] ";

      var addNewGroup = new MenuItem(prefix + "Add New Group");
      addNewGroup.Click += army.OnAddGroup;
      addNewGroup.Shortcut = Shortcut.Ins;
      menu.MenuItems.Add(addNewGroup);

      var addNewUnit = new MenuItem(prefix + "Add New Unit");
      addNewUnit.Click += army.OnAddUnit;
      menu.MenuItems.Add(addNewUnit);

      AddPasteItemsToMenu(menu, prefix);

      return menu;
    }
    #endregion

    private void AddPasteItemsToMenu(ContextMenu menu, string pref)
    {
      var pasteItem = new MenuItem(pref + "Paste ");
      pasteItem.Shortcut = Shortcut.CtrlV;

      // A clipboard group takes precedence over a unit. OnPaste is attached only when one of them
      // is found, and the Enabled state is set separately by IsPasteAvailable.
      var data = Editor.ClipboardHelper.GetData(typeof(MissionGroup)) as MissionGroup;
      if (data != null)
      {
        pasteItem.Click += OnPaste;
        pasteItem.Text += " [" + data.Name + "]";
      }
      else
      {
        var data2 = Editor.ClipboardHelper.GetData(typeof(MissionUnit)) as MissionUnit;
        if (data2 != null)
        {
          pasteItem.Click += OnPaste;
          pasteItem.Text += " [" + data2.Name + "]";
        }
      }

      pasteItem.Enabled = IsPasteAvailable(Clipboard.GetDataObject());
      menu.MenuItems.Add(pasteItem);
    }

    private void OnPaste(object sender, EventArgs e)
    {
      PasteData(Clipboard.GetDataObject(), DragDropEffects.Copy, new DnDContext());
    }

    #region IPasteTarget Members

    public bool IsPasteAvailable(IDataObject dataObject)
    {
      var data = Editor.ClipboardHelper.GetData(dataObject, typeof(MissionGroup)) as MissionGroup;
      if (data != null)
      {
        return CanAddGroup(data);
      }
      var data2 = Editor.ClipboardHelper.GetData(dataObject, typeof(MissionUnit)) as MissionUnit;
      if (data2 != null)
      {
        return CanAddUnit(data2);
      }
      return false;
    }

    public void PasteData(IDataObject dataObject, DragDropEffects action, DnDContext context)
    {
      int oldID = -1;

      if (Mission.ALLOW_NET_ARMY_COMPOSITION)
      {
        // The selected army ID is saved so the selection can be switched to the army under the
        // drop node and then put back.
        oldID = _mission.SelectedArmyID;
        if (context != null)
        {
          MissionEditor.Forms.MissionEditorControl.upateMPSelectedArmy(context.UnderlyingTreeNode);
        }
      }

      MissionArmy army = (_mission.MPType == Mission.eMPType.none || !Mission.ALLOW_NET_ARMY_COMPOSITION) ? _army : _mission.getMPSelectedArmy();

      var group = (MissionGroup)Editor.ClipboardHelper.GetData(dataObject, typeof(MissionGroup));
      // If the data is a group that fails CanAddGroup, control falls to the else branch, which
      // tries the same data object as a unit.
      if (army != null && group != null && CanAddGroup(group))
      {
        MissionGroup pasteGroup = army.PasteGroup(group, action, context);
        if (pasteGroup != null)
        {
          pasteGroup.Sleep = false;
        }
      }
      else
      {
        var unit = (MissionUnit)Editor.ClipboardHelper.GetData(dataObject, typeof(MissionUnit));
        if (unit != null && army != null)
        {
          army.PasteUnit(unit);
        }
      }

      // The restore happens only when a context was passed, which is the case in which the
      // selection may have been switched.
      if (context != null && Mission.ALLOW_NET_ARMY_COMPOSITION)
      {
        _mission.SelectedArmyID = oldID;
      }

      DocumentManager.Instance.UpdateViews(_mission);
    }

    private bool CanAddGroup(MissionGroup group)
    {
      bool result = false;
      if (group != null)
      {
        // For example, an empty group passes, a one-unit group passes only if it is a vehicle or
        // detachment group, and a group of two or more units is rejected.
        if (group.Units.Count == 0 || group.Units.Count == 1)
        {
          if (group.Units.Count == 0 || group.isVehicleGroup() || group.isDetachmentGroup())
          {
            result = true;
          }
        }
      }
      return result;
    }

    private bool CanAddUnit(MissionUnit unit)
    {
      return (unit != null);
    }
    #endregion
  }
}
