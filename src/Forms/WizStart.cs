/*
 * Wizard page that shows the data manager's version text, always allows Next to the page named
 * WizSelectedController, and never allows Back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using WizardBase;
using DRAVEVIO.Robotics.EPS.Base;

namespace DRAVEVIO.Robotics.EPS.Forms
{
    public class WizStart : WizardBase.PageBase
    {
        System.Windows.Forms.Label lblVersion;
        private DataManager _data;

        public WizStart(DataManager dataMng)
        {
            InitializeComponent();

            Header = EPS_Wizard.Properties.Resources.WizStart_Header;
            Description = EPS_Wizard.Properties.Resources.WizStart_Description;

            if (dataMng != null)
            {
                _data = dataMng;
            }
            lblVersion.Text = _data.Version;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizStart));
            this.lblVersion = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblVersion
            // 
            resources.ApplyResources(this.lblVersion, "lblVersion");
            this.lblVersion.Name = "lblVersion";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblVersion);
            this.Name = "WizStart";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The returned string is the name of the page that follows this one.
        /// </summary>
        public override string OnNext()
        {
            return "WizSelectedController";
        }

        public override void OnActivate()
        {
            // Without a data manager the page shows an error box and disables both Next and Back
            // instead of activating normally.
            if (_data == null)
            {
                MessageBox.Show(this, EPS_Wizard.Properties.Resources.TXT_DataError, EPS_Wizard.Properties.Resources.TXT_InternalErrorCaption);
                NextButton = false;
                BackButton = false;
                return;
            }

            base.OnActivate();
        }

        public override bool EnableNext()
        {
            return true;
        }

        public override bool EnableBack()
        {
            return false;
        }

        public override bool OnCancel()
        {
            return base.OnCancel();
        }
    }
}
