/*
 * Turns a set of win-condition flags into localized display strings. LocConditions rebuilds one
 * static buffer, which all instances share, on every read. It returns a new string array with the
 * conditions in a fixed order: infantry, vehicles, flag, zone, time limit.
 */
using System.Collections;

namespace MissionGen.Objects
{
	public class WinConditions
	{
		private static ArrayList _tmpLocConditions = new ArrayList();

		public bool _destroyInfantry = false;
		public bool _destroyVehicles = false;
		public bool _captureTheFlag = false;
		public bool _captureZone = false;
		public int _timeLimitInSeconds = -1;

		public string[] LocConditions
		{
			get
			{
				_tmpLocConditions.Clear();
				if (_destroyInfantry)
				{
					_tmpLocConditions.Add(
						WW2WizardAdditionalLocalization.WinConditions_destroyInfantry);
				}
				if (_destroyVehicles)
				{
					_tmpLocConditions.Add(
						WW2WizardAdditionalLocalization.WinConditions_destroyVehicles);
				}
				if (_captureTheFlag)
				{
					_tmpLocConditions.Add(
						WW2WizardAdditionalLocalization.WinConditions_captureTheFlag);
				}
				if (_captureZone)
				{
					_tmpLocConditions.Add(
						WW2WizardAdditionalLocalization.WinConditions_captureZone);
				}
				// A time limit counts as set at zero or above, so the default of -1 adds no entry.
				// A value of 0 does add the time-limited text.
				if (_timeLimitInSeconds >= 0)
				{
					_tmpLocConditions.Add(
						WW2WizardAdditionalLocalization.WinConditions_timeLimited);
				}
				return (string[])_tmpLocConditions.ToArray(typeof(string));
			}
		}
	}
}
