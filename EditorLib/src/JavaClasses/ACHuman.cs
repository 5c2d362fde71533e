/*
 * Represents a human unit part. After the base part loads, it reads a skeleton name and name,
 * last-name, face and rank presets from its section, and exposes all of them except the skeleton
 * through read-only properties.
 */
namespace Editor.JavaClasses
{
	using System.ComponentModel;
	using System.Windows.Forms;

	using Editor.ComponentModel;
	using Editor.SectFile;

	public class ACHuman : ACUnitPart
	{
		private string _skelName;
		
		private string _humanNamePreset;
		private string _humanLastNamePreset;
		private string   _facePreset;
	
		private string _rankSet;

		public string rankSet 
		{
			get
			{
				return _rankSet;                
			}
		}

		public string humanNamePreset
		{
			get
			{
				return _humanNamePreset;                
			}
		}
		public string humanLastNamePreset
		{
			get
			{
				return _humanLastNamePreset;                
			}
		}
		public string facePreset
		{
			get
			{
				return _facePreset;                
			}        
		}

		public ACHuman(string typeName, int typeId, string name):base(typeName, typeId, name)
		{
		}
		
		public override bool LoadFromIni(ACUnitData owner, ISection iSect)
		{
			// If the base load fails, every field stays null and false is returned.
			if(base.LoadFromIni(owner, iSect))
			{
				_skelName = SectFileParser.GetString(iSect, "SkelName", null);

				// Only the keys ending in 01 are read, and any missing key leaves its field null.
				_humanNamePreset = SectFileParser.GetString(iSect, "HumanName01", null);
				_humanLastNamePreset = SectFileParser.GetString(iSect, "HumanLastName01", null);
				_facePreset = SectFileParser.GetString(iSect, "FaceSet01", null);
				_rankSet = SectFileParser.GetString(iSect, "RankSet", null);
				return true;
			}
			return false;
		}
	}
}
