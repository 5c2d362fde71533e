/*
 * Internal factory that creates options from a config file name and moves them to and from XML
 * elements.
 */
using System.Xml;

namespace Editor.Configuration
{
	internal interface IOptionFactory
	{
		IOptions CreateOptions( string configFileName );
		void LoadFromXml( IOptions options, XmlElement node );
		void SaveToXml( Options options, XmlElement node );
	}
}
