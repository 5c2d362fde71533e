using System;
using System.ComponentModel;
using System.Globalization;

using Editor.ComponentModel;

namespace Editor.Utils {
  /// <summary>
  /// Conversions of the value strings stored in mission, campaign and settings files. Lists are
  /// separated by white space; numbers use the invariant culture ("0.5").
  /// </summary>
  public static class StringParser {
    /// <summary>
    /// Splits at white space and drops empty entries; null gives null.
    /// </summary>
    public static string[] StringArrayFromString(string stringToParse) {
      if (stringToParse == null) {
        return null;
      }
      return stringToParse.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// Splits at the separator and drops empty entries; null gives an empty array.
    /// </summary>
    public static string[] GetStringArrayFromString(string stringToParse, char separator) {
      if (stringToParse == null) {
        return new string[0];
      }
      return stringToParse.Split(new char[] { separator }, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// The default value when the text is null or not a whole number.
    /// </summary>
    public static int GetInt(string value, int defaultValue) {
      int result;
      if (value != null && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) {
        return result;
      }
      return defaultValue;
    }

    /// <summary>
    /// Each white-space separated word converted to the type, e.g. typeof(int) and "1 3" give
    /// { 1, 3 }. A word that does not convert throws FormatException; null gives an empty array.
    /// </summary>
    public static object[] ObjectArrayFromString(Type type, string value) {
      string[] words = StringArrayFromString(value) ?? new string[0];
      object[] result = new object[words.Length];
      for (int i = 0; i < words.Length; i++) {
        try {
          result[i] = Convert.ChangeType(words[i], type, CultureInfo.InvariantCulture);
        } catch (InvalidCastException e) {
          throw new FormatException("Cannot convert '" + words[i] + "' to " + type.Name, e);
        }
      }
      return result;
    }

    /// <summary>
    /// The numbers of the text, or the default value when the text is null or a word is not a
    /// number.
    /// </summary>
    public static float[] FloatArrayFromString(string value, float[] defaultValue) {
      string[] words = StringArrayFromString(value);
      if (words == null) {
        return defaultValue;
      }
      float[] result = new float[words.Length];
      for (int i = 0; i < words.Length; i++) {
        if (!float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out result[i])) {
          return defaultValue;
        }
      }
      return result;
    }

    /// <summary>
    /// The text converted by the converter, e.g. "Yellow" by the Color converter.
    /// </summary>
    public static object GetConvertedValue(string value, TypeConverter converter) {
      return converter.ConvertFromString(value);
    }

    /// <summary>
    /// The text converted to the type of the current value, e.g. an enum value and "AI" give the
    /// enum member AI. A text that does not convert throws FormatException.
    /// </summary>
    public static object GetConvertedValue(object currentValue, string value) {
      TypeConverter converter = TypeDescriptor.GetConverter(currentValue.GetType());
      try {
        return converter.ConvertFromString(value);
      } catch (NotSupportedException e) {
        throw new FormatException("Cannot convert '" + value + "' to " + currentValue.GetType().Name, e);
      }
    }

    /// <summary>
    /// Converts the text into the existing object: the object's converter gets a context whose
    /// instance is the object and sets its values in place. The converter's result is not used.
    /// </summary>
    public static void GetConvertedValueTo(object target, string value) {
      TypeConverter converter = TypeDescriptor.GetConverter(target);
      converter.ConvertFrom(new TypeDescriptorContext(target), CultureInfo.InvariantCulture, value);
    }
  }
}
