namespace MissionEditor.Objects
{
	/// <summary>
	/// A test on a unit; see <see cref="UnitCheckHandlers"/>.
	/// </summary>
	public delegate bool UnitCheck(MissionUnit unit);
}
