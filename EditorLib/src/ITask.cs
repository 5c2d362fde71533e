namespace Editor
{
	/// <summary>
	/// A job run by the TaskManager; it reports into progress and may look at the worker for
	/// cancellation.
	/// </summary>
	public interface ITask
	{
		void Run( TaskProgress progress, System.ComponentModel.BackgroundWorker bw );
	}
}
