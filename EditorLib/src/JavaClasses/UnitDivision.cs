/*
 * Init builds a unit division's painting data from one section of a sect file. It reads the name
 * and comment, then walks the section's keys in order. A digits_ key opens a new digit group,
 * whose ranges come from the key's integer list when a matching materials path exists. Later
 * digitsbones_ keys add bone-name arrays to that group. signmaterial_ keys that have a matching
 * SignBones_ array add sign entries.
 */
using System;
using Editor.SectFile;
using System.Collections;

namespace Editor.JavaClasses
{
	public class UnitDivision
	{
		private string      _name            = null;
		private string      _comment         = null;
		private string      _signName        = null;
		private IList  _digitsToUseInGUI;

		private IList _paintDigits    = null;
		private IList _paintSigns     = null;

        public string name
        {
            get
            {
                return _name;
            }
        }

        public IList paintDigits
        {
            get
            {
                return _paintDigits;
            }
        }

		/// <summary>
		/// Scratch buffer shared by all instances for the up to four numbers of one group. Slot 3
		/// is reset to int.MinValue so that a missing fourth number can be told apart from a real
		/// 0.
		/// </summary>
		private static int[] tmpData = new int[ 4 ];

		public bool Init( ISection sect)
		{
			_name = SectFileParser.GetString( sect, "Name", "" );
			_comment = SectFileParser.GetString( sect, "DivisionComment", "" );

			_paintDigits = new ArrayList();
			_paintSigns  = new ArrayList();

			string[] keyNames = SectFileParser.GetKeys( sect );
			PaintDigits paintDigits = null;
			string digitsName = null;
			foreach( string keyName in keyNames )
			{
				string keyNameLow = keyName.ToLower();
				if ( keyNameLow.StartsWith( "digits_" ) )
				{
					paintDigits = new PaintDigits();
					_paintDigits.Add( paintDigits );
					digitsName = keyNameLow.Substring( "digits_".Length );
					digitsName = digitsName.ToLower();
					paintDigits._digitsName = digitsName;
					string prop = SectFileParser.GetString( sect, keyNameLow, null );
					if ( prop != null )
					{
						// Without a non-empty DigitsMaterialsPath_ entry for this name, the group
						// stays in the list with no ranges and no material directory.
						string matPath = SectFileParser.GetString( sect, "DigitsMaterialsPath_" + digitsName, null );
						if ( matPath != null && matPath.Length > 0 )
						{
							int suckIdx = 0;
							string numStr = "";

							for ( int k = 0; k < 3; k++ )
								tmpData[ k ] = 0;
							tmpData[ 3 ] = int.MinValue;

							// Example: "[0 9 1][0 99 2 3]" adds min 0, max 9, count 1, max count
							// 0, then min 0, max 99, count 2, max count 3. A group with fewer than
							// three numbers is not added.
							for ( int i = 0; i < prop.Length; i++ )
							{
								bool isEnd = ( i == prop.Length - 1 );
								char ch = prop[ i ];
								if ( ch == '[' )
									continue;
								if ( ch == ' ' || ch == ']' || isEnd )
								{
									if ( isEnd && ch != ']' )
										numStr += ch;
									// int.TryParse writes 0 for empty or non-numeric text, so such
									// a token still takes a slot.
									int.TryParse( numStr, out tmpData[ suckIdx ] );
									numStr = "";
									suckIdx++;
									if ( isEnd || ch == ']' )
									{
										if ( suckIdx >= 3 )
										{
											paintDigits._digitsMin.Add( tmpData[ 0 ] );
											paintDigits._digitsMax.Add( tmpData[ 1 ] );
											paintDigits._digitsCount.Add( tmpData[ 2 ] );
											paintDigits._digitsMaxCount.Add( ( tmpData[ 3 ] != int.MinValue ) ? tmpData[ 3 ] : 0 );
										}
									}
									// After a closing bracket, or at the end of an unbracketed
									// value of three or more numbers, the slot index and the
									// fourth slot start over.
									if ( ( isEnd && suckIdx > 2 ) || ch == ']' )
									{
										suckIdx = 0;
										tmpData[ 3 ] = int.MinValue;
									}
								}
								else
									numStr += ch;
							}

							paintDigits._materialDir = matPath;
						}
					}
				}
				else if ( paintDigits != null && keyNameLow.StartsWith( "digitsbones_" + digitsName ) )
				{
					// Bone keys attach only to the most recently opened digit group, and only when
					// their suffix starts with that group's name, so they must follow their
					// digits_ key.
					string[] val = SectFileParser.GetStringArray( sect, keyNameLow, null );
					if ( val != null && val.Length > 0 )
					{
						paintDigits._bonesNames.Add( val );
					}
				}
				else if ( keyNameLow.StartsWith( "signmaterial_" ) )
				{
					string addName = keyNameLow.Substring( "signmaterial_".Length );

					string prop = SectFileParser.GetString( sect, keyNameLow, null );
					if ( prop != null && prop.Length > 0 )
					{
						// A sign is kept only when both its material string and the SignBones_
						// array with the same suffix are non-empty.
						string[] bonesNames = SectFileParser.GetStringArray( sect, "SignBones_" + addName, null );
						if ( bonesNames != null && bonesNames.Length > 0 )
						{
							PaintSign ps = new PaintSign();
							ps._signMaterialName = prop;
							ps._bonesNames = bonesNames;
							_paintSigns.Add( ps );
						}
					}
				}
			}

			return true;
		}
	}
}
