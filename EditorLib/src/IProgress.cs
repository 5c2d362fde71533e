namespace Editor
{
	/// <summary>
	/// Progress of a running job, from 0 to 1, with optional texts for a progress window.
	/// </summary>
	public interface IProgress
	{
		string GetTaskText();
		string GetProgressText();
		float GetProgress01();
	}
}
