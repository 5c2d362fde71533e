/*
 * Attribute types, each marked Obsolete, that carry metadata only: export section and key names
 * with an order and formatter name, a mapping from section names to positions, and table and field
 * names for updating a value. Only the section mapping does any work beyond storing constructor
 * arguments.
 */
using System;
using System.Collections;

namespace Editor.Utils
{
    #region Export

    [Obsolete]
    public class ExportAttribute : Attribute
    {
        public string Section;
        public string KeyName;
        public string formatter = null; 
        /// <summary>
        /// Stays -1 when the constructor is given no order.
        /// </summary>
        public float KeyOrder = -1;

        public ExportAttribute(string Section, string KeyName)
        {
            this.Section = Section;
            this.KeyName = KeyName;
        }

        public ExportAttribute(string Section, string KeyName, string formatter)
        {
            this.Section = Section;
            this.KeyName = KeyName;
            this.formatter = formatter;
        }

        public ExportAttribute(string Section, string KeyName, float KeyOrder)
        {
            this.Section = Section;
            this.KeyName = KeyName;
            this.KeyOrder = KeyOrder;
        }

        public ExportAttribute(string Section, string KeyName, float KeyOrder, string formatter)
        {
            this.Section = Section;
            this.KeyName = KeyName;
            this.KeyOrder = KeyOrder;
            this.formatter = formatter;
        }
    }

    [Obsolete]
	public class SectionOrderAttribute: Attribute
	{
		/// <summary>
		/// Maps each section name to its position in the constructor's argument list.
		/// </summary>
		private Hashtable order = new Hashtable();
		
		public SectionOrderAttribute (params string[] sections)
		{
			for (int i=0; i<sections.Length; i++)
			{
		
                // If a name is listed twice, its later position wins.
                this.order[sections[i]] = i;
			}
		}

        public int this[string SectName]
        {
            get
            {
                // An unlisted name finds null, and unboxing null to int throws a
                // NullReferenceException.
                return (int)order[SectName];
            }
        }
	}


    #endregion


    [Obsolete]
    public class UpdateValueAttribute : Attribute
    {
        public string Table;
        public string KeyField;
        public string Field;
        public eKeyType KeyType;
        public IdStringPart part;

        public string GetValue;

        // We find value by some key field
        public UpdateValueAttribute(string Table, string KeyField, string Field, eKeyType KeyType, IdStringPart part)
        {
            this.Table = Table;
            this.KeyField = KeyField;
            this.Field = Field;
            this.KeyType = KeyType;
            this.part = part;
        }

        /// <summary>
        /// Defaults to eKeyType.RowKey and IdStringPart.Value, leaving GetValue null.
        /// </summary>
        public UpdateValueAttribute(string Table, string KeyField, string Field)
        {
            this.Table = Table;
            this.KeyField = KeyField;
            this.Field = Field;
            KeyType = eKeyType.RowKey;
            part = IdStringPart.Value;
        }

        public UpdateValueAttribute(string Table, string KeyField, string Field, eKeyType KeyType, IdStringPart part, string GetValue)
        {
            this.Table = Table;
            this.KeyField = KeyField;
            this.Field = Field;
            this.KeyType = KeyType;
            this.part = part;
            this.GetValue = GetValue;
        }
    }
}
