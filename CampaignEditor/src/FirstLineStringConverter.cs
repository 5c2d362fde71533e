/*
 * Converts a multi-line string to a one-line display form: its first line followed by "...".
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace CampaignEditor
{
	/// <summary>
	/// Преобразует строку, выводит только первую (видимую) строку 
	/// </summary>
	public class FirstLineStringConverter: TypeConverter
	{
        public override object ConvertTo(ITypeDescriptorContext context,CultureInfo culture, object value, Type destinationType) 
		{
            if(destinationType == typeof(String)) 
			{
                String val = value as string;
                if(val != null)
				{
                    int newLine = val.IndexOf(Environment.NewLine);
                    // A line break at index 0 fails this test, so such a string is returned whole;
                    // "ab" + NewLine + "cd" becomes "ab...".
                    if(newLine>0) 
					{
                        val = val.Substring(0, newLine);
                        val = val + "...";
                    }
                    return val;
                }
            }
            // Non-string values and other target types go to the base converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
	}
}
