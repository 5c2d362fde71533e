/*
 * Holds one unit part read from a section file. The type name, numeric type id and name are set by
 * the constructor. LoadFromIni then records the section name, parent, external flag and hierarchy
 * node. Two setters store index positions that the caller assigns, and read-only properties expose
 * all of these. IsDamagePartData returns false here, and it and LoadFromIni are virtual so that
 * subclasses can replace them.
 */
namespace Editor.JavaClasses
{
    using Editor.SectFile;

    public class ACUnitPart
    {
        /// <summary>
        /// These fields are public, so they can be changed after construction without going through
        /// the read-only properties.
        /// </summary>
        public string _type;
        public int _typeId;
        public int _partType;
        public string _name;
        private string _sectionName;
        private string _parent;
        private bool _external;
        private string _nodeName;
        private int _acUnitPartIndex;
        private int _damagePartDataIndex;

        public ACUnitPart(string typeName, int typeId, string name)
        {
            _type = typeName;
            _typeId = typeId;
            _name = name;
        }

        public virtual bool IsDamagePartData()
        {
            return false;
        }

        /// <summary>
        /// If a key is missing, Parent stays null, External is true and HierNode is "Root". The
        /// method returns true in every case and does not use owner here.
        /// </summary>
        public virtual bool LoadFromIni(ACUnitData owner, ISection iSect)
        {
            _sectionName = iSect.Name;
            _parent = SectFileParser.GetString(iSect, "Parent", null);
            _external = SectFileParser.GetBool(iSect, "External", true);
            _nodeName = SectFileParser.GetString(iSect, "HierNode", "Root");
            return true;
        }

        /// <summary>
        /// Both indexes stay 0 until set, and neither setter checks the range.
        /// </summary>
        public void SetACUnitPartIndex(int index)
        {
            _acUnitPartIndex = index;
        }

        public void SetDamagePartDataIndex(int index)
        {
            _damagePartDataIndex = index;
        }

        public int acUnitPartIndex
        {
            get
            {
                return _acUnitPartIndex;
            }
        }

        public int damagePartDataIndex
        {
            get
            {
                return _damagePartDataIndex;
            }
        }

        public bool external
        {
            get
            {
                return _external;
            }
        }

        public string name
        {
            get
            {
                return _name;
            }
        }

        public string nodeName
        {
            get
            {
                return _nodeName;
            }
        }

        public string parent
        {
            get
            {
                return _parent;
            }
        }

        public string sectionName
        {
            get
            {
                return _sectionName;
            }
        }

        public string type
        {
            get
            {
                return _type;
            }
        }

        public int typeId
        {
            get
            {
                return _typeId;
            }
        }
    }
}
