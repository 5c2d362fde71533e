/*
 * Lists unit data filtered by country and classification in a dockable panel, and turns the picked
 * unit into the editor's pending unit to insert. Opening either empty combo box fills both
 * filters; choosing a value stores its text and calls FilterUnits, which shows units only once
 * both filters are set. Each list item carries a UnitInfo in its Tag. Selecting an item raises
 * UnitInfoSelected, which this dock handles itself to build a MissionUnit and assign
 * Selection.Instance.UnitToInsert. Clearing that selection elsewhere clears the list selection
 * here.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using Editor.JavaClasses;
using MissionEditor.Controls;
using MissionEditor.EditorLogic;
using MissionEditor.Objects;

using Editor.GameObjects;
using MissionEditor.Utils;
using Editor.Utils;

namespace MissionEditor.Forms.Objects
{
	/// <summary>
	/// Summary description for UnitListViewDock.
	/// </summary>
	public partial class UnitListViewDock : WeifenLuo.WinFormsUI.Docking.DockContent
	{
		/// <summary>
		/// Minimum width in pixels of the Name column in Details view; both column-width handlers
		/// enforce it and switching to Details applies it.
		/// </summary>
		private const int MIN_UNIT_COLUMN_WIDTH = 100;

		/// <summary>
		/// Pairs unit data with its icon texture path, which is null when no icon file was found;
		/// stored in each list item's Tag.
		/// </summary>
		private class UnitInfo
		{
			public readonly string _texName;
			public readonly ACUnitData Data;

			public UnitInfo(string texName, ACUnitData data)
			{
				_texName = texName;
				Data = data;
			}
		}

		private class UnitInfoArgs : EventArgs
		{
			public readonly UnitInfo UnitInfo;
			public UnitInfoArgs(UnitInfo unitInfo)
			{
				UnitInfo = unitInfo;
			}
		}

		/// <summary>
		/// Raised with UnitInfoArgs whenever the list gains a selected item; InitControls
		/// subscribes this dock's own OnSelectionChanged to it.
		/// </summary>
		public event EventHandler UnitInfoSelected;

		/// <summary>
		/// Bound to m_imageList2 in FilterUnits, so textures it loads become the list's icons.
		/// </summary>
		DxImageList m_dxImageList = new DxImageList();

		public UnitListViewDock()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			InitControls();
		}

		private void InitControls()
		{
			this.Text = "Units";
			this.ToolTipText = "Units";
			HideOnClose = true;

			Selection.Instance.UnitToInsertChanged += new EventHandler(OnUnitToInsertChanged);
			UnitInfoSelected += new EventHandler(OnSelectionChanged);
		}

		/// <summary>
		/// Rebuilds both combo boxes with "All" plus upper-cased names: countries other than
		/// UNKNOWN and ANY that have units, and classifications that have header icons.
		/// </summary>
		private void FillFilters()
		{
			m_comboBox_Country.Items.Clear();
			m_comboBox_Country.Items.Add("All");
			Array countries = Enum.GetValues(typeof(Country));
			foreach (Country country in countries)
				if (Country.UNKNOWN != country &&
					Country.ANY != country &&
					ACDataRequests.countryUnitsExist(country))
				{
					String name = CountryParser.GetName(country).ToUpper();
					m_comboBox_Country.Items.Add(name);
				}

			m_comboBox_UnitType.Items.Clear();
			m_comboBox_UnitType.Items.Add("All");
			Array unitTypes = Enum.GetValues(typeof(ClassificationTypes));
			foreach (ClassificationTypes type in unitTypes)
				if (ClassificationTypes.UNKNOWN != type && ACDataRequests.IsHeaderUnitThatHaveIcon(type))
				{
					String name = ClassificationTypesParser.GetName(type).ToUpper();
					m_comboBox_UnitType.Items.Add(name);
				}
		}

		/// <summary>
		/// Text of the chosen filter values; both stay null until the user picks one, and
		/// FilterUnits lists nothing while either is null.
		/// </summary>
		private String m_filterCountry;
		private String m_filterUnitType;
		private void OnCountryFilterChanged(object sender, EventArgs e)
		{
			if (null != m_comboBox_Country.SelectedItem)
			{
				m_filterCountry = m_comboBox_Country.SelectedItem.ToString();
				FilterUnits();
			}
		}

		private void OnUnitTypeFilterChanged(object sender, EventArgs e)
		{
			m_filterUnitType = m_comboBox_UnitType.SelectedItem.ToString();
			FilterUnits();
		}

		private void FilterUnits()
		{
			m_listView_Units.BeginUpdate();
			try
			{
				m_listView_Units.Items.Clear();
				m_dxImageList.ImageList = m_imageList2;
				// The first load puts the default unit icon at index 0, the fallback image for any
				// unit whose own icon is missing or fails to load.
				if (m_dxImageList.ImageList.Images.Count == 0)
					m_dxImageList.AddTexture("icons/unit.tga");
				if (null != m_filterCountry && null != m_filterUnitType)
				{
					// The combo text is parsed back to enums; a result of UNKNOWN leaves that
					// filter unrestricted.
					Country country = CountryParser.Parse(m_filterCountry);
					ClassificationTypes unitType = ClassificationTypesParser.Parse(m_filterUnitType);

					foreach (String id in FilesID.getInstance())
					{
						ACUnitData data = ACDataRequests.TryGetOrdinaryMissionXmlUnit(id);
						if (null == data)
							continue;
						if (Country.UNKNOWN != country)
							if (!data.country.Equals(country))
								continue;
						if (ClassificationTypes.UNKNOWN != unitType)
							if (!data.unitClassification.Equals(unitType))
								continue;
						// Whatever the filters, only classifications with header icons are listed,
						// matching the entries FillFilters offers.
						if (!ACDataRequests.IsHeaderUnitThatHaveIcon(data.unitClassification))
							continue;
						int imageID = 0;
						string iconPath;
						if (data.IsItemContainer)
						{
							iconPath = "icons/item.tga";
							}
						else if (ClassificationTypes.detachment == data.unitClassification)
						{
							iconPath = "icons/detachment.tga";
							}
						else if (data.meshName == null)
						{
							iconPath = null;
							}
						else
						{
							// The editor icon sits beside the mesh texture with "_editor"
							// inserted, e.g. "tank.tga" becomes "tank_editor.tga".
							iconPath = MissionGroup.GetTextureName(data.meshName, id);
							iconPath = iconPath.Replace(".tga", "_editor.tga");
						}

						// A path is kept only if the file exists; otherwise it becomes null, so
						// the unit is later inserted without a texture.
						if (iconPath != null)
							if (File.Exists(iconPath))
							{
								imageID = m_dxImageList.AddTexture(iconPath);
								// A negative index falls back to the default icon at index 0.
								if (imageID < 0)
									imageID = 0;
								}
							else
							{
								iconPath = null;
						}

						UnitInfo unitInfo = new UnitInfo(iconPath, data);
						String[] columns = new String[] {data.DirName,
															 CountryParser.GetName(data.country),
															 AITypesUnitParser.GetName(data.aiType)};
						ListViewItem item = new ListViewItem(columns, imageID);
						item.Tag = unitInfo;
						m_listView_Units.Items.Add(item);
					}
				}
			}
			finally
			{
				m_listView_Units.EndUpdate();
			}
		}

		private void OnListViewLarge(object sender, EventArgs e)
		{
			m_listView_Units.View = View.LargeIcon;
		}

		private void OnListViewDetails(object sender, EventArgs e)
		{
			m_listView_Units.View = View.Details;
			m_listView_Units.Columns[0].Width = MIN_UNIT_COLUMN_WIDTH;
		}

		/// <summary>
		/// Filters are filled only on the first drop-down; FillFilters fills both combos, so the
		/// other combo's handler then finds items and skips.
		/// </summary>
		private void m_comboBox_Country_DropDown(object sender, EventArgs e)
		{
			if (m_comboBox_Country.Items.Count == 0)
				FillFilters();
		}

		private void m_comboBox_UnitType_DropDown(object sender, EventArgs e)
		{
			if (m_comboBox_UnitType.Items.Count == 0)
				FillFilters();
		}

		private void m_listView_Units_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (0 < m_listView_Units.SelectedItems.Count)
			{
				// MultiSelect is off, so the first selected item is the only one.
				UnitInfo unitInfo = m_listView_Units.SelectedItems[0].Tag as UnitInfo;
				if (null != UnitInfoSelected)
					UnitInfoSelected(this, new UnitInfoArgs(unitInfo));
			}
		}

		/// <summary>
		/// Cancels a drag that would shrink the Name column below the minimum in Details view.
		/// </summary>
		private void m_listView_Units_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
		{
			if (View.Details == m_listView_Units.View && e.ColumnIndex == 0 && e.NewWidth < MIN_UNIT_COLUMN_WIDTH)
				e.Cancel = true;
		}

		/// <summary>
		/// Restores the minimum if the Name column still ends up narrower, e.g. when the change was
		/// not made by dragging.
		/// </summary>
		private void m_listView_Units_ColumnWidthChanged(object sender, EventArgs e)
		{
			if (View.Details == m_listView_Units.View && m_listView_Units.Columns[0].Width < MIN_UNIT_COLUMN_WIDTH)
				m_listView_Units.Columns[0].Width = MIN_UNIT_COLUMN_WIDTH;
		}

		/// <summary>
		/// Clearing the selection leaves zero selected items, so
		/// m_listView_Units_SelectedIndexChanged raises no UnitInfoSelected and no loop follows.
		/// </summary>
		private void OnUnitToInsertChanged(object sender, EventArgs e)
		{
			if (Selection.Instance.UnitToInsert == null)
				m_listView_Units.SelectedItems.Clear();
		}

		/// <summary>
		/// Does nothing unless the args are UnitInfoArgs with a UnitInfo and a mission is open;
		/// each selection builds a new MissionUnit.
		/// </summary>
		private void OnSelectionChanged(object sender, System.EventArgs e)
		{
			if (e is UnitInfoArgs)
			{
				UnitInfo unitInfo = (e as UnitInfoArgs).UnitInfo;
				if (unitInfo != null && MissionSDI.Mission != null)
				{
					MissionUnit unit = new MissionUnit(MissionSDI.Mission, unitInfo.Data);

					String tex = unitInfo._texName;
											   
					// A null texture name means no usable icon file, so the unit gets neither
					// texture nor name.
					if (tex == null)
					{
						unit.m_texture = null;
						unit.m_textureName = null;
					}
					else
					{
						unit.m_textureName = tex;
						unit.m_texture = Resources.Instance.GetTexture(tex);
					}
					

					Selection.Instance.UnitToInsert = unit;
				}
			}
		}

		private void UnitListViewDock_Load(object sender, EventArgs e)
		{

		}
	}
}
