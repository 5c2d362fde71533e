/*
 * Holds the fixed building category names, each with the "buildings." prefix, in one shared static
 * array.
 */
namespace Editor.JavaClasses
{
    public class BuildingsEnum
    {
        public static readonly string[] buildings = new string[] { "buildings.Fence", "buildings.Forest", "buildings.House", "buildings.OnWater", "buildings.Rail", "buildings.Trench", "buildings.Windmill" };
    }
}
