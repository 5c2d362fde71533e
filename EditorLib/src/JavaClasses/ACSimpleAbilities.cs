/*
 * Reads a unit's simple ability flags and hook names from one section, after the base class has
 * loaded its part. Every key is optional: a missing flag becomes false and a missing hook name
 * null. Only the passenger, tractor and empty-backpack flags are exposed.
 */
using System.Text;
using Editor.SectFile;

namespace Editor.JavaClasses
{
	public class ACSimpleAbilities : ACUnitPart
	{
		public bool canHavePassengers
		{
			get { return _canHavePassengers; }
		}

		public bool isTractor
		{
			get { return _isTractor; }
		}

		public bool IsDestroyOnEmptyBackpack
		{
			get { return _destroyOnEmptyBackpack; }
		}

		public ACSimpleAbilities(string typeName, int typeId, string name)
			:
			base(typeName, typeId, name)
		{
		}

		public override bool LoadFromIni(ACUnitData owner, ISection iSect)
		{
			// When the base load fails, no key is read and the fields keep their previous values.
			if (base.LoadFromIni(owner, iSect))
			{
				_canHavePassengers = SectFileParser.GetBool(iSect, "isPassenger", false);
				_isTrailer = SectFileParser.GetBool(iSect, "isTrailer", false);
				_isTractor = SectFileParser.GetBool(iSect, "isTractor", false);
				_hookNameTrailer = SectFileParser.GetString(iSect, "TrailerHook", null);
				_hookNameTractor = SectFileParser.GetString(iSect, "TractorHook", null);
				_destroyOnEmptyBackpack = SectFileParser.GetBool(iSect, "destroyOnEmptyBackpack", false);
				return true;
			}
			return false;
		}

		private bool _canHavePassengers;
		private bool _isTrailer;
		private bool _isTractor;
		private string _hookNameTrailer;
		private string _hookNameTractor;
		private bool _destroyOnEmptyBackpack;
	}
}
