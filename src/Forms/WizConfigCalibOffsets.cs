/*
 * A wizard page that edits the motor calibration offsets held in the shared DataManager's
 * MotorCalibData and sets whether they are downloaded with the EPS configuration. On activation it
 * builds a panel of per-unit groups with one CalibOffsetControl per calibrated joint, and rebuilds
 * it only after the mechanical unit selection changes. Offsets can be loaded from a file or
 * fetched from the controller. Both paths clone the current calibration, reset every entry, apply
 * the new values and restore the clone if anything throws. DownloadEnabled keeps the checkbox, the
 * joint panel and DataManager.DownloadMotorCalibrationData in step, and the page relies on the
 * DataManager passed to its second constructor.
 */
using System;
using System.Windows.Forms;
using DRAVEVIO.Robotics.EPS.BasicXML;
using System.IO;

namespace DRAVEVIO.Robotics.EPS.Forms
{
    using DRAVEVIO.Robotics.EPS.Components;
    using DRAVEVIO.Robotics.EPS.Controls;
    using DRAVEVIO.Robotics.EPS.BasicXML.Calibration;
   

    /// <summary>
    /// Sets the motor calibration offsets that are downloaded together with the EPS configuration
    /// </summary>
    public class WizConfigCalibOffsets : WizardBase.PageBase
    {
        #region Constants
        /// <summary>
        /// Size passed to the Motor object that the second constructor installs in the DataManager.
        /// </summary>
        private const int NUM_JOINTS = 7;
        #endregion
        #region Fields

        /// <summary>
        /// Backing field for DownloadEnabled; read it through the property, whose setter also
        /// updates the UI and DataManager.
        /// </summary>
        bool downloadEnabled;
        DRAVEVIO.Robotics.EPS.Base.DataManager dataManager;

        /// <summary>
        /// Stored in a field so that this one delegate instance is the one subscribed to
        /// DataManager.MechUnitSelectionChanged.
        /// </summary>
        protected System.EventHandler mechUnitSelectionChangedHandler;
        #endregion

        #region Components

        /// <summary>
        /// False until CreateMechList has built the joint controls, and cleared again by
        /// DataManager_MechUnitSelectionChanged so the next activation rebuilds them.
        /// </summary>
        bool mechListValid;

        private System.Windows.Forms.CheckBox chkEnable;
        private System.Windows.Forms.Panel pnlScroll;
        private StringResourceComponent TXT_Header;
        private StringResourceComponent TXT_Description;
        private Button btnLoadFile;
        private OpenFileDialog openCalibrationFileDlg;
        private StringResourceComponent TXT_LoadFileFailed_Caption;
        private StringResourceComponent TXT_LoadFileFailed_Text;
        private StringResourceComponent TXT_FileFormatError;
        private Panel panelJoints;
        private Button buttonGetFromController;
        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructors

        public WizConfigCalibOffsets()
        {
            try
            {
                InitializeComponent();
                // dataManager is still null at this point, so the setter only unchecks the box and
                // disables the joint panel.
                DownloadEnabled = false;
                mechUnitSelectionChangedHandler = new EventHandler(DataManager_MechUnitSelectionChanged);
                mechListValid = false;
                this.Header = this.TXT_Header;
                this.Description = this.TXT_Description;
            }
            catch (Exception)
            {
            }
            }
        #endregion
        /// <summary>
        /// Replaces any existing DataManager.MotorCalibData with a fresh Motor of NUM_JOINTS
        /// entries and pushes the current download flag, which is false at this point.
        /// </summary>
        public WizConfigCalibOffsets(DRAVEVIO.Robotics.EPS.Base.DataManager dataManager) :
            this()
        {
            this.dataManager = dataManager;
            this.dataManager.DownloadMotorCalibrationData = DownloadEnabled;
             this.dataManager.MotorCalibData = new DRAVEVIO.Robotics.EPS.BasicXML.Calibration.Motor(NUM_JOINTS);

            this.dataManager.MechUnitSelectionChanged  += this.mechUnitSelectionChangedHandler;

        }


