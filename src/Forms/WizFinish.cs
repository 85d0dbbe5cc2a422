/*
 * Final wizard page that turns the collected configuration into output: it can save an unsealed
 * configuration file, or seal, read back, confirm and download the safety configuration to the
 * controller, and it can also save or download motor calibration data. All handlers work on the
 * shared DataManager passed to the constructor, using its configuration, seal, calibration and
 * controller objects and the remote path and file names that WizSelectedController stores in it.
 * OnActivate enables the download buttons from the safety grant and lists the mechanical units. A
 * successful save or download then enables Finish, and OnFinish disposes the configuration data
 * and controller held by the DataManager.
 */
using DRAVEVIO.Robotics.EPS.Base;
using DRAVEVIO.Robotics.EPS.Components;
using DRAVEVIO.Robotics.Controllers.FileSystemDomain;
using System.IO;
using System.Windows.Forms;
using EPS_Wizard;

namespace DRAVEVIO.Robotics.EPS.Forms
{
  /// <summary>
  /// Summary description for WizFinish.
  /// </summary>
  public class WizFinish : WizardBase.PageBase
  {
    /// <summary>
    /// Shared wizard state; it stays null when the constructor gets null, which OnActivate reports
    /// as a data error before touching it.
    /// </summary>
    private DRAVEVIO.Robotics.EPS.Base.DataManager dataManager;
    private System.Windows.Forms.Button btnSaveToFile;
    private System.Windows.Forms.Button btnDownload;
    /// <summary>
    /// Used by btnSaveToFile_Click; its suggested file name is EPS_User.
    /// </summary>
    private System.Windows.Forms.SaveFileDialog saveFileDlg;
    private System.Windows.Forms.GroupBox grpSafetyConfig;
    private System.Windows.Forms.GroupBox grpMotorCalibration;
    private System.Windows.Forms.Button btnDownloadMotorCalib;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// These resource components hold the texts and captions of the motor calibration success and
    /// failure messages; InitializeComponent fills them from the form's resources.
    /// </summary>
    private StringResourceComponent TXT_MotorCalibDownloaded_Text;
    private StringResourceComponent TXT_MotorCalibDownloaded_Caption;
    private StringResourceComponent TXT_MotorCalibDLFail_Text;
    private StringResourceComponent TXT_MotorCalibDLFail_Caption;
    private Button btnSaveMotorCalib;
    private StringResourceComponent TXT_MotorCalibSave_Text;
    private StringResourceComponent TXT_MotorCalibSave_Caption;
    private StringResourceComponent TXT_MotorCalibSaveFail_Caption;
    private StringResourceComponent TXT_MotorCalibSaveFail_Text;
    /// <summary>
    /// Used only by SaveMotorCalibration; its suggested file name is EPS_calib_offset.
    /// </summary>
    private SaveFileDialog saveCalibrationFileDlg;
    /// <summary>
    /// Read-only, borderless box that OnActivate fills with the list of found mechanical units.
    /// </summary>
    private TextBox textMechList;

