/*
 * Reads and writes a tree of typed option values as XML: categories nest as "category" elements
 * and each setting is an "option" element carrying name and type attributes plus "value" and
 * parameter children. Loading walks the element tree recursively, turning each option node into a
 * typed Option through a type lookup that falls back to guessing the assembly name from the type's
 * namespace. Saving mirrors this, writing the culture only where it differs from the parent's, and
 * Save splices the "options" section into a configuration file while keeping the file's other
 * content. One lazily created instance serves callers.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.Xml;
using Editor.Configuration;
using Editor.Xml;

using System.Globalization;


namespace Editor.Configuration {
internal class OptionFactoryImpl : IOptionFactory {

	// singleton
	private static OptionFactoryImpl instance;
	/// <summary>
	/// Created on first access and reused for every later call.
	/// </summary>
	public static OptionFactoryImpl Instance {
		get {
			if( instance == null ) {
				instance = new OptionFactoryImpl();
			}
			return instance;
		}
	}
	private OptionFactoryImpl() {
	}


	/// <summary>
	/// A file name yields a RootOptionsCategory bound to that file; null yields a plain Options,
	/// which is how nested categories are built during loading.
	/// </summary>
	public IOptions CreateOptions (string configFileName) {
		if( configFileName != null ) {
			return new RootOptionsCategory(configFileName);
		}
		else {
			return new Options();
		}
	}

	/// <summary>
	/// Returns null when the element lacks a name or type attribute or the type cannot be resolved
	/// or instantiated.
	/// </summary>
	public Option CreateOption (XmlNode section, CultureInfo culture) {

		Option o = null;

		XmlAttribute attrName = section.Attributes["name"];
		XmlAttribute attrTypeName = section.Attributes["type"];
		if( attrName != null && attrTypeName != null ) {

			string sName = attrName.Value;
			string sTypeName = attrTypeName.Value;

			NameValueCollection attributes = null;
			// Extra attributes are copied only when there are more than the two required ones, and
			// the copy includes name and type themselves, so all of them reach SetParam in the
			// typed overload.
			if( section.Attributes.Count > 2 ) {
				attributes = new NameValueCollection( section.Attributes.Count );
				for( int i=0; i<section.Attributes.Count; i++) {
					XmlAttribute attr = section.Attributes[i];
					attributes.Add( attr.Name, attr.Value );
				}
			}

			o = CreateOption( sName, sTypeName, attributes, culture );

			if( o != null ) {
				// A "value" child sets the option's value through its string form; any other
				// element child becomes a parameter named after the element.
				foreach( XmlNode child in section.ChildNodes) {
					if( child.NodeType == XmlNodeType.Element) {
						if( child.Name == "value" ) {
							o.SetStringValue( child.InnerText, culture );
						}
						else {
							o.SetParam( child.Name, child.InnerText, culture );
						}
					}
				}
			}
		}


		return o;
	}

	public void LoadFromXml( IOptions options, XmlElement nodeOptions )
	{
		CultureInfo cultureInfo = CultureInfo.InvariantCulture;

		// Without a CultureInfo attribute the invariant culture is used and options.Culture is
		// left as it was.
		string cultureName = (string)Xml.Xml.GetAttrValue(nodeOptions,"CultureInfo",null);
		if( cultureName != null ) {
			cultureInfo = CultureInfo.CreateSpecificCulture(cultureName);
			options.Culture = cultureInfo;
		}

		LoadFromXml( options, nodeOptions, cultureInfo );

		// Cleared after loading so the freshly loaded set is reported unmodified.
		options.Modified = false;
	}

	public void LoadFromXml( IOptions options, XmlElement nodeOptions, CultureInfo cultureInfo )
	{
		options.Name =
			(string)Xml.Xml.GetAttrValue(nodeOptions,"name",null);

		// Elements other than "category" and "option" are skipped; child categories inherit the
		// culture passed down rather than reading their own.
		foreach( XmlNode node in nodeOptions.ChildNodes ) {
			if( node.NodeType == XmlNodeType.Element ) {

				if( node.Name == "category") {
					IOptions childCategory = CreateOptions(null);
					LoadFromXml( childCategory, (XmlElement)node, cultureInfo );
					options.AddCategory( childCategory );
				}

				if( node.Name == "option") {
					Option o = CreateOption( node, cultureInfo );
					if( o != null ) {
						options.AddOption( o );
					}
				}

			}
		}
	}

	public void SaveToXml( Options options, XmlElement nodeCategory )
	{
		if( options != null ) {
			if( options.Name != null ) {
				Xml.Xml.AppendAttribute( nodeCategory, "name", options.Name );
			}

			if( options.Culture != null ) {
				// The culture is written at the root, or on a child only when it differs from its
				// parent's, matching how loading hands the parent culture down.
				if( options.Parent == null ||
					(options.Parent != null && options.Culture != options.Parent.Culture) ) {
					Xml.Xml.AppendAttribute( nodeCategory, "CultureInfo", options.Culture.Name );
				}
			}

			foreach( Option o in options.GetOptionsSorted() ) {
				XmlElement nodeChild = 
					Editor.Xml.Xml.CreateNode(nodeCategory,"option");
				SaveOption( o, nodeChild, options.Culture );
			}

			foreach( Options o in options.GetCategoriesSorted() ) {
				XmlElement nodeChild = 
					Editor.Xml.Xml.CreateNode(nodeCategory,"category");
				SaveToXml(o, nodeChild);
				nodeCategory.AppendChild( nodeChild );
			}
		}
	}

	public void SaveOption( Option option, XmlElement node, CultureInfo culture ) {
		if( option != null ) {
			// name
			Xml.Xml.AppendAttribute( node, "name", option.Name );
			// type
			Xml.Xml.AppendAttribute( node, "type", option.GetSerializeType().FullName );
			// additional attributes
			NameValueCollection attributes = option.GetAttributes();
			if( attributes != null ) {
				// The "name" key is skipped because it was already written above.
				foreach( string attr in attributes.AllKeys ) {
					if( attr != "name" ) {
						string val = attributes[ attr ];
						Xml.Xml.AppendAttribute( node, attr, val );
					}
				}
			}
			// may be several values
			IList values = option.GetValue() as IList;
			// A list value is written as one "value" element per item, which loading reads back as
			// repeated SetStringValue calls.
			if( values != null ) {
				foreach ( object o in values ) {
					Editor.Xml.Xml.AppendNode( node, "value", 
						string.Format( culture, "{0}", o.ToString() ) );
				}
			}
			else {
				// value itself
				Editor.Xml.Xml.AppendNode( node, "value", 
					option.GetStringValue() );
			}
		}
	}



	public static Option CreateOption( string name, string typeName, 
		NameValueCollection attributes, CultureInfo culture ) 
	{
		Option op = null;
		if( name != null ) {

			// First tries the name as given, case-insensitively and without throwing.
			Type type = Type.GetType( typeName, false, true );
			if ( type == null ) {
				// try to add lastpart of the name as an assembly name
				string assemblyName = typeName;
				int pos;
				// Strips one dotted segment at a time and uses the remainder as the assembly name:
				// for "A.B.C" it tries "A.B.C, A.B", then "A.B.C, A", stopping at the first match.
				while( -1 != ( pos = assemblyName.LastIndexOf(".") ) ) {
					assemblyName = typeName.Substring( 0, pos );

					type = Type.GetType( typeName + ", " + assemblyName, false, true );
					if ( type != null ) { break; }
				}
			}

			if ( type != null ) {
				op = CreateOption( name, type, attributes, culture );
			}
		}
		return op;
	}


	/// <summary>
	/// Built-in value types map to dedicated option classes; any other type needs a parameterless
	/// constructor and must derive from Option, otherwise null is returned.
	/// </summary>
	public static Option CreateOption( string name, Type type, NameValueCollection attributes, CultureInfo culture ) 
	{
		Option op = null;
		if( name != null && type != null ) {
			if( type == typeof(string) ) {
				op = new StringOption( name );
			}
			else if( type == typeof(int) ) {
				op = new IntOption( name );
			}
			else if( type == typeof(string[]) ) {
				op = new StringArrayOption( name );
			}
			else if( type == typeof(bool) ) {
				op = new BoolOption( name );
			}
			else if( type == typeof(double) ) {
				op = new DoubleOption( name );
			}
			else if( type == typeof(float) ) {
				op = new FloatOption( name );
			}
			else if( type == typeof(Color) ) {
				op = new ColorOption( name );
			}
			else {
				Object o = Activator.CreateInstance( type );
				if( o is Option ) {
					op = (Option)o;
				}
				else {
					op = null;
				}
			}

			if( op != null && attributes != null ) {
				if( attributes.Count > 0 ) {
					// set attributes
					foreach( string a in attributes.Keys ) {
						op.SetParam( a, attributes[a], culture );					
					}
				}
			}
		}
		return op;
	}


	public static void Save(Options options, string fileName)
	{
		// Returns without writing anything if the file cannot be made writable.
		if( !UtilsUnsorted.MakeWritable( fileName, true ) ) {
			return;
		}

		XmlDocument		doc = new XmlDocument();
		// Clearing the resolver keeps loading from fetching external DTDs or entities.
		doc.XmlResolver = null;
		XmlElement xmlRoot = null;
		bool xmlExists = false;

		// An existing file keeps all its content except the old "options" element, which is
		// removed and rebuilt below.
		if ( File.Exists(fileName) )
		{
			doc.Load(fileName);
			xmlRoot = Xml.Xml.GetXmlElement( doc, "configuration" );
			if( xmlRoot != null ) {
				XmlElement options2 = Xml.Xml.GetXmlElement( xmlRoot, "options" );
				if( options2 != null ) {
					options2.ParentNode.RemoveChild( options2 );
				}
			}
			xmlExists = true;
		}
		if( xmlRoot == null ) {
			xmlRoot = doc.CreateElement("configuration");
			doc.AppendChild(xmlRoot);
		}

		// store section
		XmlElement configSections = 
			Xml.Xml.GetXmlElement( xmlRoot, "configSections" );
		// The section handler registration is added only when no configSections element exists, so
		// an existing one is left untouched.
		if( configSections == null ) {
			configSections = doc.CreateElement("configSections");
			xmlRoot.AppendChild(configSections);

			XmlElement section = doc.CreateElement("section");
			XmlAttribute attr;
			attr = doc.CreateAttribute("name");
			attr.Value = "options";
			section.Attributes.Append(attr);
			attr = doc.CreateAttribute("type");
			attr.Value = "Editor.Configuration.OptionsSectionHandler,EditorLib";
			section.Attributes.Append(attr);
			configSections.AppendChild(section);
		}

		XmlElement optionsSection = 
			Editor.Xml.Xml.CreateNode(xmlRoot,"options");
		options.SaveToXml( optionsSection );

		XmlTextWriter writer = new XmlTextWriter( fileName, null );
		writer.Formatting = Formatting.Indented;
		// The XML declaration is written explicitly only for a document built from scratch.
		if( !xmlExists ) {
			writer.WriteStartDocument();
		}
		doc.Save( writer );
		writer.Close();
	}



	public static string UserConfigFileName {
		get {
			// Relative path, so it resolves against the process's current directory.
			return Path.Combine("settings", "user.config");
		}
	}

}


}
