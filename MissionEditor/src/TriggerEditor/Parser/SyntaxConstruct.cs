using System;
using System.Collections.Generic;
using System.Text;

using MissionEditor.TriggerEditor;

namespace MissionEditor.TriggerEditor.Parser
{
	/// <summary>
	/// A piece of script text given by its start and length in the root text, with child pieces
	/// nested inside it.
	/// </summary>
	public class SyntaxConstruct : ISyntaxConstruct
	{
		private readonly List<ISyntaxConstruct> _elements = new List<ISyntaxConstruct>();
		private ISyntaxConstruct _elementTriggerName;
		
		private readonly ISyntaxConstruct _parent;
		protected int _index;
		private int _length;
		private readonly StatementParam _stParam;

		public SyntaxConstruct(ISyntaxConstruct parent, StatementParam stParam, int index, int length)
		{
			_parent = parent;
			_index = index;
			_length = length;
			_stParam = stParam;
		}
		
		public ISyntaxConstruct Root
		{
			// Walks up the parents, so a piece with a null parent cannot answer this; the root
			// overrides it.
			get { return _parent.Root; }
		}

		public Trigger Owner
		{
			get { return Root.Owner; }
		}

		public ISyntaxConstruct Parent
		{
			get { return _parent; }
		}

		public int Index
		{
			get { return _index; }
		}

		public int Length
		{
			get { return _length; }
		}
		
		public StatementParam stParam
		{
			get { return _stParam; }
		}
		
		public virtual string Text
		{
			get 
			{
				string text = String.Empty;
				// A piece with no parent gets an empty string instead of a slice.
				if (_parent != null)
				{
					text = Root.Text.Substring(_index, _length);					
				}
				return text;
			}
			set
			{
				StringBuilder sb = new StringBuilder(Root.Text);
				sb.Remove(Index, Length);
				sb.Insert(Index, value);
				// Worked out before the length is updated: replacing 3 characters with 5 gives a
				// shift of 2.
				int shift = value.Length - Length;
				int end = Index + Length;
				// The cast throws unless the root is a SyntaxConstructRoot.
				SyntaxConstructRoot rootConstruct = (SyntaxConstructRoot)Root;
				rootConstruct.Text = sb.ToString();
				_length = value.Length;
				// Pieces after this one move by the shift, with Offset carrying the move down to
				// their descendants; pieces holding this one grow by the shift.
				foreach (SyntaxConstruct element in rootConstruct.Elements)
				{
					ShiftAfterEdit(element, end, shift);
				}

			}
		}

		private void ShiftAfterEdit(SyntaxConstruct element, int end, int shift)
		{
			if (element == this)
				return;
			if (element._index >= end)
			{
				element.Offset(shift);
				return;
			}
			if (element._index <= _index && element._index + element._length >= end)
				element._length += shift;
			foreach (SyntaxConstruct child in element._elements)
			{
				ShiftAfterEdit(child, end, shift);
			}
		}

		public void Offset(int offset)
		{
			_index += offset;
			foreach (SyntaxConstruct element in _elements)
			{
				element.Offset(offset);
			}
         
		}
		
		public virtual string FullText
		{
			get 
			{
				string text = String.Empty;
				if (_parent != null)
				{
					// Spans from this start to the end of the last child, so it throws when there
					// are no children.
					ISyntaxConstruct lastElement = _elements[_elements.Count-1];
					int length = lastElement.Index - Index + lastElement.Length;
					text = Root.Text.Substring(_index, length);					
				}
				return text;
			}
		}


		/// <summary>
		/// Gets a list of child ISyntaxConstruct entities.
		/// </summary>
		public IEnumerable<ISyntaxConstruct> Elements
		{
			get
			{
				return _elements;
			}
		}

		public ISyntaxConstruct ElementTriggerName
		{
			get { return _elementTriggerName; }
		}
		/// <summary>
		/// Adds a new child ISyntaxConstruct entity to the Elements list.
		/// </summary>
		/// <param name="element">The element to add as a child.</param>
		internal void AddElement(SyntaxConstruct element)
		{
			_elements.Add(element);
			// Only the first TriggerName child is kept.
			if (element._stParam != null && element._stParam.Name == StatementParam.StName.TriggerName && _elementTriggerName == null)
			{
				_elementTriggerName = element;
			}
		}

		#region ISyntaxConstruct Members

		/// <summary>
		/// A string representation of the text covered by this element.
		/// </summary>
		/// <returns>
		/// The Text covered by this element.
		/// </returns>
		public override string ToString()
		{
			return this.Text;
		}

		#endregion
	}
}
