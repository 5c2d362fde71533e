/*
 * Lets a property grid turn typed text into an ObjectVariant<T>, guided by that variant's policy.
 * It also declares TStringVariant, a string variant bound to this converter and to the drop-down
 * VariantsEditor.
 */
using System;
using System.Collections.Generic;
using Editor.ComponentModel.Generic;
using System.ComponentModel;
using Editor.JavaClasses;
using System.Drawing.Design;

namespace Editor.ComponentModel.Generic
{
	public class VariantFromStringConverter<T> : StringConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;

			return base.CanConvertFrom (context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
				// Fetches the variant the edited property currently holds; anything other than an
				// ObjectVariant<T> falls through to the base StringConverter.
				object obj = TypeDescriptorContext.GetValue(context, null);
				if (obj is ObjectVariant<T>)
				{
					ObjectVariant<T> ov = obj as ObjectVariant<T>;
                    string str = (string)value;
                    IVariantPolicy policy = ov.Policy;
                    bool assignValue = true;
                    // Under an exclusive policy, the text is accepted only if GetByString finds it
                    // in the current value or the variants and the match is not default(T).
                    // Otherwise the old value stays.
                    if (policy.IsExclusive())
                    {
                        T objval = ov.GetByString(str);
                        assignValue = objval != null && !objval.Equals(default(T));
                    }
                    else
                        assignValue = true;

                    if (assignValue)
                    {
                        // Assigning through Value runs the validators and the change events on the
                        // existing instance.
                        ov.Value = (T)value;
                    }
                    
                    // Under the default policy the grid receives a copy, although the original
                    // instance has already been updated too.
                    if (policy.CreateNewObjectOnSetValue())
                        ov = ov.Clone();

					return ov;
				}
			}
			return base.ConvertFrom(context, culture, value);
		}
	}

    [TypeConverterAttribute(typeof(VariantFromStringConverter<String>))]
    [EditorAttribute(typeof(VariantsEditor<String>), typeof(System.Drawing.Design.UITypeEditor))]
    public class TStringVariant : ObjectVariant<String>
    {
        public TStringVariant(string value, GetVariantsHandler<string> GetVariants) : base(value, GetVariants)
        {
        }
        public TStringVariant(string value, IList<string> variants)
			: base(value, variants)
        {
        }
    }
}
