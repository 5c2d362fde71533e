/*
 * Wraps a unit acting as a tractor so it can appear in the mission tree, titled by its group and
 * unit names, with a context menu item that jumps to it. Jumping selects the unit through the
 * shared Selection and notifies views that the selection changed.
 */
using System;
using System.Windows.Forms;

using MissionEditor.EditorLogic;
using Editor;


namespace MissionEditor.Objects
{
  /// <summary>
  /// ITreeNodeTitle, IContextMenu(Go to Tractor),
  /// </summary>
  public class TractorView:ITreeNodeTitle, IContextMenu
  {
    private MissionUnit m_unitTractor;

    public TractorView(MissionUnit unitTractor)
    {
      m_unitTractor = unitTractor;
    }
    #region ITreeNodeTitle Members

    public string GetTreeNodeTitle()
    {
      // Example: unit "U1" in group "G" gives "tractor: [G][U1]"; a unit with no OwnerGroup makes
      // this throw.
      string strTitle = string.Format("tractor: [{0}][{1}]",
       m_unitTractor.OwnerGroup.Name,m_unitTractor.Name);
      return strTitle;
    }

    #endregion

    #region IContextMenu Members

    public ContextMenu GetContextMenu()
    {
      
      ContextMenu ctxMenu = new ContextMenu();
      MenuItem itemGotoTractor = new MenuItem("Go to tractor");
      itemGotoTractor.Click += new EventHandler(OnGoToTractor);
      ctxMenu.MenuItems.Add(itemGotoTractor);
      
      return ctxMenu;
    }


    #endregion
    /// <summary>
    /// forms logic also change selection by this method
    /// </summary>
    private void OnGoToTractor(object sender, EventArgs e)
    {
      Selection.Instance.Set(m_unitTractor);
      Selection.Instance.NotifySelectionChanged(eUpdateViewAction.SelectionChanged);

    }
  }
}
