namespace Editor
{
	/// <summary>
	/// A part of a document; the views of the document it belongs to are updated for it.
	/// </summary>
	public interface IDocumentData
	{
		IDocument GetDocument();
	}
}
