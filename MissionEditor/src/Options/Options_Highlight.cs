/*
 * Builds the highlight groups for script text, using TriggerManager's procedures, functions,
 * system words and constants as keywords. Each Add method creates one group with a colour, font,
 * highlight type and patterns, and appends it to a shared list. The constructor calls them in a
 * fixed order and then sorts the list, so the final order also depends on HighlightGroup's own
 * comparison. The default and error groups are also kept in their own fields for direct access.
 */
using System;
using System.Drawing;
using System.Collections;

using Editor.JavaClasses;

namespace MissionEditor.Options
{
	public class Options_Highlight
	{
		HighlightGroup _highlightDefault;
		HighlightGroup _highlightError;

		/// <summary>
		/// Holds the groups in the order they were added until the constructor sorts the list;
		/// ArrayList.Sort needs the groups to be comparable.
		/// </summary>
		ArrayList _highlightGroups=new ArrayList();
		public Options_Highlight()
		{
			// чем позже добавляем, тем выше приоритет при выделении.

			AddTriggers();
			AddSystemWords();
			AddVariables();

			AddStrings();
			AddOperators();
			AddNumbers();
			AddIdentifiers();

			AddConstants();

			AddComments();

			AddError();
			AddDefault();
			// Sorting uses HighlightGroup's comparison, which may reorder the priority given by
			// the order of the Add calls.
			_highlightGroups.Sort();

		}
		private void AddDefault()
		{
			HighlightGroup group=new HighlightGroup();

			group.Color=Color.Red;
			group.Font=new Font("Courier New",9.75f,FontStyle.Regular);

			group.HighlightType=HighlightGroup.eHighlightType.Normal;
			// Has no keywords and uses the Normal type; this group is also returned by
			// HighlightDefault.
			group.ClearKeywords();

			_highlightGroups.Add(group);
			_highlightDefault=group;
		}

		private void AddError()
		{
			HighlightGroup group=new HighlightGroup();

			group.Color=Color.Red;
			group.Font=new Font("Courier New",9.75f,FontStyle.Regular);
			group.HighlightType=HighlightGroup.eHighlightType.Error;
			group.ClearKeywords();

			_highlightGroups.Add(group);
			_highlightError=group;
		}
		

		private void AddTriggers()
		{
			HighlightGroup group=new HighlightGroup();
			group.Color=Color.Navy;
			group.Font=new Font("Courier New",9.75f,FontStyle.Bold);
			group.HighlightType=HighlightGroup.eHighlightType.Keyword;
			group.ClearKeywords();

			// Procedures match with no leading blank, while functions require a space or tab
			// before the name; both allow trailing blanks.
			group.AddKeywords(TriggerManager.Procs,"","[ \t]*");

			group.AddKeywords(TriggerManager.Functions,"[ \t]","[ \t]*");

			_highlightGroups.Add(group);
		}
		private void AddSystemWords()
		{
			HighlightGroup group=new HighlightGroup();
			group.Color=Color.Black;
			group.Font=new Font("Courier New",9.75f					
				,FontStyle.Bold);
			group.HighlightType=HighlightGroup.eHighlightType.Keyword;
			group.ClearKeywords();

			group.AddKeywords(TriggerManager.Syswords,"","[ \t]*");
			// THEN and IN need a blank on both sides, and PARAM needs a following blank.
			group.AddKeyword("[ \t]THEN[ \t]");
			group.AddKeyword("PARAM[ \t]");
			group.AddKeyword("[ \t]IN[ \t]");
			_highlightGroups.Add(group);
		}
		private void AddVariables()
		{
			HighlightGroup group=new HighlightGroup();
			group.Color=Color.Purple;
			group.Font=new Font("Courier New",9.75f,FontStyle.Bold );
			group.HighlightType=HighlightGroup.eHighlightType.Keyword;
			group.ClearKeywords();

			// Matches one or two @ signs, a name of letters or underscores, then letters, digits
			// and blanks, e.g. @@count 2 as a whole.
			group.AddKeyword("[ \t]*[@]{1,2}[_a-zA-Z]+[_a-zA-Z0-9 \t]*");
			_highlightGroups.Add(group);
		}
		private void AddStrings()
		{
			HighlightGroup group=new HighlightGroup();
			group.Color=Color.Green;
			group.Font=new Font("Courier New",9.75f,FontStyle.Bold  );
			group.HighlightType=HighlightGroup.eHighlightType.String;
			group.ClearKeywords();

			// The group's only pattern is the double-quote character, with the String type.
			group.AddKeyword("\"");
			_highlightGroups.Add(group);
		}
		private void AddOperators()
		{
			HighlightGroup group=new HighlightGroup();
			group.Color=Color.Black;
			group.Font=new Font("Courier New",9.75f,FontStyle.Bold  );
			group.HighlightType=HighlightGroup.eHighlightType.Keyword;
			group.ClearKeywords();

			// Special characters are escaped with a backslash, and each operator may be surrounded
			// by blanks.
			group.AddKeyword("[ \t]*\\=[ \t]*");
			group.AddKeyword("[ \t]*\\!\\=[ \t]*");
			group.AddKeyword("[ \t]*\\([ \t]*");
			group.AddKeyword("[ \t]*\\)[ \t]*");
			group.AddKeyword("[ \t]*\\,[ \t]*");
			group.AddKeyword("[ \t]*\\<[ \t]*");
			group.AddKeyword("[ \t]*\\<\\=[ \t]*");
			group.AddKeyword("[ \t]*\\>[ \t]*");
			group.AddKeyword("[ \t]*\\>\\=[ \t]*");
			group.AddKeyword("[ \t]AND[ \t]");
			group.AddKeyword("[ \t]OR[ \t]");
			_highlightGroups.Add(group);
		}
		private void AddNumbers()
		{
			HighlightGroup group=new HighlightGroup();
			group.Color=Color.FromArgb(0,0,192);
			group.Font=new Font("Courier New",9.75f,FontStyle.Bold );
			group.HighlightType=HighlightGroup.eHighlightType.Keyword;
			group.ClearKeywords();

			// Matches an optional single plus or minus sign followed by digits, e.g. -15 or 42,
			// with no decimal point.
			group.AddKeyword("[ \t]*[\\+\\-]{0,1}[0-9]+[ \t]*");
			_highlightGroups.Add(group);
		}
		
