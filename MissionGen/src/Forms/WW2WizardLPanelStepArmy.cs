/*
 * Wizard step panel for editing armies: how many there are, which one is selected, its country and
 * its setup rectangle (X, Y, Width, Height). CopyToControls loads a copy of an Info into the
 * private _info, and CopyFromControls copies it back out. Handlers for each control write into the
 * selected army inside _info and tell _owner through AddArmy, RemoveArmy, OnCurArmyIdChanged or
 * OnRectChanged. Two lock flags stop those handlers from running while the code itself fills the
 * controls. The handlers index _info._armies by ArmyIndex, so CopyToControls must run before the
 * user edits anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Editor.GameObjects;
using Editor.JavaClasses;
using Editor.Utils;
using MissionEditor.Objects;
using MissionGen.Forms.FormTools;
using MissionGen.WizardLogic;

namespace MissionGen.Forms
{
	public partial class WW2WizardLPanelStepArmy : UserControl
	{
		/// <summary>
		/// Creates and removes armies on request and is told about selection and rectangle changes.
		/// </summary>
		private readonly IStepArmyWW2WizardForForm _owner;
		
		/// <summary>
		/// Panel-owned copy of the data, changed only through CopyFrom and the handlers, never
		/// shared with the caller.
		/// </summary>
		private readonly Info _info = new Info();
		
		/// <summary>
		/// Smallest allowed rectangle side. It sets the Width and Height minimums and lowers the X
		/// and Y maximums so a rectangle of that size still fits.
		/// </summary>
		private readonly float _minARectSize;

		public WW2WizardLPanelStepArmy( IStepArmyWW2WizardForForm owner, float minARectSize )
		{
			_owner = owner;

			_minARectSize = minARectSize;

			InitializeComponent();

			// Must follow InitializeComponent because it fills _cbCountry, which the designer code
			// creates.
			InitControls();
		}
		
		
		public void SelectMainElement()
		{
			// The count spinner is enabled only in multiplayer, so otherwise focus goes to the
			// army combo.
			if( _nudArmiesCount.Enabled )
			{
				_nudArmiesCount.Select();
			}
			else
			{
				_cbArmyNumber.Select();
			}
		}

		public void CopyRectToCurrentInfoArmyControls( Rect rect )
		{
			// ArmyIndex is 1-based, so an army must be selected here.
			InfoArmy curInfoArmy  = _info._armies[ ArmyIndex - 1 ];

			curInfoArmy._acRect.Set( rect );

			CopyRectToInfoArmyControls( curInfoArmy );
		}

		/// <summary>
		/// Checks the army count, 2 to 8 for multiplayer and exactly 2 otherwise, before copying.
		/// It then sets the controls under _lockValueChangeHandlers.
		/// </summary>
		public void CopyToControls( Info info )
		{
			int armiesCount = info._armies.Count;

			if( info._multiPlayer )
			{
				if( armiesCount < 2 || armiesCount > 8 )
				{
					throw new ArgumentOutOfRangeException( "info._armies.Count was expected to be >= 2 and <= 8, but got " + armiesCount );
				}
			}
			else
			{
				if( 2 != armiesCount )
				{
					throw new ArgumentException( "info._armies.Count was expected to be 2 for SP game, but got " + armiesCount );
				}
			}

			_info.CopyFrom( info );

			_lockValueChangeHandlers = true;

			try
			{
				_nudArmiesCount.Value = armiesCount;
				_nudArmiesCount.Enabled = _info._multiPlayer;

				FillArmiesCombo( armiesCount, _info._multiPlayer );

				_nudX.Minimum = ( int )_info._restrictionRect.X;
				// Keeps room for a minimum-size rectangle. With restriction X 100, Width 500 and
				// minimum 10, X ranges from 100 to 590.
				_nudX.Maximum = ( int )Math.Ceiling( _info._restrictionRect.X + _info._restrictionRect.Width - _minARectSize );

				_nudY.Minimum = ( int )_info._restrictionRect.Y;
				_nudY.Maximum = ( int )Math.Ceiling( _info._restrictionRect.Y + _info._restrictionRect.Height - _minARectSize );

				_nudWidth.Minimum = ( int )Math.Ceiling( _minARectSize );
				_nudHeight.Minimum = ( int )Math.Ceiling( _minARectSize );
			}
			finally
			{
				_lockValueChangeHandlers = false;
			}

			// The lock suppressed the selection event that FillArmiesCombo raised, so the selected
			// army is loaded and reported here by hand.
			CbArmyNumber_SelectedIndexChanged( this, EventArgs.Empty );
		}

		public void CopyFromControls( Info info )
		{
			info.CopyFrom( _info );
		}
		
		public void ClearInfo()
		{
			_info.Clear();
		}

		/// <summary>
		/// 1-based army number stored as the selected item's Tag, or -1 when nothing is selected.
		/// </summary>
		public int ArmyIndex
		{
			get
			{
				if( _cbArmyNumber.SelectedItem == null )
				{
					return -1;
				}
				else
				{
					return ( int )( ( ListItem )_cbArmyNumber.SelectedItem ).Tag;
				}
			}
		}
		
		
		#region class Info
		// Used for presenting data on form. Don't hold references to other objects here, 
		//	use CopyFrom() method for copying stuff to another object ( pe to/from WizardLogic )

		public class Info
		{
			public bool _multiPlayer = false;

			/// <summary>
			/// Bounds for every army's setup rectangle. It sets the ranges of the X, Y, Width and
			/// Height spinners.
			/// </summary>
			public readonly Rect _restrictionRect = new Rect();
			public IList<InfoArmy> _armies = new List<InfoArmy>();

			/// <summary>
			/// Builds new InfoArmy objects and copies the rectangle values, so later edits to one
			/// Info do not show in the other. _missionArmy references are still shared.
			/// </summary>
			public void CopyFrom( Info other )
			{
				_multiPlayer = other._multiPlayer;

				_restrictionRect.Set( other._restrictionRect );

				_armies.Clear();

				foreach( InfoArmy armySrc in other._armies )
				{
					InfoArmy armyDst = new InfoArmy();

					armyDst.CopyFrom( armySrc );

					_armies.Add( armyDst );				
				}
			}

			/// <summary>
			/// Removes only the armies; _multiPlayer and _restrictionRect keep their values.
			/// </summary>
			public void Clear()
			{
				_armies.Clear();
			}
		}

		
		public class InfoArmy
		{
			public Country _country = 0;

			public readonly Rect _acRect = new Rect();

			/// <summary>
			/// Copied by reference in CopyFrom, never duplicated.
			/// </summary>
			public MissionArmy _missionArmy = null;

			public void CopyFrom( InfoArmy other )
			{
				_country = other._country;

				_missionArmy = other._missionArmy;

				_acRect.Set( other._acRect );
			}
		}

		#endregion


		/// <summary>
		/// Growing asks _owner for each new army, keeps a copy of it and adds a numbered combo
		/// item. Shrinking removes from the end, passing RemoveArmy the 1-based number. Going from
		/// 5 to 3 removes army 5, then army 4.
		/// </summary>
		private void NudArmiesCount_ValueChanged( object sender, EventArgs e )
		{
			if( _lockValueChangeHandlers )
			{
				return;
			}

			int newArmiesCount = ( int )_nudArmiesCount.Value;

			if( newArmiesCount > _info._armies.Count )
			{
				for( int armyIndex = _info._armies.Count; armyIndex < newArmiesCount; ++armyIndex )
				{
					InfoArmy infoArmy = _owner.AddArmy();

					InfoArmy infoArmy2 = new InfoArmy();

					infoArmy2.CopyFrom( infoArmy );

					_info._armies.Add( infoArmy2 );

					_cbArmyNumber.Items.Add( new ListItem( armyIndex + 1, "" + ( armyIndex + 1 ) ) );
				}
			}
			else if( newArmiesCount < _info._armies.Count )
			{
				// Moves the selection to the new last army before removing the higher ones, so the
				// selected item is not deleted.
				if( ArmyIndex > newArmiesCount )
				{
					SetArmyIndex( newArmiesCount );
				}

				while( _info._armies.Count != newArmiesCount )
				{
					int lastArmy = _info._armies.Count;
				
					InfoArmy infoArmy = _info._armies[ lastArmy - 1 ];
						
					_owner.RemoveArmy( infoArmy, lastArmy );
						
					_info._armies.RemoveAt( lastArmy - 1 );

					_cbArmyNumber.Items.RemoveAt( _cbArmyNumber.Items.Count - 1 );
				}
			}
		}

		private void CbArmyNumber_SelectedIndexChanged( object sender, EventArgs e )
		{
			if( _lockValueChangeHandlers )
			{
				return;
			}
			
			int army = ArmyIndex;
		
			// A null army disables the detail controls in CopyToInfoArmyControls, and the owner is
			// still told about -1.
			InfoArmy infoArmy = ( army >= 1 ) ? _info._armies[ army - 1 ] : null;

			CopyToInfoArmyControls( infoArmy );
			
			_owner.OnCurArmyIdChanged( infoArmy, army );
		}
		
		private void CbCountry_SelectedIndexChanged( object sender, EventArgs e )
		{
			if( _lockInfoArmyValueChangeHandlers || _lockValueChangeHandlers )
			{
				return;
			}

			int armyIndex = ArmyIndex;

			// Skips the write when no army is selected (-1).
			if( armyIndex <= 8 && armyIndex >= 1 )
			{
				Country newCountry = ( Country )FormListAndComboTools.GetSelectedItem( _cbCountry );

				_info._armies[ armyIndex - 1 ]._country = newCountry;
			}
		}

		private void NudX_ValueChanged( object sender, EventArgs e )
		{
			if( _lockInfoArmyValueChangeHandlers || _lockValueChangeHandlers )
			{
				return;
			}

			int armyIndex = ArmyIndex;
			InfoArmy infoArmy = _info._armies[ armyIndex - 1 ];

			int xVal = ( int )_nudX.Value;
			
			infoArmy._acRect.X = xVal;
			
			// The width maximum depends on X. If it drops below the current width, NumericUpDown
			// lowers the value, and NudWidth_ValueChanged then updates the rectangle as well.
			RecalcNudWidthConstraints();

			_owner.OnRectChanged( infoArmy, armyIndex, infoArmy._acRect );
		}

		private void NudY_ValueChanged( object sender, EventArgs e )
		{
			if( _lockInfoArmyValueChangeHandlers || _lockValueChangeHandlers )
			{
				return;
			}

			int armyIndex = ArmyIndex;
			InfoArmy infoArmy = _info._armies[ armyIndex - 1 ];

			int yVal = ( int )_nudY.Value;
			
			infoArmy._acRect.Y = yVal;
			
			// Same as for X: a lower height maximum can lower the height and run
			// NudHeight_ValueChanged.
			RecalcNudHeightConstraints();

			_owner.OnRectChanged( infoArmy, armyIndex, infoArmy._acRect );
		}

		private void NudWidth_ValueChanged( object sender, EventArgs e )
		{
			if( _lockInfoArmyValueChangeHandlers || _lockValueChangeHandlers )
			{
				return;
			}

			int armyIndex = ArmyIndex;
			InfoArmy infoArmy = _info._armies[ armyIndex - 1 ];

			int widthVal = ( int )_nudWidth.Value;
			
			infoArmy._acRect.Width = widthVal;

			_owner.OnRectChanged( infoArmy, armyIndex, infoArmy._acRect );
		}

		private void NudHeight_ValueChanged( object sender, EventArgs e )
		{
			if( _lockInfoArmyValueChangeHandlers || _lockValueChangeHandlers )
			{
				return;
			}

			int armyIndex = ArmyIndex;
			InfoArmy infoArmy = _info._armies[ armyIndex - 1 ];

			int heightVal = ( int )_nudHeight.Value;
			
			infoArmy._acRect.Height = heightVal;

			_owner.OnRectChanged( infoArmy, armyIndex, infoArmy._acRect );
		}






		private void InitControls()
		{
			FillCountriesControl();
		}

		/// <summary>
		/// Rebuilds the combo and reselects the earlier army, moved into range. A previous 5 with a
		/// count of 3 selects 3, and no selection selects 1.
		/// </summary>
		private void FillArmiesCombo( int armiesCount, bool mp )
		{
			int armyIndex = ArmyIndex;

			_cbArmyNumber.BeginUpdate();
			
			try
			{
				_cbArmyNumber.Items.Clear();

				if( mp )
				{
					for( int armyI = 0; armyI < armiesCount; ++armyI )
					{
						_cbArmyNumber.Items.Add( new ListItem( armyI + 1, "" + ( armyI + 1 ) ) );
					}
				}
				else
				{
					// Single player always gets exactly two armies, shown with localized names
					// instead of numbers.
					_cbArmyNumber.Items.Add( new ListItem( 1, WW2WizardAdditionalLocalization.WW2WizardStepArmySPArmy1 ) );
					_cbArmyNumber.Items.Add( new ListItem( 2, WW2WizardAdditionalLocalization.WW2WizardStepArmySPArmy2 ) );
				}
			}
			finally
			{
				_cbArmyNumber.EndUpdate();
			}

			if( armyIndex < 1 )
			{
				armyIndex = 1;
			}
			else if( armyIndex > armiesCount )
			{
				armyIndex = armiesCount;
			}

			SetArmyIndex( armyIndex );
		}
		
		private void FillCountriesControl()
		{
			_cbCountry.BeginUpdate();
			
			try
			{
				_cbCountry.Items.Clear();

				foreach( Country c in Enum.GetValues( typeof( Country ) ) )
				{
					// Skips the values -1 and 7 and any country for which countryUnitsExist
					// returns false.
					if( ( int )c != -1 && c != ( Country )7 && ACDataRequests.countryUnitsExist( c ) )
					{
						ListItem listItem = new ListItem( c, GetLocalizedCountry( c ) );
						
						_cbCountry.Items.Add( listItem );
						
						if( c == Country.USA )
						{
							_cbCountry.SelectedItem = listItem;
						}
					}
				}
			}
			finally
			{
				_cbCountry.EndUpdate();

				// When USA was not added, the first listed country is selected instead.
				if( _cbCountry.SelectedItem == null )
				{
					_cbCountry.SelectedIndex = 0;
				}
			}
		}

		/// <summary>
		/// Throws for any country without a case here, so a country passing the filter above also
		/// needs a case.
		/// </summary>
		private static String GetLocalizedCountry( Country country )
		{
			switch( country )
			{
			case Country.USA:
				return WW2WizardAdditionalLocalization.WW2WizardStepArmy_CountryUsa;
				
			case Country.RUS:
				return WW2WizardAdditionalLocalization.WW2WizardStepArmy_CountryRus;
				
			case Country.FR:
				return WW2WizardAdditionalLocalization.WW2WizardStepArmy_CountryFr;
				
			case Country.POL:
				return WW2WizardAdditionalLocalization.WW2WizardStepArmy_CountryPol;
				
			case Country.GER:
				return WW2WizardAdditionalLocalization.WW2WizardStepArmy_CountryGer;
				
			case Country.UK:
				return WW2WizardAdditionalLocalization.WW2WizardStepArmy_CountryUk;
				
			case Country.ITA:
				return WW2WizardAdditionalLocalization.WW2WizardStepArmy_CountryIta;
				
			default:
				throw new ArgumentException( "Unexpected value " + country );
			}
		}
		
		private void CopyToInfoArmyControls( InfoArmy infoArmy )
		{
			// This lock covers only the enabling and the country; the rectangle is copied after it
			// is released, under CopyRectToInfoArmyControls' own lock.
			_lockInfoArmyValueChangeHandlers = true;
			
			try
			{
				if( infoArmy == null )
				{
					_cbCountry.Enabled = false;
					_nudX.Enabled = false;
					_nudY.Enabled = false;
					_nudWidth.Enabled = false;
					_nudHeight.Enabled = false;
				}
				else
				{
					_cbCountry.Enabled = true;
					_nudX.Enabled = true;
					_nudY.Enabled = true;
					_nudWidth.Enabled = true;
					_nudHeight.Enabled = true;
		
					FormListAndComboTools.SelectItem( _cbCountry, infoArmy._country );
				}
			}
			finally
			{
				_lockInfoArmyValueChangeHandlers = false;
			}

			if( infoArmy != null )
			{
				CopyRectToInfoArmyControls( infoArmy );
			}
		}
		
		/// <summary>
		/// X and Y are set first because the Width and Height maximums are computed from them. Each
		/// maximum is recalculated before its own value is copied in.
		/// </summary>
		private void CopyRectToInfoArmyControls( InfoArmy infoArmy )
		{
			_lockInfoArmyValueChangeHandlers = true;
		
			try
			{
				NumericUpDownTools.CopyClampedRoundedFloatToNud( infoArmy._acRect.X, _nudX );
				NumericUpDownTools.CopyClampedRoundedFloatToNud( infoArmy._acRect.Y, _nudY );

				RecalcNudWidthConstraints();
				NumericUpDownTools.CopyClampedRoundedFloatToNud( infoArmy._acRect.Width, _nudWidth );

				RecalcNudHeightConstraints();
				NumericUpDownTools.CopyClampedRoundedFloatToNud( infoArmy._acRect.Height, _nudHeight );
			}
			finally
			{
				_lockInfoArmyValueChangeHandlers = false;
			}
		}




		private void RecalcNudWidthConstraints()
		{
			// Distance from the current X to the right edge of the restriction. With restriction X
			// 100 and Width 500, an X of 250 gives a maximum of 350.
			_nudWidth.Maximum = ( int )Math.Ceiling( _info._restrictionRect.X + _info._restrictionRect.Width - ( int )_nudX.Value );
		}

		private void RecalcNudHeightConstraints()
		{
			_nudHeight.Maximum = ( int )Math.Ceiling( _info._restrictionRect.Y + _info._restrictionRect.Height - ( int )_nudY.Value );
		}

		private void SetArmyIndex( int value )
		{
			// Selects by Tag. Unless a lock is set, this runs CbArmyNumber_SelectedIndexChanged.
			FormListAndComboTools.SelectItem( _cbArmyNumber, value );
		}



		/// <summary>
		/// Set only inside CopyToControls. It blocks every handler while the whole panel is
		/// reloaded.
		/// </summary>
		private bool _lockValueChangeHandlers = false;

		/// <summary>
		/// Set while the selected army's values are written into the controls, so the country and
		/// rectangle handlers neither write back nor notify _owner.
		/// </summary>
		private bool _lockInfoArmyValueChangeHandlers = false;
	}
}
