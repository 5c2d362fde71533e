using System;
using System.Windows.Forms;

namespace MissionGen.Forms.FormTools
{
  /// <summary>
  /// Generic class for ComboBoxItem and ListBoxItem, containing tagged localized string 
  /// </summary>
  public class ListItem : System.IComparable
  {
    #region Internals

    private string _locName;
    private readonly object _tag;

    #endregion 

    #region Constructor

    /// <summary>
    /// List Item constructor
    /// </summary>
    public ListItem(object tag, string locName)
    {
      // The tag is fixed for the item's life, while the display name can be replaced later through
      // LocName.
      _locName = locName;
      _tag = tag;
    }

    #endregion

    #region Methods

    public object Tag
    {
      get { return _tag; }
    }

    public string LocName
    {
      get { return _locName; }
      set { _locName = value; }
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>
    /// A string that represents the current object.
    /// </returns>
    public override string ToString()
    {
      return _locName;
    }

    /// <summary>
    /// Orders items by their display name; any non-ListItem compares equal, so mixed lists still
    /// sort without throwing.
    /// </summary>
    public int CompareTo(object obj)
    {
      if (obj is ListItem)
      {
        ListItem item = (ListItem) obj;
        return string.Compare(_locName, item._locName);
      }

      return 0;
    }
    #endregion
  }
}
