using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DRAVEVIO.Robotics.EPS.Base;
using DRAVEVIO.Robotics.EPS.BasicXML;
using DRAVEVIO.Robotics.EPS.Controls;

namespace DRAVEVIO.Robotics.EPS.Forms
{
    /// <summary>
    /// Page for setting the OSR configuration.
    /// </summary>
    public class WizConfigOSR : WizardBase.PageBase
    {
        /// <summary>
        /// Tolerance for each new OSR. A preloaded OSR for the same joint replaces it.
        /// </summary>
        public const int DefaultOSRTolerance = 1;
        DRAVEVIO.Robotics.EPS.Base.DataManager dataManager;

        OSRCollection osr;
        bool mechListValid;
		
        private System.Windows.Forms.Panel pnlJoints;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.CheckBox chkSoftServo;

        // osr can be preloaded from the dataManager, flag for if one or more OSR is found
        bool preloadedOsrFound;

        
        #region constructors

        /// <summary>
        /// WizConfigOSR constructor
        /// </summary>
        public WizConfigOSR(DRAVEVIO.Robotics.EPS.Base.DataManager dataMng)
        {
            InitializeComponent();

            // Set Wizard text
            this.Header = EPS_Wizard.Properties.Resources.WizConfigOSR_Header;
            this.Description = EPS_Wizard.Properties.Resources.WizConfigOSR_Description;

            // set data manager
            dataManager = dataMng;
            // Only marks the list stale; the rebuild happens at the next OnActivate.
            dataManager.MechUnitSelectionChanged += new EventHandler(this.DataManager_MechListChanged);

            // only one JointRange is valid per axis and unit
            osr = new OSRCollection();
            // turn off OSR config from the beginning
            OSRConfigEnabled = false;
            
        }

        #endregion
        #region event handlers

        private void DataManager_MechListChanged(object sender, EventArgs args)
        {
            mechListValid = false;
        }
        public override bool EnableBack()
        {
            return true;
        }
        public override bool EnableNext()
        {
            return true;
        }
        public override string OnNext()
        {
            UpdateDataManager();
            return base.OnNext();
        }

        public override bool OnBack()
        {
            UpdateDataManager();
            return base.OnBack();
        }
        /// <summary>
        /// Update the dataMan's osr list with the new information
        /// </summary>
        private void UpdateDataManager()
        {

            // clear the old info and copy the new data
            dataManager.BasicEPSConfigData.OSRData.OSRs.Clear();

            // With the check box cleared the data manager OSR list is left empty, whatever the
            // controls show.
            if (OSRConfigEnabled)
            {
                // add new settings
                foreach (DRAVEVIO.Robotics.EPS.BasicXML.OSR pageOsr in osr)
                {
                    dataManager.BasicEPSConfigData.OSRData.OSRs.Add(new DRAVEVIO.Robotics.EPS.BasicXML.OSR(pageOsr));
                }
            }

        }
        public override void OnActivate()
        {
            if (dataManager == null)
            {
                MessageBox.Show(this, EPS_Wizard.Properties.Resources.TXT_DataError, EPS_Wizard.Properties.Resources.TXT_InternalErrorCaption);

                // prevent user from continuing...
                NextButton = false;
                BackButton = false;
                return;
            }

            // Rebuild only on first activation or after the mech unit selection changed, so edits
            // survive navigation.
            if (!mechListValid)
            {
                ClearMechList();
                CreateMechList();
                // Enabled whenever the data manager holds any OSR, even one that matches no listed
                // joint.
                if (dataManager.BasicEPSConfigData.OSRData.OSRs.Count > 0)
                {
                    OSRConfigEnabled = true;
                }
            }



            base.OnActivate();
        }
        #endregion
        #region data setup

        /// <summary>
        /// Create the list of mechunits. Check the datamanager for the mechunit and then create a MechConfigControl for each
        /// mechunit and add it to the appropriate panel
        /// </summary>
        private void CreateMechList()
        {
            // OnActivate only calls this while the flag is false, so this guard stops a second
            // build.
            if (mechListValid)
            {
                return;
            }

            mechListValid = true;

            CreateRobotList();
            CreateAdditionalAxisList();

            // Set by GetPreloadedOsr when any listed joint had stored OSR data.
            if (preloadedOsrFound)
            {
                OSRConfigEnabled = true;
            }
        }

