/*
 * A wizard page that selects the EPS configuration format, writing "1.1.0" for the recommended
 * option or "1.0.0" for the legacy one into BasicEPSConfigData.ConfigVersion when Next is pressed.
 * On activation it offers the recommended format only when the data already carries "1.1.0" and
 * both the controller's RobotWare version and the version of the assembly containing UIEnvironment
 * pass the same version check; otherwise it forces the legacy option. Next is always enabled and
 * Back never.
 */
using System;
using System.Windows.Forms;
using DRAVEVIO.Robotics.EPS.BasicXML;
using DRAVEVIO.Robotics.EPS.Controls;
using System.Xml.Schema;

namespace DRAVEVIO.Robotics.EPS.Forms
{
    using EPS_Wizard.Properties;
    using DRAVEVIO.Robotics.EPS.Manager;
    using DRAVEVIO.Robotics.EPS.Base;
    using DRAVEVIO.Robotics.RobotStudio.Environment;
    using System.Reflection;

    /// <summary>
    /// Selects the format version of the EPS configuration
    /// </summary>
    public class WizConfigFormat : WizardBase.PageBase
    {
        #region Members

        /// <summary>
        /// Stays null when the constructor gets null, which OnActivate reports as a data error.
        /// </summary>
        DataManager _data;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RadioButton radioButtonRecommended;
        private System.Windows.Forms.RadioButton radioButtonLegacy;

        #endregion

        #region AddTemplates Constructor

        public WizConfigFormat(DataManager dataMng)
        {
            InitializeComponent();

            Header = Resources.WizConfigFormat_Header;
            Description = Resources.WizConfigFormat_Description;
            
            if (dataMng != null)
               {
                _data = dataMng;
               }
                } 
        #endregion

        #region Overloaded Methods

        public override string OnNext()
        {
            if (this.radioButtonRecommended.Checked)
                this._data.BasicEPSConfigData.ConfigVersion = "1.1.0";
            else
                this._data.BasicEPSConfigData.ConfigVersion = "1.0.0";

            return base.OnNext();
        }

        public override void OnActivate()
        {
            // Without data the page cannot save a choice, so it shows an error and disables both
            // navigation buttons.
            if (this._data == null)
            {
                MessageBox.Show(this, Resources.TXT_DataError, Resources.TXT_InternalErrorCaption);
                this.NextButton = false;
                this.BackButton = false;
                return;
            }

            // Each version passes if it is 5.x with minor 13 or higher, or major 6 or higher. For
            // example, 5.13 and 6.0 pass, while 5.12 fails.
            Version RSVersion = Assembly.GetAssembly(typeof(UIEnvironment)).GetName().Version;
            if (this._data.BasicEPSConfigData.ConfigVersion.Equals("1.1.0") &&
                (this._data.Controller.RobotWareVersion.Major >= 5 && this._data.Controller.RobotWareVersion.Minor >= 13 || this._data.Controller.RobotWareVersion.Major >= 6) &&
                (RSVersion.Major >= 5 && RSVersion.Minor >= 13 || RSVersion.Major >= 6))
            {
                DefaultWizard.Instance.Text = "EPS Wizard";
                this.radioButtonRecommended.Enabled = true;
                this.radioButtonRecommended.Checked = true;
            }
            else
            {
                // Both branches set the same window title; only the radio buttons differ.
                DefaultWizard.Instance.Text = "EPS Wizard";
                this.radioButtonRecommended.Enabled = false;
                this.radioButtonRecommended.Checked = false;
                this.radioButtonLegacy.Checked = true;
            }
        }

        /// <summary>
        /// Always allowed, since one radio button is always checked after OnActivate.
        /// </summary>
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

        #endregion

        #region Designer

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
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(WizConfigFormat));
            this.radioButtonRecommended = new global::System.Windows.Forms.RadioButton();
            this.radioButtonLegacy = new global::System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // radioButtonRecommended
            // 
            resources.ApplyResources(this.radioButtonRecommended, "radioButtonRecommended");
            this.radioButtonRecommended.Checked = true;
            this.radioButtonRecommended.Name = "radioButtonRecommended";
            this.radioButtonRecommended.TabStop = true;
            this.radioButtonRecommended.UseVisualStyleBackColor = true;
            // 
            // radioButtonLegacy
            // 
            resources.ApplyResources(this.radioButtonLegacy, "radioButtonLegacy");
            this.radioButtonLegacy.Name = "radioButtonLegacy";
            this.radioButtonLegacy.UseVisualStyleBackColor = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioButtonLegacy);
            this.Controls.Add(this.radioButtonRecommended);
            this.Name = "WizConfigFormat";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
