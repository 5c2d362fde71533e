/*
 * Keeps lists of views and pushes update notifications to them. UpdateViews notifies the views
 * keyed by the document object and then those keyed by its runtime type. Changes can also be
 * batched: SetNeedUpdate ORs action flags per document, and UpdateViewsNeedUpdate later sends each
 * document one combined update and empties the batch. A single shared manager is exposed through
 * Instance.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using Editor.Xml;
using Editor.Utils;


using Editor.Configuration.WW2Project;
using Editor.Localization;
using Editor.SectFile;

namespace Editor
{
	/// <summary>
	/// Summary description for DocumentManager.
	/// </summary>
	public class DocumentManager
	{
		/// <summary>
		/// Maps a key to an ArrayList of views with no duplicates. RegisterView keys by document
		/// Type, and UpdateViews looks up both the document object and its Type.
		/// </summary>
		Hashtable m_dicViewList = new Hashtable();
		/// <summary>
		/// Pending action flags per document, built up by SetNeedUpdate until UpdateViewsNeedUpdate
		/// sends and clears them.
		/// </summary>
		Hashtable m_dicDocNeedUpdate = new Hashtable();

		public void RegisterView(Type doc, IView view)
		{
			if ((doc != null) && (view != null))
			{
				IList listview = m_dicViewList[doc] as IList;
				if (listview == null)
				{
					listview = new ArrayList();
					m_dicViewList[doc] = listview;
				}
				if (!listview.Contains(view))
				{
					listview.Add(view);
				}
			}
		}

		public void DeregisterView(object doc, IView view)
		{ 
			if ((doc != null) && (view != null))
			{
				IList listview = m_dicViewList[doc] as IList;
				if (listview != null)
				{
					listview.Remove(view);
				}
			}
		}

		public void UpdateViews(IDocument doc)
		{
			UpdateViews(doc, UpdateViewArgs.UpdateAll);
		}

		public void UpdateViews(IDocument doc, UpdateViewArgs arg)
		{
			if (doc != null)
			{
				IList listview = m_dicViewList[doc] as IList;
				if (listview != null)
				{
					foreach (IView view in listview)
					{
						view.UpdateView(doc, arg);
					}
				}

				// Views in both lists receive the update twice, once from each loop.
				IList listview2 = m_dicViewList[doc.GetType()] as IList;
				if (listview2 != null)
				{
					foreach (IView view in listview2)
					{
						view.UpdateView(doc, arg);
					}
				}
			}
		}

		public void UpdateViews(IDocumentData docData, UpdateViewArgs arg)
		{
			UpdateViews(docData.GetDocument(), arg);
		}

		public void UpdateViews(object obj, UpdateViewArgs arg)
		{
			if (obj is IDocument)
			{
				UpdateViews((IDocument)obj, arg);
			}
			else if (obj is IDocumentData)
			{
				UpdateViews(((IDocumentData)obj).GetDocument(), arg);
			}
		}

		public void SetNeedUpdate(IDocument document, eUpdateViewAction updateAction)
		{
			if (document != null)
			{
				object obj = m_dicDocNeedUpdate[document];
				if (obj == null)
				{
					obj = eUpdateViewAction.None;
				}
				eUpdateViewAction current = (eUpdateViewAction) obj;
				// A missing entry starts from None. Flags are ORed, so BuildTree followed by
				// UpdateTreeSelection leaves both bits set.
				current |= updateAction;
				m_dicDocNeedUpdate[document] = current;
			}
		}

		public void UpdateViewsNeedUpdate()
		{
			foreach (DictionaryEntry ent in m_dicDocNeedUpdate)
			{
				IDocument doc = ent.Key as IDocument;
				eUpdateViewAction action = (eUpdateViewAction) ent.Value;
				UpdateViews(doc, new UpdateViewArgs(action));
			}
			// Cleared only after every pending document has been notified.
			m_dicDocNeedUpdate.Clear();
		}

		public static readonly DocumentManager Instance = new DocumentManager();
	}

	public class UpdateViewArgs : EventArgs
	{
		public static readonly UpdateViewArgs UpdateAll = new UpdateViewArgs(eUpdateViewAction.All);
		public static readonly UpdateViewArgs UpdateTree = new UpdateViewArgs(eUpdateViewAction.BuildTree);
		public static readonly UpdateViewArgs UpdateTreeSelection = new UpdateViewArgs(eUpdateViewAction.UpdateTreeSelection);

		private eUpdateViewAction m_action;
		public eUpdateViewAction Action
		{
			get { return m_action; }
		}

		public UpdateViewArgs(eUpdateViewAction action)
		{
			m_action = action;
		}

		public bool HasAction(eUpdateViewAction action)
		{
			// True when at least one of the given bits is set, not only when all of them are.
			return (m_action & action) != 0;
		}
	}
}
