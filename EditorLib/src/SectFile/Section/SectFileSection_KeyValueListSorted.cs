/*
 * Key-value list section that adds no behaviour; construction passes parent and name straight to
 * the base.
 */
using Editor.Utils;
using Editor.Conditions;
using Editor.Configuration.WW2Project;

namespace Editor.SectFile.Section
{
	public class SectFileSection_KeyValueListSorted : SectFileSection_KeyValueList
	{
		#region Construction
		public SectFileSection_KeyValueListSorted(ISectFile parent, string name) : base(parent, name){}
		#endregion
	}
}
