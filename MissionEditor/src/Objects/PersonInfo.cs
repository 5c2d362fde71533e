/*
 * Holds the personality of a mission unit: three preset/value pairs for first name, last name and
 * face, each kept as a StringVariant. Each variant gets its property-grid drop-down list from an
 * ini file under the WW2 data path. For names, the presets are the file's section names and the
 * values are the selected preset section's values. For faces, the values come from that section's
 * keys. Changing a preset clears its dependent value. Any change to any of the six values marks
 * the owning unit's mission modified. The values are stored as child XML nodes and can be copied
 * to another unit with Clone.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Xml;
using Editor;
using Editor.Configuration.WW2Project;
using Editor.JavaClasses;
using Editor.SectFile;
using Editor.SectFile.Section;
using Editor.SectFile.Factory;
using Editor.ComponentModel.Property;
using Editor.ComponentModel;
using Editor.Xml;
using MissionEditor.Controls;


namespace MissionEditor.Objects
{
	/// <summary>
	/// Information about the main unit personality
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverterOrdered))]
	public class PersonInfo : IXmlObject
	{
		private StringVariant				_presetName;
		private StringVariant				_name;
		private StringVariant				_presetLastName;
		private StringVariant				_lastName;
		private StringVariant				_presetFace;
		private StringVariant				_face;
		private MissionUnit					_unit;

		public PersonInfo(MissionUnit unit)
		{
			_unit = unit;
			// Each preset has two handlers: the one that clears its dependent value is registered
			// before SetModified. The three plain values register only SetModified.
			_presetName			= new StringVariant(null, new GetVariantsHandler(GetVariants_PresetName));
			_presetName.ValueAfterChange += new ValueChangedDelegate(m_PresetName_ValueAfterChange);
			_presetName.ValueAfterChange += new ValueChangedDelegate(ValueAfterChange_SetModified);
			_name				= new StringVariant(null, new GetVariantsHandler(GetVariants_Name));
			_name.ValueAfterChange += new ValueChangedDelegate(ValueAfterChange_SetModified);
			_presetLastName		= new StringVariant(null, new GetVariantsHandler(GetVariants_PresetLastName));
			_presetLastName.ValueAfterChange += new ValueChangedDelegate(m_PresetLastName_ValueAfterChange);
			_presetLastName.ValueAfterChange += new ValueChangedDelegate(ValueAfterChange_SetModified);
			_lastName			= new StringVariant(null, new GetVariantsHandler(GetVariants_LastName));
			_lastName.ValueAfterChange += new ValueChangedDelegate(ValueAfterChange_SetModified);
			_face				= new StringVariant(null, new GetVariantsHandler(GetVariants_Face));
			_face.ValueAfterChange += new ValueChangedDelegate(ValueAfterChange_SetModified);
			_presetFace			= new StringVariant(null, new GetVariantsHandler(GetVariants_PresetFace));
			_presetFace.ValueAfterChange += new ValueChangedDelegate(m_PresetFace_ValueAfterChange);
			_presetFace.ValueAfterChange += new ValueChangedDelegate(ValueAfterChange_SetModified);
		}

		/// <summary>
		/// Sets the default preset names for first name, last name and 
		/// face texture if there are no predefined presets.
		/// </summary>
		/// <param name="data"></param>
		public void SetDefaultPresetsIfEmpty(ACUnitData data)
		{
			// Only presets that are still empty are filled. Presets already set, for example
			// loaded from XML, are kept. If the unit data has no ACHuman part, nothing changes.
			if(_presetName.IsEmpty || _presetLastName.IsEmpty || _presetFace.IsEmpty)
			{
				ACHuman humanData = data.getPartList().getACHuman();
				if(humanData!=null)
				{
					if(_presetName.IsEmpty)
					{
						_presetName.SetValue(humanData.humanNamePreset, false);
					}

					if(_presetLastName.IsEmpty)
					{
						_presetLastName.SetValue(humanData.humanLastNamePreset, false);
					}

					if(_presetFace.IsEmpty)
					{
						_presetFace.SetValue(humanData.facePreset, false);
					}
				}
			}
		}

		[PropertyOrder(1)]
		public StringVariant PresetName
		{
			get{return _presetName;}
			set{_presetName=value;}
		}

		[PropertyOrder(2)]
		public StringVariant Name
		{
			get{return _name;}
			set{_name=value;}
		}

		[PropertyOrder(3)]
		public StringVariant PresetLastName
		{
			get{return _presetLastName;}
			set{_presetLastName=value;}
		}

		[PropertyOrder(4)]
		public StringVariant LastName
		{
			get{return _lastName;}
			set{_lastName=value;}
		}
		
		[PropertyOrder(5)]
		public StringVariant PresetFace
		{
			get{return _presetFace;}
			set{_presetFace=value;}
		}
		
		[Editor(typeof(HumanFaceEditor), typeof(UITypeEditor))]
		[PropertyOrder(6)]
		public StringVariant Face
		{
			get{return _face;}
			set{_face=value;}			
		}

		// Item provider for drop-down list in property grid
		private IList GetVariants_PresetName()
		{
			// Offers every section name in Units_PersonNames.ini as a name preset. The file is
			// read again on each call.
			var file = System.IO.Path.Combine(WW2Options.Instance.Path.WW2_DATA, "data/units/Units_PersonNames.ini");
			var list = new ArrayList();
			var sectFile = new SectFile(file);
			foreach (ISection section in sectFile.Data.GetSections())
			{
				list.Add(section.Name);
			}
			return list;
		}

	
		// Item provider for drop-down list in property grid
		private IList GetVariants_Name()
		{
			var file = System.IO.Path.Combine(WW2Options.Instance.Path.WW2_DATA, "data/units/Units_PersonNames.ini");
			var list = new ArrayList();

			// With no preset chosen, or a preset that has no matching section, the list is empty.
			if(PresetName.Value!=null)
			{
				var sectFile = new SectFile();
				sectFile.SetFactory(SectFileFactory_StringBlock.Instance);
				sectFile.LoadFromFile(file);
				var parser = new SectFileParser(sectFile);
				var section = parser.GetSection(PresetName.Value);
				if(section!=null)
				{
					// The section is read with the string-block factory, so its raw values become
					// the list of first names.
					string[] values = section.GetValues(null, new string[0]);
					list.AddRange(values);
				}
			}
			return list;
		}

		// Item provider for drop-down list in property grid
		private IList GetVariants_PresetLastName()
		{
			// Offers every section name in Units_PersonLastNames.ini as a last-name preset.
			var file = System.IO.Path.Combine(WW2Options.Instance.Path.WW2_DATA, "data/units/Units_PersonLastNames.ini");
			var list = new ArrayList();
			var sectFile = new SectFile(file);
			foreach(ISection section in sectFile.Data.GetSections())
			{
				list.Add(section.Name);
			}
			return list;
		}

		// Item provider for drop-down list in property grid
		private IList GetVariants_LastName()
		{
			var file = System.IO.Path.Combine(WW2Options.Instance.Path.WW2_DATA, "data/units/Units_PersonLastNames.ini");
			var list = new ArrayList();

			// Mirrors GetVariants_Name: the list is empty unless PresetLastName names an existing
			// section.
			if( PresetLastName.Value!= null)
			{
				var sectFile = new SectFile();
				sectFile.SetFactory(SectFileFactory_StringBlock.Instance);
				sectFile.LoadFromFile(file);
				var parser = new SectFileParser(sectFile);
				var section = parser.GetSection(PresetLastName.Value);
				if(section!=null)
				{
					string[] values = section.GetValues(null, new string[0]);
					list.AddRange(values);
				}
			}

			return list;
		}

		// Item provider for drop-down list in property grid
		private IList GetVariants_PresetFace()
		{
			// Offers every section name in Units_Faces.ini as a face preset.
			var file = System.IO.Path.Combine(WW2Options.Instance.Path.WW2_DATA, "data/units/Units_Faces.ini");
			var list = new ArrayList();
			var sectFile = new SectFile(file);
			foreach(ISection section in sectFile.Data.GetSections())
			{
				list.Add(section.Name);
			}
			return list;
		}

		// Item provider for drop-down list in property grid
		public IList GetVariants_Face()
		{
			var file = System.IO.Path.Combine(WW2Options.Instance.Path.WW2_DATA, "data/units/Units_Faces.ini");
			var list = new ArrayList();

			var sectFile = new SectFile();
            // The linear factory is used here so the section can be read as key/value lines.
            sectFile.SetFactory(SectFileFactory_Linear.Instance);
			sectFile.LoadFromFile(file);
			var parser = new SectFileParser(sectFile);

			var section = (SectFileSection_KeyValueList)parser.GetSection(PresetFace.Value);
			if(section!=null)
			{
				foreach(SectFileSection_KeyValueList.SingleLine p in section.Items)
				{
					string key = p.Key;
					// Keys are cut at the first underscore and duplicates are dropped, so
					// "Face01_Big" and "Face01_Small" both give "Face01". A key that starts with
					// "_" (index 0) or has no underscore is kept whole.
					int indx = key.IndexOf("_");
					if(indx>0)
					{
						key=key.Substring(0, key.IndexOf("_"));
					}

					if(!list.Contains(key))
					{
						list.Add(key);					
					}
				}
			}

			return list;
		}

		// Item provider for drop-down list in property grid
		public IList GetVariants_FaceTexturesTga()
		{
			var iniFace      = System.IO.Path.Combine(WW2Options.Instance.Path.WW2_DATA, "data/units/Units_Faces.ini");
            // The face images are looked up under Data\GUI\Ingame\Faces in the WW2 data folder.
            var pathFace     = System.IO.Path.Combine(WW2Options.Instance.Path.WW2_DATA, "Data\\GUI\\Ingame\\Faces");

			var list = new ArrayList();

			var sectFileFace = new SectFile();
			sectFileFace.SetFactory(SectFileFactory_Linear.Instance);
			sectFileFace.LoadFromFile(iniFace);
			var parserFace = new SectFileParser(sectFileFace);
			var pResultFace = (SectFileSection_KeyValueList)parserFace.GetSection(PresetFace.Value);
			if(pResultFace!=null)
			{
			    foreach (SectFileSection_KeyValueList.SingleLine item in pResultFace.Items)
                {
					// Only keys ending in "Big" contribute an image. Their value gets a .tga
					// extension and is placed under the faces folder, so "Face01.dds" becomes
					// "...\Faces\Face01.tga".
					if(item.Key.EndsWith("Big"))
					{
						string pathTga = item.Value;
						string resultTga = System.IO.Path.ChangeExtension(pathTga, ".tga");
						resultTga = System.IO.Path.Combine(pathFace, resultTga);
						list.Add(resultTga);
					}
				}
			}
			return list;
		}

        public void SaveToXml(XmlElement parentNode)
        {
            // The two name presets are always written.
            Xml.AppendNode(parentNode, "PresetName", PresetName);

            // Name and LastName are written only for missions with no template type. The same
            // condition guards PresetFace and Face below.
            if (Mission.TemplateType == Mission.MissionTemplateType.NONE)
            {
                Xml.AppendNode(parentNode, "Name", Name);
                Xml.AppendNode(parentNode, "LastName", LastName);
            }

            Xml.AppendNode(parentNode, "PresetLastName", PresetLastName);

            if (Mission.TemplateType == Mission.MissionTemplateType.NONE)
            {
                Xml.AppendNode(parentNode, "PresetFace", PresetFace);
                Xml.AppendNode(parentNode, "Face", Face);
            }
        }

        public void LoadFromXml(XmlElement node)
        {
            // A missing node leaves the variant null, except Face, which gets an empty string. All
            // values are set with false, the same flag used by Clone and SetDefaultPresetsIfEmpty.
            _presetName.SetValue(Xml.GetValue(node, "PresetName", null), false);
            _name.SetValue(Xml.GetValue(node, "Name", null), false);
            _presetLastName.SetValue(Xml.GetValue(node, "PresetLastName", null), false);
            _lastName.SetValue(Xml.GetValue(node, "LastName", null), false);
            _presetFace.SetValue(Xml.GetValue(node, "PresetFace", null), false);
            _face.SetValue(Xml.GetValue(node, "Face", ""), false);
        }

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			// The face is not included. For preset "Default", name "John" and last name "Smith",
			// the result is "Default_John_Smith". With the preset empty it is "_John_Smith", and
			// with all three empty it is "".
			string str = "";

			if(_presetName.IsNotEmpty)
			{
				str += _presetName.Value;
			}

			if(_name.IsNotEmpty)
			{
				str += "_" + _name.Value;
			}

			if(_lastName.IsNotEmpty)
			{
				str += "_" + _lastName.Value;
			}

			return str;
		}

		private void ValueAfterChange_SetModified(StringVariant sender, string newValue)
		{
			// A unit without a mission, or no unit at all, gets no modified notification.
			if(_unit!=null && _unit.Mission!=null)
			{
				_unit.Mission.SetModified();
			}
		}

		private void m_PresetName_ValueAfterChange(StringVariant sender, string newValue)
		{
			// The name is cleared only when the preset's current value is non-null and differs
			// from the value passed to the handler. The two face and last-name handlers below
			// apply the same test.
			if(sender.Value!=null && !sender.Value.Equals(newValue))
			{
				Name.Value=null;
			}
		}

		private void m_PresetLastName_ValueAfterChange(StringVariant sender, string newValue)
		{
			if(sender.Value!=null && !sender.Value.Equals(newValue))
			{
				LastName.Value=null;
			}
		}

		private void m_PresetFace_ValueAfterChange(StringVariant sender, string newValue)
		{
			if(sender.Value!=null && !sender.Value.Equals(newValue))
			{
				Face.Value=null;
			}
		}

	    public PersonInfo Clone(MissionUnit unit)
	    {
	        // The copy is built with its own handlers bound to the given unit. Values are copied
	        // with SetValue(..., false) rather than through the properties.
	        PersonInfo info = new PersonInfo(unit);
	        info._presetName.SetValue(_presetName.Value, false);
	        info._name.SetValue(_name.Value, false);
	        info._presetLastName.SetValue(_presetLastName.Value, false);
	        info._lastName.SetValue(_lastName.Value, false);
	        info._presetFace.SetValue(_presetFace.Value, false);
	        info._face.SetValue(_face.Value, false);
	        return info;
	    }
	}
}
