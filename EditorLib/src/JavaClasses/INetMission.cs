namespace Editor.JavaClasses
{
	/// <summary>
	/// Marks a multiplayer mission type; its constants are in INetMissionConstants.
	/// </summary>
	public interface INetMission
	{
	}
}