        #region Event Handlers
        /// <summary>
        /// Only marks the list as stale; the controls are rebuilt lazily on the next OnActivate.
        /// </summary>
        protected void DataManager_MechUnitSelectionChanged(object sender, EventArgs args)
        {
            this.mechListValid = false;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns early while the list is valid. A rebuild also calls ResetMotorCalibration, so
        /// offsets entered before the selection changed are cleared to zero and disabled.
        /// </summary>
        protected void CreateMechList()
        {
            if (this.mechListValid)
            {
                return;
            }
            this.mechListValid = true;

            
            this.panelJoints.Controls.Clear();
            ResetMotorCalibration();

            // Create Robot control
            MechRobot mechRobot = this.dataManager.BasicEPSConfigData.MechUnitData.MechRobotUnit;
            // index is the 1-based logical axis and advances for every joint limit, skipped ones
            // included. For example, if the third limit is locked, the next control gets
            // LogicalAxis 4. IsIndependentAxis takes the zero-based index, hence index - 1.
            if (mechRobot.NoOfAxis > 0)
            {
                MechConfigControl unitControl = new MechConfigControl();
                unitControl.MechUnit = mechRobot;
                int index = 1;
                foreach (RobotJointLimit jointLimit in mechRobot.JointLimits)
                {
                    // independent axis do not have motor calibration
                    if (!jointLimit.LockedAxis && !mechRobot.IsIndependentAxis(index -1))
                    {
                        // The entry is found by the limit's JointID and enabled, so only joints
                        // with a control end up enabled after the reset.
                        MotorCalib motorCalib = this.dataManager.MotorCalibData.MotorCalibrations.ByJointId(jointLimit.JointID);
                        motorCalib.Enabled = true;
                        CalibOffsetControl motorCalibControl = new CalibOffsetControl();
                        motorCalibControl.MotorCalibration = motorCalib;
                        motorCalibControl.MotorCalibration.Enabled = true;
                        motorCalibControl.LogicalAxis = index;

                        unitControl.AddAxisConfigControl(motorCalibControl);
                    }
                    index++;
                }
               
                unitControl.Dock = DockStyle.Top;
                this.panelJoints.Controls.Add(unitControl);
            }

            // Create mechSingle controls
            foreach(MechSingle mechSingle in this.dataManager.BasicEPSConfigData.MechUnitData.MechSingleUnits)
            {
                // One axis
                MotorCalib motorCalib = this.dataManager.MotorCalibData.MotorCalibrations.ByJointId(mechSingle.JointID);
                // Each single unit gets its own group holding one control, whose logical axis is
                // taken from the unit's first SingleJoints entry.
                MechConfigControl unitControl = new MechConfigControl();
                unitControl.MechUnit = mechSingle;
               unitControl.Dock = DockStyle.Top;
                CalibOffsetControl motorCalibControl = new CalibOffsetControl();

                motorCalibControl.MotorCalibration = motorCalib;
                motorCalibControl.MotorCalibration.Enabled = true;
                motorCalibControl.LogicalAxis = mechSingle.SingleJoints[0].LogicalAxis;
                motorCalibControl.Dock = DockStyle.Top;
                unitControl.AddAxisConfigControl(motorCalibControl);
                this.panelJoints.Controls.Add(unitControl); 
                // Moving the new group to child index 0 makes it dock last among the top-docked
                // controls, so each single unit appears below the robot group and the singles
                // added before it.
                this.panelJoints.Controls.SetChildIndex(unitControl,0);
 
            }
    }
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
            this.components = new global::System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(WizConfigCalibOffsets));
            this.chkEnable = new global::System.Windows.Forms.CheckBox();
            this.pnlScroll = new global::System.Windows.Forms.Panel();
            this.panelJoints = new global::System.Windows.Forms.Panel();
            this.btnLoadFile = new global::System.Windows.Forms.Button();
            this.openCalibrationFileDlg = new global::System.Windows.Forms.OpenFileDialog();
            this.buttonGetFromController = new global::System.Windows.Forms.Button();
            this.TXT_Header = new DRAVEVIO.Robotics.EPS.Components.StringResourceComponent(this.components);
            this.TXT_Description = new DRAVEVIO.Robotics.EPS.Components.StringResourceComponent(this.components);
            this.TXT_LoadFileFailed_Caption = new DRAVEVIO.Robotics.EPS.Components.StringResourceComponent(this.components);
            this.TXT_LoadFileFailed_Text = new DRAVEVIO.Robotics.EPS.Components.StringResourceComponent(this.components);
            this.TXT_FileFormatError = new DRAVEVIO.Robotics.EPS.Components.StringResourceComponent(this.components);
            this.pnlScroll.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkEnable
            // 
            resources.ApplyResources(this.chkEnable, "chkEnable");
            this.chkEnable.Name = "chkEnable";
            this.chkEnable.CheckedChanged += new global::System.EventHandler(this.chkEnable_CheckedChanged);
            // 
            // pnlScroll
            // 
            resources.ApplyResources(this.pnlScroll, "pnlScroll");
            this.pnlScroll.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlScroll.Controls.Add(this.panelJoints);
            this.pnlScroll.Name = "pnlScroll";
            // 
            // panelJoints
            // 
            resources.ApplyResources(this.panelJoints, "panelJoints");
            this.panelJoints.Name = "panelJoints";
            // 
            // btnLoadFile
            // 
            resources.ApplyResources(this.btnLoadFile, "btnLoadFile");
            this.btnLoadFile.Name = "btnLoadFile";
            this.btnLoadFile.Click += new global::System.EventHandler(this.btnLoadFile_Click);
            // 
            // openCalibrationFileDlg
            // 
            this.openCalibrationFileDlg.DefaultExt = "xml";
            resources.ApplyResources(this.openCalibrationFileDlg, "openCalibrationFileDlg");
            // 
            // buttonGetFromController
            // 
            resources.ApplyResources(this.buttonGetFromController, "buttonGetFromController");
            this.buttonGetFromController.Name = "buttonGetFromController";
            this.buttonGetFromController.UseVisualStyleBackColor = true;
            this.buttonGetFromController.Click += new global::System.EventHandler(this.buttonGetFromController_Click);
            // 
            // TXT_Header
            // 
            resources.ApplyResources(this.TXT_Header, "TXT_Header");
            // 
            // TXT_Description
            // 
            resources.ApplyResources(this.TXT_Description, "TXT_Description");
            // 
            // TXT_LoadFileFailed_Caption
            // 
            resources.ApplyResources(this.TXT_LoadFileFailed_Caption, "TXT_LoadFileFailed_Caption");
            // 
            // TXT_LoadFileFailed_Text
            // 
            resources.ApplyResources(this.TXT_LoadFileFailed_Text, "TXT_LoadFileFailed_Text");
            // 
            // TXT_FileFormatError
            // 
            resources.ApplyResources(this.TXT_FileFormatError, "TXT_FileFormatError");
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonGetFromController);
            this.Controls.Add(this.btnLoadFile);
            this.Controls.Add(this.pnlScroll);
            this.Controls.Add(this.chkEnable);
            this.Name = "WizConfigCalibOffsets";
            this.pnlScroll.ResumeLayout(false);
            this.pnlScroll.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Routed through DownloadEnabled so the panel and DataManager flag follow the checkbox.
        /// </summary>
        private void chkEnable_CheckedChanged(object sender, EventArgs e)
        {
            //Enables the entry on the page.
            this.DownloadEnabled = this.chkEnable.Checked;
        }
        public override string OnNext()
        {
            return base.OnNext();
        }


