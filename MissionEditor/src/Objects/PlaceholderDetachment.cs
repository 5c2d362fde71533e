/*
 * Placeholder for a detachment that owns a fixed set of human placeholders. They are created as 13
 * defaults and replaced on clone or on load from XML. A support group set on the detachment is
 * passed down to each child. XML saving writes the detachment and then one "Placeholder" element
 * per child. The nested converter hides Data and Children in the property grid. It also hides
 * UnitCost in the case its own comment describes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Windows;
using Editor.Utils;
using Editor.Xml;
using System.Xml;
using Editor;
using System.Windows.Forms;

namespace MissionEditor.Objects
{
	[TypeConverter( typeof( Converter ) )]
	public class PlaceholderDetachment : Placeholder
	{
		/// <summary>
		/// Creates DETACHMENT_LEN human children numbered from 1, each with a "Human"
		/// classification for the given mission.
		/// </summary>
		public PlaceholderDetachment( Mission mission, MissionGroup _supportGroup )
			: base( mission, _supportGroup )
		{
			for( int i = 0; i < DETACHMENT_LEN; i++ )
			{
				PlaceholderHuman ph = new PlaceholderHuman( mission, this, i + 1 );
				ph.Data = new ClassificationCountryUnit( "Human", mission );
				_children.Add( ph );
			}
		}

		/// <summary>
		/// Parameterless form passes a null mission and null support group, so the default children
		/// get a null mission too.
		/// </summary>
		public PlaceholderDetachment()
			: this( null, null )
		{
		}

		private static int DETACHMENT_LEN = 13;

		private List<PlaceholderHuman> _children = new List<PlaceholderHuman>( DETACHMENT_LEN );
		public List<PlaceholderHuman> Children
		{
			get { return _children; }
		}

		/// <summary>
		/// Packs the XML serialization of this detachment as text, for clipboard or drag-and-drop
		/// use.
		/// </summary>
		public override IDataObject GetDataObject()
		{
			DataObject data = new DataObject();
			data.SetData( DataFormats.Text, true,
				XmlObjectSerializer.GetSerializeText( this ) );
			return data;
		}

		/// <summary>
		/// The constructor already makes 13 default children; the list is then replaced by clones
		/// of this detachment's own children. The clone has no parent and keeps the original's
		/// support group.
		/// </summary>
		public override Placeholder ClonePlaceholder( Mission mission )
		{
			PlaceholderDetachment ph = new PlaceholderDetachment( mission, _supportGroup );
			ph._parent = null;
			ph._name = this._name;
			ph._azimut = this._azimut;
			ph._point = this._point.Clone( mission );
			ph.UnitCost = this.UnitCost;
			ph._classificationCountryUnit = new ClassificationCountryUnit( this._classificationCountryUnit, mission );

			ph._children = new List<PlaceholderHuman>();

			foreach( PlaceholderHuman item in _children )
			{
				ph._children.Add( (PlaceholderHuman)item.ClonePlaceholder( mission ) );
			}

			return ph;
		}


		/// <summary>
		/// Keeps the support group of every child in step with the detachment.
		/// </summary>
		public override void setSupportGroup( MissionGroup supportGroup )
		{
			base.setSupportGroup( supportGroup );
			foreach( PlaceholderHuman child in _children )
			{
				child.setSupportGroup( supportGroup );
			}
		}

		#region XML

		public override void SaveToXml( XmlElement parentNode )
		{
			base.SaveToXml( parentNode );

			foreach( Placeholder var in _children )
			{
				XmlElement nodeChildPlaceholder = Editor.Xml.Xml.CreateNode( parentNode, "Placeholder" );
				var.SaveToXml( nodeChildPlaceholder );
			}
		}

		/// <summary>
		/// The defaults are dropped and the children are rebuilt from the "Placeholder" elements.
		/// They are numbered by position from 1. The number of children follows the file and is not
		/// forced to 13.
		/// </summary>
		public override void LoadFromXml( XmlElement nodeUnit )
		{
			base.LoadFromXml( nodeUnit );
			_children.Clear();

			XmlNodeList nodeChildren = Editor.Xml.Xml.GetChildElementsByName( nodeUnit, "Placeholder" );

			for( int i = 0; i < nodeChildren.Count; i++ )
			{
				XmlElement nodeChild = (XmlElement)nodeChildren.Item( i );
				PlaceholderHuman ph = new PlaceholderHuman( _mission, this, i + 1 );
				ph.LoadFromXml( nodeChild );
				_children.Add( ph );
			}
		}
		#endregion


		private class Converter : ExpandableObjectConverter
		{
			#region TypeConverter Members

			public override PropertyDescriptorCollection GetProperties(
				ITypeDescriptorContext context, object value, Attribute[] attributes )
			{
				PropertyDescriptorCollection pdc = base.GetProperties( context, value, attributes );
				Editor.ComponentModel.PropertyHelper helper = new Editor.ComponentModel.PropertyHelper( pdc );
				helper.RemoveProperty( "Data" );
				helper.RemoveProperty( "Children" );

				if( value is PlaceholderDetachment )
				{
					PlaceholderDetachment ph = (PlaceholderDetachment)value;
					// UnitCost is hidden for a detachment with no support group outside a dynamic
					// campaign. A null _mission counts as outside a dynamic campaign.
					if( ph._supportGroup == null && ( ph._mission == null || !ph._mission.DynamicCampaign ) )
					{
						helper.RemoveProperty( "UnitCost" );
					}
				}

				return helper.GetPropertyDescriptorCollection();
			}

			#endregion
		}
	}
}
