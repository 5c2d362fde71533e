namespace Editor.JavaClasses
{
	/// <summary>
	/// The game data an army refers to.
	/// </summary>
	public class AC
	{
	}
}