        #endregion

        #region Overloaded Methods

        /// <summary>
        /// Builds the list before re-reading the shared flag, so the checkbox shows what
        /// DataManager holds even if it changed while the page was inactive.
        /// </summary>
        public override void OnActivate()
        {
            base.OnActivate();
            this.CreateMechList();
            this.DownloadEnabled = this.dataManager.DownloadMotorCalibrationData;
        }


        #endregion

        #region Properties

        public bool DownloadEnabled
        {
            get
            {
                return this.downloadEnabled;
            }
            set
            {
                this.downloadEnabled = value;
                this.panelJoints.Enabled = this.downloadEnabled;

                // Setting Checked raises CheckedChanged, which calls this setter again. On that
                // second pass the values match, so the recursion stops after one round.
                if (this.downloadEnabled != this.chkEnable.Checked)
                {
                    this.chkEnable.Checked = this.downloadEnabled;
                    this.chkEnable.Refresh();
                }

                // Null only during the parameterless constructor.
                if (dataManager != null)
                {
                    this.dataManager.DownloadMotorCalibrationData = this.DownloadEnabled;
                }
            }
        }

       

        /// <summary>
        /// A cancelled dialog returns without change. Any failure is shown as the failure text
        /// followed by the exception message, and the cursor is reset on both paths.
        /// </summary>
        private void btnLoadFile_Click(object sender, EventArgs e)
        {
            this.WizardCursor = Cursors.WaitCursor;
            try
            {
                this.LoadCalibFromFile();
                this.WizardCursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, TXT_LoadFileFailed_Text + ex.Message,
                      this.TXT_LoadFileFailed_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.WizardCursor = Cursors.Default;
            }
          
        }

