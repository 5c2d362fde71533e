/*
 * Holds a mission's reserves: a Placeholders collection and a MissionArmy whose groups are the
 * reserve units. XML loading and saving go through both parts, but the army is written only for
 * missions whose template type is NONE. Enumerating a Reserves object and building its tree node
 * both walk the army's groups, not the placeholders. The context menu and the paste target share
 * one rule for accepting clipboard data. A group on the clipboard takes priority over a unit, and
 * groups pass only if they are empty, vehicle groups or detachment groups. New reserve units are
 * each placed in their own fresh "ReservGroup".
 */
using System; 
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using MissionEditor.EditorLogic;
using MissionEditor.EditorLogic.Commands;
namespace MissionEditor.Objects
{
  public class Reserves : Editor.IXmlObject, IEnumerable, Editor.IContextMenu, Editor.IGetTreeNode, Editor.IPasteTarget
  {
    readonly Mission _mission;
    Placeholders _placeholders;
    /// <summary>
    /// Assigned only in the constructor, so Army, enumeration and paste all work on the same
    /// instance.
    /// </summary>
    MissionArmy _army;
    public Reserves(Mission mission)
    {
      _mission = mission;

      _placeholders = new Placeholders(_mission);
      _army = new MissionArmy(_mission, 0, false);
    }

    [System.ComponentModel.Browsable(false)]
    public MissionArmy Army
    {
      get { return _army; }
    }

    [System.ComponentModel.Browsable(false)]
    public Placeholders Placeholders
    {
      get { return _placeholders; }
    }

    [System.ComponentModel.Browsable(false)]
    public IList<Placeholder> PlaceholdersAll
    {
      // Flattens the tree one level. For example, [A (detachment with h1, h2), B] gives [A, h1,
      // h2, B]. Children are cast to PlaceholderHuman as they are read.
      get
      {
        List<Placeholder> ret = new List<Placeholder>();

        foreach (Placeholder ph in _placeholders)
        {
          ret.Add(ph);

          if (ph is PlaceholderDetachment)
          {
            PlaceholderDetachment phDetachment = ph as PlaceholderDetachment;

            foreach (PlaceholderHuman logic in phDetachment.Children)
            {
              ret.Add(logic);
            }
          }
        }

        return ret;
      }
    }


    public void LoadFromXml(XmlElement node)
    {
      // Placeholders come from a child element, while the army reads straight from the given node.
      XmlElement xmlPlaceholders = Editor.Xml.Xml.GetXmlElement(node, "Placeholders");
      _placeholders.LoadFromXml(xmlPlaceholders);

      _army.LoadFromXml(node);      
    }

    public void SaveToXml(System.Xml.XmlElement parentNode)
    {
      XmlElement xmlPlaceholders = Editor.Xml.Xml.CreateNode(parentNode, "Placeholders");
      _placeholders.SaveToXml(xmlPlaceholders);

      // For template missions only placeholders are saved, although LoadFromXml still asks the
      // army to read.
      if (Mission.TemplateType == Mission.MissionTemplateType.NONE)
      {
        _army.SaveToXml(parentNode);
      }
    }

    #region IEnumerable Members

    public IEnumerator GetEnumerator()
    {
      return _army.Groups.GetEnumerator();
    }

    #endregion
    #region IContextMenu Members

