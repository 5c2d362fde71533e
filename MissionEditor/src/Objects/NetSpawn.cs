/*
 * Holds the multiplayer spawn areas of a mission and passes queries and link removals on to each
 * area. Adding or removing an area goes through the editor's command environment, and a removal is
 * the add command run inversed. The class also builds the tree node and context menu for the
 * areas, reads and writes them as child "area" elements, and reports problems through verify.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Editor;
using Editor.CommonInterfaces;
using Editor.Xml;

namespace MissionEditor.Objects
{
  public class NetSpawn : IContextMenu, IGetTreeNode, IXmlObject, IVerifiable
  {
    private readonly Mission _owner;

    private readonly IList<MPArea> _areas = new List<MPArea>();

    public NetSpawn(Mission _owner)
    {
      this._owner = _owner;
    }

    [System.ComponentModel.Browsable(false)]
    public Mission Mission
    {
      get
      {
        return _owner;
      }
    }

    [System.ComponentModel.Browsable(false)]
    public IList<MPArea> Areas
    {
      get
      {
        return _areas;
      }
    }

    /// <summary>
    /// Returns true as soon as any area reports a link to the point, skipping the given place, and
    /// returns false when there are no areas.
    /// </summary>
    public bool ContainsLinkToPoint(MissionPoint point, MPPlace exceptFor)
    {
      foreach (MPArea area in _areas)
      {
        if (area.ContainsLinkToPoint(point, exceptFor))
        {
          return true;
        }
      }
      return false;
    }

    public bool ContainsLinkToArmy(MissionArmy army, MPArmyLink exceptFor)
    {
      foreach (MPArea area in _areas)
      {
        if (area.ContainsLinkToArmy(army, exceptFor))
        {
          return true;
        }
      }
      return false;
    }

    public MPArea AddArea()
    {
      const string prefix = "Area";
      int number = 1;
      string name;
      // Tries Area1, Area2 and so on until hasName finds no clash, comparing names without regard
      // to case; with Area1 and Area2 taken, the new area is Area3.
      do
      {
        name = prefix + number++;
      } while (hasName(name));

      var area = new MPArea(this, name);
      // The area is not added to _areas here; the command receives it, and the same object is
      // returned.
      Editor.Root.Instance.CmdEnv.Do(new EditorLogic.Commands.Command_ArmyNetSpawnAddArea(this, area), true);

      return area;
    }

    public void RemoveArea(MPArea area)
    {
      Editor.Root.Instance.CmdEnv.DoInversed(new EditorLogic.Commands.Command_ArmyNetSpawnAddArea(this, area), true);
    }

    internal void RemoveLinksToPoint(MissionPoint point, IDictionary<MPPlace, int> result)
    {
      foreach (MPArea area in _areas)
      {
        area.MPPlaces.RemoveLinksToPoint(point, result);
      }
    }

    internal MPArmyLink RemoveLinksToArmy(MissionArmy army)
    {
      foreach (MPArea area in _areas)
      {
        // Stops at the first area that yields a removed link and returns that link, so later areas
        // are not searched.
        MPArmyLink link = area.MPArmyLinks.RemoveLinksToArmy(army);
        if (link != null)
        {
          return link;
        }
      }
      return null;
    }

    #region IGetTreeNode Members

    public TreeNode GetTreeNode()
    {
      var node = new TreeNode("NetSpawn") {Tag = this, Checked = true};
    	foreach (MPArea area in _areas)
      {
        var areaNode = area.GetTreeNode();
        node.Nodes.Add(areaNode);
      }
      return node;
    }
    #endregion

    #region IContextMenu Members

    public ContextMenu GetContextMenu()
    {
      var menu = new ContextMenu();
      var addArea = new MenuItem("Add New Area");
      addArea.Click += OnAddNewArea;
      addArea.Shortcut = Shortcut.Ins;

      menu.MenuItems.Add(addArea);

      return menu;
    }

    #endregion

    #region internal

    internal void OnAddNewArea(object sender, EventArgs e)
    {
      AddArea();
    }

    #endregion

    #region Private instnace methods
    private bool hasName(string name)
    {
      foreach (MPArea area in _areas)
      {
        if (area.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
        {
          return true;
        }
      }
      return false;
    }
    #endregion

		public void verify(StringBuilder result)
    {
      if (_areas.Count <= 0)
      {
        result.AppendLine("NetSpawn does not have area places");
      }
      else
      {
				foreach (MPArea area in _areas)
        {
          area.verify(result);
        }
      }

			// Spawn capacity is the total of deployment places across all areas; for example,
			// areas with 3 and 2 places give 5, so a MaxPlayers of 6 is reported.
			int count = 0;
			foreach (MPArea area in _areas)
			{
				count += area.MPPlaces.DeplPlaces.Count;
			}
			if (_owner.MaxPlayers > count)
			{
				result.AppendLine("MaxPlayers = " + _owner.MaxPlayers + " > number of spawn points = " + count);
			}
		}

    #region IXmlSerializer Members

    public void LoadFromXml(System.Xml.XmlElement node)
    {
      // Existing areas are cleared first, so loading replaces them rather than merging. Each area
      // is built with an empty name before its own LoadFromXml reads its element.
      _areas.Clear();
      var areaNodes = Xml.GetChildElementsByName(node, "area");
      foreach (System.Xml.XmlElement areaNode in areaNodes)
      {
        var area = new MPArea(this, "");
        area.LoadFromXml(areaNode);
        _areas.Add(area);
      }
    }

    public void SaveToXml(System.Xml.XmlElement parentNode)
    {
      foreach (MPArea area in _areas)
      {
        var areaNode = Xml.CreateNode(parentNode, "area");
        area.SaveToXml(areaNode);
      }
    }
    #endregion
  }
}