        /// <summary>
        /// The page is disabled and the calibration cloned before the reset. On any exception the
        /// clone is restored and download stays as it was; on success download is switched on.
        /// </summary>
        private void buttonGetFromController_Click(object sender, EventArgs e)
        {
            this.UseWaitCursor = true;
            this.WizardCursor = Cursors.WaitCursor;
            this.Refresh();
            Motor backup = BackUpCurrentCalibration();
            this.Enabled = false;
            try
            {
                ResetMotorCalibration();

                this.GetOffsetsFromController();
                this.DownloadEnabled = true;
            }
            catch
            {
                this.RestoreCalibration(backup);
                MessageBox.Show(this, EPS_Wizard.Properties.Resources.TXT_FailedOffsetRetrieval_Message, EPS_Wizard.Properties.Resources.TXT_FailedOffsetRetrieval_Caption,
                         MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            this.Enabled = true;
            this.UseWaitCursor = false;
            this.WizardCursor = Cursors.Default;
         }

        /// <summary>
        /// For the robot, the loop runs over the smaller of the returned count and NoOfAxis; with 6
        /// values and 7 axes, i goes 0 to 5. Independent or locked axes are skipped but still
        /// advance index, so entries stay aligned to logical axis numbers.
        /// </summary>
        protected void GetOffsetsFromController()
        { 
            if (this.dataManager.BasicEPSConfigData.MechUnitData.MechRobotUnit.NoOfAxis > 0)
            {
                // The controller returns a list of offset values; values for axes that are
                // independent, locked or not present in the robot are discarded.
                string robotName = this.dataManager.BasicEPSConfigData.MechUnitData.MechRobotUnit.Name;
                MechRobot mechRobot = this.dataManager.BasicEPSConfigData.MechUnitData.MechRobotUnit;
                MotorCalibCollection retrievedOffsets =  this.dataManager.IRC5Controller.GetCalibrationOffsets(robotName);
                int index = 1; // 1, 2, ....7 considering independent axis
                for (int i = 0; (i < retrievedOffsets.Count) && (i < mechRobot.NoOfAxis); i++)
                {
                    MotorCalib retrievedOffset = retrievedOffsets[i];
                    if (!mechRobot.IsIndependentAxis(i) && !mechRobot.IsLockedAxis(i))
                    {
                        MotorCalib offset = this.dataManager.MotorCalibData.MotorCalibrations.ByJointId(index);
                        offset.CalibrationOffset = retrievedOffset.CalibrationOffset;
                        offset.AbsoluteAccuracy = retrievedOffset.AbsoluteAccuracy;
                        offset.Enabled = true;
                    }
                    index++;
                }
            }

            // Each single unit is queried by its name, and only the first returned value is used
            // for the unit's JointID.
            foreach (MechSingle singleUnit in this.dataManager.BasicEPSConfigData.MechUnitData.MechSingleUnits)
            {
                MotorCalibCollection retrievedOffsets = this.dataManager.IRC5Controller.GetCalibrationOffsets(singleUnit.Name);
                MotorCalib offset = this.dataManager.MotorCalibData.MotorCalibrations.ByJointId(singleUnit.JointID);
                 // From Controller side we currently cannot trust absolute accuracy.
                offset.AbsoluteAccuracy = false;
                offset.CalibrationOffset = retrievedOffsets[0].CalibrationOffset;
                offset.Enabled = true;
            }
        }

        private void LoadCalibFromFile()
        {

            // Only Cancel aborts; any other dialog result goes on to open the chosen file.
            if (this.openCalibrationFileDlg.ShowDialog(this.ParentForm) == DialogResult.Cancel )
            {
                return;
            }

            // Any exception from parsing or applying the file is replaced by an ArgumentException
            // carrying the format-error text. The stream is closed in either case.
            Stream stream = this.openCalibrationFileDlg.OpenFile();
            try
            {
                this.LoadCalibFromFile(stream);
            }
            catch (Exception ex)
            {
                // if we end up here we failed to load and proabably haven't changed nmotor calibration
                throw new ArgumentException(this.TXT_FileFormatError);
            }
            finally
            {
                stream.Close();
            }
        }

        /// <summary>
        /// Puts every entry back to offset 0, no absolute accuracy and disabled; later steps enable
        /// only the joints they fill.
        /// </summary>
        private  void ResetMotorCalibration()
        {
            foreach (MotorCalib calib in this.dataManager.MotorCalibData.MotorCalibrations)
            {
                calib.CalibrationOffset = 0.0f;
                calib.AbsoluteAccuracy = false;
                calib.Enabled = false;
            }
        }

        /// <summary>
        /// Deserialization fails before any state is touched. After that, the current entries are
        /// backed up, reset and filled by matching JointID from the file. Absolute accuracy is
        /// always cleared, and an entry is enabled only when the current mechanical unit data has
        /// that joint. Any exception while copying restores the backup and rethrows, and download
        /// is switched on only on success.
        /// </summary>
        public void LoadCalibFromFile(Stream stream)
        {
            Motor newMotorCalibData = null;
            try
            {
                newMotorCalibData = Motor.Deserialize(stream);
            }
            catch
            {
                throw new ArgumentException(this.TXT_FileFormatError);
            }

            Motor backup = this.BackUpCurrentCalibration();

            // reset motor calibration and update from the file.

            this.ResetMotorCalibration();
            try
            {
                // update offsets and enable offsets that apply to joints present in the current configuration

                foreach (MotorCalib calib in this.dataManager.MotorCalibData.MotorCalibrations)
                {
                    MotorCalib loadedOffset = newMotorCalibData.MotorCalibrations.ByJointId(calib.JointID);
                    calib.CalibrationOffset = loadedOffset.CalibrationOffset;
                    calib.AbsoluteAccuracy = false;
                    calib.Enabled = dataManager.BasicEPSConfigData.MechUnitData.HasJointId(calib.JointID);
                }
            }
            catch
            {
                this.RestoreCalibration(backup);
                throw;
            }
            this.DownloadEnabled = true;
        }

        /// <summary>
        /// Puts back offset, absolute-accuracy and Enabled values.
        /// </summary>
        private void RestoreCalibration(Motor backup)
        {
            // Matches entries by JointID, so the backup must hold an entry for every current
            // joint.
            foreach (MotorCalib calib in this.dataManager.MotorCalibData.MotorCalibrations)
            {
                MotorCalib backupOffset = backup.MotorCalibrations.ByJointId(calib.JointID);
                calib.CalibrationOffset = backupOffset.CalibrationOffset;
                calib.AbsoluteAccuracy = backupOffset.AbsoluteAccuracy;
                calib.Enabled = backupOffset.Enabled;
            }
         }
        /// <summary>
        /// Snapshot taken with Motor.Clone; the result is cast back to Motor for
        /// RestoreCalibration.
        /// </summary>
        private Motor BackUpCurrentCalibration()
        {
            // backup files.
            return (Motor) this.dataManager.MotorCalibData.Clone();
        }

        #endregion
    }
}
