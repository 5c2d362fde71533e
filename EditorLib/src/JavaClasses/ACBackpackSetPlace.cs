/*
 * Pairs a maximum item count with the item counts for one backpack set place.
 */
using Editor.SectFile;

namespace Editor.JavaClasses {
  public class ACBackpackSetPlace {
    public int _maxItems;
    public IItemCount[] _items;

    internal ACBackpackSetPlace(int maxItems, IItemCount[] items) {
      _maxItems = maxItems;
      _items = items;
    }
  }

}
