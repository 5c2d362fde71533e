/*
 * Pairs a position name with a target name as two public fields, with no behaviour.
 */
namespace Editor.JavaClasses
{
	public class PointPair
	{
		public string _posName;
		public string _targetName;
	}
}
