/*
 * Holds a mission's calendar date as day, month and year, shown in a property grid in that order.
 * Each setter ignores an unchanged value and stores an in-range one, marking the owning mission
 * modified. An out-of-range value is logged and shown in a message box, and the old value is kept.
 * SaveToXml writes three child nodes, and LoadFromXml reads them straight into the fields, so
 * loading neither checks ranges nor marks the mission modified.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Editor.Xml;
using Editor.Utils;
using Editor.ComponentModel;

namespace MissionEditor.Objects
{
	/// <summary>
	/// mission calendar date
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverterOrdered))]
	public class MissionDate : Editor.IXmlObject
	{
		/// <summary>
		/// Mission told through SetModified on each accepted change.
		/// </summary>
		private readonly Mission _owner;
		private int _day = 1;
		private int _month = 8;
		private int _year = 1943;

		public MissionDate(Mission _owner)
		{
			this._owner = _owner;
		}

		[Description("Day must be value between 1 and 31")]
		[RefreshProperties(RefreshProperties.All)]
		[PropertyOrder(1f)]
		public int Day
		{
			get { return _day; }
			set
			{
				if (_day != value)
				{
					// The range is fixed and does not depend on Month or Year.
					if (value >= 1 && value <= 31)
					{
						_day = value;
						_owner.SetModified();
					}
					else
					{
						Log.WriteLog("Day must be value between 1 and 31");
						MessageBox.Show("Day must be value between 1 and 31");
					}
				}
			}

		}

		[Description("Month must be value between 1 and 12")]
		[RefreshProperties(RefreshProperties.All)]
		[PropertyOrder(2f)]
		public int Month
		{
			get { return _month; }
			set
			{
				if (_month != value)
				{
					if (value >= 1 && value <= 12)
					{
						_month = value;
						_owner.SetModified();
					}
					else
					{
						Log.WriteLog("Month must be value between 1 and 12");
						MessageBox.Show("Month must be value between 1 and 12");
					}
				}
			}
		}

		[Description("Year must be value between 1900 and 2012")]
		[RefreshProperties(RefreshProperties.All)]
		[PropertyOrder(3f)]
		public int Year
		{
			get { return _year; }
			set
			{
				if (_year != value)
				{
					if (value >= 1900 && value <= 2012)
					{
						_year = value;
						_owner.SetModified();
					}
					else
					{
						Log.WriteLog("Year must be value between 1900 and 2012");
						MessageBox.Show("Year must be value between 1900 and 2012");
					}
				}
			}
		}

		public override string ToString()
		{
			// Pads day and month to two digits: day 1, month 8, year 1943 gives 01/08/1943.
			return string.Format("{0:00}/{1:00}/{2}", Day, Month, Year);
		}

		#region IXmlObject Members

		public void SaveToXml(System.Xml.XmlElement parentNode)
		{
			Xml.AppendNode(parentNode, "Day", Day);
			Xml.AppendNode(parentNode, "Month", Month);
			Xml.AppendNode(parentNode, "Year", Year);
		}

		public void LoadFromXml(System.Xml.XmlElement node)
		{
			// The numbers passed here match the field initialisers.
			_day = Xml.GetValue(node, "Day", 1);
			_month = Xml.GetValue(node, "Month", 8);
			_year = Xml.GetValue(node, "Year", 1943);
		}

		#endregion
	} // end class MissionDate
} // end namespace MissionEditor.Objects
