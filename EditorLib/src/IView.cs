namespace Editor
{
	/// <summary>
	/// A view registered with the DocumentManager and refreshed when its document changes.
	/// </summary>
	public interface IView
	{
		void UpdateView( IDocument doc, UpdateViewArgs args );
	}
}
