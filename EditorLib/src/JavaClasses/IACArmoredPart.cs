namespace Editor.JavaClasses
{
	/// <summary>
	/// Marks an armored part; its constants are in IACArmoredPartConstants.
	/// </summary>
	public interface IACArmoredPart
	{
	}
}