        /// <summary>
        /// Check for pre-loaded OSR and pass references through both the jointrange and the gui axis control
        /// </summary>
        /// <param name="jointId"></param>
        /// <param name="outputOsr"></param>
        private void GetPreloadedOsr(int jointId, DRAVEVIO.Robotics.EPS.BasicXML.OSR outputOsr)
        {
            // A null result leaves the default limits and tolerance from the joint limit.
            DRAVEVIO.Robotics.EPS.BasicXML.OSR existingOsr = dataManager.BasicEPSConfigData.OSRData.OSRs.GetByJointId(jointId);

            // if one exists we copy the values
            if (existingOsr != null)
            {
                outputOsr.LowerLimit = existingOsr.LowerLimit;
                outputOsr.UpperLimit = existingOsr.UpperLimit;
                outputOsr.Tolerance = existingOsr.Tolerance;

                // Reset only in ClearMechList, so it covers every joint of the current build.
                preloadedOsrFound = true;
            }
        }
        /// <summary>
        /// Create list of additional axisses
        /// </summary>
        private void CreateAdditionalAxisList()
        {
            // make one new MechConfigControl for each single mech unit
            for (int i = 0; i < dataManager.BasicEPSConfigData.MechUnitData.MechSingleUnits.Count; i++)
            {
                MechSingle single = dataManager.BasicEPSConfigData.MechUnitData.MechSingleUnits[i];
                MechConfigControl control = new MechConfigControl();
                control.MechUnit = single;
                // dock and add control
                control.Dock = DockStyle.Top;
                // single joint

                
                /* SINGLE */
                IJointLimit jointLimit = single.SingleJointLimits.SingleJointLimits[0];

                // Rotating bounds are radians turned into rounded degrees, e.g. -3.1416 rad gives
                // -180. Linear bounds are only rounded.
                int end = (int)(jointLimit.RotatingMove ? Math.Round(jointLimit.UpperBound * 180.0 / Math.PI) : Math.Round((double)jointLimit.UpperBound));
                int start = (int)(jointLimit.RotatingMove ? Math.Round(jointLimit.LowerBound * 180 / Math.PI) : Math.Round((double)jointLimit.LowerBound));

                /* END SINGLE */

                OSR axisOsr = new OSR(jointLimit.JointID, DefaultOSRTolerance, start, end);


                // check for preloaded data
                GetPreloadedOsr(jointLimit.JointID, axisOsr);

                // add it to the OSR dataset
                /* SINGLE */
                OSRControl osrControl = new OSRControl(axisOsr, jointLimit, single.SingleJoints[0].LogicalAxis);
                // Every control starts disabled; the OSRConfigEnabled setter enables them all
                // together.
                osrControl.IsEnabled = false;

                // add output setting to dataset
                osr.Add(axisOsr);

                control.AddAxisConfigControl(osrControl);
                /* END SINGLE */

                pnlJoints.Controls.Add(control);
                // dock controls in reverse order. Otherwise they won't be placed correctly
                pnlJoints.Controls.SetChildIndex(control, 0);
            }
        }

