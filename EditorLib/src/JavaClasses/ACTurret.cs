/*
 * Turret part that reads its own keys only after the armored base has loaded the section. It reads
 * one sound preset per name in _soundVarNames, plus a Bone key that defaults to "Turret". The
 * constructor sizes the preset array so that loading can fill it by index.
 */
using Editor.SectFile;

namespace Editor.JavaClasses
{
  //===== Класс - вращающаяся башня ==========================================
  public class ACTurret : ACArmoredPart
	{
		// sound presets
		public static readonly string[] soundVarNames = 
			{ "SoundAim" }; // sound emitted by rotating turret

		private static readonly string[] _soundVarNames =
			{ "SoundAim" }; // sound emitted by rotating turret

		private string[] _soundPresets;
		private string _bone;
		private float _heardRangeTurn;

		//-------------------------------------------- ACTurret::LoadFromIni 
		public override bool LoadFromIni( ACUnitData owner, ISection iSect )
		{
			// If the base load fails, no turret keys are read and false is returned.
			if (base.LoadFromIni(owner, iSect))
			{
				// load sound presets
				for ( int i = 0; i < _soundVarNames.Length; i++ )
					_soundPresets[i] = SectFileParser.GetString( iSect, _soundVarNames[i], null );

				_bone = SectFileParser.GetString(iSect, "Bone", "Turret");
				return true;
			}
			return false;
		} // LoadFromIni

		//----------------------------------------------------- свойства -
		public string[] SoundPresets 
			{ get { return _soundPresets; } }
		//-----------------------------------------------------------------
		public ACTurret(string typeName, int typeId, string name) : base(typeName, typeId, name) 
		{
			// Sized from the private name list, so each index in LoadFromIni has a slot.
			_soundPresets = new string [_soundVarNames.Length];
		}
	} // class ACTurret
}
