/*
 * Holds one string value together with a source for its allowed variants, for editing in a
 * property grid. Writes through Value or SetValue compare with the old string and then raise a
 * cancelable before-change event, store the value and raise an after-change event. The nested
 * Converter turns text typed in the grid back into the instance being edited. An optional policy
 * decides whether only listed variants are accepted and whether the converter hands back a clone.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Globalization;
using Editor.Xml;
using Editor.Windows.Forms;

namespace Editor.ComponentModel.Property
{
	/// <summary>
	/// String value with a list of allowed variants, editable in a property grid.
	/// </summary>
	[TypeConverter(typeof(Converter)),
    System.ComponentModel.Editor(typeof(StringVariantsEditor), typeof(UITypeEditor)),
   ]
	public class StringVariant : IVariant, IValue, ICloneable
	{
		/// <summary>
		/// Backing string; may be null, which ToString, IsEmpty and Equals treat like an empty
		/// string.
		/// </summary>
		private string m_value;
		/// <summary>
		/// Source of the allowed values; when null, Variants() returns null.
		/// </summary>
		private IVariant m_variantHandler;
        /// <summary>
        /// Read only by Converter.ConvertFrom, which falls back to StringVariantPolicyDefault when
        /// this is null.
        /// </summary>
        private IStringVariantPolicy m_policy;

        private ValueBeforeChangedDelegate m_valueBeforeChange;
        private ValueChangedDelegate m_valueAfterChange;

		/// <summary>
		/// The setter always notifies, so grid edits fire both events and can be cancelled by a
		/// before-change handler.
		/// </summary>
		[NotifyParentProperty(true),
		Category("Value"),		
        System.ComponentModel.Editor(typeof(StringVariantsEditor), typeof(UITypeEditor)),
		]
		public string Value
		{
			get
			{
				return m_value;
			}
			set
			{
                SetValue(value, true);
			}
		}

        /// <summary>
        /// Write-only and hidden from the grid; it stores directly, with no equality check and no
        /// events.
        /// </summary>
        [Browsable(false)]
        public string value
        {
            set { m_value = value; }
        }

        /// <summary>
        /// For example, with the value "A", SetValue("B", true) asks the before-change handlers
        /// first; if none cancels, the value becomes "B" and the after-change handlers get "B".
        /// SetValue("A", ...) does nothing at all.
        /// </summary>
        public void SetValue(string value, bool bNotify)
        {
            // Ordinal string equality, so null and "" count as different here, although Equals
            // treats them as equal.
            if (value != this.m_value)
            {
                // value was changed
                if (bNotify && m_valueBeforeChange != null)
                {
                    // informs interested about change
                    // interested can cancel change by setting up bCancel to true
                    bool bCancel = false;
                    // Every handler gets the same bCancel variable by ref, so a later handler
                    // sees, and can overwrite, what an earlier one set.
                    m_valueBeforeChange(this, value, ref bCancel);
                    if (bCancel)
                        return;
                }
                // Stored before the after-change event, so handlers reading Value already see the
                // new string.
                m_value = value;
                if (bNotify && m_valueAfterChange != null)
                {
                    this.m_valueAfterChange(this, value);
                }
            }
        }

        /// <summary>
        /// A null other clears the value to null and still goes through the normal notification
        /// path.
        /// </summary>
        public void SetValue(StringVariant other, bool bNotify)
        {
            if (other != null)
                SetValue(other.Value, bNotify);
            else
                SetValue((string)null, bNotify);
        }

        /// <summary>
        /// Synchronized accessors lock on this instance while subscribing or unsubscribing.
        /// </summary>
        public event ValueBeforeChangedDelegate ValueBeforeChange
        {
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_valueBeforeChange += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_valueBeforeChange -= value;
            }
        }

        public event ValueChangedDelegate ValueAfterChange
        {
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_valueAfterChange += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_valueAfterChange -= value;
            }
        }

        #region IVariants Members

        public IList Variants()
		{
			if(m_variantHandler == null)
				return null;
			return m_variantHandler.Variants();
		}


		#endregion
		
		public StringVariant(string value)
		{
			m_value = value;
		}

		public StringVariant(string value, IVariant variantHandler)
		{
			m_value = value;
			m_variantHandler = variantHandler;
		}
        /// <summary>
        /// A plain list is wrapped in Variant_IList, so later changes to that list show up in
        /// Variants().
        /// </summary>
        public StringVariant(string value, IList variants)
        {
            m_value = value;
            m_variantHandler = new Variant_IList(variants);
        }

        /// <summary>
        /// The delegate is called on every Variants() call, so the list can change between
        /// drop-downs.
        /// </summary>
        public StringVariant(string value, GetVariantsHandler GetVariants)
        {
            m_value = value;
            m_variantHandler = new Variant_GetVariants(GetVariants);
        }

        public void SetVariantHandler(IVariant variantHandler)
        {
            m_variantHandler = variantHandler;
        }

        public void SetPolicy(IStringVariantPolicy policy)
        {
            this.m_policy = policy;
        }

        #region string helpers

        [Browsable(false)]
        public bool IsEmpty
        {
            get
            {
                // Both null and "" count as empty.
                return m_value == null || m_value == String.Empty;
            }
        }

        [Browsable(false)]
        public bool IsNotEmpty
        {
            get
            {
                return !IsEmpty;
            }
        }

        public bool EqualsEgnoreCase(string str)
        {
            // A case-insensitive comparison under the current culture; two nulls compare as equal.
            return String.Compare(Value, str, true) == 0;
        }

        public override string ToString()
		{
			if(m_value == null)
				return String.Empty;
			else
				return m_value.ToString();
		}

        public override bool Equals(object obj)
        {
            if (obj is StringVariant)
            {
                StringVariant viant = (StringVariant)obj;
                // Null and "" on either side match each other, so new StringVariant(null) equals
                // new StringVariant(""). Variant sources and policies are not compared.
                if( (Value == null || m_value == String.Empty) &&
                    (viant.Value == null|| viant.m_value == String.Empty) )
                    return true;

                return (Value != null) && (viant.Value != null) && Value.Equals(viant.Value);
            }
            // For any other type this falls back to object equality.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }


		#endregion

        
        public StringVariant Clone()
        {
            // The clone shares the variant handler, the policy and the current subscribers.
            // Delegates are immutable, so a later += or -= on one object does not change the
            // other.
            StringVariant r = new StringVariant(m_value, m_variantHandler);
            r.m_valueAfterChange = m_valueAfterChange;
            r.m_valueBeforeChange = m_valueBeforeChange;
            r.m_policy = this.m_policy;
            return r;
        }


		object ICloneable.Clone()
		{
			return Clone();
		}

        /// <summary>
        /// Type converter for StringVariant.
        /// </summary>
        public class Converter : StringConverter
		{
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if(sourceType == typeof(System.String))
					return true;
				return base.CanConvertFrom (context, sourceType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if(value is string)
				{
                    // Uses the object that TypeDescriptorContext.GetValue gives for this context;
                    // only when that is a StringVariant is the text applied to it.
                    object ctx = TypeDescriptorContext.GetValue(context, null);
					if(ctx is StringVariant)
					{
						StringVariant val = (ctx as StringVariant);
						string strvalue = (value as string);
                        IStringVariantPolicy policy = val.m_policy;
                        if (policy == null)
                            policy = StringVariantPolicyDefault.Instance;
                        bool bBothRulesOK = true;
                        // With an exclusive policy and the variants {"A","B"}, typing "C" leaves
                        // the old value in place, and the same object is still returned.
                        if(policy.IsExclusive())
                            bBothRulesOK = (val.Variants().Contains(strvalue));
                        else
                            bBothRulesOK = true;
                        if(bBothRulesOK)
							val.Value = value as string;
                        // Returning a clone gives the grid a different reference than the one it
                        // passed in.
                        if(policy.CreateNewObjectOnSetValue())
                            val = val.Clone();
						return val;
					}
				}
				// Other inputs go to StringConverter.
				return base.ConvertFrom (context, culture, value);
			}

		}

        /// <summary>
        /// Used when no policy is set: any text is accepted and the same instance is returned.
        /// </summary>
        private class StringVariantPolicyDefault : IStringVariantPolicy
        {
            public static readonly StringVariantPolicyDefault Instance = new StringVariantPolicyDefault();
            public bool IsExclusive()
            {
                return false;
            }

            public bool CreateNewObjectOnSetValue()
            {
                return false;
            }

        }

	}

    /// <summary>
    /// A fixed pair of answers chosen at construction, for passing to SetPolicy.
    /// </summary>
    public class StringVariantPolicy : IStringVariantPolicy
    {
        bool m_bIsExclusive;
        bool m_bCreateNewObjectOnSetValue;
        public StringVariantPolicy(bool bIsExclusive, bool bCreateNewObjectOnSetValue)
        {
            m_bIsExclusive = bIsExclusive;
            m_bCreateNewObjectOnSetValue = bCreateNewObjectOnSetValue;
        }

        #region IStringVariantPolicy Members

        public bool IsExclusive()
        {
            return m_bIsExclusive;
        }

        public bool CreateNewObjectOnSetValue()
        {
            return m_bCreateNewObjectOnSetValue;
        }

        #endregion
    }
}