    public WizFinish(DRAVEVIO.Robotics.EPS.Base.DataManager dataMng)
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      Header = EPS_Wizard.Properties.Resources.WizFinish_Header;
      Description = EPS_Wizard.Properties.Resources.WizFinish_Description;
      // A null argument leaves dataManager null; OnActivate then shows the data error, offers Back
      // and stops.
      if (dataMng != null)
      {
        dataManager = dataMng;
      }
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizFinish));
      this.btnSaveToFile = new System.Windows.Forms.Button();
      this.btnDownload = new System.Windows.Forms.Button();
      this.saveFileDlg = new System.Windows.Forms.SaveFileDialog();
      this.grpSafetyConfig = new System.Windows.Forms.GroupBox();
      this.grpMotorCalibration = new System.Windows.Forms.GroupBox();
      this.btnDownloadMotorCalib = new System.Windows.Forms.Button();
      this.btnSaveMotorCalib = new System.Windows.Forms.Button();
      this.TXT_MotorCalibDownloaded_Text = new DRAVEVIO.Robotics.EPS.Components.StringResourceComponent(this.components);
      this.TXT_MotorCalibDownloaded_Caption = new DRAVEVIO.Robotics.EPS.Components.StringResourceComponent(this.components);
      this.TXT_MotorCalibDLFail_Caption = new DRAVEVIO.Robotics.EPS.Components.StringResourceComponent(this.components);
      this.TXT_MotorCalibDLFail_Text = new DRAVEVIO.Robotics.EPS.Components.StringResourceComponent(this.components);
      this.TXT_MotorCalibSave_Text = new DRAVEVIO.Robotics.EPS.Components.StringResourceComponent(this.components);
      this.TXT_MotorCalibSave_Caption = new DRAVEVIO.Robotics.EPS.Components.StringResourceComponent(this.components);
      this.TXT_MotorCalibSaveFail_Caption = new DRAVEVIO.Robotics.EPS.Components.StringResourceComponent(this.components);
      this.TXT_MotorCalibSaveFail_Text = new DRAVEVIO.Robotics.EPS.Components.StringResourceComponent(this.components);
      this.saveCalibrationFileDlg = new System.Windows.Forms.SaveFileDialog();
      this.textMechList = new System.Windows.Forms.TextBox();
      this.grpSafetyConfig.SuspendLayout();
      this.grpMotorCalibration.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnSaveToFile
      // 
      resources.ApplyResources(this.btnSaveToFile, "btnSaveToFile");
      this.btnSaveToFile.Name = "btnSaveToFile";
      this.btnSaveToFile.Click += new System.EventHandler(this.btnSaveToFile_Click);
      // 
      // btnDownload
      // 
      resources.ApplyResources(this.btnDownload, "btnDownload");
      this.btnDownload.Name = "btnDownload";
      this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
      // 
      // saveFileDlg
      // 
      this.saveFileDlg.FileName = "EPS_User";
      resources.ApplyResources(this.saveFileDlg, "saveFileDlg");
      // 
      // grpSafetyConfig
      // 
      resources.ApplyResources(this.grpSafetyConfig, "grpSafetyConfig");
      this.grpSafetyConfig.Controls.Add(this.btnSaveToFile);
      this.grpSafetyConfig.Controls.Add(this.btnDownload);
      this.grpSafetyConfig.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.grpSafetyConfig.Name = "grpSafetyConfig";
      this.grpSafetyConfig.TabStop = false;
      // 
      // grpMotorCalibration
      // 
      resources.ApplyResources(this.grpMotorCalibration, "grpMotorCalibration");
      this.grpMotorCalibration.Controls.Add(this.btnDownloadMotorCalib);
      this.grpMotorCalibration.Controls.Add(this.btnSaveMotorCalib);
      this.grpMotorCalibration.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.grpMotorCalibration.Name = "grpMotorCalibration";
      this.grpMotorCalibration.TabStop = false;
      // 
      // btnDownloadMotorCalib
      // 
      resources.ApplyResources(this.btnDownloadMotorCalib, "btnDownloadMotorCalib");
      this.btnDownloadMotorCalib.Name = "btnDownloadMotorCalib";
      this.btnDownloadMotorCalib.Click += new System.EventHandler(this.btnDownloadMotorCalib_Click);
      // 
      // btnSaveMotorCalib
      // 
      resources.ApplyResources(this.btnSaveMotorCalib, "btnSaveMotorCalib");
      this.btnSaveMotorCalib.Name = "btnSaveMotorCalib";
      this.btnSaveMotorCalib.Click += new System.EventHandler(this.btnSaveMotorCalib_Click);
      // 
      // TXT_MotorCalibDownloaded_Text
      // 
      resources.ApplyResources(this.TXT_MotorCalibDownloaded_Text, "TXT_MotorCalibDownloaded_Text");
      // 
      // TXT_MotorCalibDownloaded_Caption
      // 
      resources.ApplyResources(this.TXT_MotorCalibDownloaded_Caption, "TXT_MotorCalibDownloaded_Caption");
      // 
      // TXT_MotorCalibDLFail_Caption
      // 
      resources.ApplyResources(this.TXT_MotorCalibDLFail_Caption, "TXT_MotorCalibDLFail_Caption");
      // 
      // TXT_MotorCalibDLFail_Text
      // 
      resources.ApplyResources(this.TXT_MotorCalibDLFail_Text, "TXT_MotorCalibDLFail_Text");
      // 
      // TXT_MotorCalibSave_Text
      // 
      resources.ApplyResources(this.TXT_MotorCalibSave_Text, "TXT_MotorCalibSave_Text");
      // 
      // TXT_MotorCalibSave_Caption
      // 
      resources.ApplyResources(this.TXT_MotorCalibSave_Caption, "TXT_MotorCalibSave_Caption");
      // 
      // TXT_MotorCalibSaveFail_Caption
      // 
      resources.ApplyResources(this.TXT_MotorCalibSaveFail_Caption, "TXT_MotorCalibSaveFail_Caption");
      // 
      // TXT_MotorCalibSaveFail_Text
      // 
      resources.ApplyResources(this.TXT_MotorCalibSaveFail_Text, "TXT_MotorCalibSaveFail_Text");
      // 
      // saveCalibrationFileDlg
      // 
      this.saveCalibrationFileDlg.DefaultExt = "*.xml";
      this.saveCalibrationFileDlg.FileName = "EPS_calib_offset";
      resources.ApplyResources(this.saveCalibrationFileDlg, "saveCalibrationFileDlg");
      // 
      // textMechList
      // 
      resources.ApplyResources(this.textMechList, "textMechList");
      this.textMechList.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.textMechList.Cursor = System.Windows.Forms.Cursors.Default;
      this.textMechList.Name = "textMechList";
      this.textMechList.ReadOnly = true;
      // 
      // WizFinish
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.textMechList);
      this.Controls.Add(this.grpMotorCalibration);
      this.Controls.Add(this.grpSafetyConfig);
      this.Name = "WizFinish";
      this.grpSafetyConfig.ResumeLayout(false);
      this.grpMotorCalibration.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }


    #region Wizard Methods

    public override bool EnableBack()
    {
      return true;
    }

    public override bool EnableFinish()
    {
      return true;
    }

    public override void OnActivate()
    {
      if (dataManager == null)
      {
        System.Windows.Forms.MessageBox.Show(this, EPS_Wizard.Properties.Resources.TXT_DataError, EPS_Wizard.Properties.Resources.TXT_InternalErrorCaption);
        BackButton = true;
        return;
      }


      // Check if safetygrant was asigned or not
      if (dataManager.SafetyGrantOk)
      {
        // The motor calibration download also needs the DataManager flag, so it can stay disabled
        // even when the grant is present.
        this.btnDownload.Enabled = true;
        this.btnDownloadMotorCalib.Enabled = dataManager.DownloadMotorCalibrationData;
      }
      else
      {
        this.btnDownload.Enabled = false;
        this.btnDownloadMotorCalib.Enabled = false;
      }

      // Set informative string about found mechunits

      string mechUnitString = "";
      // The delimiter stays empty until a name has been appended, so no separator leads the list:
      // a robot R with units A and B gives "R, A, B", and without robot axes only "A, B".
      string delimiter = "";
      
      //robot
      if (dataManager.BasicEPSConfigData.MechUnitData.MechRobotUnit.NoOfAxis > 0)
      {
        // The robot is listed only when it has at least one axis.
        mechUnitString += dataManager.BasicEPSConfigData.MechUnitData.MechRobotUnit.Name;
        delimiter = ", ";
      }

      //externalaxis
      foreach (BasicXML.MechSingle mechSingleUnit in dataManager.BasicEPSConfigData.MechUnitData.MechSingleUnits)
      {
        mechUnitString += (delimiter + mechSingleUnit.Name);
        delimiter = ", ";
      }
      
      this.textMechList.Text = EPS_Wizard.Properties.Resources.WizFinish_MechUnitInfo + "\r\n\r\n" + mechUnitString;
      // Finish starts disabled on each activation; only a successful file save, download or
      // calibration action enables it again.
      FinishButton = false;
      base.OnActivate();
    }

    /// <summary>
    /// Releases what the DataManager holds before the base finish: the configuration data and the
    /// controller are disposed and nulled, while the seal data is only set to null.
    /// </summary>
    public override bool OnFinish()
    {
      if (dataManager.BasicEPSConfigData != null)
      {
        dataManager.BasicEPSConfigData.Dispose();
        dataManager.BasicEPSConfigData = null;
      }
      if (dataManager.BasicEPSSealData != null)
      {
        dataManager.BasicEPSSealData = null;
      }
      if (dataManager.Controller != null)
      {
        dataManager.Controller.Dispose();
        dataManager.Controller = null;
      }
      return base.OnFinish();
    }

    public override bool OnCancel()
    {
      return base.OnCancel();
    }
    #endregion

    #region GUI Methods

    /// <summary>
    /// Writes the unsealed configuration to the chosen file. Cancelling the dialog does nothing; on
    /// failure the message is shown and the buttons stay unchanged; on success Finish is enabled
    /// and Back is locked.
    /// </summary>
    private void btnSaveToFile_Click(object sender, System.EventArgs e)
    {
      if (saveFileDlg.ShowDialog() == DialogResult.OK)
      {
        try
        {
          dataManager.BasicEPSConfigData.GenerateUnsealedFile(saveFileDlg.FileName);
        }
        catch (System.Exception ex)
        {
          System.Windows.Forms.MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizFinish_SaveFileFailed + "\r\n" + ex.Message, EPS_Wizard.Properties.Resources.WizFinish_SaveFileFailedCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }
        FinishButton = true;
        BackButton = false;
      }
    }

    /// <summary>
    /// Seals and downloads the safety configuration in a fixed order: pin code, seal checksum,
    /// configuration file, readback, user confirmation and finally the transfer. Each step that
    /// fails shows its message and returns, so later steps never run on a partial result and the
    /// buttons keep their state.
    /// </summary>
    private void btnDownload_Click(object sender, System.EventArgs e)
    {
      dataManager.BasicEPSConfigData.GeneratePinCode();

      // The seal wraps the current configuration object, so the pin code just generated is part of
      // what gets sealed and is later shown from it.
      dataManager.BasicEPSSealData.BasicSafetyData = dataManager.BasicEPSConfigData;
      // Each press starts from empty checksum fields, so none from an earlier attempt is left in
      // them.
      dataManager.BasicEPSSealData.CheckSum = "";
      dataManager.BasicEPSSealData.CheckSumReadBack = "";

      try
      {
        dataManager.BasicEPSSealData.GenerateSealCheckSum();
      }
      catch (System.Exception ex)
      {
        MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailed1 + "\r\n" + EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailed2 + "\r\n" + ex.Message, EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailedCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      try
      {
        // The configuration file is written before and again after the readback seal is generated,
        // so the last written file reflects the state after GenerateSealReadBack.
        dataManager.BasicEPSSealData.GenerateConfigurationFile();
        dataManager.BasicEPSSealData.GenerateSealReadBack();
        dataManager.BasicEPSSealData.GenerateConfigurationFile();
      }
      catch (System.Exception ex)
      {
        MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizFinish_CreateFileFailed + "\r\n" + EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailed2 + "\r\n" + ex.Message, EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailedCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      string readBack = string.Empty;
      string htmlPath = string.Empty;
      try
      {
        // Readback also fills htmlPath through the ref argument; both values go to the
        // confirmation dialog.
        readBack = dataManager.BasicEPSSealData.Readback(ref htmlPath);
      }
      catch (System.Exception ex)
      {
        MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizFinish_ReadBackFailed + "\r\n" + EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailed2 + "\r\n" + ex.Message, EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailedCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }
      // An empty readback counts as a failure, and cancelling the dialog means the user did not
      // confirm the data; either case stops before the download.
      if (readBack != string.Empty)
      {
        DataDisplayDlg readBackData = new DataDisplayDlg(readBack, htmlPath);
        DialogResult dlgResult = readBackData.ShowDialog(this);
        readBackData.Dispose();
        if (dlgResult == DialogResult.Cancel)
        {
          System.Windows.Forms.MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizFinish_NotConfirmedData + "\r\n" + EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailed2, EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailedCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return;
        }
      }
      else
      {
        System.Windows.Forms.MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizFinish_ReadBackFailed + "\r\n" + EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailed2 + "\r\n", EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailedCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      // Download file to controller
      if (DownloadFile())
      {
        // After a successful transfer the page is locked to Finish and the pin code of the sealed
        // data is shown; on failure Back is offered again.
        FinishButton = true;
        CancelButton = false;
        BackButton = false;
        System.Windows.Forms.MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizFinish_PinCodeInfo + "\r\n\r\n\t\t\t" + dataManager.BasicEPSSealData.BasicSafetyData.PinCode.ToString(), EPS_Wizard.Properties.Resources.WizFinish_PinCodeCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      else
      {
        FinishButton = false;
        BackButton = true;
      }
    }

    #endregion

    /// <summary>
    /// Copies the local file EPS_User.tmp from the application data directory to the controller
    /// under the remote path and file name held in the DataManager, overwriting any existing file.
    /// Returns true only when both the transfer and its completion message finish; any exception is
    /// shown and gives false.
    /// </summary>
    private bool DownloadFile()
    {
      bool fileDownloaded = false;
      DRAVEVIO.Robotics.Controllers.Controller selectedController;
      FileSystem fileSys;
      try
      {
        selectedController = dataManager.Controller;
        fileSys = selectedController.FileSystem;
        // Set path to download file
        fileSys.RemoteDirectory = dataManager.RemotePath;
        fileSys.LocalDirectory = DRAVEVIOInternal.GUISupport.AppConfiguration.LocalAppDataDirectory;

        const string genericFileName = "EPS_User.tmp";
        string remoteFileName = dataManager.RemoteFileName;

        // Download file - Overwrite mandatory
        fileSys.PutFile(genericFileName, remoteFileName, true);


        MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizFinish_DownloadComplete + "\r\n" + EPS_Wizard.Properties.Resources.WizFinish_WarmStart, EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailedCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        fileDownloaded = true;
      }
      catch (System.Exception ex)
      {
        MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizFinish_DownloadFailed + "\r\n" + ex.Message, EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailedCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        fileDownloaded = false;
      }
      finally
      {
        fileSys = null;
      }
      return fileDownloaded;
    }

    /// <summary>
    /// On success the page is locked to Finish, as after the configuration download; on failure
    /// Back is offered again. The cursor is reset before each message box so it does not stay busy
    /// while the message waits.
    /// </summary>
    private void btnDownloadMotorCalib_Click(object sender, System.EventArgs e)
    {
      this.WizardCursor = Cursors.WaitCursor;
      try
      {
        this.DownloadMotorCalibration();
        this.FinishButton = true;
        this.BackButton = false;
        this.CancelButton = false;
        this.WizardCursor = Cursors.Default;
        System.Windows.Forms.MessageBox.Show(this, TXT_MotorCalibDownloaded_Text, TXT_MotorCalibDownloaded_Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      catch (System.Exception ex)
      {
        this.FinishButton = false;
        this.BackButton = true;
        this.WizardCursor = Cursors.Default;
        MessageBox.Show(this, TXT_MotorCalibDLFail_Text + ex.Message, TXT_MotorCalibDLFail_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Writes the calibration data to psc_calib_x.tmp in the local application data directory, then
    /// puts it on the controller under the remote calibration file name. Exceptions are not caught
    /// here; btnDownloadMotorCalib_Click reports them.
    /// </summary>
    private void DownloadMotorCalibration()
    {
      DRAVEVIO.Robotics.Controllers.Controller selectedController = dataManager.Controller;
      FileSystem fileSys = selectedController.FileSystem;
      
      //set search directory
      fileSys.RemoteDirectory = dataManager.RemotePath;
      fileSys.LocalDirectory = DRAVEVIOInternal.GUISupport.AppConfiguration.LocalAppDataDirectory;

      const string genericFileName = "psc_calib_x.tmp";

      //serialize file from the DataManager
      System.IO.FileStream xmlFileStream = new FileStream(DRAVEVIOInternal.GUISupport.AppConfiguration.LocalAppDataDirectory + "\\" + genericFileName, FileMode.Create);

      // Offsets are written only for enabled entries, and a disabled entry is written with offset
      // 0. These changes are made on the result of Clone rather than on MotorCalibData itself.
      BasicXML.Calibration.Motor motorDataToStore = dataManager.MotorCalibData.Clone() as BasicXML.Calibration.Motor;
      foreach (BasicXML.Calibration.MotorCalib mCal in motorDataToStore.MotorCalibrations)
      {
        mCal.CalibrationOffset = mCal.Enabled ? mCal.CalibrationOffset : 0;
      }
      try
      {
        BasicXML.Calibration.Motor.Serialize(motorDataToStore, xmlFileStream);
      }
      finally
      {
        // The stream is closed before the file is put on the controller, also when serialization
        // throws.
        xmlFileStream.Close();
      }

      //put file on controller
      fileSys.PutFile(genericFileName, dataManager.RemoteMotorCalibFileName, true);
    }

    /// <summary>
    /// Finish is enabled only when a file was written. A cancelled dialog leaves the buttons
    /// unchanged, and unlike the download, Back and Cancel stay available.
    /// </summary>
    private void btnSaveMotorCalib_Click(object sender, System.EventArgs e)
    {
      this.WizardCursor = Cursors.WaitCursor;
      try
      {
        bool result = SaveMotorCalibration();
        if (result)
        {
          System.Windows.Forms.MessageBox.Show(this, TXT_MotorCalibSave_Text, TXT_MotorCalibSave_Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
          this.FinishButton = true;
        }
        this.WizardCursor = Cursors.Default;
      }
      catch (System.Exception ex)
      {
        this.WizardCursor = Cursors.Default;
        MessageBox.Show(this, TXT_MotorCalibSaveFail_Text + ex.Message, TXT_MotorCalibSaveFail_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Returns false when the dialog is cancelled and true after writing. Unlike
    /// DownloadMotorCalibration, it serializes MotorCalibData as it is, keeping the offsets of
    /// disabled entries.
    /// </summary>
    private bool SaveMotorCalibration()
    {
      if (saveCalibrationFileDlg.ShowDialog(this) == DialogResult.Cancel)
      {
        return false;
      }
      System.IO.Stream fileStream = saveCalibrationFileDlg.OpenFile();
      try
      {
        BasicXML.Calibration.Motor.Serialize(dataManager.MotorCalibData, fileStream);
      }
      finally
      {
        fileStream.Close();
      }
      return true;
    }
  }
}
