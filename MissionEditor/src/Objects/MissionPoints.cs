/*
 * Owns a mission's list of named points and serves it to the tree view, the context menu and
 * enumeration. Public AddPoint and RemovePoint go through the command environment, using one add
 * command run forward or inversed. The internal Add and Remove change the list directly. Name
 * lookup ignores case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Editor;
using Editor.Utils;
using MissionEditor.EditorLogic;
using MissionEditor.EditorLogic.Commands;

#nullable enable

namespace MissionEditor.Objects
{
  public class MissionPoints : IEnumerable<MissionPoint>, IContextMenu, IGetTreeNode
  {
    private readonly System.Collections.Generic.List<MissionPoint> _points = new List<MissionPoint>();
    private readonly Mission _mission; // владелец

    public MissionPoints(Mission mission) => _mission = mission;

    public int Count => _points.Count;

    public MissionPoint AddPoint(string namePrefix)
    {
      MissionPoint mp = new MissionPoint(_mission, this)
      {
        Name = namePrefix
      };

      Root.Instance.CmdEnv.Do(new Command_MissionAddPoint(_mission, mp), execImmediately: true);

      _mission.SetModified();

      return mp;
    }

    public void RemovePoint(MissionPoint point) => Root.Instance.CmdEnv.DoInversed(new Command_MissionAddPoint(_mission, point), execImmediately: true);

    /// <summary>
    /// A point already in the list is not added a second time.
    /// </summary>
    internal void Add(MissionPoint point)
    {
      if (!_points.Contains(point))
      {
        _points.Add(point);
      }
    }

    internal void Remove(MissionPoint point) => _points.Remove(point);

    public MissionPoint? GetPoint(string name)
    {
      foreach (MissionPoint p in _points)
      {
        // Comparison ignores case, so 'point_1' finds 'Point_1'; the first match in list order is
        // returned.
        if (string.Compare(p.Name, name, true) == 0)
        {
          return p;
        }
      }
      return null;
    }

    // IContextMenu Members
    public ContextMenu GetContextMenu()
    {
      ContextMenu menu = new ContextMenu ();

      MenuItem mnu = new MenuItem ("Add Point");
      mnu.Click += OnAddPoint;
      mnu.Shortcut = Shortcut.Ins;
      menu.MenuItems.Add (mnu);

      return menu;
    }

    private void OnAddPoint(object sender, EventArgs e)
    {
      // The point is added first under a fixed prefix, then moved to the current mouse position in
      // world coordinates.
      MissionPoint mp = AddPoint ("Point_1");
      mp.Value = Selection.Instance.CurWorldMousePos;
    }

    public string GetOriginalName(string baseName)
    {
      // GetPoint serves as the existence test, so names that differ only in case count as already
      // taken.
      return UtilsGeneric<MissionPoint>.GetOriginalName(baseName, GetPoint, UtilsUnsorted.MakeNewNumberedName_);
    }

    // IGetTreeNode Members
    public TreeNode GetTreeNode()
    {
      TreeNode node = new TreeNode ("Points") {Tag = this};
      foreach (MissionPoint point in _points)
      {
        node.Nodes.Add (point.GetTreeNode ());
      }
      return node;
    }

    #region IEnumerable members
    public IEnumerator<MissionPoint> GetEnumerator() => _points.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => _points.GetEnumerator();
    #endregion
  }
}
