using System.ComponentModel;

using Editor;
using Editor.ComponentModel.Property;
using Editor.JavaClasses;

using System.Collections.Generic;

namespace MissionEditor.Objects
{
    /// <summary>
    /// All items inside <see cref="BPSetPlace"/>.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class BpItemsGroup : IPropertyGridView
    {
        /// <summary>
        /// Shared, not copied, by Clone; the maximum comes from this place data.
        /// </summary>
        private readonly ACBackpackSetPlace _backpackSetPlace;
        private readonly BPSet _parentBpSet;

        /// <summary>
        /// List of <see cref="BpItem"/>.
        /// </summary>
        public readonly IList<BpItem> Items = new List<BpItem>();
        /// <summary>
        /// Initialize a new instance of <see cref="BpItemsGroup"/> class.
        /// </summary>
        /// <param name="parentBpSet">BPSet that contained this group.</param>
        /// <param name="backpackSetPlace">Underlying <see cref="ACBackpackSetPlace"/>.</param>
        public BpItemsGroup(BPSet parentBpSet, ACBackpackSetPlace backpackSetPlace)
        {
            _parentBpSet = parentBpSet;
            _backpackSetPlace = backpackSetPlace;
        }

        /// <summary>
        /// Maximal count of items that can be contained in this group.
        /// </summary>
        public int MaxItems
        {
            get
            {
                return _backpackSetPlace._maxItems;
            }
        }

        /// <summary>
        /// Another ToString routine for this group.
        /// </summary>
        /// <returns>Returns the string of the form "maxItems MaxItems".</returns>
        public override string ToString()
        {
            return "maxItems " + _backpackSetPlace._maxItems;
        }

        /// <summary>
        /// Summ of counts of all items.
        /// </summary>
        /// <returns>Summ of counts of all items.</returns>
        public int GetCurrectCount()
        {
            int count = 0;
            foreach (var bpItem in Items)
            {
                count += bpItem.ItemCount;
            }

            return count;
        }
        /// <summary>
        /// Check all items on overrides.
        /// </summary>
        /// <returns>True if any item is overrided.</returns>
        public bool isOverrided()
        {
            foreach (var bpItem in Items)
            {
                if (bpItem.ItemCount != bpItem.ItemCountOriginal)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Copy this group with all items in action.
        /// </summary>
        /// <param name="parentBpSet">Initialize the <see cref="ParentBpSet"/> for the new group.</param>
        /// <returns>New instance of <see cref="BpItemsGroup"/> group.</returns>
        public BpItemsGroup Clone(BPSet parentBpSet)
        {
            var bpItemsGroup = new BpItemsGroup(parentBpSet, _backpackSetPlace);
            foreach (var bpItem in Items)
            {
                BpItem newItem = bpItem.Clone(bpItemsGroup);
                bpItemsGroup.Items.Add(newItem);
            }
            return bpItemsGroup;
        }
        /// <summary>
        /// The attribute sits before the doc comment, so it still applies to ParentBpSet.
        /// </summary>
        [Browsable(false)]
        /// <summary>
        /// <see cref="BPSet"/> that contains this group.
        /// </summary>
        public BPSet ParentBpSet
        {
            get { return _parentBpSet; }
        }

        #region IPropertyGridView Members

        /// <summary>
        /// The grid shows the items as a table titled by ToString, e.g. "maxItems 4".
        /// </summary>
        public object GetPropertyGridView()
        {
            var propertyTable = UtilsUnsorted.GetCollectionPropertyTable(Items);
            propertyTable.Name = ToString();
            return propertyTable;
        }

        #endregion
    }
}
