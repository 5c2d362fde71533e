using Editor.SectFile;

namespace Editor.JavaClasses
{
	/// <summary>
	/// A skin section of skins.ini ("Type Skin"): its name and texture.
	/// </summary>
	public class UnitSkin
	{
		private string _name;
		private string _texture;

		public string name
		{
			get { return _name; }
		}

		public string texture
		{
			get { return _texture; }
		}

		/// <summary>
		/// The name defaults to the section name. Always returns true.
		/// </summary>
		public bool Init(ISection sect)
		{
			_name = SectFileParser.GetString(sect, "Name", sect.Name);
			_texture = SectFileParser.GetString(sect, "Texture", null);
			return true;
		}
	}
}
