using System;
using System.Collections;
using System.ComponentModel;

using Editor;
using Editor.ComponentModel.Property;
using Editor.JavaClasses;
using Editor.Xml;

namespace MissionEditor.Objects
{
	/// <summary>
	/// Division number
	/// User can override division number for current change
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class DivisionNumber : IXmlObject
	{
		private MissionUnit _unit;
		/// <summary>
		/// Holds DivisionNumberPart items; the list is rebuilt from skin data whenever the vehicle
		/// skin changes.
		/// </summary>
		private ArrayList _numbers = new ArrayList();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unit">Unit that contain division number.</param>
		public DivisionNumber(MissionUnit unit)
		{
			_unit = unit;
			// The subscription keeps this object in step with the skin, so later skin changes
			// replace any parts set by the user.
			_unit.VehicleSkin.ValueAfterChange += new Editor.ComponentModel.Property.ValueChangedDelegate(ValueAfterChange_VehicleSkin);
		}

        /// <summary>
        /// Copy this DivisionNumber and all parts.
        /// </summary>
        /// <param name="owner"><see cref="MissionUnit"/> owner of the new created DivisionNumber. </param>
        /// <returns>New instance of <see cref="DivisionNumber"/> (with it's owner = <see cref="MissionUnit"/> owner).</returns>
        public DivisionNumber Clone(MissionUnit owner)
		{
			var divisionNumber = new DivisionNumber(owner);
			foreach (DivisionNumberPart dnp in _numbers)
			{
				divisionNumber._numbers.Add(dnp.Clone(divisionNumber));
			}

			return divisionNumber;
		}

        /// <summary>
        /// All parts of the DivisionNumber.
        /// </summary>
        /// <seealso cref="DivisionNumberPart"/>
		[Category("DivisionNumber")]
		public DivisionNumberPart[] Numbers 
		{
			get 
			{
				return (DivisionNumberPart[]) _numbers.ToArray(typeof(DivisionNumberPart));
			}
		}

        /// <summary>
        /// Is division number overriden by user.
        /// Division numbers are loced (from changing by user) by default
        /// </summary>
        /// <returns>True if division number is overriden by user</returns>
		public bool IsOverriden()
		{
			foreach (DivisionNumberPart dnp in _numbers)
			{
				if (dnp.Number >= 0)
					return true;
			}
			return false;
		}

		private void ValueAfterChange_VehicleSkin(StringVariant sender, string newValue)
		{
			UpdateNumbers();
		}

		/// <summary>
		/// Empty data, an unknown skin or a missing division all leave the list empty, and then
		/// nothing is saved.
		/// </summary>
		private void UpdateNumbers()
		{
			_numbers.Clear();
			if (_unit.Data == null)
			{
				return;
			}

			var vehicleSkin = _unit.Data.getPartList().getACVehicleSkinByName(_unit.VehicleSkin.Value);
			var skinsData = _unit.Data.getACSkinData();
			if (vehicleSkin == null || skinsData == null)
				return;

			var division = skinsData.getDivision(vehicleSkin.division);
			if (division == null)
				return;

			foreach (PaintDigits paint in division.paintDigits)
			{
				// A random variant is picked per paint; with _digitsMin holding 3 entries the
				// index is 0, 1 or 2, and Min, Max and NumDigits all come from that one index.
				paint._curIndex = rnd.Next(0, paint._digitsMin.Count);
				var dnp = new DivisionNumberPart(this);

				dnp.Name = paint._digitsName;
				dnp.Min = (int)paint._digitsMin[paint._curIndex];
				dnp.Max = (int)paint._digitsMax[paint._curIndex];
				dnp.NumDigits = (int)paint._digitsCount[paint._curIndex];

				_numbers.Add(dnp);
			}
		}

        /// <summary>
        /// Get <see cref="DivisionNumberPart"/> of DivisionNumber with given name (case insensetive).
        /// </summary>
        /// <param name="name">Name of the DivisionNumberPart.</param>
        /// <returns><see cref="DivisionNumberPart"/> with the given name.</returns>
		public DivisionNumberPart GetDivisionNumberPart(string name)
		{
			foreach (DivisionNumberPart dnp in _numbers)
			{
				if (string.Compare(dnp.Name, name, true) == 0)
					return dnp;
			}
			return null;
		}
        
        /// <summary>
        /// Notify mission about modification, if it is not null.
        /// </summary>
		internal void SetModified()
		{
			if (_unit != null && _unit.Mission != null)
				_unit.Mission.SetModified();
		}

		#region IXmlObject Members

        /// <summary>
        /// Save DivisionNumber to xml <see cref="MissionDocument.SaveToXml"/>
        /// </summary>
		public void SaveToXml(System.Xml.XmlElement parentNode)
		{
			if (_numbers.Count > 0 && IsOverriden())
			{
				var nodeDivisionNumbers = Xml.CreateNode(parentNode, "Numbers");
				foreach (DivisionNumberPart dnp in _numbers)
				{
					var node = Xml.CreateNode(nodeDivisionNumbers, "Number");
					dnp.SaveToXml(node);
				}
			}
		}

        /// <summary>
        /// Load <see cref="DivisionNumber"/> from xml <see cref="MissionDocument.LoadFromXml"/>
        /// </summary>
		public void LoadFromXml(System.Xml.XmlElement node)
		{
			// Parts are regenerated from the current skin first; saved numbers are applied only to
			// parts whose names still match.
			UpdateNumbers();

			var nodeDivisionNumbers = Xml.GetXmlElement(node, "Numbers");
			var list = Xml.GetChildElementsByName(nodeDivisionNumbers, "Number");
			foreach (System.Xml.XmlElement el in list)
			{
				var tmp = new DivisionNumberPart(this);
				tmp.LoadFromXml(el);
				var dnp = GetDivisionNumberPart(tmp.Name);
				if (dnp != null)
				{
					// Set without notification, so loading does not mark the mission modified.
					dnp.SetNumberNotNotified(tmp.Number);
				}
			}
		}

		#endregion

        /// <summary>
        /// Returns a string that represents the division number.
        /// </summary>
        /// <returns>If there is a single part returns its string, otherwise will return simple "Division number" string value.</returns>
		public override string ToString()
		{
			if (_numbers.Count == 1)
				return Numbers[0].ToString();
			return "Division number";
		}
		
		/// <summary>
		/// Shared by every instance, so variants chosen in one session differ between units.
		/// </summary>
		private static Random rnd = new Random();
	}
}
