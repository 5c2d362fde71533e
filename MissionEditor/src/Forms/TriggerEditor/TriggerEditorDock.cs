/*
 * Shows one trigger's text in a dockable rich text box, copies the user's edits back into that
 * trigger, colours the text by the configured highlight groups, and can save the mission and run
 * the trigger check on its folder. It listens to DocumentManager2 for trigger, statement and
 * mission events, and each of these ends in SetTrigger or a highlight call. SetTrigger loads the
 * text, sets the title and shows or hides the window. Recolouring works by moving the selection
 * and changing the text, which fires the box's own events, so the _isParsingEditBox flag makes
 * those handlers ignore changes made during highlighting.
 */
namespace MissionEditor.Forms.TriggerEditor
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using System.IO;
	using System.Text.RegularExpressions;

	using Editor;
	using Editor.Plugins;
	using Editor.Utils;
	using Editor.JavaClasses;

	using MissionEditor;
	using MissionEditor.EditorLogic;
	using MissionEditor.TriggerEditor;
	using MissionEditor.TriggerEditor.Parser;

	public class TriggerEditorDock : WeifenLuo.WinFormsUI.Docking.DockContent
	{
		const string WINDOW_NAME = "TriggerEditor";

		/// <summary>
		/// The trigger being edited; while it is null the box is empty, the window is hidden and
		/// the handlers that act on a trigger do nothing.
		/// </summary>
		Trigger _trigger;
		/// <summary>
		/// True only inside HighlightTextRange, so the TextChanged events its own edits raise are
		/// not copied into the trigger and do not start another highlight.
		/// </summary>
		bool _isParsingEditBox;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolBar _toolBar;
		private System.Windows.Forms.ImageList _imageList;
		private System.Windows.Forms.ToolBarButton _btnHiliteSyntax;
		private System.Windows.Forms.ToolBarButton _btnCompile;
		private System.Windows.Forms.RichTextBox _richTextBox;

		public TriggerEditorDock()
		{
			InitializeComponent();
			// Runs after InitializeComponent because it attaches handlers to the controls created
			// there.
			InitControls();	
		}


		#region Init Stuff

		void InitControls()
		{
			Text = WINDOW_NAME;
			ToolTipText = WINDOW_NAME;
			HideOnClose = true;

			_toolBar.ButtonClick += new ToolBarButtonClickEventHandler(OnToolBarButtonClick);
			_richTextBox.KeyPress += new KeyPressEventHandler(OnEditBoxKeyPress);
			_richTextBox.TextChanged += new EventHandler(OnEditBoxTextChanged);
			_richTextBox.SelectionChanged += new EventHandler(OnEditBoxSelectionChanged);
			// An empty menu is attached here so UpdateContextMenu has a menu to fill from the
			// syntax element under the caret.
			_richTextBox.ContextMenu = new ContextMenu();
			_richTextBox.ContextMenu.Popup += new EventHandler(ContextMenu_Popup);

			// The default group sets the base colour and font; with no default group the designer
			// values stay.
			MissionEditor.Options.HighlightGroup hg = MissionEditorPlugin.Options.Highlight.HighlightDefault;
			if (hg != null)
			{
				_richTextBox.ForeColor = hg.Color;
				_richTextBox.Font = hg.Font;
			}

			// Opacity
			Opacity = (double)Editor.Root.Instance.Options.GetOptionDottedValue("MissionEditor.TriggerWindow.Opacity", 0.9, true);
			// TopMost
			TopMost = (bool)Editor.Root.Instance.Options.GetOptionDottedValue("MissionEditor.TriggerWindow.TopMost", false, true);

			// Register as an observer
			DocumentManager2.Instance.RegisterView(typeof(Trigger), new EventHandler(OnUpdateTrigger));
			// Statement messages move the caret or refresh the text, and mission messages clear
			// the editor when the current mission changes.
			DocumentManager2.Instance.RegisterView(typeof(TriggerStatement), new EventHandler(OnUpdateTriggerView));
			DocumentManager2.Instance.RegisterView(typeof(MissionSDI), new EventHandler(OnMissionSDIEvent));

			// init as empty
			SetTrigger(null);
		}

		void OnToolBarButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if (_trigger != null)
			{
				if (e.Button == _btnHiliteSyntax)
				{
					// Passing -1 as end highlights up to the last character, and the trigger's
					// text is written into the box first.
					HighlightTextRange(0, -1, _trigger.Text);
				}
				else if (e.Button == _btnCompile)
				{
					Compile();
				}
			}
		}

		void OnMissionSDIEvent(object sender, EventArgs args)
		{
			if (args == MissionSDI.EventCurMissionChanged)
			{
				SetTrigger(null);
			}
		}

		void OnEditBoxKeyPress(object sender, KeyPressEventArgs e)
		{
			if (_trigger != null)
			{
				_trigger.TriggerDoc.Modified = true;
			}
		}

		void OnEditBoxTextChanged(object sender, EventArgs e)
		{
			// This change came from highlighting, not from the user.
			if (_isParsingEditBox)
				return;
			if (_trigger != null)
			{
				_trigger.Text = _richTextBox.Text;
				// Check if the UndoAction is Paste, this won't cause the left shift bug and hilite speed goes up...
				bool pasteClicked = _richTextBox.UndoActionName.Equals("Paste", StringComparison.InvariantCultureIgnoreCase);
				// A paste can span many lines, so all of the text is recoloured; a null text keeps
				// what the box already holds.
				if (pasteClicked)
				{
					HighlightTextRange(0, -1, null);
				}
				else
				{
					HighlightCurrentString();
				}

				_trigger.TriggerDoc.Modified = true;
			}
		}

		void OnEditBoxSelectionChanged(object sender, EventArgs e)
		{
			UpdateContextMenu();
		}

		void ContextMenu_Popup(object sender, EventArgs e)
		{
			UpdateContextMenu();
		}

		void OnUpdateTrigger(object sender, EventArgs e)
		{
			// Events with any other sender or argument type are ignored.
			if (sender is Trigger && e is EventArg<Trigger.Message>)
			{
				Trigger trigger = (Trigger)sender;
				Trigger.Message msg = ((EventArg<Trigger.Message>)e).Arg;

				switch (msg)
				{
					case Trigger.Message.Selected:
						break;
					case Trigger.Message.Edited:
						SetTrigger(trigger);
						break;
					case Trigger.Message.Renamed:
						// The title changes only if the shown trigger was renamed, but any rename
						// reloads and recolours the shown trigger.
						if (_trigger != null && _trigger == trigger)
						{
							UpdateTitle();
						}
						if (_trigger != null)
						{
							SetTrigger(_trigger);
						}
						break;
					case Trigger.Message.RebuildSyntaxTree:
						//nothing here
						break;
					case Trigger.Message.Deleted:
						// Only deleting the shown trigger empties the editor; deleting any other
						// trigger leaves it as it is.
						if (_trigger != null && _trigger == trigger)
						{
							SetTrigger(null);
						}
						break;
				}
			}
		}

		void OnUpdateTriggerView(object sender, EventArgs e)
		{
			if (sender is TriggerStatement && e is EventArg<TriggerStatement.Message>)
			{
				OnUpdateTriggerView(sender as TriggerStatement, (e as EventArg<TriggerStatement.Message>).Arg);
			}
		}

		void OnUpdateTriggerView(TriggerStatement statement, TriggerStatement.Message message)
		{
			if (statement != null && statement.Owner == _trigger)
			{
				if (message == TriggerStatement.Message.Select)
				{
					// Index and Length are character offsets into the box text, so the statement's
					// span is selected and the box takes focus.
					_richTextBox.SelectionStart = statement.Index;
					_richTextBox.SelectionLength = statement.Length;
					_richTextBox.Focus();
				}
				// After a statement is deleted the whole text is reloaded from the trigger and the
				// caret goes to where the statement began.
				if (message == TriggerStatement.Message.Deleted)
				{
					//refresh widget texts
					HighlightTextRange(0, -1, _trigger.Text);

					//grab focus
					_richTextBox.SelectionStart = statement.Index;
					_richTextBox.SelectionLength = 0;
				}
			}
		}

		#endregion


		//
		//
		//  GENERAL STUFF
		//
		//


		#region General

		void SetTrigger(Trigger trigger)
		{
			// Cleared before the box is touched: Clear() runs outside the re-entry flag, and with
			// _trigger null OnEditBoxTextChanged does not write the empty text into the previous
			// trigger or mark it modified.
			_trigger = null;
			if (trigger != null)
			{
				HighlightTextRange(0, -1, trigger.Text);
			}
			else
			{
				_richTextBox.Clear();
			}
			_trigger = trigger;
			UpdateTitle();

			if (_trigger != null)
			{
				Show();
				// A dock hosted as a child form has no pane.
				if (Pane != null)
					Pane.Refresh();
			}
			else
			{
				Hide();
			}
		}

		void UpdateTitle()
		{
			if (_trigger != null)
			{
				// For a trigger named "Start" the caption and tab read "TriggerEditor [Start]".
				Text = TabText = WINDOW_NAME + " [" + _trigger.Name + "]";
			}
			else
			{
				Text = TabText = WINDOW_NAME;
			}
		}

		void Compile()
		{
			// The mission is saved before the check; a non-null return from Save is an error
			// message, and the check is then skipped.
			if (_trigger == null)
				return;

			// save mission
			string msg = _trigger.TriggerDoc.Mission.Save();
			if (msg != null)
			{
				MessageBox.Show(msg, "Error when trying to save mission and compile trigger", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// For a mission file C:\Missions\m1\m.xml this gives the folder "C:/Missions/m1",
			// which is the form passed to CheckMission.
			string path = Path.GetDirectoryName(_trigger.TriggerDoc.Mission.FileName);
			string fPath = Path.GetFullPath(path);
			fPath = fPath.Replace('\\', '/');

			string result = Editor.JavaClasses.TriggerManager.CheckMission(fPath);
			
			// The checker's output is logged and shown in a log window.
			Editor.Utils.Log.WriteLog(result, "TriggerCompileResult", true);
		}

		#endregion



		//
		//
		//  HILITE STUFF
		//
		//


		#region EditBox / Hilite

		void HighlightCurrentString()
		{
			if (_isParsingEditBox == true)
				return;

			// The range runs from the start of the caret's line up to the first CR or LF after it,
			// or up to the end of the text.
			int startIndex = _richTextBox.GetFirstCharIndexOfCurrentLine();
			if (startIndex < 0)
				startIndex = 0;
			string text = _richTextBox.Text;

			int endIndex = startIndex;
			for (; endIndex < text.Length; endIndex++)
			{
				char c = text[endIndex];
				if (c == '\n' || c == '\r')
					break;
			}

			int selectionPos = _richTextBox.SelectionStart;
			// With the caret at the start of a line, as after a backspace joins two lines, the
			// start moves back to the line that holds the character two places earlier; in
			// "ab\ncd" with the caret at 3 it becomes 0.
			if (selectionPos == startIndex && startIndex >= 2)
			{
				// backspace is used - this hack causes the backspace effect not displayed.

				startIndex = _richTextBox.GetFirstCharIndexFromLine(_richTextBox.GetLineFromCharIndex(startIndex - 2));
			}

			HighlightTextRange(startIndex, endIndex, null);
		}

		private void HighlightTextRange(int start, int end, string text)
		{
			if (_isParsingEditBox == true)
				return;

			_isParsingEditBox = true;

			WinApiTools.POINT scrollPos;
			scrollPos.x = 0; 
			scrollPos.y = 0;
			// The scroll position is saved so that the finally block can restore it after the text
			// and selection have been changed.
			WinApiTools.GetLineScrollPos(_richTextBox, ref scrollPos);

			// Redraw is suspended only while the window is visible, and it is turned back on in
			// the finally block under the same check.
			if (Visible == true)
				WinApiTools.SetRedraw(_richTextBox, false);

			try
			{
				if (text != null)
				{
					// Setting Text raises TextChanged, which the flag set above makes the handler
					// ignore.
					_richTextBox.Text = text;
				}

				if (_richTextBox.SelectionStart < 0)
				{
					_richTextBox.SelectionStart = 0;
				}
				if (end < 0)
				{
					// With TextLength 10, end becomes 9.
					end = _richTextBox.TextLength - 1;
				}

				// An empty range returns here, and the finally blocks still restore the scroll
				// position and redraw and clear the flag.
				if (start >= end)
				{
					return;
				}

				// Highlighting moves the selection, so the user's caret and selection are saved
				// and put back in the finally block.
				int currSelectionPos = _richTextBox.SelectionStart;
				int currSelectionLength = _richTextBox.SelectionLength;

				try
				{
					int startLine = _richTextBox.GetLineFromCharIndex(start);
					int endLine = _richTextBox.GetLineFromCharIndex(end);

					string[] lines = _richTextBox.Lines;

					for (int i = startLine; i <= endLine; i++)
					{
						string line = lines[i];
						int lineOffsetIndex = _richTextBox.GetFirstCharIndexFromLine(i);

						// Groups are applied in list order, so a later group overwrites the
						// colours an earlier group set for the same characters.
						foreach (MissionEditor.Options.HighlightGroup hg in MissionEditorPlugin.Options.Highlight.HighlightGroups)
						{
							HighlightTextLine(line, lineOffsetIndex, hg);
						}

					}
				}
				finally
				{
					_richTextBox.SelectionStart = currSelectionPos;
					_richTextBox.SelectionLength = currSelectionLength;
				}
			}
			finally
			{
				//## this code "cured" the redraw problems - nothing earlier really helped ##
				_richTextBox.ClearUndo();
				WinApiTools.SetLineScrollPos(_richTextBox, ref scrollPos);
				if (Visible == true)
				{
					WinApiTools.SetRedraw(_richTextBox, true);
					_richTextBox.Invalidate();
				}
				//## end of code ##

				_isParsingEditBox = false;
			}
		}

		private void HighlightTextLine(string line, int lineOffsetIndex, MissionEditor.Options.HighlightGroup group)
		{
			// normal text
			if (group.HighlightType == MissionEditor.Options.HighlightGroup.eHighlightType.Normal)
			{
				// Normal resets the whole line to plain formatting, so it has to come before the
				// groups that colour parts of the line.
				_richTextBox.SelectionStart = lineOffsetIndex;
				_richTextBox.SelectionLength = line.Length;
				_richTextBox.SelectionColor = group.Color;
				_richTextBox.SelectionFont = group.Font;
				_richTextBox.SelectionAlignment = HorizontalAlignment.Left;
				_richTextBox.SelectionBullet = false;
				_richTextBox.SelectionIndent = 0;
				_richTextBox.SelectionHangingIndent = 0;
				_richTextBox.SelectionRightIndent = 0;
				_richTextBox.SelectionBackColor = Color.White;
				_richTextBox.SelectionCharOffset = 0;

			}
			else if (group.HighlightType == MissionEditor.Options.HighlightGroup.eHighlightType.Keyword)
			{
				for (int i = 0; i < group.Keywords.Count; i++)
				{
					// Each keyword is used as a case-insensitive regular expression, and a new
					// Regex is built for every line and every keyword.
					Regex r = new Regex(group.Keywords[i], RegexOptions.IgnoreCase);
					MatchCollection mc = r.Matches(line + " "); // having one space at the end makes it possible to catch any keyword at the end of the line

					//do not allow keywords after the end of string(line)
					//note: this could be ignored
					int lineLength = line.Length;

					foreach (Match m in mc)
					{
						int idx = m.Index;
						// The space added after the line can give a match at index lineLength; for
						// a line of length 5 that match is clamped to index 4.
						if (idx > (lineLength-1))
						{
							idx = lineLength-1;
						}
						int mLength = m.Length;
						if (mLength > (idx+lineLength))
						{
							mLength = idx+lineLength;
						}
						_richTextBox.SelectionStart = lineOffsetIndex + idx;
						_richTextBox.SelectionLength = mLength;
						_richTextBox.SelectionColor = group.Color;
						_richTextBox.SelectionFont = group.Font;
					
					}
				}
			}
			// string
			else if (group.HighlightType == MissionEditor.Options.HighlightGroup.eHighlightType.String)
			{
				// The first character of the first keyword is the delimiter, and each time it
				// appears the code switches between opening and closing a string.
				char uni_esc = group.Keywords[0][0];
				bool even = false;
				int start = 0;

				for (int i = 0; i < line.Length; i++)
				{
					if (line[i] == uni_esc)
					{
						even = !even;
						if (even)
						{
							start = i;
						}
						else
						{
							_richTextBox.SelectionStart = lineOffsetIndex + start;
							_richTextBox.SelectionLength = i - start + 1;
							// highlight only when the string is terminated 
							// with the end of the line or with whith space
							// i is the position of the last char in the string
							// CASE 1 string ends at the end of the line
							// CASE 2 ends with whitespace
							if (i >= line.Length - 1 || char.IsWhiteSpace(line[i+1]))
							{
								_richTextBox.SelectionColor = group.Color;
								_richTextBox.SelectionFont = group.Font;
							}
							else
							{
								_richTextBox.SelectionColor = MissionEditorPlugin.Options.Highlight.HighlightError.Color;
								_richTextBox.SelectionFont = MissionEditorPlugin.Options.Highlight.HighlightError.Font;
							}
						}
					}
				}
				// mark the unterminated string as an error
				if (even)
				{
					// An opening delimiter with no closing one marks everything from it to the end
					// of the line with the error style.
					_richTextBox.SelectionStart = lineOffsetIndex + start;
					_richTextBox.SelectionLength = line.Length - start;
					_richTextBox.SelectionColor = MissionEditorPlugin.Options.Highlight.HighlightError.Color;
					_richTextBox.SelectionFont = MissionEditorPlugin.Options.Highlight.HighlightError.Font;
				}
			}
			// comment
			else if (group.HighlightType == MissionEditor.Options.HighlightGroup.eHighlightType.LineComment)
			{
				// construct regular expresion for commentaries
				string all_comments = "";
				// The keywords are joined into a single case-sensitive alternation, so ["//", "#"]
				// becomes "//|#".
				for (int i = 0; i < group.Keywords.Count; i++)
				{
					all_comments += group.Keywords[i];
					if (i < group.Keywords.Count - 1)
					{
						all_comments += "|";
					}
				}

				Regex r = new Regex(all_comments);
				MatchCollection mc = r.Matches(line);

				foreach (Match m in mc)
				{
					int line_len = line.Length;
					int m_len = m.Length;
					int m_s = m.Index;
					// The length is the match length plus rch; for a 10-character line with "//"
					// at index 3, rch is 6 and the length is 8.
					int rch = line_len - m_s - 1;

					_richTextBox.SelectionStart = lineOffsetIndex + m.Index;
					_richTextBox.SelectionLength = m_len + rch;
					_richTextBox.SelectionColor = group.Color;
					_richTextBox.SelectionFont = group.Font;
				}
			}

		}
		#endregion

		//
		// Overrides for WinForms stuff 
		//

		#region WinForms Overrides 
		
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Closing is cancelled and the window only hides, so this one instance stays
			// registered and is reused by the next SetTrigger.
			e.Cancel = true;
			Hide();
			base.OnClosing(e);
		}		

		private void UpdateContextMenu()
		{
			if (_trigger != null)
			{
				// Only an element that implements IContextMenu replaces the menu items; when the
				// caret is anywhere else, the items from the last such element stay.
				ISyntaxConstruct sc = SyntaxHelper.GetElementByIndex(_trigger.SyntaxTree, _richTextBox.SelectionStart);
				if (sc != null && sc is IContextMenu && _richTextBox.ContextMenu != null)
				{
					_richTextBox.ContextMenu.MenuItems.Clear();
					_richTextBox.ContextMenu.MergeMenu((sc as IContextMenu).GetContextMenu());
				}
			}
			else
			{
				// With no trigger loaded the menu is left empty.
				_richTextBox.ContextMenu.MenuItems.Clear();
			}
		}


		#endregion


		private void _toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
		
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Builds the toolbar with two buttons that use image indices 0 and 1, and a rich text box
		/// that fills the window with word wrap off; InitControls later changes its title, font and
		/// colour.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TriggerEditorDock));
			this._toolBar = new System.Windows.Forms.ToolBar();
			this._btnHiliteSyntax = new System.Windows.Forms.ToolBarButton();
			this._btnCompile = new System.Windows.Forms.ToolBarButton();
			this._imageList = new System.Windows.Forms.ImageList(this.components);
			this._richTextBox = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// _toolBar
			// 
			this._toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
				this._btnHiliteSyntax,
				this._btnCompile});
			this._toolBar.DropDownArrows = true;
			this._toolBar.ImageList = this._imageList;
			this._toolBar.Location = new System.Drawing.Point(0, 0);
			this._toolBar.Name = "_toolBar";
			this._toolBar.ShowToolTips = true;
			this._toolBar.Size = new System.Drawing.Size(294, 28);
			this._toolBar.TabIndex = 0;
			this._toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this._toolBar_ButtonClick);
			// 
			// _btnHiliteSyntax
			// 
			this._btnHiliteSyntax.ImageIndex = 0;
			this._btnHiliteSyntax.Name = "_btnHiliteSyntax";
			this._btnHiliteSyntax.ToolTipText = "HiliteSyntax";
			// 
			// _btnCompile
			// 
			this._btnCompile.ImageIndex = 1;
			this._btnCompile.Name = "_btnCompile";
			this._btnCompile.ToolTipText = "Save mission and compile triggers";
			// 
			// _imageList
			// 
			this._imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList.ImageStream")));
			this._imageList.TransparentColor = System.Drawing.Color.Transparent;
			this._imageList.Images.SetKeyName(0, "tdhilitesyntax.bmp");
			this._imageList.Images.SetKeyName(1, "tdcalltriggercompiler.bmp");
			// 
			// _richTextBox
			// 
			this._richTextBox.AcceptsTab = true;
			this._richTextBox.AutoWordSelection = true;
			this._richTextBox.DetectUrls = false;
			this._richTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._richTextBox.ImeMode = System.Windows.Forms.ImeMode.Off;
			this._richTextBox.Location = new System.Drawing.Point(0, 28);
			this._richTextBox.Name = "_richTextBox";
			this._richTextBox.Size = new System.Drawing.Size(294, 245);
			this._richTextBox.TabIndex = 1;
			this._richTextBox.Text = "";
			this._richTextBox.WordWrap = false;
			// 
			// TriggerEditorDock
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(294, 273);
			this.Controls.Add(this._richTextBox);
			this.Controls.Add(this._toolBar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "TriggerEditorDock";
			this.TabText = "Trigger Editor";
			this.Text = "Trigger Editor";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
