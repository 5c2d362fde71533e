/*
 * Holds the ordered deployment places of the owning MPArea and exposes them to the editor's tree,
 * context menu, XML persistence and verification. Adding and removing go through the shared
 * command environment using the same add command, run forward or inversed, so both can be undone.
 * Point-link queries and removals are forwarded to each place. Loading replaces the whole list
 * from the 'deplplace' child elements, and saving writes one such element per place in list order.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Editor;
using Editor.CommonInterfaces;
using Editor.Xml;
using MissionEditor.EditorLogic.Commands;

#nullable enable

namespace MissionEditor.Objects
{
  public class MPPlaces : IContextMenu, IGetTreeNode, IXmlObject, IVerifiable
  {
    // владелец
    private readonly MPArea _areaOwner;
    /// <summary>
    /// Order matters here: the tree labels are numbered by position, and the saved XML keeps this
    /// order.
    /// </summary>
    private readonly IList<MPPlace> _deplPlaces = new List<MPPlace>();

    public MPPlaces (MPArea areaOwner) => _areaOwner = areaOwner;

    [Browsable (false)]
    public Mission Mission => _areaOwner.Mission;

    [Browsable (false)]
    public MPArea MPArea => _areaOwner;

    [Browsable (false)]
    public IList<MPPlace> DeplPlaces => _deplPlaces;


    /// <summary>
    /// Each place adds its own entries to result; this method only walks the list.
    /// </summary>
    internal void RemoveLinksToPoint (MissionPoint point, IDictionary<MPPlace, int> result)
    {
      foreach (MPPlace place in _deplPlaces)
      {
        place.RemovePlaceLinksToPoint (point, result);
      }
    }


    /// <summary>
    /// Stops at the first place that links to the point, and returns false for an empty list.
    /// </summary>
    protected bool ContainsLinkToPoint (MissionPoint point)
    {
      foreach (MPPlace place in _deplPlaces)
      {
        if (place.ContainsLinkToPoint (point))
        {
          return true;
        }
      }
      return false;
    }


    // IGetTreeNode Members
    public TreeNode GetTreeNode ()
    {
      TreeNode node = new TreeNode ("MPPlaces") {Tag = this, Checked = true};
      // Labels are 1-based positions. After the first of three places is removed, the other two
      // show as DeplPlace1 and DeplPlace2 when the tree is rebuilt.
      int i = 1;
      foreach (MPPlace p in _deplPlaces)
      {
        TreeNode subNode = new TreeNode ($"DeplPlace{i}") {Tag = p, Checked = true};
        node.Nodes.Add (subNode);
        i++;
      }
      return node;
    }

    // IContextMenu Members
    public ContextMenu GetContextMenu ()
    {
      ContextMenu menu = new ContextMenu ();

      MenuItem mnu = new MenuItem ("Add New DeplPlace");
      mnu.Click += OnAddDeplPlace;
      mnu.Shortcut = Shortcut.Ins;
      menu.MenuItems.Add (mnu);

      return menu;
    }

    internal void OnAddDeplPlace (object sender, System.EventArgs e) => AddDeplPlace ();


    public MPPlace AddDeplPlace ()
    {
      // The place is built up front, so the caller gets back the same instance that the command
      // adds.
      MPPlace place = new MPPlace (Mission, this, null);

      Root.Instance.CmdEnv.Do (new Command_ArmyMPPlacesAddDeplPlace (this, place), execImmediately: true);

      return place;
    }


    /// <summary>
    /// Removal runs the add command inversed, so undoing it re-adds this same place object.
    /// </summary>
    public void RemoveDeplPlace (MPPlace place) => Root.Instance.CmdEnv.DoInversed (new Command_ArmyMPPlacesAddDeplPlace (this, place), execImmediately: true);


    #region IVerifiable Members
    public void verify (System.Text.StringBuilder result)
    {
      // An area with no places reports one message, and nothing further is checked.
      if (_deplPlaces.Count <= 0)
      {
        result.AppendLine ("Area " + _areaOwner.Name + " does not have deployment places");
        return;
      }

      foreach (MPPlace place in _deplPlaces)
      {
        place.verify (result);
      }
    }
    #endregion


    #region IXmlObject Members
    public void LoadFromXml (XmlElement node)
    {
      // Clearing first makes loading replace the list rather than append to it.
      _deplPlaces.Clear ();
      var nodes = node.GetChildElementsByName ("deplplace");
      foreach (XmlElement element in nodes)
      {
        MPPlace place = new MPPlace (Mission, this, null);
        place.LoadFromXml (element);

        _deplPlaces.Add (place);
      }
    }

    public void SaveToXml (XmlElement parentNode)
    {
      foreach (MPPlace place in _deplPlaces)
      {
        XmlElement node = parentNode.CreateNode ("deplplace");
        place.SaveToXml (node);
      }
    }
    #endregion
  }
}
