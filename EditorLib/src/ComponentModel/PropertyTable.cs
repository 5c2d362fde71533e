/*
 * Lets a property grid show a list of named values that is built at run time as if they were
 * properties. PropertyTable keeps PropertySpec descriptions in Properties and the values in a
 * hashtable keyed by name. Through ICustomTypeDescriptor, GetProperties wraps each spec in a
 * PropertySpecDescriptor, whose GetValue and SetValue go through the table's indexer under the
 * spec's name. Specs and values are kept apart, so a spec with no stored value reads as null, and
 * a value stored under a name with no spec is never shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Editor.ComponentModel
{
	/// <summary>
	/// Describes one property of a PropertyTable: its name, type, category and attributes.
	/// </summary>
	public class PropertySpec
	{
		private readonly string name;
		private readonly Type type;
		private readonly string category;
		private Attribute[] attributes;

		public PropertySpec( string name, Type type, string category )
		{
			this.name = name;
			this.type = type;
			this.category = category;
		}

		public string Name
		{
			get { return name; }
		}

		public Type Type
		{
			get { return type; }
		}

		public string Category
		{
			get { return category; }
		}

		/// <summary>
		/// Extra attributes of the property, e.g. ReadOnlyAttribute.Yes; may be null.
		/// </summary>
		public Attribute[] Attributes
		{
			get { return attributes; }
			set { attributes = value; }
		}
	}

	/// <summary>
	/// Arguments of a PropertySpecEventHandler, raised about one property of a PropertyTable.
	/// </summary>
	public class PropertySpecEventArgs : EventArgs
	{
	}

	/// <summary>
	/// A bag of named values that a property grid shows as properties: Properties says which
	/// ones there are and the indexer holds their values.
	/// </summary>
	public class PropertyTable : ICustomTypeDescriptor
	{
		private string name;
		private readonly List< PropertySpec > properties = new List< PropertySpec >();
		/// <summary>
		/// The Hashtable indexer returns null for a missing key instead of throwing.
		/// </summary>
		private readonly Hashtable values = new Hashtable();

		public PropertyTable( string name )
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public List< PropertySpec > Properties
		{
			get { return properties; }
		}

		public object this[ string key ]
		{
			get { return values[key]; }
			set { values[key] = value; }
		}

		public override string ToString()
		{
			return name;
		}

		#region ICustomTypeDescriptor Members

		/// <summary>
		/// The attributes filter is ignored: every spec is returned, in the order of Properties,
		/// and new descriptors are made on each call.
		/// </summary>
		public PropertyDescriptorCollection GetProperties( Attribute[] attributes )
		{
			List< PropertyDescriptor > result = new List< PropertyDescriptor >();
			foreach( PropertySpec spec in properties )
				result.Add( new PropertySpecDescriptor( spec ) );
			return new PropertyDescriptorCollection( result.ToArray() );
		}

		public PropertyDescriptorCollection GetProperties()
		{
			return GetProperties( new Attribute[0] );
		}

		public AttributeCollection GetAttributes()
		{
			// Passing true keeps TypeDescriptor from calling back into this ICustomTypeDescriptor,
			// which would recurse.
			return TypeDescriptor.GetAttributes( this, true );
		}

		public string GetClassName()
		{
			return TypeDescriptor.GetClassName( this, true );
		}

		public string GetComponentName()
		{
			return name;
		}

		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter( this, true );
		}

		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent( this, true );
		}

		public PropertyDescriptor GetDefaultProperty()
		{
			return null;
		}

		public object GetEditor( Type editorBaseType )
		{
			return TypeDescriptor.GetEditor( this, editorBaseType, true );
		}

		public EventDescriptorCollection GetEvents( Attribute[] attributes )
		{
			return TypeDescriptor.GetEvents( this, attributes, true );
		}

		public EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents( this, true );
		}

		public object GetPropertyOwner( PropertyDescriptor pd )
		{
			// Descriptors therefore get the table itself as component, which GetValue and SetValue
			// cast back to PropertyTable.
			return this;
		}

		#endregion

		/// <summary>
		/// Reads and writes one value of the table.
		/// </summary>
		private class PropertySpecDescriptor : PropertyDescriptor
		{
			private readonly PropertySpec spec;

			/// <summary>
			/// The attributes are fixed when the descriptor is made, so a later change to
			/// spec.Attributes shows only in descriptors from a later GetProperties call.
			/// </summary>
			public PropertySpecDescriptor( PropertySpec spec )
				: base( spec.Name, MakeAttributes( spec ) )
			{
				this.spec = spec;
			}

			private static Attribute[] MakeAttributes( PropertySpec spec )
			{
				List< Attribute > attributes = new List< Attribute >();
				if( spec.Attributes != null )
					attributes.AddRange( spec.Attributes );
				// The category is added after the spec's own attributes; with a null category no
				// CategoryAttribute is added.
				if( spec.Category != null )
					attributes.Add( new CategoryAttribute( spec.Category ) );
				return attributes.ToArray();
			}

			public override Type ComponentType
			{
				get { return typeof( PropertyTable ); }
			}

			public override Type PropertyType
			{
				get { return spec.Type; }
			}

			public override bool IsReadOnly
			{
				// Contains compares attributes by equality, so a spec whose Attributes hold
				// ReadOnlyAttribute.Yes gives a property the grid will not let the user edit.
				get { return Attributes.Contains( ReadOnlyAttribute.Yes ); }
			}

			public override object GetValue( object component )
			{
				// A name with no stored value reads as null.
				return ((PropertyTable)component)[spec.Name];
			}

			public override void SetValue( object component, object value )
			{
				((PropertyTable)component)[spec.Name] = value;
				// Raises ValueChanged for handlers added to this descriptor with AddValueChanged
				// for that component.
				OnValueChanged( component, EventArgs.Empty );
			}

			public override bool CanResetValue( object component )
			{
				// Values cannot be reset, and ShouldSerializeValue returning false keeps the grid
				// from showing any value in bold as changed.
				return false;
			}

			public override void ResetValue( object component )
			{
			}

			public override bool ShouldSerializeValue( object component )
			{
				return false;
			}
		}
	}
}
