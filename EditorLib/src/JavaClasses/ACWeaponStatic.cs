/*
 * Static weapon part that fills its fields only after the armored base loads the section. It
 * records the owner, parses WeaponType and resolves the Gun file through ACGun.GetOrCreateACGun.
 * It then reads the sign and hook settings, each with a default.
 */
using Editor.SectFile;

namespace Editor.JavaClasses
{
  public class ACWeaponStatic : ACArmoredPart
	{
		private ACGun _gun;
		private ACUnitData _owner;
	    private bool _isShooterInitted;
	    private string _signNode;
        private int _ratingType;
        private string _signType;
        private string[] _nodeBarrels;
        private Weapons _weaponType;

        public override bool LoadFromIni(ACUnitData owner, ISection iSect)
	    {
			if (base.LoadFromIni(owner, iSect))
			{
				_owner = owner;
                _weaponType = WeaponsParser.Parse(SectFileParser.GetString(iSect, "WeaponType", ""));
				string gunFileName = SectFileParser.GetString(iSect, "Gun", null);
                _gun = ACGun.GetOrCreateACGun(gunFileName);
				// A gun that is not found is only traced as an error, so loading still returns
				// true and Gun stays null.
				if (_gun == null)
				    System.Diagnostics.Trace.TraceError("ACWeaponStatic.LoadFromIni: not found gun " + gunFileName + " in " + iSect.Parent.FileName + ", section " + iSect.Name);

                _signNode = SectFileParser.GetString(iSect, "SignNode", "root");
                _signType = SectFileParser.GetString(iSect, "SignType", "GENERIC");
                // The default passed for Hooks is a one-element array holding "Unnamed".
                _nodeBarrels = SectFileParser.GetStringArray(iSect, "Hooks", new string[] { "Unnamed" });
				return true;
			}
			return false;
		}

        public ACWeaponStatic(string typeName, int typeId, string name) : base(typeName, typeId, name) {}

    	public ACGun Gun { get { return _gun; } }

	}
}
