/*
 * A left-panel control for the maps step that shows map names in a list box. CopyToControls fills
 * the list from a SETINFO and preselects the entry that matches the stored name, ignoring case.
 * CopyFromControls writes the current selection back into an INFO. Each selection change tells the
 * owner whether anything is selected and raises MapChanged with the chosen name. ClearInfo
 * silences both of these while it empties the list.
 */
namespace MissionGen.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.ComponentModel;

    public class WW2WizardLPanelStepMaps : UserControl
    {
        public delegate void MapChangedHandler(string dirName);

        private System.ComponentModel.IContainer components = null;
        private Label _lblMap;
        private ListBox _lstbMaps;

        /// <summary>
        /// This backing field lets the selection handler test the event for null and invoke it
        /// directly.
        /// </summary>
        private event MapChangedHandler _mapChanged;
        private readonly MissionGen.WizardLogic.IStepMapsWW2WizardForForm _owner;
        /// <summary>
        /// Set only while ClearInfo runs, so emptying the list neither notifies the owner nor
        /// raises MapChanged.
        /// </summary>
        private bool _lockSelectedIndexChanged;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() 
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WW2WizardLPanelStepMaps));
            this._lblMap = new System.Windows.Forms.Label();
            this._lstbMaps = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // _lblMap
            // 
            this._lblMap.AccessibleDescription = null;
            this._lblMap.AccessibleName = null;
            resources.ApplyResources(this._lblMap, "_lblMap");
            this._lblMap.Font = null;
            this._lblMap.Name = "_lblMap";
            // 
            // _lstbMaps
            // 
            this._lstbMaps.AccessibleDescription = null;
            this._lstbMaps.AccessibleName = null;
            resources.ApplyResources(this._lstbMaps, "_lstbMaps");
            this._lstbMaps.BackgroundImage = null;
            this._lstbMaps.Font = null;
            this._lstbMaps.FormattingEnabled = true;
            this._lstbMaps.Name = "_lstbMaps";
            this._lstbMaps.SelectedIndexChanged += new System.EventHandler(this.LstbMaps_SelectedIndexChanged);
            // 
            // Ww2WizardLPanelStepMaps
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this._lstbMaps);
            this.Controls.Add(this._lblMap);
            this.Font = null;
            this.Name = "Ww2WizardLPanelStepMaps";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public event MapChangedHandler MapChanged
        {
            add { _mapChanged += value; }
            remove { _mapChanged -= value; }
        }

        public WW2WizardLPanelStepMaps(MissionGen.WizardLogic.IStepMapsWW2WizardForForm owner)
        {
            _owner = owner;
            InitializeComponent();
        }

        public void SelectMainElement()
        {
            _lstbMaps.Select();
        }

        public void SelectChooseMapControl()
        {
            _lstbMaps.Focus();
        }

        /// <summary>
        /// The lock is not set here, so setting SelectedIndex raises SelectedIndexChanged and
        /// notifies the owner and MapChanged listeners of the preselected map. If no name matches,
        /// nothing is selected.
        /// </summary>
        public void CopyToControls(SETINFO sInfo)
        {
            _lstbMaps.BeginUpdate();
            try
            {
                _lstbMaps.Items.Clear();

                int index;
                foreach (string s in sInfo._maps)
                {
                    index = _lstbMaps.Items.Add(s);
                    // If several entries match ignoring case, the last one added ends up selected.
                    if (s.Equals(sInfo._selectedMapName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        _lstbMaps.SelectedIndex = index;
                    }
                }
            }
            finally
            {
                // Runs in finally so that painting resumes even if adding an item throws.
                _lstbMaps.EndUpdate();
            }
        }

        public void CopyFromControls(INFO result)
        {
            // Stores null when nothing is selected, for example after ClearInfo or when no entry
            // matched.
            result._selectedMapName = null == _lstbMaps.SelectedItem ? null : _lstbMaps.SelectedItem.ToString();
        }

        public void ClearInfo()
        {
            _lockSelectedIndexChanged = true;
            try
            {
                _lstbMaps.Items.Clear();
            }
            finally
            {
                // Reset in finally so that a failure while clearing does not leave notifications
                // switched off for good.
                _lockSelectedIndexChanged = false;
            }
        }

        public bool LockedToLoadMap
        {
            set
            {
                _lblMap.Enabled = !value;
                _lstbMaps.Enabled = !value;
            }
        }

        private void LstbMaps_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_lockSelectedIndexChanged) return;
            // The owner hears true or false on every change that is not locked, even when the
            // selection becomes empty; MapChanged fires only with a real item.
            _owner.OnControlsChanged(null != _lstbMaps.SelectedItem);
            if (null != _mapChanged && null != _lstbMaps.SelectedItem)
                _mapChanged((string) _lstbMaps.SelectedItem);
        }

        #region Info Classes

        public class INFO
        {
            public string _selectedMapName;
        }

        public class SETINFO : INFO
        {
            public readonly IList<string> _maps= new List<string>();
        }

        #endregion
    }
}
