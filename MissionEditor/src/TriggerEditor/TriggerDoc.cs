/*
 * Keeps the mission's triggers in a case-insensitive, name-keyed map, loads them from a sectioned
 * ini file and writes them back. It keeps a TriggerDiagramm in step as triggers are added,
 * removed, reparsed or renamed. Trigger text is held with bare newlines: Open strips carriage
 * returns and Write expands newlines to the platform line ending. Open ensures an init trigger
 * exists, which TriggerInit needs, since the dictionary indexer throws on a missing key.
 * Selection, editing, removal and renaming publish notifications through Selection and the
 * document managers so views refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Editor;
using Editor.SectFile;
using Editor.SectFile.Section;
using MissionEditor.EditorLogic;
using MissionEditor.Objects;
using MissionEditor.TriggerEditor.Parser;

namespace MissionEditor.TriggerEditor
{
	/// <summary>
	/// This is pure data container - triggers -
	/// without visual representation.
	/// </summary>
	public class TriggerDoc 
		: IEnumerable, IDocument, IContextMenu
	{
		private readonly Mission _mission;

		// Collection of Trigger-s, keyed by name of trigger.
		private readonly IDictionary<string , Trigger> _triggers;

		private bool bModified = false; ///< Is set to @c true when the data is written to document.
		private readonly TriggerDiagramm m_triggerDiagramm;

		// ctor
		public TriggerDoc(Mission mission)
		{
			_mission = mission;
			// Case-insensitive keys make "Init" and "init" the same trigger for lookup, uniqueness
			// checks and file loading alike.
			_triggers =
				new Dictionary<string, Trigger>(StringComparer.InvariantCultureIgnoreCase);
			m_triggerDiagramm = new TriggerDiagramm(this);
		}
		[Browsable(false)]
		public Mission Mission
		{
			get { return _mission; }
		}

		[Browsable(false)]
		public Trigger TriggerInit
		{
			get { return _triggers["init"]; }
		}

		[Browsable(false)]
		public TriggerDiagramm TriggerDiagramm
		{
			get { return m_triggerDiagramm; }
		}

		// *** IDocument interface ***

		/// Is set to @c true when the data is written to document.
		[Browsable(false)]
		public bool Modified
		{
			get { return bModified; }
			set { bModified = value; }
		}

		public ContextMenu GetContextMenu()
		{
			ContextMenu menu = new ContextMenu();

			MenuItem item = new MenuItem("Add Trigger");
			item.Click += OnNewTrigger;
			item.Shortcut = Shortcut.Ins;
			menu.MenuItems.Add(item);

			return menu;
		}
		public void OnNewTrigger(object sender, EventArgs e)
		{
			// Does nothing when the document has no mission.
			if (Mission == null) return;

			Trigger trigger = AddNewTrigger(GetUniqueTriggerName("NewTrigger"));
			Select(trigger);
			DocumentManager.Instance.UpdateViews(
				Mission, UpdateViewArgs.UpdateAll);
		}

		/// <summary>
		/// Do NOT call this function in order to rename trigger!
		/// Use TriggerDoc.RenameTrigger instead.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public Trigger AddNewTrigger(string name)
		{
			// Name collisions are checked ignoring case; a new trigger starts with the text
			// "\n\nHalt" and is placed on the diagram before the document is marked modified.
			if (_triggers.ContainsKey(name))
				throw new System.ArgumentException("trigger " + name + " already exists", "name");
			Trigger trigger = new Trigger(this, name);
			trigger.Text = "\n\nHalt";
			_triggers[trigger.Name] = trigger;
			m_triggerDiagramm.UpdateFromTrigger(trigger);
			Modified = true;
			return trigger;
		}

		public void RemoveTrigger(Trigger trigger)
		{
			// Removes by the trigger's current name, then drops it from the diagram and the
			// selection before views are told it was deleted.
			_triggers.Remove(trigger.Name);
			m_triggerDiagramm.RemoveTrigger(trigger);
			Modified = true;
			
			Selection.Instance.Remove(trigger);
			Selection.Instance.NotifySelectionChanged(eUpdateViewAction.Triggers);
			DocumentManager.Instance.UpdateViews(Mission, UpdateViewArgs.UpdateAll);
			DocumentManager2.Instance.UpdateViews(trigger, new EventArg<Trigger.Message>(Trigger.Message.Deleted));
		}

		public Trigger GetTrigger(string triggerName)
		{
			if (!_triggers.ContainsKey(triggerName))
				return null;			
			return _triggers[triggerName];
		}

		// returns name unique inside trigger document
		public string GetUniqueTriggerName(string triggerName)
		{
			// Keeps deriving a new name until none matches in the map, so the result is free at
			// the time of the call.
			while (_triggers.ContainsKey(triggerName))
				triggerName = UtilsUnsorted.MakeNewNumberedName_(triggerName);
			return triggerName;
		}

		// IEnumerable
		public IEnumerator GetEnumerator()
		{
			return _triggers.Values.GetEnumerator();
		}

		public string FileName
		{
			get { return Path.Combine(Path.GetDirectoryName(Mission.FileName), "trigger.ini"); }
		}

		/// <summary>
		/// Create trigger from trigger.ini located in same folder
		/// as map file.
		/// Map file is assumed to be opened before calling this
		/// method.
		/// </summary>
		/// <param name="filePath"></param>
		public void Open(string filePath)
		{
			SectFile sectFile = new SectFile(Editor.SectFile.Factory.SectFileFactory_StringBlock.Instance);
			sectFile.NeedPrepareString = false;

			// Sections are read only if the file loads; otherwise the document ends up with just a
			// fresh init trigger. A later section whose name matches an earlier one, ignoring
			// case, overwrites it. Loaded triggers leave Modified unchanged, but adding a missing
			// init sets it.
			if (sectFile.LoadFromFile(filePath))
			{
				foreach (SectFileSection_StringBlock section in sectFile.Data.GetSections())
				{
					Trigger trigger = new Trigger(this, section.Name);
					string text = section.Text;
					text = text.Replace("\r", "");
					trigger.Text = text;
					_triggers[trigger.Name] = trigger;
				}
			}
			if (!_triggers.ContainsKey("init")) 
				AddNewTrigger("init");

			// The diagram is filled from the loaded triggers before its own data is read from the
			// same path.
			m_triggerDiagramm.FillTriggerDiagramm();
			m_triggerDiagramm.Load(filePath);
		}

		/// <returns>
		/// Whether has really done write to document.
		/// </returns>
		public bool Write(string fileName)
		{
			StreamWriter sw = null;
			try
			{
				// An existing file is made writable and deleted before being recreated; the
				// ReadOnly bit is subtracted only when it is set.
				if (File.Exists(fileName))
				{
					FileAttributes attr = File.GetAttributes(fileName);
					if ((attr & FileAttributes.ReadOnly) != 0)
						attr -= FileAttributes.ReadOnly;
					File.SetAttributes(fileName, attr);
					File.Delete(fileName);
				}

				// Writes in the system's default encoding.
				sw = new StreamWriter(fileName, false, Encoding.Default);
				Write(sw);
				return true;
			}
			catch(Exception ex)
			{
				// Any failure is traced and reported as false; the finally block still flushes and
				// closes a stream that was opened.
				Trace.TraceError("" + ex);
				return false;
			}
			finally
			{
				if (sw != null)
				{
					sw.Flush();
					sw.Close();
				}
			}
		}
		/// <summary>
		/// Writes each trigger as a [name] header followed by its text, with every newline expanded
		/// and a line ending added if the text lacks one. For example, "\n\nHalt" becomes two empty
		/// lines, then Halt, then a line ending. Order follows the dictionary's enumeration, and
		/// the result is always true.
		/// </summary>
		public bool Write(StreamWriter sw)
		{
			foreach (Trigger trigger in _triggers.Values)
			{
				sw.WriteLine("[{0}]", trigger.Name);
                string text = trigger.Text;
				text = text.Replace("\n", Environment.NewLine);
				sw.Write(text);
				if (!text.EndsWith(Environment.NewLine))
					sw.Write(Environment.NewLine);
			}

			return true;
		}

		public void Save()
		{
			bool written = Write(FileName);
			// The diagram is saved only when it was saved before or has changes, whether or not
			// the trigger file was written.
			if (m_triggerDiagramm.WasSaved || m_triggerDiagramm.Modified)
				m_triggerDiagramm.Save();
            
			// Modified stays set if writing failed, so unsaved changes remain flagged.
			if (written)
				Modified = false;
		}

		internal void Select(Trigger trigger)
		{
			if (trigger == null) throw new ArgumentNullException("trigger");
			Selection.Instance.Set(trigger);
			Selection.Instance.NotifySelectionChanged(eUpdateViewAction.Triggers);
			DocumentManager2.Instance.UpdateViews(trigger, new EventArg<Trigger.Message>(Trigger.Message.Selected));
		}
		internal void Edit(Trigger trigger)
		{
			// A null trigger is ignored here, whereas Select throws on null.
			if (trigger == null) return;
			Select(trigger);
			DocumentManager2.Instance.UpdateViews(trigger, new EventArg<Trigger.Message>(Trigger.Message.Edited));
		}
		internal void RebuildSyntaxTree(Trigger trigger)
		{
			// Reparses the trigger's current text and refreshes its diagram node; views are
			// notified with the document, not the trigger, as sender.
			trigger.SetSyntaxTree(SyntaxParser.Instance.Parse(trigger));
			m_triggerDiagramm.UpdateFromTrigger(trigger);
			DocumentManager2.Instance.UpdateViews(this, new EventArg<Trigger.Message>(Trigger.Message.RebuildSyntaxTree));
		}
		internal void RenameTrigger(Trigger triggerToRename, string newName)
		{
			//
			// Find all statements using trigger to rename.
			//
			List<TriggerStatement> refs = new List<TriggerStatement>();
			// Every trigger is reparsed first so references reflect the current text; references
			// are matched by object identity, not by name.
			foreach (Trigger trigger in _triggers.Values)
			{
				RebuildSyntaxTree(trigger);// make sure SyntaxTree is rebuilded
				foreach (ISyntaxConstruct elem in trigger.SyntaxTree.Elements)
					if (elem is TriggerStatement)
					{
						TriggerStatement ts = elem as TriggerStatement;
						if (ts.ParamTrigger == triggerToRename)
							refs.Add(ts);
					}
			}
			//
			// Remove trigger to rename and add it again with new name.
			//
			_triggers.Remove(triggerToRename.Name);
			triggerToRename.SetNameIgnoreCheck(newName);
			_triggers[triggerToRename.Name] = triggerToRename;
            
			//
			// Modify references to use new trigger name
			//
			foreach (TriggerStatement ts in refs)
			{
				// Only the trigger-name element of each collected statement is rewritten;
				// statements without one are left unchanged.
				ISyntaxConstruct SyntaxConstruct = ts.ElementTriggerName;
				if (SyntaxConstruct != null)
					SyntaxConstruct.Text = newName;
			}

			// notify
			DocumentManager2.Instance.UpdateViews(triggerToRename, new EventArg<Trigger.Message>(Trigger.Message.Renamed));
		}
	}
}
