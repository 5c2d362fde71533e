using System.Collections;

namespace Editor.JavaClasses
{
	/// <summary>
	/// A group of painted digits of a division. The four range lists are parallel: entry i gives
	/// the minimum, maximum, digit count and maximum count of variant i.
	/// </summary>
	public class PaintDigits
	{
		public string _digitsName;
		public string _materialDir;
		public ArrayList _digitsMin = new ArrayList();
		public ArrayList _digitsMax = new ArrayList();
		public ArrayList _digitsCount = new ArrayList();
		public ArrayList _digitsMaxCount = new ArrayList();
		/// <summary>One string[] of bone names per "DigitsBones_" key.</summary>
		public ArrayList _bonesNames = new ArrayList();
		/// <summary>The variant chosen for display.</summary>
		public int _curIndex;
	}
}
