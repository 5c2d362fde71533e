/*
 * Reads an object of a requested type from a data object or the clipboard, trying the native
 * format first and then XML text through XmlObjectSerializer.
 */
namespace Editor
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Hepler to save item(s) into clipboard, and restore item(s) from it.
	/// </summary>
	public class ClipboardHelper
	{
		public static object GetData(IDataObject dataObject, Type dataType)
		{
            object data = null;
			if(dataObject != null)
			{
				if(dataObject.GetDataPresent(dataType))
					data = dataObject.GetData(dataType);
				// The text fallback runs when the native format is absent or gives null, so
				// serialized text copied elsewhere can still be pasted.
				if(data == null && dataObject.GetDataPresent(DataFormats.Text))
				{
					string s = (string)dataObject.GetData(DataFormats.Text);
					data = XmlObjectSerializer.DeserializeFromText(dataType, s);
				}
			}
			return data;
		}

		public static object GetData(Type dataType)
		{
			return GetData(Clipboard.GetDataObject(), dataType);
		}
		

	}
}
