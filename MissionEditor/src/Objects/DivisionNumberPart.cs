using System;
using System.ComponentModel;
using System.Xml;

using Editor;
using Editor.Xml;

namespace MissionEditor.Objects
{
	/// <summary>
	/// One painted number of a vehicle skin (e.g. the turret number): its range and digit count come
	/// from the skin data, and the user may override the number. -1 means not overridden.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class DivisionNumberPart : IXmlObject
	{
		private readonly DivisionNumber _owner;
		private string _name;
		private int _min;
		private int _max;
		private int _numDigits;
		private int _number = -1;

		public DivisionNumberPart(DivisionNumber owner)
		{
			_owner = owner;
		}

		[ReadOnly(true)]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		[ReadOnly(true)]
		public int Min
		{
			get { return _min; }
			set { _min = value; }
		}

		[ReadOnly(true)]
		public int Max
		{
			get { return _max; }
			set { _max = value; }
		}

		[ReadOnly(true)]
		public int NumDigits
		{
			get { return _numDigits; }
			set { _numDigits = value; }
		}

		/// <summary>
		/// The overriding number, kept within Min..Max; a negative value clears the override.
		/// </summary>
		[Description("Number painted on the vehicle; -1 takes a random one")]
		public int Number
		{
			get { return _number; }
			set
			{
				int number = value < 0 ? -1 : Math.Min(Math.Max(value, _min), _max);
				if (number != _number)
				{
					_number = number;
					if (_owner != null)
						_owner.SetModified();
				}
			}
		}

		/// <summary>
		/// Sets the number as loaded, without marking the mission modified.
		/// </summary>
		public void SetNumberNotNotified(int number)
		{
			_number = number;
		}

		public DivisionNumberPart Clone(DivisionNumber owner)
		{
			DivisionNumberPart part = new DivisionNumberPart(owner);
			part._name = _name;
			part._min = _min;
			part._max = _max;
			part._numDigits = _numDigits;
			part._number = _number;
			return part;
		}

		#region IXmlObject Members

		public void SaveToXml(XmlElement node)
		{
			Xml.AppendAttribute(node, "name", _name);
			Xml.AppendAttribute(node, "number", _number.ToString());
		}

		public void LoadFromXml(XmlElement node)
		{
			_name = Xml.GetAttribute(node, "name", null);
			int number;
			_number = int.TryParse(Xml.GetAttribute(node, "number", "-1"), out number) ? number : -1;
		}

		#endregion

		public override string ToString()
		{
			return _name + ": " + (_number < 0 ? "random" : _number.ToString("D" + Math.Max(_numDigits, 1)));
		}
	}
}
