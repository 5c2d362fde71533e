/*
 * Extends an armored part with hatch sound presets and open and close animation names, read from
 * its section only after the base part loads.
 */
namespace Editor.JavaClasses
{
	using System.ComponentModel;
	using System.Windows.Forms;

	using Editor.ComponentModel;
	using Editor.SectFile;


	public class ACHatch : ACArmoredPart
	{
		static readonly string[] _soundVarNames = new string[]{ 
																  "SoundHatchOpen"
																  ,"SoundHatchClose"	
															  };

		public static readonly string[] soundVarNames = new string[]{ 
																  "SoundHatchOpen"
																  ,"SoundHatchClose"	
															  };
		
		private string[] _soundPresets;

		private string _animHatchOpen;
		private string _animHatchClose;

		public ACHatch(string typeName, int typeId, string name):base(typeName, typeId, name)
		{
			// Gives one preset slot to each entry of _soundVarNames, filled in that order by
			// LoadFromIni; SoundPresets returns this same array.
			_soundPresets = new string[_soundVarNames.Length];
		}




		public override bool LoadFromIni(ACUnitData owner, ISection iSect)
		{
			// When the base load fails, nothing is read and false is returned.
			if(base.LoadFromIni(owner, iSect))
			{
				for (int i=0; i < _soundVarNames.Length; i++)
				{
					// A missing sound key leaves its slot null, while missing animation keys
					// become empty strings.
					_soundPresets[i] = SectFileParser.GetString(iSect, _soundVarNames[i], null);
				}

				_animHatchOpen = SectFileParser.GetString(iSect, "AnimHatchOpen", "");
                _animHatchClose = SectFileParser.GetString(iSect, "AnimHatchClose", "");
                return true;
			}
            return false;
		}

		#region accessor methods
		public string[] SoundPresets{get{return _soundPresets;}}
		#endregion
	}
}
