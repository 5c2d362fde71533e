#region Using directives

using System;
using System.Collections;
using System.ComponentModel;

#endregion

namespace Editor.ComponentModel
{
	/// <summary>
	/// Искусственный класс, который будет отображать свойства.
	/// </summary>
	public class ExpandableObjectConverterOrdered : ExpandableObjectConverter
	{
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// At this point we have a collection of properties, 
			// that come out unsorted.  We need to look at the custom attribute
			return SortByAttributes(TypeDescriptor.GetProperties(value, attributes));
		}

        /// <summary>
        /// Properties without a PropertyOrder attribute get order 0. Entries with equal order are
        /// sorted by name.
        /// </summary>
        protected PropertyDescriptorCollection SortByAttributes(PropertyDescriptorCollection pdc)
		{
			ArrayList propOrder = new ArrayList();
			foreach (PropertyDescriptor d in pdc)
			{
				// Set a default
				Attribute attribute = d.Attributes[typeof(PropertyOrderAttribute)];
				if (attribute != null)
				{
					PropertyOrderAttribute poa = (PropertyOrderAttribute)attribute;
					propOrder.Add(new PropertyOrderPair(d.Name, poa.Order));
				}
				else
				{
					propOrder.Add(new PropertyOrderPair(d.Name, 0f));
				}
			}
			propOrder.Sort();
			ArrayList orderedNames = new ArrayList();
			foreach (PropertyOrderPair pop in propOrder)
			{
				orderedNames.Add(pop.Name);
			}

			// Names are handed to PropertyDescriptorCollection.Sort, which puts the collection in
			// that sequence.
			return pdc.Sort((string[])orderedNames.ToArray(typeof(string)));
		}
	}

	/// <summary>
	/// Атрибут класса, который задает порядок в котором должны отображаться свойства
    /// в гриде параметров (PropertyGrid).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
	{
		private float _order;
		public float Order
		{
			get { return _order; }
		}
		public PropertyOrderAttribute(float order)
		{
			_order = order;
		}
	}

    /// <summary>
	/// Класс, который помогает определять порядок отображения 
    /// свойств в гриде параметров (PropertyGrid).
	/// </summary>
    public class PropertyOrderPair : IComparable
	{
		/// <summary>
		/// Порядок отображения свойств в гриде параметров.
		/// </summary>
		private float _order;

		/// <summary>
		/// Имя свойства.
		/// </summary>
		private string _name;

		/// <summary>
		/// Возвращает имя свойства.
		/// </summary>
		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Создает новый экземпляр класса.
		/// </summary>
		public PropertyOrderPair(string name, float order)
		{
			_order = order;
			_name = name;
		}

        /// <summary>
        /// Orders by ascending order value, and by name when the values are equal. The argument
        /// must be a PropertyOrderPair or the cast throws.
        /// </summary>
        public int CompareTo(object obj)
        {
			float otherOrder = ((PropertyOrderPair) obj)._order;
			if (otherOrder == _order)
			{
				string otherName = ((PropertyOrderPair)obj)._name;
				return String.Compare(_name, otherName);
			}
            if (otherOrder > _order)
                return -1;            
            return 1;
        }
	}
}
