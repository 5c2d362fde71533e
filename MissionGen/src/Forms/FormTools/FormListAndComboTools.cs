/*
 * Selects and reads entries of combo and list boxes by the Tag of their ListItem instead of the
 * shown text. Every item must be a ListItem, or the cast throws. Lookups scan in order with
 * Tag.Equals, the first match wins, and a scanned item with a null Tag throws.
 */
using System.Windows.Forms;

namespace MissionGen.Forms.FormTools
{
  public static class FormListAndComboTools
  {
    #region ComboBoxOperations

    /// <summary>
    /// With no match or an empty box, SelectedIndex becomes -1, so an earlier selection is cleared
    /// instead of kept.
    /// </summary>
    public static void SelectItem(ComboBox comboBox, object item)
    {
      int itemsCount = comboBox.Items.Count;
      bool found = false;
      for (int i = 0; i < itemsCount; i++)
      {
        ListItem li = (ListItem)comboBox.Items[i];
        if (li.Tag.Equals(item))
        {
          found = true;
          comboBox.SelectedIndex = i;
          break;
        }
      }

      if (!found)
        comboBox.SelectedIndex = -1;
    }

    /// <summary>
    /// Returns the Tag, which is the value SelectItem takes, or null when nothing is selected.
    /// </summary>
    public static object GetSelectedItem(ComboBox comboBox)
    {
      if (comboBox.SelectedItem == null)
        return null;

      ListItem li = (ListItem)comboBox.SelectedItem;
      return li.Tag;
    }

    #endregion

    #region ListBoxOperations

    public static void SelectItem(ListBox listBox, object item)
    {
      int itemsCount = listBox.Items.Count;
      bool found = false;
      for (int i = 0; i < itemsCount; i++)
      {
        ListItem li = (ListItem)listBox.Items[i];
        if (li.Tag.Equals(item))
        {
          found = true;
          listBox.SelectedIndex = i;
          break;
        }
      }

      if (!found)
        listBox.SelectedIndex = -1;
    }

    public static object GetSelectedItem(ListBox listBox)
    {
      if (listBox.SelectedItem == null)
        return null;

      ListItem li = (ListItem)listBox.SelectedItem;
      return li.Tag;
    }

    /// <summary>
    /// Gives the first matching index, or -1, without changing the selection.
    /// </summary>
    public static int FindSelectedItem(ListBox listBox, object tag)
    {
      int itemsCount = listBox.Items.Count;
      for (int i = 0; i < itemsCount; i++)
      {
        ListItem li = (ListItem)listBox.Items[i];
        if (li.Tag.Equals(tag))
          return i;
      }

      return -1;
    }

    #endregion
  }
}
