/*
 * Turns an IXmlObject into XML text tagged with its runtime type name and loads such text back
 * into an object of the same type; the ISerializable members carry that text through a
 * SerializationInfo under one key.
 */
using System;
using System.Xml;

namespace Editor
{
	#region class XmlObjectSerializer
	public class XmlObjectSerializer : System.Runtime.Serialization.ISerializable
	{
        static readonly string SerializationInfoTag = "XmlDocument";

        public XmlObjectSerializer( IXmlObject xmlObject )
		{
			m_xmlObject = xmlObject;
		}

        /// <summary>
        /// The type's full name, as returned by Type.ToString, is written both as the itemType
        /// value and as the name of the element the object saves itself into.
        /// </summary>
        public static string GetSerializeText( IXmlObject xmlObject )
		{
			XmlDocument xmlDoc = new XmlDocument();
			string itemType = xmlObject.GetType().ToString();
		    XmlElement nodeData = Xml.Xml.CreateNode( xmlDoc, "data" );
			Xml.Xml.AppendNode( nodeData, "itemType", itemType );
			XmlElement nodeItem = Xml.Xml.CreateNode( nodeData, itemType );
			xmlObject.SaveToXml( nodeItem );

			var result = xmlDoc.InnerXml;
			return result;
		}

        /// <summary>
		/// Вызывать для десериализации объета из строки
		/// </summary>
		/// <param name="xmlObject">the object to load</param>
		/// <param name="text">the serialized text</param>
		/// <returns>true если десериализация прошла успешно</returns>
		public static bool DeserializeFromText( IXmlObject xmlObject, string text )
		{
			bool bOK = false;
			try
			{
				// Text must begin exactly with "<data>"; leading whitespace, an XML declaration or
				// attributes on the root make it fail without parsing.
				if( text.StartsWith("<data>") )
				{
				    XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.XmlResolver = null;
					xmlDoc.LoadXml( text );
					XmlElement xmlData = Xml.Xml.GetXmlElement( xmlDoc, "data" );
					if( xmlData != null )
					{
						string itemType = Xml.Xml.GetValue( xmlData, "itemType", null );
						XmlElement nodeItem = Xml.Xml.GetXmlElement( xmlData, itemType );
						// Loads only when the stored type name equals this object's runtime type
						// name; any exception in the block leaves the result false.
						if( itemType == xmlObject.GetType().ToString() ) {
							xmlObject.LoadFromXml( nodeItem );
							bOK = true;
						}
					}
				}
            }
            catch {}

			return bOK;
		}

        public static object DeserializeFromText( Type type, string text )
		{
			object result = null;
			try
			{
                // The type needs a public parameterless constructor and must implement IXmlObject;
                // otherwise, or when loading fails, null is returned.
                var xmlObject = Activator.CreateInstance( type ) as IXmlObject;
                if( xmlObject != null && DeserializeFromText( xmlObject, text ) ) {
					result = xmlObject;
				}
			}
            catch {}
			return result;
		}

        #region ISerializable Members

		/// <summary>
		/// Вызывается при сериализации
		/// </summary>
		public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
		{
			string textXml = GetSerializeText( m_xmlObject );
			info.AddValue( SerializationInfoTag, textXml );
		}
        
		/// <summary>
		/// Вызывается при десериализации
		/// </summary>
		public void Deserialize( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
		{
			string textXml = info.GetString(SerializationInfoTag);
			DeserializeFromText( m_xmlObject, textXml );
		}

        #endregion

        IXmlObject m_xmlObject;
	}
	#endregion
}
