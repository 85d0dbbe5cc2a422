/*
 * Lets the user set up a synchronization check for the selected mechanical units in a wizard page:
 * the check cycle, the pre-warning time, the mode or dual-channel switch, and one joint position
 * per synchronizable axis. The page edits a private working copy, syncDef. When the page is
 * activated, that copy is rebuilt from the shared configuration in the DataManager, and it is
 * written back on Next or Back. It is rebuilt only when no list has been built yet or the
 * DataManager has reported a new mechanical unit selection. A button reads the current joint
 * positions from the controller into the working copy.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WizardBase;
using DRAVEVIO.Robotics.EPS.Controls;
using DRAVEVIO.Robotics.EPS.Base;
using DRAVEVIO.Robotics.EPS.BasicXML;
using DRAVEVIO.Robotics.Controllers.RapidDomain;
using EPS_Wizard.Properties;

namespace DRAVEVIO.Robotics.EPS.Forms
{
    public class WizConfigSyncPos : PageBase
    {
        private System.Windows.Forms.GroupBox grpCycle;
        private System.Windows.Forms.GroupBox grpWarnTime;
        private System.Windows.Forms.NumericUpDown numCheckCycleHours;
        private System.Windows.Forms.NumericUpDown numPreWarnHours;
        /// <summary>
        /// Working copy edited by the page's controls and bindings. ClearMechList disposes and
        /// replaces it, so the position controls and bindings must be recreated with it.
        /// </summary>
        private DRAVEVIO.Robotics.EPS.BasicXML.SyncCheckDefinition syncDef;
        private DRAVEVIO.Robotics.EPS.Base.DataManager dataManager;
        private System.Windows.Forms.GroupBox grpSyncPos;
        private System.Windows.Forms.Button btnGetSyncPos;
        private System.Windows.Forms.Panel panelMechs;
        /// <summary>
        /// False until the first build and again after each unit selection change. OnActivate
        /// rebuilds the position list only while this is false.
        /// </summary>
        private bool mechListValid;
        private ComboBox comboSyncMode;
        private CheckBox chkSwitchChannel;

        /// <summary>
        /// The initial ranges are a cycle of 12–99 hours and a pre-warning of 1–11 hours.
        /// OnActivate and the mode combo widen or lower the cycle range later.
        /// </summary>
        private void InitializeComponent()
        {
            DRAVEVIO.Robotics.EPS.Controls.MechSyncPosConfigControl mechSyncDummy;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizConfigSyncPos));
            this.grpCycle = new System.Windows.Forms.GroupBox();
            this.numCheckCycleHours = new System.Windows.Forms.NumericUpDown();
            this.grpWarnTime = new System.Windows.Forms.GroupBox();
            this.numPreWarnHours = new System.Windows.Forms.NumericUpDown();
            this.grpSyncPos = new System.Windows.Forms.GroupBox();
            this.panelMechs = new System.Windows.Forms.Panel();
            this.btnGetSyncPos = new System.Windows.Forms.Button();
            DRAVEVIO.Robotics.EPS.Controls.MechSyncPosConfigControl mechSyncPlaceHolder = new DRAVEVIO.Robotics.EPS.Controls.MechSyncPosConfigControl();
            mechSyncDummy = new DRAVEVIO.Robotics.EPS.Controls.MechSyncPosConfigControl();
            this.chkSwitchChannel = new System.Windows.Forms.CheckBox();
            this.comboSyncMode = new System.Windows.Forms.ComboBox();
            this.grpCycle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numCheckCycleHours)).BeginInit();
            this.grpWarnTime.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPreWarnHours)).BeginInit();
            this.grpSyncPos.SuspendLayout();
            this.panelMechs.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpCycle
            // 
            resources.ApplyResources(this.grpCycle, "grpCycle");
            this.grpCycle.Controls.Add(this.numCheckCycleHours);
            this.grpCycle.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpCycle.Name = "grpCycle";
            this.grpCycle.TabStop = false;
            // 
            // numCheckCycleHours
            // 
            resources.ApplyResources(this.numCheckCycleHours, "numCheckCycleHours");
            this.numCheckCycleHours.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.numCheckCycleHours.Minimum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.numCheckCycleHours.Name = "numCheckCycleHours";
            this.numCheckCycleHours.Value = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.numCheckCycleHours.ValueChanged += new System.EventHandler(this.numCheckCycleHours_ValueChanged);
            // 
            // grpWarnTime
            // 
            resources.ApplyResources(this.grpWarnTime, "grpWarnTime");
            this.grpWarnTime.Controls.Add(this.numPreWarnHours);
            this.grpWarnTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpWarnTime.Name = "grpWarnTime";
            this.grpWarnTime.TabStop = false;
            // 
            // numPreWarnHours
            // 
            resources.ApplyResources(this.numPreWarnHours, "numPreWarnHours");
            this.numPreWarnHours.Maximum = new decimal(new int[] {
            11,
            0,
            0,
            0});
            this.numPreWarnHours.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numPreWarnHours.Name = "numPreWarnHours";
            this.numPreWarnHours.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numPreWarnHours.ValueChanged += new System.EventHandler(this.numPreWarnHours_ValueChanged);
            // 
            // grpSyncPos
            // 
            resources.ApplyResources(this.grpSyncPos, "grpSyncPos");
            this.grpSyncPos.Controls.Add(this.panelMechs);
            this.grpSyncPos.Controls.Add(this.btnGetSyncPos);
            this.grpSyncPos.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpSyncPos.Name = "grpSyncPos";
            this.grpSyncPos.TabStop = false;
            // 
            // panelMechs
            // 
            resources.ApplyResources(this.panelMechs, "panelMechs");
            this.panelMechs.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelMechs.Controls.Add(mechSyncDummy);
            this.panelMechs.Name = "panelMechs";
            // 
            // btnGetSyncPos
            // 
            resources.ApplyResources(this.btnGetSyncPos, "btnGetSyncPos");
            this.btnGetSyncPos.Name = "btnGetSyncPos";
            this.btnGetSyncPos.Click += new System.EventHandler(this.btnGetSyncPos_Click);
            // 
            // mechSyncPlaceHolder
            // 
            resources.ApplyResources(mechSyncPlaceHolder, "mechSyncPlaceHolder");
            mechSyncPlaceHolder.Name = "mechSyncPlaceHolder";
            // 
            // mechSyncDummy
            // 
            resources.ApplyResources(mechSyncDummy, "mechSyncDummy");
            mechSyncDummy.Name = "mechSyncDummy";
            // 
            // chkSwitchChannel
            // 
            resources.ApplyResources(this.chkSwitchChannel, "chkSwitchChannel");
            this.chkSwitchChannel.Name = "chkSwitchChannel";
            // 
            // comboSyncMode
            // 
            this.comboSyncMode.FormattingEnabled = true;
            this.comboSyncMode.Items.AddRange(new object[] {
            resources.GetString("comboSyncMode.Items"),
            resources.GetString("comboSyncMode.Items1"),
            resources.GetString("comboSyncMode.Items2")});
            resources.ApplyResources(this.comboSyncMode, "comboSyncMode");
            this.comboSyncMode.Name = "comboSyncMode";
            this.comboSyncMode.SelectionChangeCommitted += new System.EventHandler(this.comboSyncMode_SelectionChangeCommitted);
            // 
            // WizConfigSyncPos
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboSyncMode);
            this.Controls.Add(this.chkSwitchChannel);
            this.Controls.Add(this.grpSyncPos);
            this.Controls.Add(this.grpWarnTime);
            this.Controls.Add(this.grpCycle);
            this.Name = "WizConfigSyncPos";
            this.grpCycle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numCheckCycleHours)).EndInit();
            this.grpWarnTime.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numPreWarnHours)).EndInit();
            this.grpSyncPos.ResumeLayout(false);
            this.grpSyncPos.PerformLayout();
            this.panelMechs.ResumeLayout(false);
            this.panelMechs.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        public WizConfigSyncPos(DRAVEVIO.Robotics.EPS.Base.DataManager dataMng)
        {
            InitializeComponent();
            Header = Resources.WizConfigSyncPos_Header;
            Description = Resources.WizConfigSyncPos_Description;
            syncDef = new SyncCheckDefinition();
            dataManager = dataMng;
            // Only marks the list stale. The actual rebuild waits for the next OnActivate.
            dataManager.MechUnitSelectionChanged += DataManager_MechUnitSelectionChanged;
        }

        private void DataManager_MechUnitSelectionChanged(object sender, EventArgs e)
        {
            mechListValid = false;
        }

        /// <summary>
        /// The page-level PreWarning is bound to syncDef.PreWarning in CreateMechList. WinForms
        /// binding watches the PreWarningChanged event, so raising it in the setter is what pushes
        /// a new value into syncDef.
        /// </summary>
        public int PreWarning
        {
            get { return (int)numPreWarnHours.Value; }
            set
            {
                numPreWarnHours.Value = value;
                OnPreWarningChanged();
            }
        }

        public event System.EventHandler PreWarningChanged;
        public event System.EventHandler CycleChanged;

        private void OnCycleChanged()
        {
            if (CycleChanged != null)
                CycleChanged(this, EventArgs.Empty);
        }

        private void OnPreWarningChanged()
        {
            if (PreWarningChanged != null)
                PreWarningChanged(this, EventArgs.Empty);
        }

        public override bool EnableBack()
        {
            return true;
        }

        public override bool EnableNext()
        {
            return true;
        }

        //Update values in  DataManager when navigating between pages
        
        public override string OnNext()//IWizardCallback
        {
            UpdateDataManager();
            return base.OnNext();
        }

        public override bool OnBack()//IWizardCallback
        {
            UpdateDataManager();
            return base.OnBack();
        }

        /// <summary>
        /// Copies every setting and all positions from the working copy into the shared
        /// configuration. The positions are added as new SyncPosition objects. Later edits to
        /// syncDef's entries, such as a button read, therefore reach the shared data only through
        /// another Next or Back.
        /// </summary>
        private void UpdateDataManager()
        {
            SyncCheckDefinition syncCheck = dataManager.BasicEPSConfigData.SyncCheckData;
            syncCheck.Cycle = syncDef.Cycle;
            syncCheck.DualChannel = syncDef.DualChannel;
            syncCheck.SwSynchronize = syncDef.SwSynchronize;
            syncCheck.PreWarning = syncDef.PreWarning;
            syncCheck.WarningOnly = syncDef.WarningOnly;
            syncCheck.PreWarningSpecified = syncDef.PreWarningSpecified;
            syncCheck.SyncPositions.Clear();
            foreach (SyncPosition sp in syncDef.SyncPositions)
            {
                // Joint values are stored as they are; a position read as 12.346 is kept as 12.346
                // in the shared configuration.
                syncCheck.SyncPositions.Add(new SyncPosition(sp.JointID, sp.JointValue));
            }
        }

        /// <summary>
        /// The order matters. The list and bindings are rebuilt first, so that syncDef and the
        /// combo's bound SelectedIndex hold current values before the mode and cycle are applied
        /// below.
        /// </summary>
        public override void OnActivate()
        {
            if (dataManager == null)
            {
                System.Windows.Forms.MessageBox.Show(this, Resources.TXT_DataError, Resources.TXT_InternalErrorCaption);
                NextButton = false;
                BackButton = false;
                return;
            }

            if (!mechListValid)
            {
                ClearMechList();
                CreateMechList();
            }

            if (dataManager.BasicEPSConfigData.ConfigVersion.Equals("1.1.0"))
            {
                // Maximum is still 99 only on the first activation with this version, so the range
                // is widened to 12–720 once. Minimum is then not forced back to 12 on later
                // visits.
                if (numCheckCycleHours.Maximum == 99)
                {
                    numCheckCycleHours.Minimum = 12;
                    numCheckCycleHours.Maximum = 720;
                }
                chkSwitchChannel.Visible = false;
                comboSyncMode.Visible = true;
                //check for combobox selection
                if (comboSyncMode.SelectedIndex == 2)
                {
                    // With the combo's third entry selected, the cycle is fixed at 0 and no
                    // pre-warning is written. Minimum must drop to 0 before Value can be set to 0.
                    numPreWarnHours.Enabled = false;
                    syncDef.PreWarningSpecified = false;
                    numCheckCycleHours.Enabled = false;
                    numCheckCycleHours.Minimum = 0;
                    numCheckCycleHours.Value = 0;
                }
                else
                {
                    syncDef.PreWarningSpecified = true;
                }
            }
            else
            {
                chkSwitchChannel.Visible = true;
                comboSyncMode.Visible = false;
                syncDef.PreWarningSpecified = true;
            }
            // NumericUpDown throws when Value falls outside Minimum..Maximum. For example, a
            // stored cycle of 500 with the 12–99 range lands in the catch, and both control and
            // working copy become 12.
            try
            {
                numCheckCycleHours.Value = syncDef.Cycle;
            }
            catch (Exception)
            {
                numCheckCycleHours.Value = 12;
                syncDef.Cycle = 12;
            }
            base.OnActivate();
        }

        /// <summary>
        /// Fills syncDef.SyncPositions with one entry per synchronizable axis. Each entry takes its
        /// value from the shared configuration, or 0 if there is none. Then it adds one control for
        /// the whole robot unit and one control per single unit, and binds the page controls to the
        /// new syncDef.
        /// </summary>
        private void CreateMechList()
        {
            SyncPositionCollection syncPositionCollection = dataManager.BasicEPSConfigData.SyncCheckData.SyncPositions;
            MechRobot mechRobotUnit = dataManager.BasicEPSConfigData.MechUnitData.MechRobotUnit;
            if (mechRobotUnit.NoOfAxis > 0)
            {
                for (int i = 0; i < mechRobotUnit.NoOfAxis; i++)
                {
                    // Axes are walked in order and the first independent axis ends the loop; every
                    // axis after it is independent too (IsIndependentAxis).
                    if (mechRobotUnit.IsIndependentAxis(i))
                        break; // These axes cannot be synchronized
                    IJointLimit jLimit = mechRobotUnit.RobotJointLimits.JointLimits[i];
                    // Locked axes get no SyncPosition. GetRobotPositions therefore finds no entry
                    // for them and leaves them out too.
                    if (jLimit.LockedAxis)
                        continue;
                    float jointValue = 0;
                    SyncPosition sp = syncPositionCollection.GetByJointId(jLimit.JointID);
                    if (sp != null)
                        jointValue = sp.JointValue;
                    SyncPosition newSP = new SyncPosition(jLimit.JointID, jointValue);
                    syncDef.SyncPositions.Add(newSP);
                }
                MechSyncPosConfigControl mechControl = new MechSyncPosConfigControl(syncDef.SyncPositions, mechRobotUnit);
                mechControl.Dock = DockStyle.Top;
                panelMechs.Controls.Add(mechControl);
                // Docked controls are laid out from the highest child index down. Moving each new
                // control to index 0 stacks it beneath the ones added before, so the robot appears
                // first and the single units follow in collection order.
                panelMechs.Controls.SetChildIndex(mechControl, 0);
            }
            foreach (MechSingle mechSingle in dataManager.BasicEPSConfigData.MechUnitData.MechSingleUnits)
            {
                // A single unit contributes only its first joint limit, so each one yields exactly
                // one position.
                IJointLimit jLimit = mechSingle.SingleJointLimits.SingleJointLimits[0];
                float jointValue = 0;
                SyncPosition sp = syncPositionCollection.GetByJointId(jLimit.JointID);
                if (sp != null)
                    jointValue = sp.JointValue;
                SyncPosition newSP = new SyncPosition(jLimit.JointID, jointValue);
                syncDef.SyncPositions.Add(newSP);
                MechSyncPosConfigControl mechControl = new MechSyncPosConfigControl(syncDef.SyncPositions, mechSingle);
                mechControl.Dock = DockStyle.Top;
                panelMechs.Controls.Add(mechControl);
                panelMechs.Controls.SetChildIndex(mechControl, 0);
            }
            // These bindings exist only between CreateMechList and the next ClearMechList. That is
            // why ClearMechList removes them before they are added again.
            DataBindings.Add("PreWarning", syncDef, "PreWarning", false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            chkSwitchChannel.DataBindings.Add("Checked", syncDef, "DualChannel", false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            comboSyncMode.DataBindings.Add("SelectedIndex", syncDef, "SyncIndex", false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            mechListValid = true;
        }

        /// <summary>
        /// Discards the position controls and the old working copy, then starts a new copy from the
        /// shared settings. Positions are not copied here; CreateMechList fills them afterwards
        /// from the shared collection.
        /// </summary>
        private void ClearMechList()
        {
            // The removed controls are disposed, so each rebuild releases their handles.
            Control[] removed = new Control[panelMechs.Controls.Count];
            panelMechs.Controls.CopyTo(removed, 0);
            panelMechs.Controls.Clear();
            foreach (Control control in removed)
                control.Dispose();
            if (syncDef != null)
                syncDef.Dispose();
            SyncCheckDefinition syncCheck = dataManager.BasicEPSConfigData.SyncCheckData;

            syncDef = new SyncCheckDefinition();
            syncDef.DualChannel = syncCheck.DualChannel;
            syncDef.PreWarning = syncCheck.PreWarning;
            syncDef.SwSynchronize = syncCheck.SwSynchronize;
            syncDef.Cycle = syncCheck.Cycle;
            syncDef.WarningOnly = syncCheck.WarningOnly;
            syncDef.PreWarningSpecified = syncCheck.PreWarningSpecified;

            // Binding the same property twice in one collection throws, so the previous bindings
            // must go before CreateMechList adds them again.
            DataBindings.Clear();
            chkSwitchChannel.DataBindings.Clear();
            comboSyncMode.DataBindings.Clear();
        }

        public override bool OnCancel()
        {
            return base.OnCancel();
        }
        
        //get actual robot + additional axis position
        private void btnGetSyncPos_Click(object sender, System.EventArgs e)
        {
            // The page is disabled while the controller is queried. Any exception is caught and
            // reported below, so the cursor and Enabled state are always restored afterwards.
            WizardCursor = Cursors.WaitCursor;
            Enabled = false;
            try
            {
                GetCurrentPosition();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Resources.TXT_GetSyncFailed + "\r\n" + ex.Message, Resources.TXT_GetSyncFailedCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            WizardCursor = Cursors.Default;
            Enabled = true;
        }

        private void GetCurrentPosition()
        {
            GetRobotPositions();
            GetAdditionalAxisPositions();
        }

        private void GetAdditionalAxisPositions()
        {
            foreach (MechSingle mechSingle in dataManager.BasicEPSConfigData.MechUnitData.MechSingleUnits)
            {                
                // Queries the controller for each single unit by name. Only the first external
                // axis value, Eax_a, is used for that unit's joint.
                JointTarget jointTarget = dataManager.GetSyncPosition(dataManager.Controller, mechSingle.Name);
                SyncPosition sp = syncDef.SyncPositions.GetByJointId(mechSingle.SingleJointLimits.SingleJointLimits[0].JointID);
                // Values of 8e9 or more are treated as an unused external axis and stored as 0.
                // Real readings are rounded to three decimals here.
                if (jointTarget.ExtAx.Eax_a < 8e9)
                    sp.JointValue = (float)Math.Round(jointTarget.ExtAx.Eax_a, 3);
                else
                    sp.JointValue = 0;
            }

        }

        /// <summary>
        /// Robot units with no axes are skipped entirely. Otherwise one joint target is read and
        /// spread over the existing entries.
        /// </summary>
        private void GetRobotPositions()
        {
            MechRobot mechUnit = dataManager.BasicEPSConfigData.MechUnitData.MechRobotUnit;
            if (mechUnit.NoOfAxis <= 0)
                return;
            JointTarget jointTarget = dataManager.GetSyncPosition(dataManager.Controller, mechUnit.Name);
            foreach (IJointLimit jLimit in mechUnit.JointLimits)
            {
                SyncPosition sp = syncDef.SyncPositions.GetByJointId(jLimit.JointID);
                // Entries are missing for axes that CreateMechList skipped, such as locked or
                // independent ones. Those axes keep no value.
                if (sp != null)
                {
                    if (jLimit.LockedAxis)
                        sp.JointValue = 0;
                    else
                        sp.JointValue = GetRobAxPosition(jLimit.LogicalAxis, jointTarget);
                }
            }
        }

        /// <summary>
        /// Maps logical axis numbers 1–6 onto the matching joint target fields; for example, 4
        /// returns Rax_4. Any other number throws, and btnGetSyncPos_Click reports that as a failed
        /// read.
        /// </summary>
        protected float GetRobAxPosition(int logicalAxis, JointTarget jointTarget)
        {
            switch (logicalAxis)
            {
                case 1:
                    return jointTarget.RobAx.Rax_1;

                case 2:
                    return jointTarget.RobAx.Rax_2;

                case 3:
                    return jointTarget.RobAx.Rax_3;

                case 4:
                    return jointTarget.RobAx.Rax_4;

                case 5:
                    return jointTarget.RobAx.Rax_5;

                case 6:
                    return jointTarget.RobAx.Rax_6;

                default:
                    throw new ArgumentOutOfRangeException("logicalAxis");
            }
        }
        private void numPreWarnHours_ValueChanged(object sender, EventArgs e)
        {
            // Routed through the PreWarning property so that PreWarningChanged fires and the
            // binding updates syncDef.
            PreWarning = (int)numPreWarnHours.Value;
        }

        private void numCheckCycleHours_ValueChanged(object sender, EventArgs e)
        {
            // The cycle has no binding; this handler is its only path into syncDef. This includes
            // the 0 set when the third mode is chosen.
            syncDef.Cycle = (int)numCheckCycleHours.Value;
        }

        /// <summary>
        /// Fires only on a user selection, not on a binding update. OnActivate repeats the
        /// third-entry branch so that a restored selection also takes effect.
        /// </summary>
        private void comboSyncMode_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (comboSyncMode.SelectedIndex == 2)
            {
                numPreWarnHours.Enabled = false;
                syncDef.PreWarningSpecified = false;
                numCheckCycleHours.Enabled = false;
                numCheckCycleHours.Minimum = 0;
                numCheckCycleHours.Value = 0;
            }
            else
            {
                numPreWarnHours.Enabled = true;
                syncDef.PreWarningSpecified = true;
                // The cycle is reset to 12 and re-enabled only when it came back from 0. A cycle
                // the user had already set is kept.
                if (numCheckCycleHours.Value == 0)
                {
                    numCheckCycleHours.Enabled = true;
                    numCheckCycleHours.Minimum = 12;
                    numCheckCycleHours.Value = 12;
                }

            }
        }
    }
}
