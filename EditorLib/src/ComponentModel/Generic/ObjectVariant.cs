/*
 * Holds one value of type T, an optional source of allowed alternatives ("variants") and a policy
 * that other editor code reads when a value is assigned. Writes through Value pass the
 * ValueCheckValid handlers, which can veto them, and then raise ValueAfterChange. Writes through
 * the lowercase value property store the value directly, with neither step. The variant list comes
 * from a list or a delegate, wrapped in one of the two small IVariant implementations at the end.
 * GetByString searches first the current value and then that list, matching by ToString text.
 */
namespace Editor.ComponentModel.Generic
{
	using System;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Drawing.Design;

    public class ObjectVariant<T> : IVariant<T>, IValue<T>, ICloneable
    {
        private T m_value;
        /// <summary>
        /// The public setter goes through SetValue with notification, so a validator can reject the
        /// assignment and leave the old value in place.
        /// </summary>
        [NotifyParentProperty(true)]
        public T Value { get { return m_value; } set { SetValue(value, true); } }
        /// <summary>
        /// Raw accessor: it sets the field with no validation and no change event, and it is hidden
        /// from the property grid.
        /// </summary>
        [Browsable( false )]
        public T value { get { return m_value; } set { m_value = value; } }

        /// <summary>
        /// Null when no handler was given; Variants then returns null.
        /// </summary>
        private IVariant<T> m_variantHandler;


        #region IVariantPolicy

        [Browsable( false )]
        public IVariantPolicy Policy
        {
            // Falls back lazily to the shared VariantPolicyDefault instance, so this getter never
            // returns null. Assigning null brings that fallback back on the next read.
            get
            {
                if(m_policy == null)
                    m_policy = VariantPolicyDefault.Instance;
                
                return m_policy;
            }
            set { m_policy = value;}
        }
        private IVariantPolicy m_policy;

        #endregion

		#region SetValue overrides

        /// <summary>
        /// When validators are attached, the multicast delegate decides; with several handlers only
        /// the last handler's return value counts. A rejected value returns silently and raises no
        /// change event.
        /// </summary>
        public void SetValue(T value, bool bNotify)
		{
            if (m_onValueCheckValid != null)
                if (!m_onValueCheckValid(this, value))
                    return;
			
			m_value = value;
			if (bNotify && m_onValueAfterChange != null)
				m_onValueAfterChange(this,value);
		}

        /// <summary>
        /// A null source resets this variant to default(T) through Clear, which notifies listeners
        /// whatever bNotify says.
        /// </summary>
        public void SetValue(ObjectVariant<T> other, bool bNotify)
		{
			if (other != null)
				SetValue(other.Value, bNotify);
			else
				Clear();
		}

		#endregion

		#region THandlers

        /// <summary>
        /// The backing delegates are private fields so that Clone can copy the subscriber lists
        /// straight onto the copy.
        /// </summary>
        event ValueCheckValidDelegate<T> m_onValueCheckValid;
        public event ValueCheckValidDelegate<T> ValueCheckValid
        {
            add { m_onValueCheckValid += value; }
            remove { m_onValueCheckValid -= value; }
        }

        event ValueChangedDelegate<T> m_onValueAfterChange;
        public event ValueChangedDelegate<T> ValueAfterChange
        {
            add { m_onValueAfterChange += value; }
            remove { m_onValueAfterChange -= value; }
        }
		#endregion

		#region IVariant
        /// <summary>
        /// Passes the call to the handler, so the result may be null, a shared list or a freshly
        /// built one.
        /// </summary>
        public IList<T> Variants()
		{
			if (m_variantHandler == null)
				return null;
			else
				return m_variantHandler.Variants();
		}

		#endregion

		#region Constructors
		public ObjectVariant()
		{
		}

		public ObjectVariant(T value)
		{
			m_value = value;
		}

		public ObjectVariant(T value, IVariant<T> variantHandler)
		{
			m_value = value;
			m_variantHandler = variantHandler;
		}

