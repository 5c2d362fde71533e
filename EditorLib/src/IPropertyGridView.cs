namespace Editor
{
	/// <summary>
	/// Gives the object that a property grid shows for this one.
	/// </summary>
	public interface IPropertyGridView
	{
		object GetPropertyGridView();
	}
}
