/*
 * Wizard page that connects to the selected controller, shows it in a one-row list and chooses the
 * remote file names that the finish page downloads to. OnActivate calls GetController, which has
 * the shared DataManager create the controller and sets the wizard title from the configuration
 * version; any failure marks the page offline and disables Next. OnNext stops when no EPS is
 * present or the page is offline, and otherwise stores the user and calibration file names for the
 * chosen drive.
 */
using DRAVEVIO.Robotics.Controllers;
using DRAVEVIO.Robotics.EPS.Base;
using DRAVEVIO.Robotics.EPS.Manager;
using System;
using System.Windows.Forms;
using EPS_Wizard;


namespace DRAVEVIO.Robotics.EPS.Forms
{
  /// <summary>
  /// Summary description for WizSelectedController.
  /// </summary>
  public class WizSelectedController : WizardBase.PageBase
  {
    /// <summary>
    /// Shared wizard state; it is null only when the constructor gets null, which OnActivate
    /// reports before disabling Next and Back.
    /// </summary>
    DRAVEVIO.Robotics.EPS.Base.DataManager _data;

    private Controller _SelectedController;
    /// <summary>
    /// Set when GetController fails; OnNext then refuses to move on.
    /// </summary>
    private bool OfflineScenario;

    private System.Windows.Forms.ListView listSelectedController;
    private System.Windows.Forms.ColumnHeader colHeaderSystem;
    private System.Windows.Forms.ColumnHeader colHeaderController;
    private System.Windows.Forms.ColumnHeader colHeaderIP;
    private System.Windows.Forms.ListViewItem listControllerItem;
    private System.Windows.Forms.GroupBox grpDriveSelection;
    private System.Windows.Forms.RadioButton radSingleSystem;
    private System.Windows.Forms.RadioButton radMultiMove;
    private System.Windows.Forms.ComboBox cmbDrives;
    private System.Resources.ResourceManager _myResources;
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizSelectedController));
      this.listSelectedController = new System.Windows.Forms.ListView();
      this.colHeaderSystem = new System.Windows.Forms.ColumnHeader();
      this.colHeaderController = new System.Windows.Forms.ColumnHeader();
      this.colHeaderIP = new System.Windows.Forms.ColumnHeader();
      this.grpDriveSelection = new System.Windows.Forms.GroupBox();
      this.cmbDrives = new System.Windows.Forms.ComboBox();
      this.radMultiMove = new System.Windows.Forms.RadioButton();
      this.radSingleSystem = new System.Windows.Forms.RadioButton();
      this.grpDriveSelection.SuspendLayout();
      this.SuspendLayout();
      // 
      // listSelectedController
      // 
      this.listSelectedController.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colHeaderSystem,
            this.colHeaderController,
            this.colHeaderIP});
      resources.ApplyResources(this.listSelectedController, "listSelectedController");
      this.listSelectedController.GridLines = true;
      this.listSelectedController.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.listSelectedController.MultiSelect = false;
      this.listSelectedController.Name = "listSelectedController";
      this.listSelectedController.Scrollable = false;
      this.listSelectedController.UseCompatibleStateImageBehavior = false;
      this.listSelectedController.View = System.Windows.Forms.View.Details;
      // 
      // colHeaderSystem
      // 
      resources.ApplyResources(this.colHeaderSystem, "colHeaderSystem");
      // 
      // colHeaderController
      // 
      resources.ApplyResources(this.colHeaderController, "colHeaderController");
      // 
      // colHeaderIP
      // 
      resources.ApplyResources(this.colHeaderIP, "colHeaderIP");
      // 
      // grpDriveSelection
      // 
      resources.ApplyResources(this.grpDriveSelection, "grpDriveSelection");
      this.grpDriveSelection.Controls.Add(this.cmbDrives);
      this.grpDriveSelection.Controls.Add(this.radMultiMove);
      this.grpDriveSelection.Controls.Add(this.radSingleSystem);
      this.grpDriveSelection.Name = "grpDriveSelection";
      this.grpDriveSelection.TabStop = false;
      // 
      // cmbDrives
      // 
      this.cmbDrives.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      resources.ApplyResources(this.cmbDrives, "cmbDrives");
      this.cmbDrives.Items.AddRange(new object[] {
            resources.GetString("cmbDrives.Items"),
            resources.GetString("cmbDrives.Items1"),
            resources.GetString("cmbDrives.Items2"),
            resources.GetString("cmbDrives.Items3")});
      this.cmbDrives.Name = "cmbDrives";
      // 
      // radMultiMove
      // 
      resources.ApplyResources(this.radMultiMove, "radMultiMove");
      this.radMultiMove.Name = "radMultiMove";
      this.radMultiMove.CheckedChanged += new System.EventHandler(this.radSingleSystem_CheckedChanged);
      // 
      // radSingleSystem
      // 
      this.radSingleSystem.Checked = true;
      resources.ApplyResources(this.radSingleSystem, "radSingleSystem");
      this.radSingleSystem.Name = "radSingleSystem";
      this.radSingleSystem.TabStop = true;
      this.radSingleSystem.CheckedChanged += new System.EventHandler(this.radSingleSystem_CheckedChanged);
      // 
      // WizSelectedController
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.grpDriveSelection);
      this.Controls.Add(this.listSelectedController);
      this.Name = "WizSelectedController";
      this.grpDriveSelection.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    public WizSelectedController(DRAVEVIO.Robotics.EPS.Base.DataManager dataMng)
    {
      InitializeComponent();
      _myResources = new System.Resources.ResourceManager(typeof(WizSelectedController));
      Header = EPS_Wizard.Properties.Resources.WizSelectedController_Header;
      Description = EPS_Wizard.Properties.Resources.WizSelectedController_Description;
      if (dataMng != null)
      {
        _data = dataMng;
      }
    }

    #region Wizard Methods

    public override void OnActivate()
    {
      if (_data == null)
      {
        System.Windows.Forms.MessageBox.Show(this, EPS_Wizard.Properties.Resources.TXT_DataError, EPS_Wizard.Properties.Resources.TXT_InternalErrorCaption);
        NextButton = false;
        BackButton = false;
        return;
      }
      this.WizardCursor = Cursors.WaitCursor;
      // GetController 
      GetController();
      this.WizardCursor = Cursors.Default;

      base.OnActivate();
    }

    public override bool OnCancel()
    {
      return base.OnCancel();
    }

    public override bool EnableNext()
    {
      return true;
    }

    public override bool EnableBack()
    {
      return false;
    }

    public override string OnNext()
    {

      // A missing EPS and the offline case return an empty string instead of base.OnNext(). A
      // missing safety grant only informs the user, because the finish page keeps its download
      // buttons disabled without it.
      if (!_data.EPSisPresent)
      {
        System.Windows.Forms.MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizSelectedController_NoEPSInstalled, EPS_Wizard.Properties.Resources.WizSelectedController_SelControllerCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return string.Empty;
      }

      if (!_data.SafetyGrantOk)
      {
        System.Windows.Forms.MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizSelectedController_NoUASGrant1 + "\r\n" + EPS_Wizard.Properties.Resources.WizSelectedController_NoUASGrant2, EPS_Wizard.Properties.Resources.WizSelectedController_SelControllerCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      if (OfflineScenario)
      {
        System.Windows.Forms.MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizSelectedController_SelectController, EPS_Wizard.Properties.Resources.WizSelectedController_SelControllerCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return string.Empty;
      }

      // The drive index picks the file number: the third drive (index 2) gives psc_user_3.sxml and
      // psc_calib_3.xml, while a single system always uses number 1.
      if (this.radMultiMove.Checked)
      {
        _data.RemoteFileName = "psc_user_" + Convert.ToString(this.cmbDrives.SelectedIndex + 1) + ".sxml";
        _data.RemoteMotorCalibFileName = "psc_calib_" + Convert.ToString(this.cmbDrives.SelectedIndex + 1) + ".xml";
      }
      else
      {
        _data.RemoteFileName = "psc_user_1.sxml";
        _data.RemoteMotorCalibFileName = "psc_calib_1.xml";
      }
      return (base.OnNext());
    }
    #endregion

    #region Help Methods
    /// <summary>
    /// Any exception in the try, not only a failed connection, takes the offline path. That path
    /// returns with the wait cursor still set, and OnActivate restores the cursor afterwards.
    /// </summary>
    private void GetController()
    {
      this.WizardCursor = Cursors.WaitCursor;

      try
      {
        _data.CreateSelectedController();
        _SelectedController = _data.Controller;
        if (_SelectedController != null)
        {
          listControllerItem = new System.Windows.Forms.ListViewItem();
          listControllerItem.Text = _SelectedController.SystemName;
          listControllerItem.SubItems.Add(_SelectedController.Name);
          listControllerItem.SubItems.Add(_SelectedController.IPAddress.ToString());
          // The row of an earlier activation is replaced, not repeated.
          listSelectedController.Items.Clear();
          listSelectedController.Items.Add(listControllerItem);
          // Only the exact version string 1.1.0 is labelled as such; every other version shows
          // 1.0.0 in the title.
          if (_data.BasicEPSConfigData.ConfigVersion.Equals("1.1.0"))
          {
            DefaultWizard.Instance.Text = "EPS Wizard   XML Version: 1.1.0";
          }
          else
          {
            DefaultWizard.Instance.Text = "EPS Wizard   XML Version: 1.0.0";
          }
        }
      }
      catch (System.Exception ex)
      {
        //no h/w directly connected
        OfflineScenario = true;
        _SelectedController = null;
        MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizSelectMechUnit_ControllerFailed + "\r\n" + ex.Message, EPS_Wizard.Properties.Resources.WizSelectedController_SelControllerCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        NextButton = false;
        return;
      }
      this.WizardCursor = Cursors.Default;
    }
    #endregion

    /// <summary>
    /// Handles both radio buttons. The drive list is usable only for MultiMove and is reset to the
    /// first drive whenever MultiMove becomes checked, so OnNext reads a valid index.
    /// </summary>
    private void radSingleSystem_CheckedChanged(object sender, EventArgs e)
    {
      if (radSingleSystem.Checked)
      {
        this.cmbDrives.Enabled = false;
      }
      if (radMultiMove.Checked)
      {
        this.cmbDrives.Enabled = true;
        this.cmbDrives.SelectedIndex = 0;
      }
    }

  } // end class
} // end namespace
