using System;
using System.Collections.Generic;

namespace Editor
{
	/// <summary>
	/// Event based variant of DocumentManager: views register a handler for a document type, and
	/// UpdateViews calls every handler registered for the type of the document it is given
	/// (or for the type itself when a Type is given), with the document as sender.
	/// </summary>
	public class DocumentManager2
	{
		private static readonly DocumentManager2 instance = new DocumentManager2();

		private readonly Dictionary< Type, EventHandler > handlers = new Dictionary< Type, EventHandler >();

		public static DocumentManager2 Instance
		{
			get { return instance; }
		}

		public void RegisterView( Type docType, EventHandler handler )
		{
			EventHandler registered;
			handlers.TryGetValue( docType, out registered );
			handlers[docType] = registered + handler;
		}

		public void UpdateViews( object doc, EventArgs e )
		{
			if( doc == null )
				return;
			Type docType = doc as Type ?? doc.GetType();
			EventHandler registered;
			if( handlers.TryGetValue( docType, out registered ) && registered != null )
				registered( doc, e );
		}
	}
}
