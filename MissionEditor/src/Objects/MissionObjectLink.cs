/*
 * Wraps one element of a MissionArray so it can appear as a link node in the editor tree. Name,
 * title and tree node text all come from the wrapped element, and the check state is passed
 * through to it when it supports one. The context menu's "Remove link" runs the link-adding
 * command in reverse through the shared command environment, so removal can be undone.
 */
using System;
using System.Windows.Forms;
using Editor;
using MissionEditor;
using MissionEditor.EditorLogic.Commands;

namespace MissionEditor.Objects
{
  public class MissionObjectLink : IContextMenu, Editor.Generic.IHasParent<MissionArray>, IHasParent, ITreeNodeCheck, IGetTreeNode, ITreeNodeTitle
	{
    /// <summary>
    /// Owning array; its own parent supplies the Mission the remove command needs.
    /// </summary>
    readonly MissionArray _parent;
    readonly IMissionArrayElement _element;
    
    public MissionObjectLink(MissionArray parent, IMissionArrayElement element)
		{
      _element = element;
      _parent = parent;
    }

    public string Name
    {
      get { return _element.ElementName; }
    }

    public string GetLinkStringType()
    {
      return _element.GetLinkStringType();
    }

    public IMissionArrayElement GetObject()
    {
      return _element;
    }

    #region IContextMenu Members

    public ContextMenu GetContextMenu()
    {
      ContextMenu menu = new ContextMenu();
      
      MenuItem mi = new MenuItem("Remove link");
      mi.Click += new EventHandler(OnRemove);
      mi.Shortcut = Shortcut.Del; 
      menu.MenuItems.Add(mi);

      return menu;
    }

    void OnRemove(object sender, EventArgs e)
    {
      // Removal is built as the inverse of Command_MissionAddLink, so undoing it adds this link
      // back to _parent.
      Editor.Root.Instance.CmdEnv.Do(new Editor.Commands.CommandInversed(
        new Command_MissionAddLink(_parent.GetParent().Mission, _parent, this)),
        true);
    }
    
    #endregion

    #region IGetTreeNode Members

    public System.Windows.Forms.TreeNode GetTreeNode()
    {
      TreeNode node = new TreeNode(Name);
      // Tagging the node with this link lets tree handlers get the link back from a selected node.
      node.Tag = this;
      return node;

    }

    #endregion

    #region IHasParent<MissionArray> Members

    public MissionArray GetParent()
    {
      return _parent;
    }

    object IHasParent.GetParent()
    {
      return GetParent();
    }
    #endregion


    #region ITreeNodeTitle Members

    public string GetTreeNodeTitle()
    {
      return Name;
    }

    #endregion

    #region ITreeNodeCheck Members

    public bool GetTreeNodeCheck()
    {
      // An element that does not implement ITreeNodeCheck always reads as unchecked.
      ITreeNodeCheck iMark = GetObject() as ITreeNodeCheck;
      if (iMark != null)
        return iMark.GetTreeNodeCheck();
      else
        return false;
    }

    public void SetTreeNodeCheck(bool bCheck)
    {
      // For an element without ITreeNodeCheck the new state is dropped.
      ITreeNodeCheck iMark = GetObject() as ITreeNodeCheck;
      if (iMark != null)
        iMark.SetTreeNodeCheck(bCheck);
    }

    #endregion
  }
}
