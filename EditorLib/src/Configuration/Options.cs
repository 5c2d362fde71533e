namespace Editor.Configuration
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	/// <summary>
	/// Value has a setter, so any handler receiving these args can replace the value it carries.
	/// </summary>
	public class SetValueArgs : System.EventArgs
	{
		public SetValueArgs(Option option, object value) 
		{
			this.option = option;
			this.value = value;
		}
		public Option Option
		{
			get { return this.option; }
		}
		public object Value
		{
			set { this.value = value; }
			get { return this.value; }
		}
		private Option option;
		private Object value;
	}

	/// <summary>
	/// Represents a numeric option.
	/// </summary>
	public class IntOption : Option
	{
		public IntOption(string name) 
		{
			Name = name;
		}

		#region Properties
		[CategoryAttribute("Option")]
		public int Value 
		{
			get { return this.m_value; }
			// The property setter goes through SetValueChecked, while SetValue below assigns the
			// field directly.
			set { this.SetValueChecked(value, true); }
		}
		#endregion Properties

		#region Option
		public override Type GetValueType()
		{
			return typeof(int);
		}
		public override object GetValue() 
		{
			return m_value;
		}
		public override void SetValue(object value) 
		{
			// Unboxing cast: any value that is not a boxed int, e.g. a boxed long or a string,
			// throws InvalidCastException.
			m_value = (int)value;
		}
		#endregion Option
		private int m_value;
	}

	/// <summary>
	/// Represents a boolean (True or False) option.
	/// </summary>
	public class BoolOption : Option
	{
		public BoolOption(string name)
		{
			Name = name;
		}

		#region Properties
		[CategoryAttribute("Option")]
		public bool Value 
		{
			get { return this.m_value; }
			set { this.SetValueChecked(value, true); }
		}
		#endregion Properties

		#region Option
		public override Type GetValueType()
		{
			return typeof(bool);
		}
		public override object GetValue() 
		{
			return m_value;
		}
		public override void SetValue(object value) 
		{
			// Non-bool values are ignored and the current value stays, unlike IntOption, which
			// throws.
			if (value is bool)
				m_value = (bool)value;
		}
		#endregion Option
		private bool m_value;
	}

	/// <summary>
	/// A category of the options tree: options and sub-categories, found by dotted names such as
	/// "MissionEditor.Drawing.Color", where the part after the last dot is the option.
	/// </summary>
	public class Options : OptionsImpl
	{
		/// <summary>
		/// Saves the tree this category belongs to; only the root knows its file.
		/// </summary>
		public virtual void Save()
		{
			Options parentOptions = Parent as Options;
			if (parentOptions != null)
				parentOptions.Save();
		}

		public void SaveToXml(System.Xml.XmlElement node)
		{
			OptionFactoryImpl.Instance.SaveToXml(this, node);
		}

		public ICollection GetOptionsSorted()
		{
			return SortByName(options);
		}

		public ICollection GetCategoriesSorted()
		{
			return SortByName(categories);
		}

		/// <summary>
		/// Null when a category is missing and create is false; created categories mark the tree
		/// modified.
		/// </summary>
		public IOptions GetCategoryDotted(string dottedName, bool create)
		{
			IOptions category = this;
			foreach (string part in dottedName.Split('.'))
			{
				IOptions child = category.GetCategory(part);
				if (child == null)
				{
					if (!create)
						return null;
					child = new Options();
					child.Name = part;
					category.AddCategory(child);
					SetModified(category);
				}
				category = child;
			}
			return category;
		}

		/// <summary>
		/// Finds the option, or creates it with the default value when it is missing or holds
		/// another type.
		/// </summary>
		public Option GetOptionDotted(string dottedName, Type type, object defaultValue)
		{
			int dot = dottedName.LastIndexOf('.');
			IOptions category = dot < 0 ? this : GetCategoryDotted(dottedName.Substring(0, dot), true);
			string name = dottedName.Substring(dot + 1);
			Option option = category.GetOption(name);
			if (option == null || option.GetValueType() != type)
			{
				option = OptionFactoryImpl.CreateOption(name, type, null, Culture);
				option.SetValue(defaultValue);
				category.AddOption(option);
				SetModified(category);
			}
			return option;
		}

		/// <summary>
		/// The option's value; without create, a missing option gives the default and nothing is
		/// added.
		/// </summary>
		public object GetOptionDottedValue(string dottedName, object defaultValue, bool create)
		{
			Option option;
			if (create)
			{
				option = GetOptionDotted(dottedName, defaultValue.GetType(), defaultValue);
			}
			else
			{
				int dot = dottedName.LastIndexOf('.');
				IOptions category = dot < 0 ? this : GetCategoryDotted(dottedName.Substring(0, dot), false);
				option = category != null ? category.GetOption(dottedName.Substring(dot + 1)) : null;
			}
			return option != null ? option.GetValue() : defaultValue;
		}

		public StringOption GetStringOption(string dottedName, string defaultValue)
		{
			return (StringOption)GetOptionDotted(dottedName, typeof(string), defaultValue);
		}

		public BoolOption GetBoolOption(string dottedName, bool defaultValue)
		{
			return (BoolOption)GetOptionDotted(dottedName, typeof(bool), defaultValue);
		}

		public ColorOption GetColorOption(string dottedName, System.Drawing.Color defaultValue)
		{
			return (ColorOption)GetOptionDotted(dottedName, typeof(System.Drawing.Color), defaultValue);
		}

		public DoubleOption GetDoubleOption(string dottedName, double defaultValue)
		{
			return (DoubleOption)GetOptionDotted(dottedName, typeof(double), defaultValue);
		}

		public IntOption GetIntOption(string dottedName, int defaultValue)
		{
			return (IntOption)GetOptionDotted(dottedName, typeof(int), defaultValue);
		}

		/// <summary>
		/// An object for a property grid that shows every option of the category and of its
		/// sub-categories, grouped by dotted category name; edits go through SetValueChecked.
		/// </summary>
		public static object CreateOptionsObject(IOptions options, string name)
		{
			OptionsView view = new OptionsView();
			view.Add(options, name);
			return view;
		}

		private static ICollection SortByName(IDictionary items)
		{
			SortedList sorted = new SortedList(CaseInsensitiveComparer.DefaultInvariant);
			foreach (DictionaryEntry entry in items)
				sorted[entry.Key] = entry.Value;
			return sorted.Values;
		}

		private static void SetModified(IOptions options)
		{
			for (; options != null; options = options.Parent)
				options.Modified = true;
		}

		#region class OptionsView
		private class OptionsView : CustomTypeDescriptor
		{
			private PropertyDescriptorCollection properties = new PropertyDescriptorCollection(null);

			public void Add(IOptions options, string category)
			{
				foreach (Option option in options.Options)
					properties.Add(new OptionDescriptor(option, category));
				foreach (IOptions child in options.Categories)
					Add(child, category + "." + child.Name);
			}

			public override PropertyDescriptorCollection GetProperties()
			{
				return properties;
			}

			public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				return properties;
			}

			public override object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}
		}

		private class OptionDescriptor : PropertyDescriptor
		{
			private Option option;

			public OptionDescriptor(Option option, string category)
				: base(category + "." + option.Name, new Attribute[] { new CategoryAttribute(category) })
			{
				this.option = option;
			}

			public override string DisplayName { get { return option.Name; } }
			public override Type ComponentType { get { return typeof(OptionsView); } }
			public override bool IsReadOnly { get { return false; } }
			public override Type PropertyType { get { return option.GetValueType(); } }
			public override bool CanResetValue(object component) { return false; }
			public override void ResetValue(object component) { }
			public override bool ShouldSerializeValue(object component) { return false; }
			public override object GetValue(object component) { return option.GetValue(); }
			public override void SetValue(object component, object value) { option.SetValueChecked(value, true); }
		}
		#endregion
	}

	/// <summary>
	/// The root of an options tree, saved to its config file.
	/// </summary>
	public class RootOptionsCategory : Options
	{
		private string m_fileName;

		public RootOptionsCategory(string configFileName)
		{
			m_fileName = configFileName;
		}

		public override void Save()
		{
			OptionFactoryImpl.Save(this, m_fileName);
			Modified = false;
		}
	}
}
