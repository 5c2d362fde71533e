/*
 * Immutable key that pairs an ACUnitData with a LevelTypes, so the pair can key a dictionary or
 * set. Equals and GetHashCode both use both parts.
 */
using Editor.JavaClasses;

namespace MissionGen.Objects
{
    public class ACUnitDataLevelKey
    {
        private readonly ACUnitData _data;
        private readonly LevelTypes _level;


        public ACUnitDataLevelKey(ACUnitData data, LevelTypes level)
        {
            _data = data;
            _level = level;
        }

        public ACUnitData Data
        {
            get { return _data; }
        }

        public LevelTypes Level
        {
            get { return _level; }
        }

        // Object
        public override bool Equals(object obj)
        {
            if (obj is ACUnitDataLevelKey)
            {
                ACUnitDataLevelKey otherLevelKey = (ACUnitDataLevelKey) obj;
                // The data part is compared with == rather than Equals.
                return (otherLevelKey._data == _data) && (otherLevelKey._level == Level);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // A null _data hashes by level alone, so keys with null data still get a hash that
            // agrees with Equals.
            return _data == null ? _level.GetHashCode() : _data.GetHashCode() ^ _level.GetHashCode();
        }
    }
}
