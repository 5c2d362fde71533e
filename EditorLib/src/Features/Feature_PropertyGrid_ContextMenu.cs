/*
 * Rebuilds a property grid's context menu each time it pops up, using the menu that the selected
 * grid item's value supplies through IContextMenu. The constructor registers the feature with
 * FeatureManager. Activate creates an empty menu if the grid has none and hooks its Popup event,
 * and Deactivate unhooks it.
 */
using System;
using System.Windows.Forms;

namespace Editor.Features {

  /// <summary>
  /// Feature_PropertyGrid_ContextMenu
  /// </summary>
  public class Feature_PropertyGrid_ContextMenu : IFeature {
    private PropertyGrid _propertyGrid;

    public Feature_PropertyGrid_ContextMenu(PropertyGrid propertyGrid) {
      _propertyGrid = propertyGrid;
      FeatureManager.Instance.Register(propertyGrid, this);
    }

    #region IFeature Members
    public void Activate() {
      if (_propertyGrid.ContextMenu == null) {
        _propertyGrid.ContextMenu = new ContextMenu();
      }
      _propertyGrid.ContextMenu.Popup += new EventHandler(ContextMenu_Popup);
    }

    public void Deactivate() {
      // A new delegate can be used to unsubscribe because delegates for the same method on the
      // same instance compare equal.
      _propertyGrid.ContextMenu.Popup -= new EventHandler(ContextMenu_Popup);
    }
    #endregion

    private void ContextMenu_Popup(object sender, EventArgs e) {
      ContextMenu thisSender = sender as ContextMenu;
      if (thisSender != null) {
        // Clearing first means that an item without a menu shows an empty menu, not the items left
        // over from the previous popup.
        thisSender.MenuItems.Clear();
        PropertyGrid pg = thisSender.SourceControl as PropertyGrid;
        if (pg != null && pg.SelectedGridItem != null) {
          object selectedObject = pg.SelectedGridItem.Value;
          if (selectedObject != null) {
            IContextMenu iCm = selectedObject as IContextMenu;
            if (iCm != null) {
              ContextMenu selectedCm = iCm.GetContextMenu();
              if (selectedCm != null) {
                thisSender.MergeMenu(selectedCm);
              }
            }
          }
        }
      }
    }
  }
}
