using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Xml;

using Editor.Xml;

namespace MissionEditor.Objects.Roads
{
	/// <summary>
	/// The roads of a map, read from the map's Roads.xml: a "Roads" root whose "Skin" attribute
	/// names the road texture folder, and one "Road" element per road whose child elements set the
	/// road properties of the same names. A road's points come from its spline file beside
	/// Roads.xml.
	/// </summary>
	public class RoadsList : IEnumerable, IDisposable
	{
		private readonly Mission _mission;
		private readonly ArrayList _roads = new ArrayList();
		private string _skin = "";

		public RoadsList(Mission mission)
		{
			_mission = mission;
		}

		[Browsable(false)]
		public Mission Mission
		{
			get { return _mission; }
		}

		/// <summary>
		/// Folder of the road textures under the game's road texture path.
		/// </summary>
		public string Skin
		{
			get { return _skin; }
			set { _skin = value ?? ""; }
		}

		public int Count
		{
			get { return _roads.Count; }
		}

		public static RoadsList Load(Mission mission, string fileName)
		{
			RoadsList roads = new RoadsList(mission);
			XmlDocument doc = Xml.ReadXmlDocument(fileName);
			if (doc == null)
				throw new FileNotFoundException("Roads file not found", fileName);

			XmlElement root = Xml.GetXmlElement(doc, "Roads");
			if (root == null)
				return roads;
			roads.Skin = Xml.GetAttribute(root, "Skin", "");

			string folder = Path.GetDirectoryName(fileName);
			foreach (XmlElement node in Xml.GetChildElementsByName(root, "Road"))
			{
				Road road = new Road(roads);
				PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(road);
				foreach (XmlNode child in node.ChildNodes)
				{
					PropertyDescriptor property = properties.Find(child.Name, true);
					// Texture-like properties carry a list converter for the grid, so the value is
					// converted by the property type's own converter.
					if (child is XmlElement && property != null && !property.IsReadOnly)
						property.SetValue(road, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(child.InnerText));
				}
				if (road.SplineFile != null)
					road.LoadPoints(Path.Combine(folder, road.SplineFile));
				roads._roads.Add(road);
			}
			return roads;
		}

		public void Dispose()
		{
			foreach (Road road in _roads)
				road.Dispose();
			_roads.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return _roads.GetEnumerator();
		}
	}
}