		private void AddIdentifiers()
		{
			HighlightGroup group=new HighlightGroup();
			group.Color=Color.Black;
			group.Font=new Font("Courier New",9.75f,FontStyle.Regular  );
			group.HighlightType=HighlightGroup.eHighlightType.Keyword;
			group.ClearKeywords();

			// Matches any word that starts with a letter or underscore, plus trailing letters,
			// digits and blanks, so it also covers words that other groups match.
			group.AddKeyword("[_a-zA-Z]+[_a-zA-Z0-9 \t]*");
			_highlightGroups.Add(group);
		}
		private void AddConstants()
		{
			HighlightGroup group=new HighlightGroup();
			group.Color=Color.DarkBlue;
			group.Font=new Font("Courier New",9.75f,FontStyle.Bold );
			group.HighlightType=HighlightGroup.eHighlightType.Keyword;
			group.ClearKeywords();

			group.AddKeywords(TriggerManager.Constants,"[ \t]*","[ \t]*");

			// Every classification name except UNKNOWN becomes a constant keyword, together with the
			// literal ALL.
			Array cts=Enum.GetValues(typeof(ClassificationTypes));

			string sClassification;
			foreach(ClassificationTypes ct in cts)
			{
				if(ClassificationTypes.UNKNOWN==ct)
					continue;
				sClassification=ClassificationTypesParser.GetName(ct);
				group.AddKeyword("[ \t]*"+sClassification+"[ \t]*");
			}
			group.AddKeyword("[ \t]*ALL[ \t]*");


			_highlightGroups.Add(group);
		}
		private void AddComments()
		{
			HighlightGroup group=new HighlightGroup();
			group.Color=Color.DimGray;
			group.Font=new Font("Courier New",9.75f,FontStyle.Bold  );
			group.HighlightType=HighlightGroup.eHighlightType.LineComment;
			group.ClearKeywords();

			// Both // and ; start a line comment.
			group.AddKeyword("//");
			group.AddKeyword(";");
			_highlightGroups.Add(group);

		}

		/// <summary>
		/// Exposes the group list typed as ICollection.
		/// </summary>
		public ICollection HighlightGroups
		{
			get{return _highlightGroups;}
		}

		public HighlightGroup HighlightDefault
		{
			get{return _highlightDefault;}
		}
		public HighlightGroup HighlightError
		{
			get{return _highlightError;}
		}
	}
}
