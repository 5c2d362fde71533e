using Editor.SectFile;

namespace Editor.JavaClasses
{
	/// <summary>
	/// One node of a unit's hierarchy file: the section name and its "Parent" node.
	/// </summary>
	public class ACSectionHier
	{
		private string _name;
		private string _parent;

		public ACSectionHier(ISection iSect)
		{
			_name = iSect.Name;
			_parent = SectFileParser.GetString(iSect, "Parent", null);
		}

		public string name
		{
			get { return _name; }
		}

		public string parent
		{
			get { return _parent; }
		}
	}
}
