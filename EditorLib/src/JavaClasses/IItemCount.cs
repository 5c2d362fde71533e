/*
 * Counted item with ACUnitData, a settable Count and two Copy overloads.
 */
namespace Editor.JavaClasses
{
	public interface IItemCount
	{
		IItemCount Copy();
		IItemCount Copy(int count);
		int Count { get; set; }
		ACUnitData Data { get; }
	}
}