    public ContextMenu GetContextMenu()
    {
      ContextMenu menu = new ContextMenu();

      MenuItem miAdd = new MenuItem("AddUnit");
      miAdd.Click += new EventHandler(OnAddUnit);
      miAdd.Shortcut = Shortcut.Ins;
      menu.MenuItems.Add(miAdd);

      miAdd = new MenuItem("AddGroup");
      miAdd.Click += new EventHandler(_army.OnAddGroup);
      menu.MenuItems.Add(miAdd);

      // The paste item starts disabled and is enabled only when the clipboard holds a group or
      // unit that passes CanAddGroup or CanAddUnit.
      miAdd = new MenuItem("Paste ");
      miAdd.Shortcut = Shortcut.CtrlV;
      miAdd.Enabled = false;

      MissionGroup group = Editor.ClipboardHelper.GetData(typeof(MissionGroup)) as MissionGroup;
      if (group != null)
      {
        miAdd.Click += new EventHandler(_army.OnPasteGroup);
        miAdd.Text += " [" + group.Name + "]";
        miAdd.Enabled = CanAddGroup(group);
      }
      else
      {
        MissionUnit unit = Editor.ClipboardHelper.GetData(typeof(MissionUnit)) as MissionUnit;
        if (unit != null)
        {
          miAdd.Click += new EventHandler(_army.OnPasteUnit);
          miAdd.Text += " [" + unit.Name + "]";
          miAdd.Enabled = CanAddUnit(unit);
        }
      }

      menu.MenuItems.Add(miAdd);



      return menu;
    }

    void OnAddUnit(object sender, EventArgs e)
    {
      MissionGroup newGroup = new MissionGroup(_mission);
      newGroup.Name = "ReservGroup";

      // The group is added through the command environment, and the object returned by Do is used
      // from then on. The unit itself is then added directly, not as a command.
      newGroup = (MissionGroup)Editor.Root.Instance.CmdEnv.Do(new Command_ArmyAddGroup(_army,
        newGroup), true);
      MissionUnit newUnit = newGroup.NewUnit();
      newGroup.AddUnit(newUnit);

      // Selecting the new unit with Update_ForceSelect makes the views show it.
      Selection.Instance.Set(newUnit);
      Selection.Instance.NotifySelectionChanged(Editor.eUpdateViewAction.Update_ForceSelect);
    }

    public void AddUnit(MissionUnit unit)
    {
      MissionGroup newGroup = new MissionGroup(_mission);
      newGroup.Name = "ReservGroup";

      // Unlike OnAddUnit, here the group is added directly and only the unit insertion goes
      // through a command.
      _army.AddGroup(newGroup);
      Editor.Root.Instance.CmdEnv.Do(new Command_AddUnitToGroup(newGroup, unit), true);
    }

    #endregion
    
    #region IGetTreeNode Members

    public TreeNode GetTreeNode()
    {
      TreeNode node = new TreeNode("Reserves");
      node.Tag = this;
      node.Checked = true;

      foreach (MissionGroup group in Army.Groups)
      {
        node.Nodes.Add(group.GetTreeNode());
      }

      return node;
    }

    #endregion

    #region IPasteTarget Members

    public bool IsPasteAvailable(IDataObject dataObject)
    {
      bool ret;

      // If neither a group nor a unit is present, unit is null and CanAddUnit returns false.
      MissionGroup group = Editor.ClipboardHelper.GetData(dataObject, typeof(MissionGroup)) as MissionGroup;
      if (group != null)
      {
        ret = CanAddGroup(group);
      }
      else
      {
        MissionUnit unit =  Editor.ClipboardHelper.GetData(dataObject, typeof(MissionUnit)) as MissionUnit;
        ret = CanAddUnit(unit);
      }

      return ret;
    }

    public void PasteData(IDataObject dataObject, DragDropEffects action, Editor.DnDContext context)
    {
      // The army does the paste itself. A pasted group is then woken with SetSleep(false) before
      // the mission's views are refreshed.
      object tmp = _army._PasteData(dataObject, action, context);
      MissionGroup group = tmp as MissionGroup;
      if (group != null)
      {
        group.SetSleep(false);
      }

      Editor.DocumentManager.Instance.UpdateViews(_army.Mission);
    }

    bool CanAddGroup(MissionGroup group)
    {
      bool res = false;

      if (group != null)
      {
        // A group that has units but is neither a vehicle nor a detachment group is refused.
        if ((group.Units.Count == 0) || group.isVehicleGroup() || group.isDetachmentGroup())
        {
          res = true;
        }
      }

      return res;
    }

    bool CanAddUnit(MissionUnit unit)
    {
      return (unit != null);
    }

    #endregion
  }
}
