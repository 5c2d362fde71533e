using System.Collections.Generic;

namespace MissionEditor.TriggerEditor.Parser
{
	/// <summary>
	/// A node of a trigger's syntax tree: a piece of the trigger text given by its start and
	/// length, with child pieces. The root stands for the whole trigger.
	/// </summary>
	public interface ISyntaxConstruct
	{
		ISyntaxConstruct Root { get; }
		Trigger Owner { get; }
		int Index { get; }
		int Length { get; }
		string Text { get; set; }
		IEnumerable<ISyntaxConstruct> Elements { get; }
	}
}
