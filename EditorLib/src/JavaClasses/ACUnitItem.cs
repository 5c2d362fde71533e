/*
 * Represents a request for some count of a particular unit, holding the unit's ACUnitData and a
 * count that can be changed. The abstract base works out an item-type code from the unit's class
 * when it is built. ItemCountRequest keeps the count and makes copies that point at the same data
 * but carry their own count.
 */
namespace Editor.JavaClasses {
    public abstract class ACUnitItem : IItemCount {
        private ACUnitData _data;
        public string _localName;
        public string _localShortName;
        private int _itemType;

        public abstract int Count { get; set; }
        public abstract IItemCount Copy();
        public abstract IItemCount Copy(int count);
        
        public ACUnitData Data {
            get {
                return _data;
            }
        }
        
        internal ACUnitItem(ACUnitData data) {
            this._data = data;
            // Unit class 5 maps to 0, class 4 maps to 1, and every other class maps to -1. The
            // code is stored privately.
            switch(_data.unitClass) {
                case 5:
                    _itemType = 0;
                    break;
                case 4:
                    _itemType = 1;
                    break;
                default:
                    _itemType = -1;
                    break;
            }
        }
    }

    public class ItemCountRequest : ACUnitItem {
        private int _count;
        
        public ItemCountRequest(ACUnitData data, int count):
            base(data) {
            _count = count;
        }

        public override IItemCount Copy() {
            return Copy(_count);
        }
        
        /// <summary>
        /// The parameter hides the field of the same name, so the copy gets the count passed in;
        /// the parameterless Copy passes this item's own count.
        /// </summary>
        public override IItemCount Copy(int _count) {
            ItemCountRequest result = new ItemCountRequest(Data, _count);
            return result;
        }
        
        public override int Count {
            get {
                return _count;
            }
            set {
                this._count = value;
            }
        }
    }
}
