namespace Editor.JavaClasses
{
	/// <summary>
	/// A painted sign of a division: its material and the bones it is painted on.
	/// </summary>
	public class PaintSign
	{
		public string _signMaterialName;
		public string[] _bonesNames;
	}
}
