/*
 * Holds the weapon settings of a unit part, read from the part's ini section after the base unit
 * part loads. These are the animation type, weapon type, the gun it uses, hook names, sign node
 * and zoom. The gun comes from ACGun.GetOrCreateACGun and is exposed through Gun.
 */
using System.Diagnostics;
using System.Text;

using Editor.SectFile;
using Editor.Utils;

namespace Editor.JavaClasses
{
    /// <summary>
    /// Weapon item part of a unit.
    /// </summary>
    public class ACPropertiesWeaponItem : ACUnitPart
    {
        //- ####  WEAPON_TYPE  ####
        private Weapons _weaponType;
        //- ####  ANIM_TYPE  ####
        private string _animType;
        //- ####  GUN  ####
        private ACGun _gun;
        //- ####  RATING_TYPE  ####
        private int _ratingType;
        //- ####  HOOK  ####
        string[] _hooks;
        //- ####  SignHook  ####
        string _signNode;

        //- ####  Magnification  ####
        private float _visZoom;
        private float _visSector;

        public ACPropertiesWeaponItem(string typeName, int typeId, string name)
            : base(typeName, typeId, name)
        {

        }

        public override bool LoadFromIni(ACUnitData owner, ISection iSect)
        {
            if (base.LoadFromIni(owner, iSect))
            {
                //- ####  ANIM_TYPE  ####
                _animType = SectFileParser.GetString(iSect, "AnimType", "item");

                //- ####  WEAPON_TYPE  ####
                string strWeaponType = SectFileParser.GetString(iSect, "WeaponType", "UNKNOWN");
                _weaponType = WeaponsParser.Parse(strWeaponType);

                //- ####  GUN  ####
                string weaponGunClassName = SectFileParser.GetString(iSect, "Gun", null);
                _gun = ACGun.GetOrCreateACGun(weaponGunClassName);
                // When no gun is returned, the failure is only traced. Loading still returns true,
                // and Gun then gives null.
                if (_gun == null)
                {
                    Trace.TraceError("ACPropertiesWeaponItem.LoadFromIni: not found gun "
                        + weaponGunClassName + " in " + iSect.Parent.FileName);
                }


                // Without a Hooks key, every such item shares the one static array _unnamed, which
                // holds "Unnamed".
                _hooks = SectFileParser.GetStringArray(iSect, "Hooks", _unnamed);

                // - ####  SignHook ####     -
                _signNode = SectFileParser.GetString(iSect, "SignNode", "Unnamed");

                // - ####  Magnification ####     -
                _visZoom = SectFileParser.GetFloat(iSect, "VisZoom", 1F);


                return true;
            }
            else
            {
                return false;
            }
        }

        public ACGun Gun
        {
            get { return _gun; }
        }

        /// <summary>
        /// Static, so it is set before any instance loads and uses it as the Hooks default.
        /// </summary>
        static readonly string[] _unnamed = new string[] { "Unnamed" };
    }
}