		public ObjectVariant(T value, IList<T> variants)
		{
			m_value = value;
			m_variantHandler = new IVariant_Impl_List<T>(variants);
		}
		public ObjectVariant(T value, GetVariantsHandler<T> GetVariants)
		{
			m_value = value;
			m_variantHandler = new IVariant_Impl_GetVariants<T>(GetVariants);
		}
		public void SetVariantHandler(IVariant<T> variantHandler)
		{
			m_variantHandler = variantHandler;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Empty means the value is null or its ToString gives "", so an empty string held by a
		/// string variant also counts as empty.
		/// </summary>
		[Browsable(false)]
		public bool IsEmpty
		{
			get{ return ValueToString() == string.Empty; }
		}

		[Browsable(false)]
		public bool IsNotEmpty
		{
			get{ return !IsEmpty; }
		}

		/// <summary>
		/// Compares the value's text ignoring case; a null value compares as "".
		/// </summary>
		public bool EqualsEgnoreCase(string str)
		{
			return string.Compare(ValueToString(), str, true) == 0;
		}

		private string ValueToString()
		{
			if (Value == null)
				return string.Empty;
			else
				return Value.ToString();
		}

		public override string ToString()
		{
			return ValueToString();
		}

		/// <summary>
		/// Two empty variants are equal even when one holds null and the other holds a value whose
		/// text is "". A null compared with a non-empty value is unequal. Objects of any other type
		/// go to the base comparison.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is ObjectVariant<T>)
			{
				ObjectVariant<T> other = (ObjectVariant<T>) obj;

				if (IsEmpty && other.IsEmpty)
					return true;
				else if (Value != null && other.Value != null)
					return Value.Equals(other.Value);
				else
					return false;
			}
			else
				return base.Equals (obj);
		}
		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

        /// <summary>
        /// Shallow copy: the value, the variant handler, the subscribers and the policy field are
        /// shared with the original. A null policy stays null, so the copy also falls back to the
        /// default policy.
        /// </summary>
        public ObjectVariant<T> Clone()
		{
            ObjectVariant<T> clone = new ObjectVariant<T>(m_value, m_variantHandler);
            clone.m_onValueCheckValid = m_onValueCheckValid;
            clone.m_onValueAfterChange = m_onValueAfterChange;
            clone.m_policy = m_policy;
			return clone;
		}

		object System.ICloneable.Clone()
		{
			return this.Clone();
		}
		#endregion

		#region CasterFromStr

        /// <summary>
        /// Returns the current value when its text matches. Otherwise it returns the first variant
        /// with matching text, and otherwise default(T). A null variants list is treated as empty.
        /// </summary>
        public T GetByString(string str)
		{
            T result = default(T);

			if (m_value != null && m_value.ToString() == str)
				result = m_value;
			else
				foreach(T v in this.Variants() ?? new List<T>())
					if (v.ToString() == str)
					{
						result = v;
						break;
					}

			return result;
		}

		/// <summary>
		/// Goes through the Value setter, so validators may block the reset and listeners are
		/// notified.
		/// </summary>
		public void Clear()
		{
            Value = default(T);
		}
		#endregion
    }

    /// <summary>
    /// Default policy: not exclusive, and it asks for a copy on every set.
    /// </summary>
    public class VariantPolicyDefault : IVariantPolicy
    {
        public static readonly VariantPolicyDefault Instance = new VariantPolicyDefault();

        public bool IsExclusive()
        {
            return false;
        }

        public bool CreateNewObjectOnSetValue()
        {
            return true;
        }
    }

    /// <summary>
    /// A policy whose two answers are fixed when it is constructed.
    /// </summary>
    public class VariantPolicy : IVariantPolicy
    {
        private bool m_bIsExclusive;
        private bool m_bCreateNewObjectOnSetValue;

        public VariantPolicy(bool bIsExclusive, bool bCreateNewObjectOnSetValue)
        {
            m_bIsExclusive = bIsExclusive;
            m_bCreateNewObjectOnSetValue = bCreateNewObjectOnSetValue;
        }

        public bool IsExclusive()
        {
            return m_bIsExclusive;
        }

        public bool CreateNewObjectOnSetValue()
        {
            return m_bCreateNewObjectOnSetValue;
        }
    }

	/// <summary>
	/// Calls the delegate on every Variants request, so the list can differ between calls; a null
	/// delegate gives null.
	/// </summary>
	public class IVariant_Impl_GetVariants<T> : IVariant<T>
	{

		private GetVariantsHandler<T> GetVariants;
		public IVariant_Impl_GetVariants(GetVariantsHandler<T> GetVariants)
		{
			this.GetVariants = GetVariants;
		}
		
		public IList<T> Variants()
		{
			if (GetVariants == null)
				return null;
			return GetVariants();
		}
	}

	
    /// <summary>
    /// Returns the same list instance it was given, not a copy.
    /// </summary>
    public class IVariant_Impl_List<T> : IVariant<T>
    {
		IList<T> variants;
		public IVariant_Impl_List(IList<T> variants)
		{
			this.variants = variants;
		}
        public IList<T> Variants()
       {
		   return variants;
       }
    }
}
