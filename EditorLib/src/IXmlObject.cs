/*
 * Object that reads itself from an element and writes itself under a parent element.
 */
using System.Xml;

namespace Editor
{
	public interface IXmlObject
	{
		void LoadFromXml(XmlElement node);
		void SaveToXml(XmlElement parentNode);
	}
}