        /// <summary>
        /// Create list of robotaxisses
        /// </summary>
        private void CreateRobotList()
        {
            // Create Robot control
            MechRobot mechRobot = dataManager.BasicEPSConfigData.MechUnitData.MechRobotUnit;

            if (mechRobot.NoOfAxis > 0)
            {
                // create the MechConfigControl to hold the axis controls
                MechConfigControl control = new MechConfigControl();
                control.MechUnit = mechRobot;

                // create config controls from robot joint data
                for (int i = 0; i < mechRobot.NoOfAxis; ++i)
                {
                    // exit if the joint is an independent axis
                    if (mechRobot.IsIndependentAxis(i))
                    {
                        // Stops at the first independent axis, so no later robot axis is listed.
                        break;
                    }

                    IJointLimit jointLimit = mechRobot.RobotJointLimits.JointLimits[i];

                    // only add the axis if its not a locked one. e.g. we dont add the sixt axis for a 6400/05 robot
                    if (!jointLimit.LockedAxis)
                    {


                        int end = (int)(jointLimit.RotatingMove ? Math.Round(jointLimit.UpperBound * 180.0 / Math.PI) : Math.Round((double)jointLimit.UpperBound));
                        int start = (int)(jointLimit.RotatingMove ? Math.Round(jointLimit.LowerBound * 180 / Math.PI) : Math.Round((double)jointLimit.LowerBound));

                        DRAVEVIO.Robotics.EPS.BasicXML.OSR axisOsr = new DRAVEVIO.Robotics.EPS.BasicXML.OSR(jointLimit.JointID, 
                                                                       DefaultOSRTolerance,
                                                                       start, end);
                        
                        // check for preloaded data
                        GetPreloadedOsr(jointLimit.JointID, axisOsr);

                        // add it to the OSR dataset
                        /* ROBOT */
                        OSRControl osrControl = new OSRControl(axisOsr, jointLimit, i + 1);
                        osrControl.IsEnabled = false;
                        // add output setting to dataset
                        
                        osr.Add(axisOsr);
                        control.AddAxisConfigControl(osrControl);
                    }
                }
                // dock and add control
                control.Dock = DockStyle.Top;

                // Added first. Each single unit control is then moved to index 0, so with top
                // docking the robot control ends up above them.
                this.pnlJoints.Controls.Add(control);
            }
        }

        private void ClearMechList()
        {
            // first clear all subcontrols bindings, then clear all subcontrols
            chkSoftServo.DataBindings.Clear();

            // The OSR list is cleared with the controls, so it only holds the joints of the next
            // build. The removed controls are disposed, so each rebuild releases their handles.
            Control[] removed = new Control[pnlJoints.Controls.Count];
            pnlJoints.Controls.CopyTo(removed, 0);
            pnlJoints.Controls.Clear();
            foreach (Control control in removed)
                control.Dispose();
            // clear the OSR list
            osr.Clear();

            // OSR disables
            OSRConfigEnabled = false;
            preloadedOsrFound = false;
        }
        /// <summary>
        /// disables/enables OSR config
        /// </summary>
        private bool OSRConfigEnabled
        {
            // Enables or disables every OSRControl under each mech control. Checked is only set
            // when it differs, because setting it raises CheckedChanged, which calls this setter
            // again. With equal values that call makes no further change.
            set
            {
                // iterate trough all controls and set state based upon value
                // get access to controls
                foreach(MechConfigControl mainControl in pnlJoints.Controls)
                {
                    
                    foreach(Control ctrl in mainControl.AxisConfigurationControls)
                    {
                        OSRControl osrControl = ctrl as OSRControl;
                        if(osrControl != null)
                        {
                            osrControl.IsEnabled = value;
                        }
                    }
                }

                // synchronize checkBox
                if(value != chkSoftServo.Checked)
                {
                    chkSoftServo.Checked = value;
                }
            }
            get
            {
                // The check box is the only store for this state.
                return chkSoftServo.Checked;
            }
        }

        #endregion
        #region eventHandlers
        public override bool OnCancel()
        {
            return base.OnCancel();
        }

        /// <summary>
        /// Enables or disables the OSR configuration according to the check box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkSoftServo_CheckedChanged(object sender, EventArgs e)
        {
            // Applies the new box state to all OSR controls. The setter's equality check ends the
            // re-entry.
            OSRConfigEnabled = chkSoftServo.Checked;
        }
        #endregion
        #region designer code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizConfigOSR));
            this.pnlJoints = new System.Windows.Forms.Panel();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.chkSoftServo = new System.Windows.Forms.CheckBox();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlJoints
            // 
            resources.ApplyResources(this.pnlJoints, "pnlJoints");
            this.pnlJoints.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlJoints.Name = "pnlJoints";
            this.pnlJoints.TabStop = true;
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.chkSoftServo);
            resources.ApplyResources(this.pnlTop, "pnlTop");
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.TabStop = true;
            // 
            // chkSoftServo
            // 
            resources.ApplyResources(this.chkSoftServo, "chkSoftServo");
            this.chkSoftServo.Name = "chkSoftServo";
            this.chkSoftServo.CheckedChanged += new System.EventHandler(this.chkSoftServo_CheckedChanged);
            // 
            // WizConfigOSR
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlJoints);
            this.Controls.Add(this.pnlTop);
            this.DoubleBuffered = true;
            this.Name = "WizConfigOSR";
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
