/*
 * A wizard panel that lets the user pick a date through year, month and day combo boxes and pick a
 * weather preset from a list. The constructor fills the months, the given year range and the
 * presets. CopyToControls loads an Info into the controls, and CopyFromControls reads them back
 * into one. Any user change calls the owner's OnInfoChanged, while two lock flags silence those
 * handlers when the code itself refills or selects items. The day list is rebuilt whenever the
 * year or month changes, so its length follows the month and leap years.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MissionGen.WizardLogic;
using MissionGen.Forms.FormTools;

namespace MissionGen.Forms
{
    public class WW2WizardLPanelStepWeather : UserControl
    {
        /// <summary>
        /// InitializeComponent must run first because it creates the controls the fill methods use.
        /// Days are not filled here, so the day combo stays empty until CopyToControls or a year or
        /// month change calls FillDays.
        /// </summary>
        public WW2WizardLPanelStepWeather(IStepWeatherWW2Wizard owner, int yearMin, int yearMax)
        {
            _owner = owner;

            InitializeComponent();

            FillMonths();
            FillYears(yearMin, yearMax);
            FillWeatherPresets();
        }

        /// <summary>
        /// Year and month are selected before FillDays because FillDays reads both to count the
        /// days; the day can only be selected once that list exists. The lock keeps every handler
        /// from notifying the owner while loading.
        /// </summary>
        public void CopyToControls(Info info)
        {
            _cbMonth.BeginUpdate();
            _cbYear.BeginUpdate();
            _lstbWeather.BeginUpdate();

            _lockDataControlsChangedHandlers = true;
            try
            {
                int day   = info._dateTime.Day;
                int month = info._dateTime.Month;
                int year  = info._dateTime.Year;

                FormListAndComboTools.SelectItem(_cbYear,  year);
                FormListAndComboTools.SelectItem(_cbMonth, month);

                FillDays();

                FormListAndComboTools.SelectItem(_cbDay, day);

                FormListAndComboTools.SelectItem(_lstbWeather, info._weather);
            }
            finally
            {
                _lockDataControlsChangedHandlers = false;

                _cbMonth.EndUpdate();
                _cbYear.EndUpdate();
                _lstbWeather.EndUpdate();
            }

            // This runs after the lock is released, so choosing the first preset when nothing
            // ended up selected fires the list handler and notifies the owner.
            if(_lstbWeather.Items.Count > 0 && _lstbWeather.SelectedItem == null)
            {
                _lstbWeather.SelectedItem = _lstbWeather.Items[0];
            }
        }
        
        /// <summary>
        /// All three combos need a selection: casting a null selected value to int throws
        /// NullReferenceException. An impossible date cannot occur because FillDays only offers
        /// days that exist in the chosen month.
        /// </summary>
        public void CopyFromControls(Info info)
        {
            int year  = (int)FormListAndComboTools.GetSelectedItem(_cbYear);
            int month = (int)FormListAndComboTools.GetSelectedItem(_cbMonth);
            int day   = (int)FormListAndComboTools.GetSelectedItem(_cbDay);

            info._dateTime = new DateTime(year, month, day);

            info._weather = (Editor.JavaClasses.WeatherPreset)FormListAndComboTools.GetSelectedItem(_lstbWeather);
        }

        public void SelectMainElement()
        {
            this._lblDay.Select();
        }

        /// <summary>
        /// This also checks _lockDaysChangedHandlers, so clearing and reselecting days inside
        /// FillDays triggers no notification.
        /// </summary>
        private void CbDay_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(_lockDataControlsChangedHandlers || _lockDaysChangedHandlers)
            {
                return;
            }

            _owner.OnInfoChanged();
        }

        /// <summary>
        /// The day list is rebuilt before notifying so the owner never sees a day the new month
        /// lacks.
        /// </summary>
        private void CbMonth_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(_lockDataControlsChangedHandlers)
            {
                return;
            }

            FillDays();

            _owner.OnInfoChanged();
        }

        private void CbYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(_lockDataControlsChangedHandlers)
            {
                return;
            }

            FillDays();

            _owner.OnInfoChanged();
        }

        private void LstbWeather_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(_lockDataControlsChangedHandlers)
            {
                return;
            }

            _owner.OnInfoChanged();
        }

        private void TudTime_ValueChanged(object sender, EventArgs e)
        {
            if(_lockDataControlsChangedHandlers)
            {
                return;
            }

            _owner.OnInfoChanged();
        }

        private void FillMonths()
        {
            _cbMonth.Items.Clear();

            for(int i=1; i<=12; ++i)
            {
                ListItem item = new ListItem(i, GetLocMonths(i));
                _cbMonth.Items.Add(item);
            }
        }

        private void FillYears(int yearMin, int yearMax)
        {
            _cbYear.Items.Clear();

            for(int i=yearMin; i<=yearMax; ++i)
            {
                ListItem item = new ListItem(i, "" + i);
                _cbYear.Items.Add(item);
            }
        }

        /// <summary>
        /// The current day is read before the list is cleared, because clearing drops the
        /// selection. For example, if day 31 is selected and the month changes to February of a
        /// leap year, DaysInMonth gives 29 and day 29 is selected. If no day was selected (-1), the
        /// new list is left without a selection.
        /// </summary>
        private void FillDays()
        {
            int year  = (int)FormListAndComboTools.GetSelectedItem(_cbYear);
            int month = (int)FormListAndComboTools.GetSelectedItem(_cbMonth);
            object day = FormListAndComboTools.GetSelectedItem(_cbDay);

            int day_int = (day == null) ? -1 : (int)day;

            // DateTime.DaysInMonth throws ArgumentOutOfRangeException if the month is outside 1 to
            // 12 or the year is outside 1 to 9999.
            int daysInMonth = DateTime.DaysInMonth(year, month);

            _cbDay.BeginUpdate();

            _lockDaysChangedHandlers = true;
            try
            {
                _cbDay.Items.Clear();

                for(int i = 1; i <= daysInMonth; ++i)
                {
                    ListItem item = new ListItem(i, "" + i);
                    _cbDay.Items.Add(item);
                }

                if(-1 != day_int)
                {
                    if(day_int > daysInMonth)
                    {
                        day_int = daysInMonth;
                    }

                    FormListAndComboTools.SelectItem(_cbDay, day_int);
                }
            }
            finally
            {
                _lockDaysChangedHandlers = false;
                _cbDay.EndUpdate();
            }
        }

        /// <summary>
        /// Each entry's value is cast to WeatherPreset and shown by its LocName. The list box is
        /// Sorted, so the items appear ordered by that text, not by dictionary order.
        /// </summary>
        private void FillWeatherPresets()
        {
            _lockDataControlsChangedHandlers = true;
            try
            {
                _lstbWeather.Items.Clear();

                foreach(DictionaryEntry entry in Editor.JavaClasses.WeatherPresets.Instance.Presets)
                {
                    Editor.JavaClasses.WeatherPreset preset = (Editor.JavaClasses.WeatherPreset)entry.Value;

                    ListItem preset_item = new ListItem(preset, preset.LocName);
                    _lstbWeather.Items.Add(preset_item);
                }
            }
            finally
            {
                _lockDataControlsChangedHandlers = false;
            }
        }

        /// <summary>
        /// Values outside 1 to 12 throw ArgumentException.
        /// </summary>
        private static string GetLocMonths(int month)
        {
            switch(month)
            {
                case  1: return WW2WizardAdditionalLocalization.WW2WizardLPanelStepWeather_Month_January;
                case  2: return WW2WizardAdditionalLocalization.WW2WizardLPanelStepWeather_Month_February;
                case  3: return WW2WizardAdditionalLocalization.WW2WizardLPanelStepWeather_Month_March;
                case  4: return WW2WizardAdditionalLocalization.WW2WizardLPanelStepWeather_Month_April;
                case  5: return WW2WizardAdditionalLocalization.WW2WizardLPanelStepWeather_Month_May;
                case  6: return WW2WizardAdditionalLocalization.WW2WizardLPanelStepWeather_Month_June;
                case  7: return WW2WizardAdditionalLocalization.WW2WizardLPanelStepWeather_Month_July;
                case  8: return WW2WizardAdditionalLocalization.WW2WizardLPanelStepWeather_Month_August;
                case  9: return WW2WizardAdditionalLocalization.WW2WizardLPanelStepWeather_Month_September;
                case 10: return WW2WizardAdditionalLocalization.WW2WizardLPanelStepWeather_Month_October;
                case 11: return WW2WizardAdditionalLocalization.WW2WizardLPanelStepWeather_Month_November;
                case 12: return WW2WizardAdditionalLocalization.WW2WizardLPanelStepWeather_Month_December;
            }

            throw new ArgumentException("Unexpected value " + month);
        }

        #region Data

        /// <summary>
        /// The data exchanged with the owner: the chosen date, of which only year, month and day
        /// are set or read here, and the chosen preset.
        /// </summary>
        public class Info
        {
            public DateTime _dateTime;

            public Editor.JavaClasses.WeatherPreset _weather;
        }

        private IContainer components = null;

        private GroupBox _gbWeather;
        private ListBox  _lstbWeather;

        private ComboBox _cbMonth;
        private Label    _lblMonth;

        private ComboBox _cbDay;
        private Label    _lblDay;

        private ComboBox _cbYear;
        private Label    _lblYear;

        private readonly IStepWeatherWW2Wizard _owner;

        // - - - - - - - - - - - - - - - - - - - - - - - -
        // Service

        private bool _lockDataControlsChangedHandlers;
        /// <summary>
        /// _lockDataControlsChangedHandlers silences all the change handlers;
        /// _lockDaysChangedHandlers only silences the day handler while FillDays runs.
        /// </summary>
        private bool _lockDaysChangedHandlers;

        #endregion

        #region Designer

        /// <summary>
        /// Disposes the designer component container when it exists, then lets the base class
        /// dispose the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and text come from the resource manager. The DropDownList style stops typing, so
        /// a combo's selection is always one of its items or nothing.
        /// </summary>
        private void InitializeComponent()
        {
            GroupBox _gbDate;

            System.ComponentModel.ComponentResourceManager resources =
                    new System.ComponentModel.ComponentResourceManager(typeof(WW2WizardLPanelStepWeather));

            this._cbYear = new ComboBox();
            this._lblYear = new Label();
            this._cbMonth = new ComboBox();
            this._lblMonth = new Label();
            this._cbDay = new ComboBox();
            this._lblDay = new Label();
            this._gbWeather = new GroupBox();
            this._lstbWeather = new ListBox();
            _gbDate = new GroupBox();
            _gbDate.SuspendLayout();
            this._gbWeather.SuspendLayout();
            this.SuspendLayout();
            //
            // _gbDate
            //
            _gbDate.AccessibleDescription = null;
            _gbDate.AccessibleName = null;
            resources.ApplyResources(_gbDate, "_gbDate");
            _gbDate.BackgroundImage = null;
            _gbDate.Controls.Add(this._cbYear);
            _gbDate.Controls.Add(this._lblYear);
            _gbDate.Controls.Add(this._cbMonth);
            _gbDate.Controls.Add(this._lblMonth);
            _gbDate.Controls.Add(this._cbDay);
            _gbDate.Controls.Add(this._lblDay);
            _gbDate.Font = null;
            _gbDate.Name = "_gbDate";
            _gbDate.TabStop = false;
            //
            // _cbYear
            //
            this._cbYear.AccessibleDescription = null;
            this._cbYear.AccessibleName = null;
            resources.ApplyResources(this._cbYear, "_cbYear");
            this._cbYear.BackgroundImage = null;
            this._cbYear.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cbYear.Font = null;
            this._cbYear.FormattingEnabled = true;
            this._cbYear.Name = "_cbYear";
            this._cbYear.SelectedIndexChanged += new EventHandler(this.CbYear_SelectedIndexChanged);
            //
            // _lblYear
            //
            this._lblYear.AccessibleDescription = null;
            this._lblYear.AccessibleName = null;
            resources.ApplyResources(this._lblYear, "_lblYear");
            this._lblYear.Font = null;
            this._lblYear.Name = "_lblYear";
            //
            // _cbMonth
            //
            this._cbMonth.AccessibleDescription = null;
            this._cbMonth.AccessibleName = null;
            resources.ApplyResources(this._cbMonth, "_cbMonth");
            this._cbMonth.BackgroundImage = null;
            this._cbMonth.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cbMonth.Font = null;
            this._cbMonth.FormattingEnabled = true;
            this._cbMonth.Name = "_cbMonth";
            this._cbMonth.SelectedIndexChanged += new EventHandler(this.CbMonth_SelectedIndexChanged);
            //
            // _lblMonth
            //
            this._lblMonth.AccessibleDescription = null;
            this._lblMonth.AccessibleName = null;
            resources.ApplyResources(this._lblMonth, "_lblMonth");
            this._lblMonth.Font = null;
            this._lblMonth.Name = "_lblMonth";
            //
            // _cbDay
            //
            this._cbDay.AccessibleDescription = null;
            this._cbDay.AccessibleName = null;
            resources.ApplyResources(this._cbDay, "_cbDay");
            this._cbDay.BackgroundImage = null;
            this._cbDay.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cbDay.Font = null;
            this._cbDay.FormattingEnabled = true;
            this._cbDay.Name = "_cbDay";
            this._cbDay.SelectedIndexChanged += new EventHandler(this.CbDay_SelectedIndexChanged);
            //
            // _lblDay
            //
            this._lblDay.AccessibleDescription = null;
            this._lblDay.AccessibleName = null;
            resources.ApplyResources(this._lblDay, "_lblDay");
            this._lblDay.Font = null;
            this._lblDay.Name = "_lblDay";
            //
            // _gbWeather
            //
            this._gbWeather.AccessibleDescription = null;
            this._gbWeather.AccessibleName = null;
            resources.ApplyResources(this._gbWeather, "_gbWeather");
            this._gbWeather.BackgroundImage = null;
            this._gbWeather.Controls.Add(this._lstbWeather);
            this._gbWeather.Font = null;
            this._gbWeather.Name = "_gbWeather";
            this._gbWeather.TabStop = false;
            //
            // _lstbWeather
            //
            this._lstbWeather.AccessibleDescription = null;
            this._lstbWeather.AccessibleName = null;
            resources.ApplyResources(this._lstbWeather, "_lstbWeather");
            this._lstbWeather.BackgroundImage = null;
            this._lstbWeather.Font = null;
            this._lstbWeather.FormattingEnabled = true;
            this._lstbWeather.Name = "_lstbWeather";
            this._lstbWeather.Sorted = true;
            this._lstbWeather.SelectedIndexChanged += new EventHandler(this.LstbWeather_SelectedIndexChanged);
            //
            // WW2WizardLPanelStepWeather
            //
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this._gbWeather);
            this.Controls.Add(_gbDate);
            this.Font = null;
            this.Name = "WW2WizardLPanelStepWeather";
            _gbDate.ResumeLayout(false);
            this._gbWeather.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
