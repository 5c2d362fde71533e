using System;
using System.Collections;
using System.ComponentModel;
using System.IO;

using Editor.JavaClasses;

namespace MissionEditor.Objects.Roads
{
	/// <summary>
	/// Offers the file names of the road's texture folder that have the extension of the current
	/// value (e.g. the .tga files for a texture); any other name can still be typed.
	/// </summary>
	public class ListConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList names = new ArrayList();
			Road road = context == null ? null : context.Instance as Road;
			string value = (road == null || context.PropertyDescriptor == null) ? null : context.PropertyDescriptor.GetValue(road) as string;
			string extension = value == null ? "" : Path.GetExtension(value);
			if (road != null && extension.Length > 0)
			{
				string folder = Path.Combine(Path.Combine(Editor.Configuration.WW2Project.WW2Options.Instance.Path.WW2_DATA,
					JavaPaths.MAPS_ROADS_PATH_WO_DELIMITER), road.Parent.Skin);
				if (Directory.Exists(folder))
				{
					foreach (string file in Directory.GetFiles(folder, "*" + extension))
						names.Add(Path.GetFileName(file));
				}
			}
			names.Sort();
			return new StandardValuesCollection(names);
		}
	}
}
