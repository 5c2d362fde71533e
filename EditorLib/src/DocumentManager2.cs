using System;
using System.Collections.Generic;

namespace Editor
{
	/// <summary>
	/// Event based variant of DocumentManager: views register a handler for a document type, and
	/// UpdateViews calls every handler registered for the type of the document it is given
	/// (or for the type itself when a Type is given), with the document as sender, except those of
	/// disposed controls.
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
				foreach( EventHandler handler in registered.GetInvocationList() )
					// The views of a closed window stay registered and are left out.
					if( !( handler.Target is System.Windows.Forms.Control view && view.IsDisposed ) )
						handler( doc, e );
		}
	}
}
