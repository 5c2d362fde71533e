/*
 * Precipitation kinds with implicit values none = 0, rain = 1, snow = 2.
 */
namespace Editor.JavaClasses
{
	public enum WeatherDroppingType
	{
		none,
		rain,
		snow
	}
}
