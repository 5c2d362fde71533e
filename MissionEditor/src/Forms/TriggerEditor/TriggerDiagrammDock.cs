/*
 * A dockable window that shows a TriggerDiagrammControl under a toolbar of six check buttons, each
 * tied to one View flag of the diagram that the control holds. The constructor builds the layout,
 * changes the caption and tooltip, then syncs the buttons. Nothing in this class watches for the
 * control's diagram changing, so UpdateButtonsState has to be called again whenever that happens.
 * Both the sync step and every click handler reach the diagram through the private TriggerDiagramm
 * property. That property returns null when m_drawWindow is null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using MissionEditor.TriggerEditor;

namespace MissionEditor.Forms.TriggerEditor
{
	public class TriggerDiagrammDock : WeifenLuo.WinFormsUI.Docking.DockContent
	{
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip1;
        /// <summary>
        /// The drawing control has a fixed size and is not docked; it sits inside m_panel_Owner,
        /// whose AutoScroll lets the user scroll when the control is larger than the panel.
        /// </summary>
        private TriggerDiagrammControl m_drawWindow;
        private System.Windows.Forms.ToolStripButton m_btn_RunTrigger;
        private System.Windows.Forms.ToolStripButton m_btn_CallTrigger;
        private System.Windows.Forms.ToolStripButton m_btn_DestroyTrigger;
        private System.Windows.Forms.ToolStripButton m_btn_RunTriggerInstance;
        private System.Windows.Forms.ToolStripButton m_btn_CallTriggerInstance;
        private System.Windows.Forms.ToolStripButton m_btn_DestroyTriggerInstance;
        private System.Windows.Forms.Panel m_panel_Owner;

		public TriggerDiagrammDock()
        {
            InitializeComponent();
            
            InitControls();
            // This must run after InitializeComponent, because it writes to the buttons that
            // InitializeComponent creates; with no diagram yet, all six buttons start disabled.
            UpdateButtonsState();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The designer container is released only on an explicit Dispose, while base.Dispose
            // runs in both cases.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TriggerDiagrammDock));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.m_btn_RunTrigger = new System.Windows.Forms.ToolStripButton();
            this.m_btn_CallTrigger = new System.Windows.Forms.ToolStripButton();
            this.m_btn_DestroyTrigger = new System.Windows.Forms.ToolStripButton();
            this.m_btn_RunTriggerInstance = new System.Windows.Forms.ToolStripButton();
            this.m_btn_CallTriggerInstance = new System.Windows.Forms.ToolStripButton();
            this.m_btn_DestroyTriggerInstance = new System.Windows.Forms.ToolStripButton();
            this.m_drawWindow = new MissionEditor.Forms.TriggerEditor.TriggerDiagrammControl();
            this.m_panel_Owner = new System.Windows.Forms.Panel();
            this.toolStrip1.SuspendLayout();
            this.m_panel_Owner.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_btn_RunTrigger,
            this.m_btn_CallTrigger,
            this.m_btn_DestroyTrigger,
            this.m_btn_RunTriggerInstance,
            this.m_btn_CallTriggerInstance,
            this.m_btn_DestroyTriggerInstance});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(587, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // m_btn_RunTrigger
            // 
            this.m_btn_RunTrigger.Checked = true;
            this.m_btn_RunTrigger.CheckOnClick = true;
            this.m_btn_RunTrigger.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_btn_RunTrigger.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btn_RunTrigger.Image = global::MissionEditor.Properties.Resources.tdruntrigger;
            this.m_btn_RunTrigger.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btn_RunTrigger.Name = "m_btn_RunTrigger";
            this.m_btn_RunTrigger.Size = new System.Drawing.Size(23, 22);
            this.m_btn_RunTrigger.Text = "RunTrigger";
            this.m_btn_RunTrigger.Click += new System.EventHandler(this.OnViewRunTrigger);
            // 
            // m_btn_CallTrigger
            // 
            this.m_btn_CallTrigger.Checked = true;
            this.m_btn_CallTrigger.CheckOnClick = true;
            this.m_btn_CallTrigger.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_btn_CallTrigger.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btn_CallTrigger.Image = global::MissionEditor.Properties.Resources.tdcalltrigger;
            this.m_btn_CallTrigger.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btn_CallTrigger.Name = "m_btn_CallTrigger";
            this.m_btn_CallTrigger.Size = new System.Drawing.Size(23, 22);
            this.m_btn_CallTrigger.Text = "CallTrigger";
            this.m_btn_CallTrigger.Click += new System.EventHandler(this.OnViewCallTrigger);
            // 
            // m_btn_DestroyTrigger
            // 
            this.m_btn_DestroyTrigger.Checked = true;
            this.m_btn_DestroyTrigger.CheckOnClick = true;
            this.m_btn_DestroyTrigger.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_btn_DestroyTrigger.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btn_DestroyTrigger.Image = ((System.Drawing.Image)(resources.GetObject("m_btn_DestroyTrigger.Image")));
            this.m_btn_DestroyTrigger.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btn_DestroyTrigger.Name = "m_btn_DestroyTrigger";
            this.m_btn_DestroyTrigger.Size = new System.Drawing.Size(23, 22);
            this.m_btn_DestroyTrigger.Text = "DestroyTrigger";
            this.m_btn_DestroyTrigger.Click += new System.EventHandler(this.OnViewDestroyTrigger);
            // 
            // m_btn_RunTriggerInstance
            // 
            this.m_btn_RunTriggerInstance.Checked = true;
            this.m_btn_RunTriggerInstance.CheckOnClick = true;
            this.m_btn_RunTriggerInstance.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_btn_RunTriggerInstance.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btn_RunTriggerInstance.Image = global::MissionEditor.Properties.Resources.tdruntriggerinstance;
            this.m_btn_RunTriggerInstance.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btn_RunTriggerInstance.Name = "m_btn_RunTriggerInstance";
            this.m_btn_RunTriggerInstance.Size = new System.Drawing.Size(23, 22);
            this.m_btn_RunTriggerInstance.Text = "RunTriggerInstance";
            this.m_btn_RunTriggerInstance.Click += new System.EventHandler(this.OnViewRunTriggerInstance);
            // 
            // m_btn_CallTriggerInstance
            // 
            this.m_btn_CallTriggerInstance.Checked = true;
            this.m_btn_CallTriggerInstance.CheckOnClick = true;
            this.m_btn_CallTriggerInstance.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_btn_CallTriggerInstance.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btn_CallTriggerInstance.Image = ((System.Drawing.Image)(resources.GetObject("m_btn_CallTriggerInstance.Image")));
            this.m_btn_CallTriggerInstance.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btn_CallTriggerInstance.Name = "m_btn_CallTriggerInstance";
            this.m_btn_CallTriggerInstance.Size = new System.Drawing.Size(23, 22);
            this.m_btn_CallTriggerInstance.Text = "CallTriggerInstance";
            this.m_btn_CallTriggerInstance.Click += new System.EventHandler(this.OnViewCallTriggerInstance);
            // 
            // m_btn_DestroyTriggerInstance
            // 
            this.m_btn_DestroyTriggerInstance.Checked = true;
            this.m_btn_DestroyTriggerInstance.CheckOnClick = true;
            this.m_btn_DestroyTriggerInstance.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_btn_DestroyTriggerInstance.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btn_DestroyTriggerInstance.Image = global::MissionEditor.Properties.Resources.tddestroytriggerinstance;
            this.m_btn_DestroyTriggerInstance.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btn_DestroyTriggerInstance.Name = "m_btn_DestroyTriggerInstance";
            this.m_btn_DestroyTriggerInstance.Size = new System.Drawing.Size(23, 22);
            this.m_btn_DestroyTriggerInstance.Text = "DestroyTriggerInstance";
            this.m_btn_DestroyTriggerInstance.Click += new System.EventHandler(this.OnViewDestroyTriggerInstance);
            // 
            // m_drawWindow
            // 
            this.m_drawWindow.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.m_drawWindow.Location = new System.Drawing.Point(0, 0);
            this.m_drawWindow.Name = "m_drawWindow";
            this.m_drawWindow.Size = new System.Drawing.Size(412, 226);
            this.m_drawWindow.TabIndex = 2;
            // 
            // m_panel_Owner
            // 
            this.m_panel_Owner.AutoScroll = true;
            this.m_panel_Owner.Controls.Add(this.m_drawWindow);
            this.m_panel_Owner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_panel_Owner.Location = new System.Drawing.Point(0, 25);
            this.m_panel_Owner.Name = "m_panel_Owner";
            this.m_panel_Owner.Size = new System.Drawing.Size(587, 303);
            this.m_panel_Owner.TabIndex = 3;
            // 
            // TriggerDiagrammDock
            // 
            this.ClientSize = new System.Drawing.Size(587, 328);
            this.Controls.Add(this.m_panel_Owner);
            this.Controls.Add(this.toolStrip1);
            this.HideOnClose = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "TriggerDiagrammDock";
            this.TabText = "Trigger Diagramm";
            this.Text = "Trigger Diagramm";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.m_panel_Owner.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        void InitControls()
        {
            // This replaces the designer's "Trigger Diagramm" caption with a spaced-out-free one,
            // while TabText keeps the designer value.
            this.Text        = "TriggerDiagramm";
            this.ToolTipText = "TriggerDiagramm";
            this.HideOnClose = true;
        }

        internal void UpdateButtonsState()
        {
            TriggerDiagramm td = this.TriggerDiagramm;
            // With no diagram, every button is disabled and set to checked, which matches their
            // designer defaults, so the toolbar looks the same as at startup.
            if(td == null)
            {
                m_btn_RunTrigger.Enabled           = false;
                m_btn_CallTrigger.Enabled          = false;
                m_btn_DestroyTrigger.Enabled       = false;
                m_btn_RunTriggerInstance.Enabled   = false;
                m_btn_CallTriggerInstance.Enabled  = false;
                m_btn_DestroyTriggerInstance.Enabled = false;

                m_btn_RunTrigger.Checked         = true;
                m_btn_CallTrigger.Checked        = true;
                m_btn_DestroyTrigger.Checked     = true;
                m_btn_RunTriggerInstance.Checked = true;
                m_btn_CallTriggerInstance.Checked = true;
                m_btn_DestroyTriggerInstance.Checked = true;
            }
            else
            {
                m_btn_RunTrigger.Enabled           = true;
                m_btn_CallTrigger.Enabled          = true;
                m_btn_DestroyTrigger.Enabled       = true;
                m_btn_RunTriggerInstance.Enabled   = true;
                m_btn_CallTriggerInstance.Enabled  = true;
                m_btn_DestroyTriggerInstance.Enabled = true;
                        
                // Each button mirrors the diagram's current flag, so a diagram whose
                // ViewCallTrigger is false shows m_btn_CallTrigger unchecked.
                m_btn_RunTrigger.Checked         = td.ViewRunTrigger;
                m_btn_CallTrigger.Checked        = td.ViewCallTrigger;
                m_btn_DestroyTrigger.Checked     = td.ViewDestroyTrigger;
                m_btn_RunTriggerInstance.Checked = td.ViewRunTriggerInstance;
                m_btn_CallTriggerInstance.Checked = td.ViewCallTriggerInstance;
                m_btn_DestroyTriggerInstance.Checked = td.ViewDestroyTriggerInstance;
            }
        }


        /// <summary>
        /// CheckOnClick flips Checked before Click is raised, so this handler and the five below
        /// read the new state and copy it into the matching flag of the diagram.
        /// </summary>
        private void OnViewRunTrigger(object sender, System.EventArgs e)
        {
            TriggerDiagramm td = this.TriggerDiagramm;
            if(td != null)
                td.ViewRunTrigger = m_btn_RunTrigger.Checked;
        }

        private void OnViewCallTrigger(object sender, System.EventArgs e)
        {
            TriggerDiagramm td = this.TriggerDiagramm;
            if(td != null)
                td.ViewCallTrigger = m_btn_CallTrigger.Checked;
        }

        private void OnViewDestroyTrigger(object sender, System.EventArgs e)
        {
            TriggerDiagramm td = this.TriggerDiagramm;
            if(td != null)
                td.ViewDestroyTrigger = m_btn_DestroyTrigger.Checked;
        }

        private void OnViewRunTriggerInstance(object sender, System.EventArgs e)
        {
            TriggerDiagramm td = this.TriggerDiagramm;
            if(td != null)
                td.ViewRunTriggerInstance = m_btn_RunTriggerInstance.Checked;
        }

        private void OnViewCallTriggerInstance(object sender, System.EventArgs e)
        {
            TriggerDiagramm td = this.TriggerDiagramm;
            if(td != null)
                td.ViewCallTriggerInstance = m_btn_CallTriggerInstance.Checked;
        }

        private void OnViewDestroyTriggerInstance(object sender, System.EventArgs e)
        {
            TriggerDiagramm td = this.TriggerDiagramm;
            if(td != null)
                td.ViewDestroyTriggerInstance = m_btn_DestroyTriggerInstance.Checked;
        }

        private TriggerDiagramm TriggerDiagramm
        {
            get
            {
                // This guard lets UpdateButtonsState and the handlers treat a missing control the
                // same way as a missing diagram.
                if(m_drawWindow == null) return null;

                return m_drawWindow.TriggerDiagramm;
            }
        }
	}
}
