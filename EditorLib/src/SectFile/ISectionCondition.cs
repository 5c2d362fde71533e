namespace Editor.SectFile
{
	/// <summary>
	/// Summary description for ISectionCondition.
	/// </summary>
	public interface ISectionCondition : Editor.Conditions.ICondition
	{
		/// <summary>
		/// Tests a whole section, not just its name.
		/// </summary>
		bool ItemMatchesCondition( ISection section );
	}
}
