namespace Editor.Conditions
{
	/// <summary>
	/// Base of the conditions that select items; the typed tests are in the derived interfaces.
	/// </summary>
	public interface ICondition
	{
	}
}
