/*
 * Turns an integer count into minutes and seconds text, such as 135 shown as 2:15 or 02:15, and
 * parses typed text back into the count. UpdateEditText and FormatText write the text from
 * base.Value. ValidateEditText reads the text, clamps the result to Minimum and Maximum, and
 * stores it in base.Value. Key handling lets ':' through and blocks '-'.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace MissionGen.Forms.CustomControls
{
	/// <summary>
    /// Allows entering period of time
    /// Possible values:
    /// 0:00
    /// 00:00
    /// 0:00:00
    /// 00:00:00
    /// 000:00:00
    /// 0000:00:00
    /// 00000:00:00
    /// 000000:00:00
    /// 0000000:00:00
    /// 00000000:00:00
    /// 000000000:00:00
    /// etc
    /// 
    /// 00:75 - invalid value (60-75 seconds = 1:00-1:15)
    /// 
	/// </summary>
    public partial class TimeUpDown : NumericUpDown
	{
        /// <summary>
        /// Layout of the minutes part. Changing it through X_XXStyle rewrites the text at once from
        /// the current base.Value.
        /// </summary>
        private bool _X_XXStyle = false;

		public TimeUpDown()
		{
			InitializeComponent();
		}

        [Description("Use this field instead of \"Value\" for setting and reading values")]
	    public int SecondsOrMinutes
	    {
	        get { return ( int )base.Value; }
            // Setting only rewrites the displayed text through FormatText; base.Value is not
            // assigned here.
            set { FormatText( value ); }
	    }

	    [Description("If true, uses 0:00 style; if false uses 00:00 style")]
	    public bool X_XXStyle
	    {
	        get
	        {
	            return _X_XXStyle;
	        }
	        
            set
	        {
	            if( value != _X_XXStyle )
	            {
	                _X_XXStyle = value;

	                FormatText( ( int )base.Value );
	            }
	        }
	    }

        /// <summary>
        /// Hides the base decimal Value so reads and writes go through SecondsOrMinutes. The int
        /// casts drop any fraction.
        /// </summary>
        [Browsable( false )]
        public new decimal Value
        {
            get
            {
                return ( decimal )SecondsOrMinutes;
            }

            set
            {
                SecondsOrMinutes = ( int )value;
            }
        }

	    /// <summary>
	    /// Replaces the base plain-number text with the minutes:seconds form.
	    /// </summary>
	    protected override void UpdateEditText()
	    {
            FormatText( ( int )base.Value );
	    }

	    /// <summary>
	    /// Splits the count into whole minutes and leftover seconds. For 135, secs is 15 and mins
	    /// is 2, giving 2:15, or 02:15 when D2 pads the minutes.
	    /// </summary>
	    private void FormatText( int value )
	    {
	        int secs = value % 60;
	        int mins = ( value - secs ) / 60;

	        if( X_XXStyle )
            {
                Text = string.Format( "{0}:{1:D2}", mins, secs );
            }
            else
            {
                Text = string.Format( "{0:D2}:{1:D2}", mins, secs );
            }
	    }

        /// <summary>
        /// Accepts only text with exactly one colon that is neither the first nor the last
        /// character. A second colon, no colon, or a part that is not an integer returns without
        /// changing base.Value. Seconds above 59 are added as a plain count, so 0:75 gives 75.
        /// </summary>
        protected override void ValidateEditText()
        {
            string text = Text;
            int lastIndex = text.Length;
            int colonIndex = -1;

            for( int index = 1; index < lastIndex - 1; ++index )
            {
                char c = text[ index ];

                if( c == ':' )
                {
                    if( colonIndex < 0 )
                    {
                        colonIndex = index;
                    }
                    else
                    {
                        return;
                    }
                }
            }

            if( colonIndex < 0 )
            {
                return;
            }

            int mins;

            if( !int.TryParse( text.Substring( 0, colonIndex ), out mins ) )
            {
                return;
            }

            int secs;

            if( !int.TryParse( text.Substring( colonIndex + 1, lastIndex - colonIndex - 1 ), out secs ) )
            {
                return;
            }

            int value = mins * 60 + secs;

            if( value < ( int )Minimum )
            {
                value = ( int )Minimum;
            }
            else if( value > ( int )Maximum )
            {
                value = ( int )Maximum;
            }

            base.Value = value;
        }

        /// <summary>
        /// ':' skips the base handler, which would reject it as non-numeric. '-' is swallowed so a
        /// minus sign cannot be typed. Every other key gets the base handling.
        /// </summary>
        protected override void OnTextBoxKeyPress(object source, KeyPressEventArgs e)
        {
            if( ':' != e.KeyChar )
            {
                if( '-' == e.KeyChar )
                {
                    e.Handled = true;
                }
                else
                {
                    base.OnTextBoxKeyPress(source, e);					
                }
            }
        }
	}
}
