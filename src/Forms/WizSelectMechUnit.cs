/*
 * Lets the user pick the mechanical units (at most one robot plus single axes) found on the
 * connected controller, and builds the basic configuration held by the shared DataManager from
 * that choice. OnActivate resets the configuration data and fills the unit list from the
 * controller. Each selection change runs CheckSelection, which greys out units that would break
 * the rules, sets the Next and load buttons, and rebuilds selectedRobot. OnNext turns
 * selectedRobot into robot and single-axis data through CreateConfiguration. The three buttons
 * instead load an existing configuration from a local file, fetch and unseal one from the
 * controller, or send a chosen seal file back to the controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using EPS_Wizard.Properties;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

using DRAVEVIO.Robotics.Controllers;
using DRAVEVIO.Robotics.Controllers.ConfigurationDomain;
using DRAVEVIO.Robotics.Controllers.FileSystemDomain;
using DRAVEVIO.Robotics.Controllers.MotionDomain;
using DRAVEVIO.Robotics.EPS;
using DRAVEVIO.Robotics.EPS.Base;
using DRAVEVIO.Robotics.EPS.Basic;
using DRAVEVIO.Robotics.EPS.BasicXML;
using DRAVEVIO.Robotics.EPS.BasicXML.Calibration;
using DRAVEVIO.Robotics.EPS.Components;
using DRAVEVIO.Robotics.EPS.Forms;
using DRAVEVIO.Robotics.EPS.Controls;

using WizardBase;

using DRAVEVIOInternal.GUISupport;


namespace DRAVEVIO.Robotics.EPS.Forms
{
	/// <summary>
	/// Summary description for WizSelectMechUnit.
	/// </summary>
	public class WizSelectMechUnit : WizardBase.PageBase
	{
		#region Member variables

		private System.Windows.Forms.Button btnLoadFromFile;
        /// <summary>
        /// Working description of the current selection: robot name, axis count, independent axis,
        /// model and the selected single axes. It is created once in the constructor and cleared
        /// and refilled by UpdateSelectedRobot, so readers always see the latest list state.
        /// </summary>
        private EPSBasicMechRobot selectedRobot;
        /// <summary>
        /// Shared wizard data that this page resets, fills and reads. It is assigned only when the
        /// constructor gets a non-null manager; OnActivate shows an internal error and stops when
        /// it is null.
        /// </summary>
        private EPS.Base.DataManager _data;
        /// <summary>
        /// Shared by the load and restore buttons; the restore handler changes FilterIndex and
        /// FileName and puts them back to 1 and "EPS_User" afterwards.
        /// </summary>
        private OpenFileDialog openConfigDlg;
        /// <summary>
        /// Localized text shown when loading a file raises a RobotMismatchException.
        /// </summary>
        private StringResourceComponent TXT_FileError_RobotMismatch;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Localized caption for most load failure messages in LoadFromFile.
        /// </summary>
        private StringResourceComponent TXT_LoadFailed_Caption;
        private Button btnFromController;
        private Label label1;
        private Button btnRestoreFromFile;
		private DRAVEVIO.Robotics.EPS.Controls.MechUnitListControl mechUnitListControl;
		#endregion
		
		#region Designer generated code

        /// <summary>
        /// Designer-built layout: creates the three load buttons, the label, the unit list and the
        /// open dialog, and applies localized resources to each. It wires the button Click handlers
        /// and the list's UnitSelectionChanged event, which drives all selection checks.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizSelectMechUnit));
            this.btnLoadFromFile = new System.Windows.Forms.Button();
            this.btnFromController = new System.Windows.Forms.Button();
            this.openConfigDlg = new System.Windows.Forms.OpenFileDialog();
            this.label1 = new System.Windows.Forms.Label();
            this.btnRestoreFromFile = new System.Windows.Forms.Button();
            this.mechUnitListControl = new DRAVEVIO.Robotics.EPS.Controls.MechUnitListControl();
            this.TXT_FileError_RobotMismatch = new DRAVEVIO.Robotics.EPS.Components.StringResourceComponent(this.components);
            this.TXT_LoadFailed_Caption = new DRAVEVIO.Robotics.EPS.Components.StringResourceComponent(this.components);
            this.SuspendLayout();
            // 
            // btnLoadFromFile
            // 
            resources.ApplyResources(this.btnLoadFromFile, "btnLoadFromFile");
            this.btnLoadFromFile.Name = "btnLoadFromFile";
            this.btnLoadFromFile.Click += new System.EventHandler(this.btnLoadFromFile_Click);
            // 
            // btnFromController
            // 
            resources.ApplyResources(this.btnFromController, "btnFromController");
            this.btnFromController.Name = "btnFromController";
            this.btnFromController.Click += new System.EventHandler(this.btnFromController_Click);
            // 
            // openConfigDlg
            // 
            this.openConfigDlg.DefaultExt = "xml";
            this.openConfigDlg.FileName = "EPS_User";
            resources.ApplyResources(this.openConfigDlg, "openConfigDlg");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnRestoreFromFile
            // 
            resources.ApplyResources(this.btnRestoreFromFile, "btnRestoreFromFile");
            this.btnRestoreFromFile.Name = "btnRestoreFromFile";
            this.btnRestoreFromFile.Click += new System.EventHandler(this.btnRestoreFromFile_Click);
            // 
            // mechUnitListControl
            // 
            resources.ApplyResources(this.mechUnitListControl, "mechUnitListControl");
            this.mechUnitListControl.Name = "mechUnitListControl";
            this.mechUnitListControl.UnitSelectionChanged += new System.ComponentModel.CancelEventHandler(this.mechUnitListControl_UnitSelectionChanged);
            // 
            // TXT_FileError_RobotMismatch
            // 
            resources.ApplyResources(this.TXT_FileError_RobotMismatch, "TXT_FileError_RobotMismatch");
            // 
            // TXT_LoadFailed_Caption
            // 
            resources.ApplyResources(this.TXT_LoadFailed_Caption, "TXT_LoadFailed_Caption");
            // 
            // WizSelectMechUnit
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnRestoreFromFile);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.mechUnitListControl);
            this.Controls.Add(this.btnFromController);
            this.Controls.Add(this.btnLoadFromFile);
            this.Name = "WizSelectMechUnit";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		#endregion
		
		#region Constructor
		/// <summary>
		/// Sets the localized page header and description and keeps the DataManager for all later
		/// steps.
		/// </summary>
		public WizSelectMechUnit(EPS.Base.DataManager dataMng)
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			Header = EPS_Wizard.Properties.Resources.WizSelectMechUnit_Header;
			Description = EPS_Wizard.Properties.Resources.WizSelectMechUnit_Description;
			// Keep a ref to the DataManager
			if(dataMng!=null)
			{
                _data = dataMng;
			}
			// Created here so the Clear calls in OnActivate and UpdateSelectedRobot never meet a
			// null robot.
			selectedRobot = new EPSBasicMechRobot();

		}
		#endregion
		
        /// <summary>
        /// Returns true unconditionally; in this page Next is really driven through the NextButton
        /// property and MechSelectionValid.
        /// </summary>
        public override bool EnableNext()
        {
            return true;
        }

        /// <summary>
        /// Cancel is always allowed; OnCancel defers to the base page.
        /// </summary>
        public override bool EnableCancel()
        {
            return true;
        }


        /// <summary>
        /// Runs each time the page is shown. It locks navigation and the load buttons, empties the
        /// list and the selection, checks that data and controller exist, resets the configuration
        /// to defaults, and then reloads the unit list from the controller.
        /// </summary>
        public override void OnActivate()
		{
			// Next and Back start off, so an early return for missing data or controller leaves
			// the user with no way to move on.
			NextButton = false;
			BackButton = false;

            //disable load button since robot is not selected
            btnLoadFromFile.Enabled = false;
            btnFromController.Enabled = false;
            btnRestoreFromFile.Enabled = false;
            // Both the visible list and selectedRobot's single units are emptied, so no unit from
            // an earlier visit survives.
            mechUnitListControl.Clear();
            selectedRobot.MechSingleUnits.Clear();
	        // Without a DataManager nothing below can work, so only the internal error message is
	        // shown.
	        if (_data == null)
	        {
		        MessageBox.Show(this, EPS_Wizard.Properties.Resources.TXT_DataError, EPS_Wizard.Properties.Resources.TXT_InternalErrorCaption);
		        return;
	        }
	        // Without a controller there are no units to list; Back also stays disabled in this
	        // case.
	        if(_data.Controller == null)
			{
				MessageBox.Show(this,EPS_Wizard.Properties.Resources.WizSelectMechUnit_ControllerFailed, 
					EPS_Wizard.Properties.Resources.WizSelectMechUnit_SelMechUnitCaption,
					MessageBoxButtons.OK, 
					MessageBoxIcon.Error);
				return ;
			}

            // Back is allowed only once data and controller are known to exist.
            BackButton = true;

            WizardCursor = Cursors.WaitCursor;
            mechUnitListControl.Cursor = Cursors.WaitCursor;

            // The list may have been locked by a successful LoadFromFile on an earlier visit; it
            // is unlocked here.
            mechUnitListControl.Enabled = true;

            // The load buttons depend on the safety grant here, but are disabled again below until
            // a unit is selected; after that MechSelectionValid sets them from the selection and
            // the grant.
            if (_data.SafetyGrantOk)
            {
                btnLoadFromFile.Enabled = true;
                btnFromController.Enabled = true;
                btnRestoreFromFile.Enabled = true;
            }
            else
            {
                btnLoadFromFile.Enabled = false;
                btnFromController.Enabled = false;
                btnRestoreFromFile.Enabled = false;
            }

            // Set new default values that where defined in the DataManager
            _data.DownloadMotorCalibrationData = false;
            // Clears the data left by any earlier run: joint range value sets, OSRs, single units,
            // robot joint limits, motor calibration and sync positions. It also puts the
            // sync-check settings back to their fixed defaults.
            _data.BasicEPSConfigData.MonitoringData.JointRangeMonitor.ValueSets.Clear();
            // Clear old file by setting to new default values.
            _data.BasicEPSConfigData.OSRData.OSRs.Clear();
            _data.BasicEPSConfigData.MechUnitData.MechSingleUnits.Clear();
            _data.BasicEPSConfigData.MechUnitData.MechRobotUnit.RobotJointLimits.JointLimits.Clear();
            _data.MotorCalibData = new Motor(7);
            _data.BasicEPSConfigData.SyncCheckData.SyncPositions.Clear();
            _data.BasicEPSConfigData.SyncCheckData.Cycle = 12;
            _data.BasicEPSConfigData.SyncCheckData.DualChannel = false;
            _data.BasicEPSConfigData.SyncCheckData.SwSynchronize = false;
            _data.BasicEPSConfigData.SyncCheckData.PreWarning = 1;
            _data.BasicEPSConfigData.SyncCheckData.WarningOnly = false;

            // Disable NextButton again, the possible mech unit selection
            // must be made before next button is pressed.
            NextButton = false;
            // The buttons stay off after the unit list is loaded; the next selection event enables
            // them through MechSelectionValid.
            btnLoadFromFile.Enabled = false;
            btnFromController.Enabled = false;
            btnRestoreFromFile.Enabled = false;

            // Fills the list; errors inside show their own messages and leave Next disabled.
            GetMechanicalUnitInfo();

            WizardCursor = Cursors.Default;
            mechUnitListControl.Cursor = Cursors.Default;
            // Moves the keyboard focus to the first tab stop in this page.
            SelectNextControl(this, true, true, true, true);
		}

		/// <summary>
		/// Rebuilds selectedRobot from the list and writes it into the configuration before the
		/// page is left. If there is neither a robot axis nor a single unit, for example with
		/// nothing selected (NoOfAxis 0, no singles), it returns this page's own name so the wizard
		/// stays here; otherwise the base class picks the next page.
		/// </summary>
		public override string OnNext()
		{
			WizardCursor = Cursors.WaitCursor;
			mechUnitListControl.Cursor = Cursors.WaitCursor;
			// Update selected robot before going forward or backwards,
			// Selected robot is needed when writing or reading the
			// file or when generating new data
			UpdateSelectedRobot();

			// Creates global, robot and single-axis data; the single-axis step may open one dialog
			// per axis.
			CreateConfiguration();
			// Lets the DataManager react to the new unit selection before the axis check below.
			_data.OnMechUnitSelectionChanged();

			WizardCursor = Cursors.Default;
			mechUnitListControl.Cursor = Cursors.Default;

			if (_data.BasicEPSConfigData.MechUnitData.MechRobotUnit.NoOfAxis == 0 && _data.BasicEPSConfigData.MechUnitData.MechSingleUnits.Count == 0)
				// Stop here
				return "WizSelectMechUnit";
			else
				return base.OnNext();
		}

		public override bool OnCancel()
		{
				return base.OnCancel();
		}

		#region Private methods

        /// <summary>
        /// Reads the controller's mechanical units, filters them, and builds one list control per
        /// unit with its independent axis looked up in the configuration database. A missing
        /// controller shows an error and disables navigation.
        /// </summary>
        private void GetMechanicalUnitInfo()
		{
            Controller controller = _data.Controller;
			if(controller == null)
			{
				MessageBox.Show(this,EPS_Wizard.Properties.Resources.WizSelectMechUnit_ControllerFailed, 
					EPS_Wizard.Properties.Resources.WizSelectMechUnit_SelMechUnitCaption,
					MessageBoxButtons.OK, 
					MessageBoxIcon.Error);
				NextButton = false;
				BackButton = false;
				return ;
			}

			
            ArrayList mechUnits = null;
			try
			{
				// If reading the units throws, mechUnits stays null; the error is shown, Next is
				// turned off and the list is left empty.
				mechUnits = FilterMechanicalUnits(controller.MotionSystem.MechanicalUnits);
			}
			catch(Exception caughtExc)
			{
				MessageBox.Show(this,EPS_Wizard.Properties.Resources.WizSelectMechUnit_GetMechUnitsFailed + "\r\n" + caughtExc.Message,
					EPS_Wizard.Properties.Resources.WizSelectMechUnit_SelMechUnitCaption,
					MessageBoxButtons.OK, 
					MessageBoxIcon.Error);
				NextButton = false;
			}
            try
            {
                ArrayList mechUnitControls = new ArrayList();
                if (mechUnits != null)
                {
                    foreach (MechanicalUnit mechUnit in mechUnits)
                    {

                        // Only units that name a robot in the configuration get an independent
                        // axis; other units keep None.
                        IndependentAxisType independentAxis = IndependentAxisType.None;
                        ConfigurationDatabase configdb = controller.Configuration;
                        string robot = configdb.Read("MOC", "MECHANICAL_UNIT", mechUnit.Name, "use_robot");
                        if (!String.IsNullOrEmpty(robot))
                        {
                            // The arms behind use_joint_3 and use_joint_5 decide whether Axis_4 or
                            // Axis_6 is reported as independent.
                            string joint4 = configdb.Read("MOC", "ROBOT", robot, "use_joint_3");
                            string joint6 = configdb.Read("MOC", "ROBOT", robot, "use_joint_5");
                            string arm4 = EPSHelper.GetArmName(controller, joint4);
                            string arm6 = EPSHelper.GetArmName(controller, joint6);
                            string arm4Independent = configdb.Read("MOC", "ARM", arm4, "independent_joint_on");
                            string arm6Independent = configdb.Read("MOC", "ARM", arm6, "independent_joint_on");
                            if (arm4Independent.Equals("TRUE"))
                            {
                                independentAxis = IndependentAxisType.Axis_4;
                            }
                            // Checked after Axis_4, so when both arms report "TRUE" the result is
                            // Axis_6.
                            if (arm6Independent.Equals("TRUE"))
                            {
                                independentAxis = IndependentAxisType.Axis_6;
                            }
                        }
                        MechUnitControl mechUnitCtrl = new MechUnitControl();
                        mechUnitCtrl.SetUnit(mechUnit, independentAxis);
                        mechUnitControls.Add(mechUnitCtrl);
                    }
                    mechUnitListControl.AddMechUnitControls(mechUnitControls);
                }
            }
            catch
            {
                mechUnitListControl.AddRange(mechUnits);
            }
		}

        /// <summary>
        /// Keeps every robot, and keeps a single axis only when its measurement channel link is 1.
        /// Other unit types are dropped. If reading the link throws, the default of 1 keeps the
        /// axis; a single axis reporting link 2 is left out.
        /// </summary>
        private System.Collections.ArrayList FilterMechanicalUnits(MechanicalUnitCollection units)
		{
			ArrayList filteredUnits = new ArrayList();
			foreach(MechanicalUnit unit in units)
			{
				if(unit.Type == MechanicalUnitType.Robot)
				{
					filteredUnits.Add(unit);
				}
				else if(unit.Type == MechanicalUnitType.SingleAxis)
				{
					int link = 1;
					try
					{
						link = _data.IRC5Controller.GetSingleAxisMeasurementChannelLink(unit.Name);
					}
					catch
					{

					}
					if(link == 1)
					{
						filteredUnits.Add(unit);
					}

				}
			}


			return filteredUnits;
		}

		/// <summary>
		/// Every selection change in the list is checked again.
		/// </summary>
		private void mechUnitListControl_UnitSelectionChanged(object sender, System.ComponentModel.CancelEventArgs e)
		{
			CheckSelection();
		}

		/// <summary>
		/// Counts the axes of all selected units and notes whether a robot or a single axis is
		/// among them. Example: a 6-axis robot and a 1-axis single give 7 axes, robotFound and
		/// validUnit both true. It then limits the remaining choices, sets Next and the load
		/// buttons, and rebuilds selectedRobot.
		/// </summary>
		private void CheckSelection()
		{
			int nrOfSelectedAxes = 0;
			bool robotFound = false;
			bool validUnit =false;
			foreach(int index in mechUnitListControl.SelectedUnits)
			{
				nrOfSelectedAxes += mechUnitListControl.GetNumberOfAxis(index);

				if(mechUnitListControl.GetUnitType(index) == MechanicalUnitType.Robot)
				{
					robotFound = true;
				}
				else
				{
					if(mechUnitListControl.GetUnitType(index) == MechanicalUnitType.SingleAxis)
					{
						validUnit = true;
					}
				}
			}

			DisableInvalidSelections(nrOfSelectedAxes,robotFound);

			// The selection is valid when at least one robot or single axis is chosen; other unit
			// types alone do not count.
			MechSelectionValid = robotFound || validUnit;
			UpdateSelectedRobot();
		}

		/// <summary>
		/// Enables or disables every unit that is not selected. Units of type HigherAxisCtrl are
		/// never selectable, a second robot is blocked once one is chosen, and any unit that would
		/// push the total above 7 axes is blocked. Example: with a 6-axis robot chosen, a 1-axis
		/// unit gives 7 and stays enabled, a 2-axis unit gives 8 and is disabled. Units are
		/// re-enabled as soon as the limits allow again.
		/// </summary>
		private void DisableInvalidSelections(int nrOfSelectedAxes, bool robotFound)
		{
			foreach (int index in mechUnitListControl.DeselectedUnits)
			{
				bool enable = true;

				if (mechUnitListControl.GetUnitType(index) == MechanicalUnitType.HigherAxisCtrl)
					enable = false;
				else
				{
					if (robotFound && mechUnitListControl.GetUnitType(index) == MechanicalUnitType.Robot)
						enable = false;
					else
					{
						if (mechUnitListControl.GetNumberOfAxis(index) + nrOfSelectedAxes > 7)
							enable = false;
					}
				}

				mechUnitListControl.SetUnitEnabled(index, enable);
			}
		}
		/// <summary>
		/// Rebuilds selectedRobot from the current list selection. The robot entry sets name, axis
		/// count, independent axis and model; each single axis adds one EPSBasicMechSingle. With no
		/// robot selected, Name stays empty and NoOfAxis stays 0, which later marks a single-only
		/// system.
		/// </summary>
		private void UpdateSelectedRobot()
		{
            selectedRobot.MechSingleUnits.Clear();
			selectedRobot.Name = "";
			selectedRobot.NoOfAxis = 0;
			selectedRobot.IndependentAxis = IndependentAxisType.None;

			foreach(int index in mechUnitListControl.SelectedUnits)
			{
				if(mechUnitListControl.GetUnitType(index) == MechanicalUnitType.Robot)
				{
					selectedRobot.Name = mechUnitListControl.GetUnitName(index);
					selectedRobot.NoOfAxis = mechUnitListControl.GetNumberOfAxis(index);
					selectedRobot.IndependentAxis = mechUnitListControl.GetIndependentAxis(index);
                    // Only the model string "IRB640" maps to IRBPalletizer; every other robot
                    // model maps to IRBOther.
                    if (mechUnitListControl.GetUnit(index).Model == "IRB640")
                        selectedRobot.Model = IRBType.IRBPalletizer;
                    else
                        selectedRobot.Model = IRBType.IRBOther;

				}
				else if(mechUnitListControl.GetUnitType(index) == MechanicalUnitType.SingleAxis)
				{
                    EPSBasicMechSingle single = new EPSBasicMechSingle(
						mechUnitListControl.GetUnitName(index),
						mechUnitListControl.GetNumberOfAxis(index),
						mechUnitListControl.GetIndependentAxis(index));

					selectedRobot.MechSingleUnits.Add(single);
					 selectedRobot.Model = IRBType.IRBOther;
				}
			}

			// The free joint id is asked for after all singles are added, and every single unit
			// gets this same id.
			int jointId = selectedRobot.GetFreeJointId();

            foreach (EPSBasicMechSingle single in selectedRobot.MechSingleUnits)
			{
				single.JointID = jointId;
			}
		}

		/// <summary>
		/// After a file is loaded, pushes its independent axis values back into the list so the
		/// display matches the loaded data. Every selected single axis gets the value of the first
		/// loaded single unit; if the file holds none, the index throws and LoadFromFile reports a
		/// load failure.
		/// </summary>
		protected void UpdateMechUnitsIndependentAxis()
		{
			foreach(int index in mechUnitListControl.SelectedUnits)
			{
				if(mechUnitListControl.GetUnitType(index) == MechanicalUnitType.Robot)
				{
					mechUnitListControl.SetIndependentAxis(index,_data.BasicEPSConfigData.MechUnitData.MechRobotUnit.IndependentAxis );
				}
				else if(mechUnitListControl.GetUnitType(index) == MechanicalUnitType.SingleAxis)
				{
					mechUnitListControl.SetIndependentAxis(index,_data.BasicEPSConfigData.MechUnitData.MechSingleUnits[0].IndependentAxis);
				}
			}
		}

		#region File generation and handling

		/// <summary>
		/// Order matters: global data first, then the robot part (which also clears old joint
		/// limits), and single axes only when at least one is selected.
		/// </summary>
		private void CreateConfiguration()
		{
				GenerateGlobalEPSData();

				GenerateRobotEPSData();

                if (selectedRobot.MechSingleUnits.Count > 0)
				{
				    GenerateSingleEPSData();
				}
		}

		/// <summary>
		/// Stamps the header of the configuration: fixed hardware version, Basic type, user,
		/// controller name and the current local time. The time uses two spaces between date and
		/// time, and overrides are switched off.
		/// </summary>
		private void GenerateGlobalEPSData()
		{
				_data.BasicEPSConfigData.HWVersion = "1.0.0";
				_data.BasicEPSConfigData.Type = EPSType.Basic;
            _data.BasicEPSConfigData.UserID = _data.UserName;
            _data.BasicEPSConfigData.ControllerID = _data.Controller.Name;
            _data.BasicEPSConfigData.Date = DateTime.Now.ToString("yyyy-MM-dd  HH:mm:ss");

             _data.BasicEPSConfigData.OverrideData.Allowed = false;
		}

        /// <summary>
        /// Copies the selected robot into the configuration, then reads the robot serial number and
        /// joint limits from the controller. Limits are cleared and the serial number is blanked
        /// first, so a failed read never leaves old values behind.
        /// </summary>
        private void GenerateRobotEPSData() 
		{
            _data.BasicEPSConfigData.MechUnitData.MechRobotUnit.Name = selectedRobot.Name;
            _data.BasicEPSConfigData.MechUnitData.MechRobotUnit.NoOfAxis = selectedRobot.NoOfAxis;
            _data.BasicEPSConfigData.MechUnitData.MechRobotUnit.IndependentAxis = selectedRobot.IndependentAxis;
            _data.BasicEPSConfigData.MechUnitData.MechRobotUnit.Model = selectedRobot.Model;
            _data.BasicEPSConfigData.MechUnitData.MechRobotUnit.RobotJointLimits.JointLimits.Clear();
            _data.BasicEPSConfigData.MechUnitData.MechRobotUnit.RobotSerialNumber = new RobotSerialNumber("","");

            // NoOfAxis is 0 when UpdateSelectedRobot found no robot in the selection.
            if (selectedRobot.NoOfAxis == 0) 
			{
                // No robot selected (it is a single system), so no joint limits
				// or serial number are read from the configuration database
				return;
			}

            Controller controller = _data.Controller;
			if(controller == null)
			{
				MessageBox.Show(this,EPS_Wizard.Properties.Resources.WizSelectMechUnit_ControllerFailed, 
					EPS_Wizard.Properties.Resources.WizSelectMechUnit_SelMechUnitCaption,
					MessageBoxButtons.OK, 
					MessageBoxIcon.Error);
				return ;
			}

            try
            {
                // A failed serial number read is reported as information only and keeps the blank
                // serial number.
                RobotSerialNumber robSerNo = selectedRobot.GetRobotSerialNumber(controller);
                _data.BasicEPSConfigData.MechUnitData.MechRobotUnit.RobotSerialNumber = robSerNo;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizSelectMechUnit_RobSerNoFailed + "\r\n" + ex.Message,
                    EPS_Wizard.Properties.Resources.TXT_ConfigCaption, 
					MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            try
            {
                RobotJointLimitCollection limits = selectedRobot.GetRobotJointLimits(controller);
                _data.BasicEPSConfigData.MechUnitData.MechRobotUnit.RobotJointLimits.JointLimits = limits;
            }
            catch (Exception ex)
            {
                // When the limits cannot be read, each robot axis gets an upper bound of PI and a
                // lower bound of -PI with the flag false. Example: a 6-axis robot gets six
                // entries, ids 1 to 6.
                RobotJointLimitCollection fallbackLimits = new RobotJointLimitCollection();
                for (int i = 1; i <= selectedRobot.NoOfAxis; i++)
                {
                    fallbackLimits.Add(new RobotJointLimit(i, ((float) System.Math.PI), ((float) -System.Math.PI), false));
                }
                _data.BasicEPSConfigData.MechUnitData.MechRobotUnit.RobotJointLimits.JointLimits = fallbackLimits;
                MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizSelectMechUnit_RobJointsFailed + "\r\n" + ex.Message,
                    EPS_Wizard.Properties.Resources.TXT_ConfigCaption, 
					MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
		}

        /// <summary>
        /// For each selected single axis: builds its joint and limit data from the controller,
        /// checks the limits against the arm's bounds, merges values from an earlier entry of the
        /// same name, stores it, and shows the results in a modal dialog. Axes whose measurement
        /// link is not 1 are skipped after a warning.
        /// </summary>
        private void GenerateSingleEPSData()
		{
            for (int i = 0; i < selectedRobot.MechSingleUnits.Count; i++)
             {
                 EPSBasicMechSingle single = selectedRobot.MechSingleUnits[i];
                 MechSingle selectedSingle = CreateMechSingle(single, single.JointID);
                 if (selectedSingle != null)
                 {
                     // The Valid flags are read before the merge below, so the dialog reports what
                     // the controller read really gave.
                     bool transmissionReadBackOk = selectedSingle.SingleJoints[0].Transmission.Valid; 
                     bool jointLimitReadBackOk = selectedSingle.SingleJointLimits.SingleJointLimits[0].Valid;
                     bool measurementChannelReadBackOk = selectedSingle.SingleJoints[0].MeasurementChannel.Valid;
                     bool jointLimitAdjusted = false;

                     try
                     {
                         // getJointBounds stores the arm's minimum and maximum in _data, and
                         // AdjustJointLimit reports whether the configured bounds fall outside
                         // them. If any read or parse throws, the legacy check clamps the limit
                         // against the values stored in _data.
                         getJointBounds(selectedSingle.SingleJoints[0], single, selectedSingle.SingleJointLimits.SingleJointLimits[0].RotatingMove);
                         jointLimitAdjusted = AdjustJointLimit(selectedSingle.SingleJoints[0],single);
                     }
                     catch
                     {
                         jointLimitAdjusted = AdjustJointLimitLegacy(selectedSingle.SingleJointLimits.SingleJointLimits[0]);
                     }

                     // Replace an existing single axis with the same name
                     MechSingle wizSingle = _data.BasicEPSConfigData.MechUnitData.MechSingleUnits.GetByName(single.Name);
                     if (wizSingle != null)
                     {
                         _data.BasicEPSConfigData.MechUnitData.MechSingleUnits.Remove(wizSingle);

                         if (!transmissionReadBackOk)
                         {
                             selectedSingle.SingleJoints[0].Transmission = wizSingle.SingleJoints[0].Transmission;
                         }

                         if (!jointLimitReadBackOk)
                         {
                             selectedSingle.SingleJointLimits.SingleJointLimits[0] = wizSingle.SingleJointLimits.SingleJointLimits[0];
                         }

                         if (!measurementChannelReadBackOk)
                         {
                             selectedSingle.SingleJoints[0].MeasurementChannel = wizSingle.SingleJoints[0].MeasurementChannel;
                         }

                         selectedSingle.SingleJoints[0].CommutationOffset = wizSingle.SingleJoints[0].CommutationOffset;

                         // Use current settings
                         selectedSingle.SingleJoints[0].ServoDelay = wizSingle.SingleJoints[0].ServoDelay;
                         selectedSingle.SingleJoints[0].ServoLag = wizSingle.SingleJoints[0].ServoLag;
                     }

                     _data.BasicEPSConfigData.MechUnitData.MechSingleUnits.Add(selectedSingle);

                     // Show configuration results
                     ExtAxisDataDlg dlg = new ExtAxisDataDlg(
                         selectedSingle.SingleJoints[0],
                         selectedSingle.SingleJointLimits.SingleJointLimits[0],
                         single,
                         _data);

                     // Each failed read-back is flagged so the dialog can show it.
                     dlg.TransmissionReadbackFailed = !transmissionReadBackOk;
                     dlg.MeasurementChannelReadbackFailed = !measurementChannelReadBackOk;
                     dlg.JointLimitReadbackFailed = !jointLimitReadBackOk;
                     // The adjusted flag is passed only when the limit came from the controller;
                     // default limits are not described as adjusted.
                     if (jointLimitReadBackOk)
                     {
                         dlg.JointLimitsAdjusted = jointLimitAdjusted;
                     }

                     dlg.ShowDialog(this);
                 }
             }
  		}

        // Adjust joint limit if most extreme allowed for this system does not allow desired values
        public bool AdjustJointLimit(SingleJoint singleJoint, EPSBasicMechSingle selectedSingle)
        {
            Controller controller = _data.Controller; 
            ConfigurationDatabase configdb = controller.Configuration;

            string singleName = configdb.Read("MOC", "MECHANICAL_UNIT", selectedSingle.Name, "use_single_0");
            string jointName = configdb.Read("MOC", "SINGLE", singleName, "use_joint");
            string armName = EPSHelper.GetArmName(controller, jointName);

            string LowerJointBoundAxis = configdb.Read("MOC", "ARM", armName, "lower_joint_bound");
            string UpperJointBoundAxis = configdb.Read("MOC", "ARM", armName, "upper_joint_bound");
            string LowerJointBoundMin = configdb.Read("MOC", "ARM", armName, "lower_joint_bound_min");
            string UpperJointBoundMax = configdb.Read("MOC", "ARM", armName, "upper_joint_bound_max");

            if(!(float.Parse(UpperJointBoundAxis, CultureInfo.InvariantCulture.NumberFormat) >=
            float.Parse(LowerJointBoundAxis, CultureInfo.InvariantCulture.NumberFormat)) //sanity check
            || checkBoundLimits(LowerJointBoundAxis, UpperJointBoundAxis, LowerJointBoundMin, UpperJointBoundMax))
                return true;

            return false;
        }

        /// <summary>
        /// Returns false only when upper is at most max and lower at least min. Example: lower -1,
        /// upper 4, min -2, max 5 gives false; upper 6 would give true.
        /// </summary>
        private bool checkBoundLimits(string lowerBound, string upperBound, string minBound, string maxBound)
        {
            if (float.Parse(upperBound, CultureInfo.InvariantCulture.NumberFormat) <= float.Parse(maxBound, CultureInfo.InvariantCulture.NumberFormat)
             && float.Parse(lowerBound, CultureInfo.InvariantCulture.NumberFormat) >= float.Parse(minBound, CultureInfo.InvariantCulture.NumberFormat))
                return false;
            
            return true;
        }
        /// <summary>
        /// Reads the arm's lower_joint_bound_min and upper_joint_bound_max and stores them in
        /// _data.MinJointValue and MaxJointValue. For a rotating axis they are turned from radians
        /// into degrees, e.g. -3.1416 becomes about -180; linear values are stored as read.
        /// </summary>
        private void getJointBounds(SingleJoint singleJoint, EPSBasicMechSingle selectedSingle, bool rotMove)
        {
            Controller controller = _data.Controller;
            ConfigurationDatabase configdb = controller.Configuration;

            string singleName = configdb.Read("MOC", "MECHANICAL_UNIT", selectedSingle.Name, "use_single_0");
            string jointName = configdb.Read("MOC", "SINGLE", singleName, "use_joint");
            string armName = EPSHelper.GetArmName(controller, jointName);


            string lowerJointBoundMin = configdb.Read("MOC", "ARM", armName, "lower_joint_bound_min");
            string upperJointBoundMax = configdb.Read("MOC", "ARM", armName, "upper_joint_bound_max");
                   
            if (rotMove){  //convert radians to degrees
                _data.MinJointValue = (float)(float.Parse(lowerJointBoundMin, CultureInfo.InvariantCulture.NumberFormat) * 180 / System.Math.PI);
                _data.MaxJointValue = (float)(float.Parse(upperJointBoundMax, CultureInfo.InvariantCulture.NumberFormat) * 180 / System.Math.PI);
            }
            else{
                _data.MinJointValue = float.Parse(lowerJointBoundMin, CultureInfo.InvariantCulture.NumberFormat);
                _data.MaxJointValue = float.Parse(upperJointBoundMax, CultureInfo.InvariantCulture.NumberFormat);
            }
        } 

        /// <summary>
        /// Builds the MechSingle data for one single axis from the controller. As a side effect it
        /// sets single.SingleType from the transmission: FREE_ROT when rotating, TRACK otherwise.
        /// It returns null after a warning when the measurement link is not 1, so the caller skips
        /// that axis.
        /// </summary>
        protected MechSingle CreateMechSingle(EPSBasicMechSingle single, int jointId)
        {
            SingleJoint singleJoint = CreateSingleJoint(single, jointId);

            if (singleJoint.Transmission.RotatingMove)
                single.SingleType = MechSingleType.FREE_ROT;
            else   
                single.SingleType = MechSingleType.TRACK;

            SingleJointLimit singleJointLimit = CreateSingleJointLimit(single, jointId, singleJoint);

            if (singleJoint.MeasurementChannel.Link != 1)
            {
                MessageBox.Show(this, String.Format(EPS_Wizard.Properties.Resources.TXT_MeasureLink, single.Name, singleJoint.MeasurementChannel.Link),
                    EPS_Wizard.Properties.Resources.TXT_ConfigCaption, 
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            //Create a single axis in the WizardData
            MechSingle wizardData = new MechSingle(single.Name, single.SingleType, single.NoOfAxis, single.IndependentAxis);
            wizardData.SingleJoints.Add(singleJoint);
            wizardData.SingleJointLimits.SingleJointLimits.Add(singleJointLimit);
            return wizardData;
        }

        /// <summary>
        /// Clamps a limit in place against _data.MinJointValue and MaxJointValue and reports
        /// whether anything changed. A rotating limit is turned into rounded degrees for the test;
        /// example: -7 rad gives -401 degrees, which is below a minimum of -360, so the lower bound
        /// is replaced by the fixed value. A linear limit is clamped straight to the stored value,
        /// e.g. lower -40 with a minimum of -30 becomes -30.
        /// </summary>
        private bool AdjustJointLimitLegacy(SingleJointLimit singleJointLimit) //Keep "legacy" joint limit adjustment
        {
            bool jointLimitAdjusted = false;
            if (singleJointLimit.RotatingMove)
            {
                // Convert to rotating movement format
                float lowerBound = (float)System.Math.Round(singleJointLimit.LowerBound * 180 / System.Math.PI);
                float upperBound = (float)System.Math.Round(singleJointLimit.UpperBound * 180 / System.Math.PI);

                if (lowerBound < _data.MinJointValue)
                {
                    // Most extreme allowed lower bound
                    singleJointLimit.LowerBound = -571.892f; 
                    jointLimitAdjusted = true;
                }
                if (upperBound > _data.MaxJointValue)
                {
                    // Most extreme allowed upper bound
                    singleJointLimit.UpperBound = 571.892f; 
                    jointLimitAdjusted = true;
                }
            }
            else //Track axis, keep limits, no rounding 
            {
                if (singleJointLimit.LowerBound < _data.MinJointValue)
                {
                    singleJointLimit.LowerBound = _data.MinJointValue;
                    jointLimitAdjusted = true;
                }
                if (singleJointLimit.UpperBound > _data.MaxJointValue)
                {
                    singleJointLimit.UpperBound = _data.MaxJointValue;
                    jointLimitAdjusted = true;
                }
            }
            return jointLimitAdjusted;
        }

        
        /// <summary>
        /// Reads the joint limit only when the transmission was read; otherwise, or if the read
        /// throws, it uses fixed defaults marked Valid false. The defaults are plus and minus two
        /// PI for a rotating axis and a fixed span for a linear one.
        /// </summary>
        private SingleJointLimit CreateSingleJointLimit(EPSBasicMechSingle single, int jointId, SingleJoint singleJoint )
		{
			SingleJointLimit singleJointLimit = null;
			try
			{
				if(singleJoint.Transmission.Valid)
				{
					singleJointLimit = single.GetJointLimit(_data.Controller);
					singleJointLimit.JointID = jointId;
                    singleJointLimit.Valid = true;
				}
			}
			catch
			{
            }
			if(singleJointLimit == null)
			{
                if(singleJoint.Transmission.RotatingMove)
                    singleJointLimit = new SingleJointLimit(
                        jointId,
                        (float)System.Math.PI * 2,
                        -(float)System.Math.PI * 2,
                        true);
                else
                    singleJointLimit = new SingleJointLimit(
                        jointId,
                        32,
                        -32,
                        false);
				singleJointLimit.Valid = false;
			}
			// Logical axis and rotating flag always come from the joint, whatever the controller
			// read returned.
			singleJointLimit.LogicalAxis = singleJoint.LogicalAxis;
			singleJointLimit.RotatingMove = singleJoint.Transmission.RotatingMove;

			return singleJointLimit;
		}

		/// <summary>
		/// Builds a single joint from the controller, with each read wrapped separately. A failed
		/// transmission or measurement channel read gets fixed default values marked Valid false,
		/// and a failed logical axis read gives -1. A failed commutation offset read keeps whatever
		/// the new joint starts with.
		/// </summary>
		private SingleJoint CreateSingleJoint(EPSBasicMechSingle single, int jointId)
		{
			SingleJoint singleJoint = new SingleJoint();
			singleJoint.JointID = jointId;
			try
			{
				singleJoint.Transmission = single.GetTransmission(_data.Controller);
				singleJoint.Transmission.Valid = true;
			}
			catch
			{
				singleJoint.Transmission = new Transmission(182.731f, false);
				singleJoint.Transmission.Valid = false;
			}

            //the servolag and servodelay keep current EPSMechUnitWizard behaviour, otherwise conversions are imprecise using current configuration
            singleJoint.ServoDelay = single.ComputeServoDelay();   
			singleJoint.ServoLag = single.ComputeServoLag();
			
			try
			{
				singleJoint.LogicalAxis = single.GetLogicalAxis(_data.Controller);
			}
			catch
			{
				singleJoint.LogicalAxis = -1;
			}
			
			try
			{
				singleJoint.MeasurementChannel = single.GetMeasurementChannel(_data.Controller);
				singleJoint.MeasurementChannel.Valid = true;
			}
			catch
			{
				singleJoint.MeasurementChannel = new MeasurementChannel("DSQC313",7,1,1);
				singleJoint.MeasurementChannel.Valid = false;
			}
			try
			{
				singleJoint.CommutationOffset = single.GetCommutationOffset(_data.Controller);
			}
			catch {
            }

			return singleJoint;
		}
        /// <summary>
        /// Shows the axis dialog for the first selected single axis, using the first single unit
        /// already in the configuration data. Both lists must hold at least one entry.
        /// </summary>
        private void GenerateSingleFromPreloadedData()
        {
            EPSBasicMechSingle single = selectedRobot.MechSingleUnits[0];
            SingleJoint singleJoint = _data.BasicEPSConfigData.MechUnitData.MechSingleUnits[0].SingleJoints[0];
            SingleJointLimit singleJointLimit = _data.BasicEPSConfigData.MechUnitData.MechSingleUnits[0].SingleJointLimits.SingleJointLimits[0];
            EPSBasicMechSingle selectedSingle = selectedRobot.MechSingleUnits[0];
            selectedSingle.SingleType = _data.BasicEPSConfigData.MechUnitData.MechSingleUnits[0].Type;
            selectedSingle.IndependentAxis = _data.BasicEPSConfigData.MechUnitData.MechSingleUnits[0].IndependentAxis;
            ExtAxisDataDlg dlg = new ExtAxisDataDlg(singleJoint, singleJointLimit,selectedSingle, _data);
            dlg.ShowDialog(this);
        }

        #endregion
        #endregion

        /// <summary>
        /// After the user confirms the overwrite, fetches the seal file from the controller into a
        /// local temporary copy and deserializes it. It then compares its version with the current
        /// one; on a match it writes the unsealed file and loads it like a local file. Every path
        /// after a successful fetch deletes the temporary copy.
        /// </summary>
        private void btnFromController_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizSelectMechUnit_Overwrite + "\r\n" +
                                    EPS_Wizard.Properties.Resources.WizSelectMechUnit_Continue,
                                    EPS_Wizard.Properties.Resources.TXT_ConfigCaption,MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            Controller controller = _data.Controller;
            FileSystem fs = controller.FileSystem;
            // RemotePath and RemoteFileName come from the DataManager, so load, download and
            // restore all use the same controller location.
            fs.RemoteDirectory = _data.RemotePath;


            // Read from local dir using the standard name or a user defined name
            string fileDirectory = AppConfiguration.LocalAppDataDirectory;
            fs.LocalDirectory = fileDirectory;
            string localTempFile = "EPS_User.tmp";
            string localFile = "EPS_User.xml";
            string remoteFile = _data.RemoteFileName;

            BasicSealDefinition sealDefinition = null;
            FileStream oFileStream = null;
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(BasicSealDefinition));
            try
            {
                fs.GetFile(remoteFile, localTempFile, true);

            }
            catch (FileNotFoundException)
            {
                MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizSelectMechUnit_FileDoNotExist,
                                      EPS_Wizard.Properties.Resources.WizSelectMechUnit_EPSConfiguration,
                                      MessageBoxButtons.OK, MessageBoxIcon.Stop);
                NextButton = false;
                btnFromController.Enabled = false;
                return;
            }
            catch (Exception exc)
            {
                MessageBox.Show(this, exc.Message,
                                      EPS_Wizard.Properties.Resources.WizSelectMechUnit_EPSConfiguration,
                                      MessageBoxButtons.OK, MessageBoxIcon.Stop);
                NextButton = false;
                btnFromController.Enabled = false;
                return;
            }
            finally
            {
                fs = null;
            }

            try
            {
                oFileStream = new FileStream(fileDirectory + localTempFile, FileMode.Open, FileAccess.Read);
                sealDefinition = (BasicSealDefinition)xmlSerializer.Deserialize(oFileStream);
            }
            catch (Exception)
            {
                MessageBox.Show(this, String.Format(EPS_Wizard.Properties.Resources.WizSelectMechUnit_FileError, remoteFile),
                                      EPS_Wizard.Properties.Resources.WizSelectMechUnit_EPSConfiguration,
                                      MessageBoxButtons.OK, MessageBoxIcon.Stop);
                File.Delete(Path.Combine(fileDirectory, localTempFile)); //delete copied seal
                return;
            }
            finally
            {
                if (oFileStream != null)
                    oFileStream.Close();
            }

            // An empty version in the file shows the empty-version message and disables this
            // button. Any other difference shows a conflict message with the controller file's
            // version, and Next stays off.
            if (!_data.BasicEPSConfigData.ConfigVersion.Equals(sealDefinition.BasicSafetyData.ConfigVersion.ToString()))
            {
                if (sealDefinition.BasicSafetyData.ConfigVersion.Equals(""))
                {
                    MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizSelectMechUnit_VersionEmpty + "\r\n" +
                                            EPS_Wizard.Properties.Resources.WizSelectMechUnit_VersionConflictNewConfig,
                                           EPS_Wizard.Properties.Resources.WizSelectMechUnit_VersionEmptyCaption, MessageBoxButtons.OK,
                                           MessageBoxIcon.Error);
                    NextButton = false;
                    btnFromController.Enabled = false;
                }
                else
                {
                    MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizSelectMechUnit_LoadFailed + "\r\n" +
                                            EPS_Wizard.Properties.Resources.WizSelectMechUnit_VersionConflict + "\r\n" +
                                            EPS_Wizard.Properties.Resources.WizSelectMechUnit_VersionController + sealDefinition.BasicSafetyData.ConfigVersion.ToString() + "\r\n" +
                                            EPS_Wizard.Properties.Resources.WizSelectMechUnit_VersionConflictNewConfig,
                                            EPS_Wizard.Properties.Resources.WizSelectMechUnit_VersionConflictCaption, MessageBoxButtons.OK,
                                            MessageBoxIcon.Error);
                    NextButton = false;
                }
            }
            else
            {
                sealDefinition.BasicSafetyData.GenerateUnsealedFile(fileDirectory + localFile);
                LoadFromFile(fileDirectory + localFile);
            }
            File.Delete(Path.Combine(fileDirectory, localTempFile)); //delete copied seal
        }

        /// <summary>
        /// Works like the controller load, but reads the seal from the given local file. After a
        /// version match and a load it also rebuilds the robot and single-axis data from the
        /// current selection and controller, then checksums, confirms and downloads the result to
        /// the controller.
        /// </summary>
        private void convertFile(String fileName)
        {
            // Read from local dir using the standard name or a user defined name
            string fileDirectory = AppConfiguration.LocalAppDataDirectory;
            string localTempFile = "EPS_User.tmp";
            string localFile = "EPS_User.xml";

            BasicSealDefinition sealDefinition = null;
            FileStream oFileStream = null;
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(BasicSealDefinition));
            try
            {
                oFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                sealDefinition = (BasicSealDefinition)xmlSerializer.Deserialize(oFileStream);
            }
            catch (Exception)
            {
                MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizSelectMechUnit_FileError,
                    "",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                File.Delete(Path.Combine(fileDirectory, localTempFile));
                return;
            }
            finally
            {
                if (oFileStream != null)
                    oFileStream.Close();
            }

            if (!_data.BasicEPSConfigData.ConfigVersion.Equals(sealDefinition.BasicSafetyData.ConfigVersion.ToString()))
            {
                if (sealDefinition.BasicSafetyData.ConfigVersion.Equals(""))
                {
                    MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizSelectMechUnit_VersionEmpty + "\r\n" +
                                            EPS_Wizard.Properties.Resources.WizSelectMechUnit_VersionConflictNewConfig,
                       EPS_Wizard.Properties.Resources.WizSelectMechUnit_VersionEmptyCaption, MessageBoxButtons.OK,
                       MessageBoxIcon.Error);
                    NextButton = false;
                    btnFromController.Enabled = false;
                }
                else
                {
                    MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizSelectMechUnit_LoadFailed + "\r\n" +
                                            EPS_Wizard.Properties.Resources.WizSelectMechUnit_VersionConflict + "\r\n" +
                                            EPS_Wizard.Properties.Resources.WizSelectMechUnit_VersionController + sealDefinition.BasicSafetyData.ConfigVersion.ToString() + "\r\n" +
                                            EPS_Wizard.Properties.Resources.WizSelectMechUnit_VersionConflictNewConfig,
                                            EPS_Wizard.Properties.Resources.WizSelectMechUnit_VersionConflictCaption, MessageBoxButtons.OK,
                                            MessageBoxIcon.Error);
                    NextButton = false;
                }
            }
            else
            {
                sealDefinition.BasicSafetyData.GenerateUnsealedFile(fileDirectory + localFile);
                LoadFromFile(fileDirectory + localFile);
                // Rebuilding here replaces the robot and single fields from the file with
                // selectedRobot and fresh controller reads.
                GenerateRobotEPSData();

                if (selectedRobot.MechSingleUnits.Count > 0)
                {
                    GenerateSingleEPSData();
                }

                DownloadFileToController();
            }
            File.Delete(Path.Combine(fileDirectory, localTempFile)); //delete copied seal
        }


        /// <summary>
        /// Asks before overwriting the current data, then lets the user pick a file with the
        /// default EPS_User name.
        /// </summary>
        private void btnLoadFromFile_Click(object sender, EventArgs e)
		{

            if (MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizSelectMechUnit_Overwrite + "\r\n" +
                    EPS_Wizard.Properties.Resources.WizSelectMechUnit_Continue,
                    EPS_Wizard.Properties.Resources.TXT_ConfigCaption, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

			// Read from other file or local dir using the standard name or a user defined name
			if (openConfigDlg.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			LoadFromFile(openConfigDlg.FileName);
		}

		/// <summary>
		/// Loads a configuration file into the DataManager for the current selection.
		/// UpdateSelectedRobot runs first so GetDataFromFile receives the current list state. On
		/// success Next is enabled and the list is locked, so the selection cannot drift from the
		/// loaded data. Each known exception type gets its own message, and every failure turns
		/// Next off.
		/// </summary>
		private void LoadFromFile(string fileName)
		{
            WizardCursor = Cursors.WaitCursor;
			try
			{
				UpdateSelectedRobot();

				_data.GetDataFromFile(fileName,selectedRobot);

				UpdateMechUnitsIndependentAxis();

				NextButton = true;
				mechUnitListControl.Enabled = false;
			}
            catch (EPS.Base.RobotMismatchException)
			{
                MessageBox.Show(this, TXT_FileError_RobotMismatch +"\r\n" + EPS_Wizard.Properties.Resources.TXT_CorruptConfiguration,
					TXT_LoadFailed_Caption, 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				NextButton = false;
			}
            catch (EPS.Base.RobotSelectionException)
			{
				MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizSelectMechUnit_LoadFailed + "\r\n" +
                    EPS_Wizard.Properties.Resources.WizSelectMechUnit_FileError2+"\r\n"+EPS_Wizard.Properties.Resources.TXT_CorruptConfiguration,
					TXT_LoadFailed_Caption, 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				NextButton = false;
			}
            catch (EPS.Base.SystemParameterProtectedException)
			{
                MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizSelectMechUnit_LoadFailed + "\r\n" +
                  EPS_Wizard.Properties.Resources.WizSelectMechUnit_FileValidateError + "\r\n" + EPS_Wizard.Properties.Resources.TXT_CorruptConfiguration,
					TXT_LoadFailed_Caption,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				NextButton = false;
			}
            catch (EPS.Base.VersionMismatchException)
			{
                MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizSelectMechUnit_LoadFailed + "\r\n" +
                    EPS_Wizard.Properties.Resources.WizSelectMechUnit_VersionConflict+ "\r\n"+EPS_Wizard.Properties.Resources.WizSelectMechUnit_VersionConflictNewConfig,
                    EPS_Wizard.Properties.Resources.WizSelectMechUnit_VersionConflictCaption, 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				NextButton = false;
			}
			catch(Exception caughtExc)
			{
				MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizSelectMechUnit_LoadFailed + "\r\n" +
                    EPS_Wizard.Properties.Resources.WizSelectMechUnit_FileError + "\r\n" + caughtExc.Message+ "\r\n"+EPS_Wizard.Properties.Resources.TXT_CorruptConfiguration,
					TXT_LoadFailed_Caption, 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				NextButton = false;
			}

			finally
			{
				// The cursor is restored on both success and failure.
				WizardCursor = Cursors.Default;
			}


		}

		/// <summary>
		/// Next and all three load buttons are set together, the load buttons only with the safety
		/// grant; the getter reports the Next state.
		/// </summary>
		protected bool MechSelectionValid
		{
			// Example: value true with no safety grant turns Next on but keeps all three load
			// buttons off.
			set
			{
				NextButton = value;
				bool loadAllowed = value && _data.SafetyGrantOk;
				btnLoadFromFile.Enabled = loadAllowed;
                btnFromController.Enabled = loadAllowed;
                btnRestoreFromFile.Enabled = loadAllowed;
			}
			get
			{
				return NextButton;
			}
		}

        /// <summary>
        /// Takes the loaded configuration through the seal steps and downloads it. The PIN code is
        /// decrypted and the configuration copied into the seal with both checksums blank; then the
        /// checksum, file and read-back are generated, and the file is generated a second time
        /// after the read-back. The user must confirm the read-back text before the download, and
        /// each failing step stops with its own message.
        /// </summary>
        private void DownloadFileToController()
        {
            _data.BasicEPSConfigData.DeCryptPinCode();

            _data.BasicEPSSealData.BasicSafetyData = _data.BasicEPSConfigData;
            _data.BasicEPSSealData.CheckSum = "";
            _data.BasicEPSSealData.CheckSumReadBack = "";

            try
            {
                _data.BasicEPSSealData.GenerateSealCheckSum();
            }
            catch (Exception caughtExc)
            {
                MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailed1 + "\r\n" +
                    EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailed2 + "\r\n" + caughtExc.Message,
                    EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailedCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                _data.BasicEPSSealData.GenerateConfigurationFile();

                _data.BasicEPSSealData.GenerateSealReadBack();

                _data.BasicEPSSealData.GenerateConfigurationFile();
            }
            catch (Exception caughtExc)
            {
                MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizFinish_CreateFileFailed + "\r\n" +
                    EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailed2 + "\r\n" + caughtExc.Message,
                    EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailedCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string configurationText = String.Empty;
            string htmlPath = String.Empty;
            try
            {
                configurationText = _data.BasicEPSSealData.Readback(ref htmlPath);
            }
            catch (Exception caughtExc)
            {
                MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizFinish_ReadBackFailed + "\r\n" +
                    EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailed2 + "\r\n" + caughtExc.Message,
                    EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailedCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // An empty read-back is handled as a read-back failure and nothing is downloaded.
            if (configurationText != String.Empty)
            {
                DataDisplayDlg dataDisplayDlg = new DataDisplayDlg(configurationText, htmlPath);

                DialogResult confirmed = dataDisplayDlg.ShowDialog(this);
                dataDisplayDlg.Dispose();
                // Cancelling the display dialog stops before anything is sent to the controller.
                if (confirmed == DialogResult.Cancel)
                {
                    MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizFinish_NotConfirmedData + "\r\n" +
                        EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailed2,
                        EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailedCaption,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            else
            {
                MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizFinish_ReadBackFailed + "\r\n" +
                    EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailed2 + "\r\n",
                    EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailedCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The PIN code is shown only after a download that succeeded.
            if (DownloadFile())
            {
                MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizFinish_PinCodeInfo + "\r\n\r\n\t\t\t" + _data.BasicEPSSealData.BasicSafetyData.PinCode.ToString(),
                    EPS_Wizard.Properties.Resources.WizFinish_PinCodeCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

        }

        /// <summary>
        /// Sends EPS_User.tmp from the local application data directory to the controller's remote
        /// path and file name, overwriting the remote file. It returns true only when PutFile
        /// returns without an exception; both outcomes are reported to the user.
        /// </summary>
        private bool DownloadFile()
        {

            // Write as default file on current dir specified by the FileSystemManager
            // or by user defined name.
            bool downLoaded = false;
            Controller controller;

            try
            {
                controller = _data.Controller;
                FileSystem fs = controller.FileSystem;
                fs.RemoteDirectory = _data.RemotePath;
                fs.LocalDirectory = AppConfiguration.LocalAppDataDirectory;

                string localTempFile = "EPS_User.tmp";
                string remoteFile = _data.RemoteFileName;

                fs.PutFile(localTempFile, remoteFile, true);

                MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizFinish_DownloadComplete + "\r\n" + EPS_Wizard.Properties.Resources.WizFinish_WarmStart,
                    EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailedCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                downLoaded = true;
            }
            catch (Exception caughtExc)
            {
                MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizFinish_DownloadFailed + "\r\n" + caughtExc.Message,
                    EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailedCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                downLoaded = false;
            }
            return downLoaded;
        }

        /// <summary>
        /// Lets the user choose a saved seal file (second filter, name starting with "psc_user_")
        /// and reads its read-back checksum. If the checksum is not empty, the user must confirm it
        /// before the file is sent to the controller. A file with an empty checksum is closed
        /// without any message. On cancel and in the finally block the dialog goes back to the
        /// first filter and "EPS_User".
        /// </summary>
        private void btnRestoreFromFile_Click(object sender, EventArgs e)
        {
            // Read from other file or local dir using the standard name or a user defined name
            openConfigDlg.FilterIndex = 2;
            openConfigDlg.FileName = "psc_user_";
            if (openConfigDlg.ShowDialog() != DialogResult.OK)
            {
                openConfigDlg.FilterIndex = 1;
                openConfigDlg.FileName = "EPS_User";
                return;
            }

            FileStream oFileStream = null;
            BasicSealDefinition basicSealDefinition = null;
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(BasicSealDefinition));
            try
            {
                oFileStream = new FileStream(openConfigDlg.FileName, FileMode.Open, FileAccess.Read);

                basicSealDefinition = (BasicSealDefinition)xmlSerializer.Deserialize(oFileStream);

                string checkSum = basicSealDefinition.CheckSumReadBack;

                if (!checkSum.Equals(String.Empty))
                {
                    if (MessageBox.Show(EPS_Wizard.Properties.Resources.RestoreConfigNumericSignature + Environment.NewLine
                         +  Environment.NewLine + checkSum,
                     EPS_Wizard.Properties.Resources.RestoreConfigTitleNumericSignature,
                     MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // RestoreConfiguration shows its own error on failure; the success
                        // message follows only a completed write.
                        if (RestoreConfiguration(openConfigDlg.FileName))
                            MessageBox.Show(this, EPS_Wizard.Properties.Resources.WizFinish_DownloadComplete + "\r\n" + EPS_Wizard.Properties.Resources.WizFinish_WarmStart,
                            EPS_Wizard.Properties.Resources.WizFinish_ChecksumFailedCaption,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception)
            {
                // A read or parse error ends the restore with a message; the finally block still
                // resets the dialog.
                MessageBox.Show(this, String.Format(EPS_Wizard.Properties.Resources.WizSelectMechUnit_FileError, openConfigDlg.FileName),
                    EPS_Wizard.Properties.Resources.WizSelectMechUnit_EPSConfiguration, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
               openConfigDlg.FilterIndex = 1;
               openConfigDlg.FileName = "EPS_User";
               if (oFileStream != null)
                   oFileStream.Close();
            }
        }

        /// <summary>
        /// Sends the chosen local file to the controller under the DataManager's remote name. The
        /// file's directory becomes the local directory and its bare name the local file. It
        /// returns true when PutFile returns, and false after a download-failed message for any
        /// exception.
        /// </summary>
        public bool RestoreConfiguration(string safetyFile)
        {
            try
            {
                char oldSep = '\x0000';

                string localFileDirectory = Path.GetDirectoryName(safetyFile);
                string remoteFile = Path.GetFileName(safetyFile);
                remoteFile = remoteFile.Replace(Path.DirectorySeparatorChar, oldSep);
                Controller controller = _data.Controller;
                FileSystem fs = controller.FileSystem;
                fs.RemoteDirectory = _data.RemotePath;
                fs.LocalDirectory = localFileDirectory;
                string filename = _data.RemoteFileName;
                fs.PutFile(remoteFile, filename, true);
                return true;
            }
            catch(Exception)
            {
                    MessageBox.Show(EPS_Wizard.Properties.Resources.WizFinish_DownloadFailed,
                    EPS_Wizard.Properties.Resources.WizFinish_DownloadFailed, 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);
                    return false;
            }
        }

        private void mechUnitListControl_Click(object sender, EventArgs e)
        {
        }
    }

}
