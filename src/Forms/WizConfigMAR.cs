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
	/// Page for setting the Maximum Allowed Range configuration
	/// </summary>
	public class WizConfigMAR : WizardBase.PageBase
	{
		#region member variables
        /// <summary>
        /// Stays null when the parameterless constructor is used; OnActivate checks for that before
        /// anything reads it.
        /// </summary>
        DataManager dataManager;
        bool mechListValid;
        /// <summary>
        /// Holds the AllowInside value for each of the five value sets, index 0 to 4 matching the
        /// tabs. A checked box means inverted, so the stored value is the negation of Checked.
        /// </summary>
        private bool[] valueSetAllowInside = { true, true, true, true, true };
		
		/// <summary>
		/// These arrays provide easy access to the GUI components for each value set.
		/// </summary>
        Panel[] outputPanels;

        #endregion

        #region Maximum Allowed Range variables

        /// <summary>
        /// Contains the range monitoring data.
        /// </summary>
        JointRangeMonitor mar;
        private TabControl tabValueSets;
        private TabPage tabValueSet1;
        private TabPage tabValueSet2;
        private TabPage tabValueSet3;
        private TabPage tabValueSet4;
        private TabPage tabValueSet5;
        private CheckBox chkInvertOutput1;
        private CheckBox chkInvertOutput2;
        private CheckBox chkInvertOutput3;
        private CheckBox chkInvertOutput4;
        private CheckBox chkInvertOutput5;
        private Panel pnlOutput1;
        private Panel pnlOutput2;
        private Panel pnlOutput3;
        private Panel pnlOutput4;
        private Panel pnlOutput5;
        #endregion

        #region construction
        /// <summary>
		/// Default constructor. Only calls InitializeComponent & initializes null data
		/// </summary>
		public WizConfigMAR()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// now set panels array
			outputPanels = new Panel[5]{pnlOutput1, pnlOutput2, pnlOutput3, pnlOutput4, pnlOutput5};

            // Holds exactly five value sets after each CreateMechList, at indices 0 to 4, one per
            // output tab.
            mar = new JointRangeMonitor();
        }

		/// <summary>
		/// Constructor with datamanager. Performs normal initializations
		/// </summary>
		/// <param name="dataMng"></param>
		public WizConfigMAR( DataManager dataMng ) : this()
		{
			dataManager = dataMng;

			// attach to event
			dataManager.MechUnitSelectionChanged += new EventHandler(this.DataManager_MechListChanged);

            // set some common properties
            this.Header = EPS_Wizard.Properties.Resources.WizConfigMAR_Header;
            this.Description = EPS_Wizard.Properties.Resources.WizConfigMAR_Description;
		}
		#endregion

		#region event handlers
		/// <summary>
		/// Only marks the list stale. The rebuild happens at the next OnActivate, so a page that is
		/// not shown does no work.
		/// </summary>
		protected void DataManager_MechListChanged( object sender, EventArgs args )
		{
			mechListValid = false;
		}
		#region wizard navigation
		public override string OnNext()
		{
            // Writes the page data to the data manager before the base navigation, so leaving
            // forward or back keeps the edits.
            UpdateDataManager();
			return base.OnNext();
		}

		public override bool OnBack()
		{
            UpdateDataManager();
			return base.OnBack ();
		}

		public override void OnActivate()
		{
            // Wait cursor while the mech lists may be rebuilt. On the null data manager path it is
            // never reset.
            tabValueSets.Cursor = Cursors.WaitCursor;
			if ( dataManager == null )
			{
				MessageBox.Show( this, EPS_Wizard.Properties.Resources.TXT_DataError, EPS_Wizard.Properties.Resources.TXT_InternalErrorCaption );

				// prevent user from continuing...
				NextButton = false;
                BackButton = false;
				return;
			}

			// Rebuild only on first activation or after the mech unit selection changed, so edits
			// survive moving back and forth.
			if ( !mechListValid )
			{
				CreateMechList();
			}
            tabValueSets.Cursor = Cursors.Default;
			// show cursor
			this.Cursor = Cursors.Default;

			base.OnActivate ();
		}

		public override bool OnCancel()
		{
			return base.OnCancel();
		}

		public override bool EnableBack()
		{
			return true;
		}

		public override bool EnableNext()
		{
			return true;
		}
		#endregion
		#endregion
		#region utility functions

		/// <summary>
		/// Create the list of mechunits. Check the datamanager for the mechunit and then create a MechConfigControl for each
		/// mechunit and add it to the appropriate panel
		/// </summary>
		protected void CreateMechList()
		{

            // Clears controls and value sets first, so the five sets added below land at indices 0
            // to 4. CreateMechList(i) and the check box handlers index mar.ValueSets by that
            // position.
            ClearMechLists();
			if ( dataManager == null )
			{return;}


            // Value set n gets ID n and output n (1 to 5), with AllowInside true until the data
            // manager says otherwise.
            for (int i = 0; i < 5; i++)
            {
                // make temporary ValueSet
                ValueSet tempSet = new ValueSet(i + 1,i+1,true);
               
                // add it to the collection
                mar.ValueSets.Add(tempSet);
            }
            // add Joint range list ( also add to rangeMonitor valueset list )
			for ( int i=0; i<5 ; ++i )
			{
				// Robot ranges are added before additional axis ranges, so each value set lists
				// its joint ranges in that order.
				CreateMechList( i );
			}
            
			// Set before the preloaded ranges are copied, so the list counts as valid even if that
			// copy finds nothing.
			mechListValid = true;

            // should the preloaded jointValues be imported
            CopyPreloadedJointRanges();

		}
        /// <summary>
        /// Changes the inverted output corresponding to the value set
        /// </summary>
        /// <param name="valueSetIndex"></param>
        protected void ChangeInvertOutput(int valueSetIndex)
        {
           
            // The value set at valueSetIndex is updated and put back at the same index, so
            // position still matches the output.
            ValueSet valueSet = mar.ValueSets[valueSetIndex];
            valueSet.AllowInside = valueSetAllowInside[valueSetIndex];
            // Remove and then Insert at the same index keeps the other sets in place.
            mar.ValueSets.Remove(mar.ValueSets[valueSetIndex]);
            mar.ValueSets.Insert(valueSetIndex, valueSet);
        }
		protected void CreateMechList( int valueSetIndex )
		{
			// first create a robot control
			CreateRobotList( valueSetIndex );

			// Then create addional axis
			CreateAdditionalAxisList( valueSetIndex );
		}

		/// <summary>
		/// Each single mech unit contributes only its first joint and first joint limit.
		/// </summary>
		private void CreateAdditionalAxisList( int valueSetIndex )
		{
			Panel panel = outputPanels[valueSetIndex];
			ValueSet valueSet = mar.ValueSets[valueSetIndex];

			panel.SuspendLayout();

			// make one new MechConfigControl for each single mech unit
			foreach ( MechSingle single in dataManager.BasicEPSConfigData.MechUnitData.MechSingleUnits )
			{
				MechConfigControl control = new MechConfigControl();
				control.MechUnit = single;
                
                IJointLimit jointLimit = single.SingleJointLimits.SingleJointLimits[0];

                // Rotating bounds are radians turned into rounded degrees, e.g. 2.0944 rad gives
                // 120. Linear bounds are only rounded.
                int end = (int)(jointLimit.RotatingMove ? Math.Round(jointLimit.UpperBound * 180.0 / Math.PI) : Math.Round((double)jointLimit.UpperBound));
                int start = (int)(jointLimit.RotatingMove ? Math.Round(jointLimit.LowerBound * 180 / Math.PI) : Math.Round((double)jointLimit.LowerBound));

                JointRange jointRange = new JointRange(single.SingleJoints[0].JointID, start, end, true);
                
                // Create a new axis control from the single joint range, using the joint limit for limit info
                // and the mech drive logical axis
                MARControl axisControl = new MARControl(jointRange, jointLimit, single.SingleJoints[0].LogicalAxis);
                control.AddAxisConfigControl(axisControl);

                // add it to the current value set
                valueSet.JointRanges.Add(jointRange);

				// dock and add control
				control.Dock = DockStyle.Top;

				panel.Controls.Add(control);

				// dock controls in reverse order. Otherwise they won't be placed correctly
				panel.Controls.SetChildIndex( control, 0 );
			}

			// One layout pass after all controls are added, instead of one per control.
			panel.ResumeLayout();
			panel.PerformLayout();
		}

		private void CreateRobotList( int valueSetIndex )
		{
			Panel panel = outputPanels[valueSetIndex];
			ValueSet valueSet = mar.ValueSets[valueSetIndex];

			panel.SuspendLayout();

            try
            {
                // The box is checked when the data manager set does not allow inside. Any
                // exception, e.g. fewer than valueSetIndex+1 sets in the data manager, is
                // swallowed and the box keeps its state.
                bool inverted = !dataManager.BasicEPSConfigData.MonitoringData.JointRangeMonitor.ValueSets[valueSetIndex].AllowInside;
                this.valueSetAllowInside[valueSetIndex] = !inverted;
                switch ( valueSetIndex)
                {
                    case 0:
                        // Setting Checked raises CheckedChanged when the value changes, and that
                        // handler writes AllowInside into mar.ValueSets[valueSetIndex]. That set
                        // exists because CreateMechList adds all five first.
                        this.chkInvertOutput1.Checked = inverted;
                        break;
                    case 1:
                        this.chkInvertOutput2.Checked = inverted;
                        break;
                    case 2:
                        this.chkInvertOutput3.Checked = inverted;
                        break;
                    case 3:
                        this.chkInvertOutput4.Checked = inverted;
                        break;
                    case 4:
                        this.chkInvertOutput5.Checked = inverted;
                        break;
                    default:
                        break;


                }
            }
            catch ( Exception )
            {
               
            }
            // The new wizard set follows the box, which raises no CheckedChanged when it already
            // shows the setting.
            mar.ValueSets[valueSetIndex].AllowInside = this.valueSetAllowInside[valueSetIndex];

            MechRobot mechRobot = dataManager.BasicEPSConfigData.MechUnitData.MechRobotUnit;

			// A robot with no axes gets no control and adds no ranges to the value set.
			if ( mechRobot.NoOfAxis > 0 )
			{
				MechConfigControl control = new MechConfigControl();
				control.MechUnit = mechRobot;

                // create config controls from robot joint data
                for (int i = 0; i < mechRobot.NoOfAxis; ++i)
                {
                    // exit if the joint is an independent axis
                    if (mechRobot.IsIndependentAxis(i))
                    {
                        // Stops at the first independent axis, so no later robot axis is listed
                        // either.
                        break;
                    }

                    IJointLimit jointLimit = mechRobot.RobotJointLimits.JointLimits[i];

                    // create new JointRange for the other part of the MARControl
                    // USES: jointLimit.RotatingMove && jointLimit.JointID
                    if (!jointLimit.LockedAxis)
                    {
                        // Locked axes get no range, so a value set can hold fewer robot ranges
                        // than NoOfAxis.
                        JointRange jointRange;
                        if (jointLimit.RotatingMove)
                        {
                            jointRange = new JointRange(jointLimit.JointID, (int)Math.Round(jointLimit.LowerBound * 180 / Math.PI), 
                                                    (int)Math.Round(jointLimit.UpperBound * 180.0 / Math.PI), true);
                        }
                        else
                        {
                            jointRange = new JointRange(jointLimit.JointID, (int)Math.Round( (double) jointLimit.LowerBound),
                                                    (int)Math.Round((double) jointLimit.UpperBound), true);
                        }
                        // Create a new axis control from the single mech unit joint and joint range
                        MARControl axisControl = new MARControl(jointRange, jointLimit, i + 1);
                        control.AddAxisConfigControl(axisControl);

                        // add it to the current value set
                        valueSet.JointRanges.Add(jointRange);
                    }
                }
				// dock and add control
				control.Dock = DockStyle.Top;

				panel.Controls.Add(control);

				// dock controls in reverse order. Otherwise they won't be placed correctly
				panel.Controls.SetChildIndex( control, 0 );
			}

			panel.ResumeLayout();
			panel.PerformLayout();
		}

		/// <summary>
		/// Clear the current mechlist
		/// </summary>
		private void ClearMechLists()
		{
			// first clear all subcontrols bindings, then clear all subcontrols
            foreach (Panel panel in outputPanels)
            {
                // Bindings are cleared on each top level control before the controls are removed.
                foreach (Control control in panel.Controls)
                {
                    control.DataBindings.Clear();
                }

                // The removed controls are disposed, so each rebuild releases their handles.
                Control[] removed = new Control[panel.Controls.Count];
                panel.Controls.CopyTo(removed, 0);
                panel.Controls.Clear();
                foreach (Control control in removed)
                    control.Dispose();
            }
			
			// CreateMechList adds the five value sets again right after this.
			mar.ValueSets.Clear();
		}
		/// <summary>
		/// Update the datamanager information
		/// </summary>
		private void UpdateDataManager()
		{
            
			// clear the old value sets and copy new values
            ValueSetCollection dataManagerValueSets = dataManager.BasicEPSConfigData.MonitoringData.JointRangeMonitor.ValueSets;
            ValueSetCollection wizardValueSets = mar.ValueSets;

            // The data manager list is replaced as a whole; only the five wizard sets are written
            // back.
            dataManagerValueSets.Clear();

            // iterate trough all valuesets
            foreach (ValueSet valueSet in wizardValueSets)
            {
                // add a new valueset with the invert output setting

                ValueSet outputValueSet = new ValueSet(valueSet.ValueSetID, valueSet.OutputID, valueSet.AllowInside);
                dataManagerValueSets.Add(outputValueSet);

                // add a clone of the included jointranges only
                int jointCount = 0;
                foreach (JointRange jointRange in valueSet.JointRanges)
                {
                    // Only supervised ranges are written. A range that is not supervised is
                    // dropped from the output set.
                    if (jointRange.Supervise)
                    {
                        jointCount++;
                        outputValueSet.JointRanges.Add(new JointRange(jointRange));
                    }
                }
                if (jointCount == 0)
                {
                    // A set with no supervised range gets output 0. CopyPreloadedJointRanges skips
                    // outputs outside 1 to 5, so such a set is not read back into a tab.
                    outputValueSet.OutputID = 0;
                }
            }
		}
        /// <summary>
        /// Copies preloaded jointvalues to the wizard gui
        /// only seperate outputs are copied
        /// the OutputID:s must match for this to happen
        /// wizard value set 1 &lt;-&gt; datamanager valueset with output == 1 and so on
        /// </summary>
        private void CopyPreloadedJointRanges()
        {
            // copy rangemonitoring from basicdata to wizard
            // iterate trough all valuesets
            // Find valueset with outputID equal to 1 - 5 

            ValueSetCollection dataManagerValueSets = dataManager.BasicEPSConfigData.MonitoringData.JointRangeMonitor.ValueSets;

            foreach (ValueSet valueSetDM in dataManagerValueSets)
            {
                // Output n maps to wizard index n-1. If two data manager sets share an output, the
                // later one overwrites the earlier ranges.
                if (valueSetDM.OutputID >= 1 && valueSetDM.OutputID <= 5)
                {
                    // ok found an valueset where the ouput is mathching the value set index in wizard
                    // Get corresponding wizard value set
                    ValueSet valueSetWiz = mar.ValueSets[valueSetDM.OutputID - 1];

                    // iterate trough all jointranges
                    foreach (JointRange dmRange in valueSetDM.JointRanges)
                    {
                        // Find out if the wizard contains a joint range equal to the one from the data loaded
                        try
                        {

                            // When the wizard set has no range for this joint, the exception is
                            // caught and that range is skipped.
                            JointRange wizRange = valueSetWiz.JointRanges.GetByJointId(dmRange.JointID);
                            wizRange.LowerLimit = dmRange.LowerLimit;
                            wizRange.UpperLimit = dmRange.UpperLimit;
                            wizRange.AllowInside = dmRange.AllowInside;
                            // Marked supervised so UpdateDataManager writes the loaded range back.
                            wizRange.Supervise = true;
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
            }
        }
        #endregion event handling 
        #region eventhandling
        private void chkInvertOutput1_CheckedChanged(object sender, EventArgs e)
        {
          
            // Checked means inverted, so AllowInside is the opposite of the box.
            this.valueSetAllowInside[0] = !chkInvertOutput1.Checked ;
            ChangeInvertOutput(0);

        }

        private void chkInvertOutput2_CheckedChanged(object sender, EventArgs e)
        {
            this.valueSetAllowInside[1] = !chkInvertOutput2.Checked;
            ChangeInvertOutput(1);
        }

        private void chkInvertOutput3_CheckedChanged(object sender, EventArgs e)
        {
            this.valueSetAllowInside[2] = !chkInvertOutput3.Checked;
            ChangeInvertOutput(2);
        }

        private void chkInvertOutput4_CheckedChanged(object sender, EventArgs e)
        {
            this.valueSetAllowInside[3] = !chkInvertOutput4.Checked;
            ChangeInvertOutput(3);
        }

        private void chkInvertOutput5_CheckedChanged(object sender, EventArgs e)
        {
            this.valueSetAllowInside[4] = !chkInvertOutput5.Checked;
            ChangeInvertOutput(4);
        }
        #endregion
        #region designer
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizConfigMAR));
            this.tabValueSets = new System.Windows.Forms.TabControl();
            this.tabValueSet1 = new System.Windows.Forms.TabPage();
            this.pnlOutput1 = new System.Windows.Forms.Panel();
            this.chkInvertOutput1 = new System.Windows.Forms.CheckBox();
            this.tabValueSet2 = new System.Windows.Forms.TabPage();
            this.pnlOutput2 = new System.Windows.Forms.Panel();
            this.chkInvertOutput2 = new System.Windows.Forms.CheckBox();
            this.tabValueSet3 = new System.Windows.Forms.TabPage();
            this.pnlOutput3 = new System.Windows.Forms.Panel();
            this.chkInvertOutput3 = new System.Windows.Forms.CheckBox();
            this.tabValueSet4 = new System.Windows.Forms.TabPage();
            this.pnlOutput4 = new System.Windows.Forms.Panel();
            this.chkInvertOutput4 = new System.Windows.Forms.CheckBox();
            this.tabValueSet5 = new System.Windows.Forms.TabPage();
            this.pnlOutput5 = new System.Windows.Forms.Panel();
            this.chkInvertOutput5 = new System.Windows.Forms.CheckBox();
            this.tabValueSets.SuspendLayout();
            this.tabValueSet1.SuspendLayout();
            this.tabValueSet2.SuspendLayout();
            this.tabValueSet3.SuspendLayout();
            this.tabValueSet4.SuspendLayout();
            this.tabValueSet5.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabValueSets
            // 
            this.tabValueSets.Controls.Add(this.tabValueSet1);
            this.tabValueSets.Controls.Add(this.tabValueSet2);
            this.tabValueSets.Controls.Add(this.tabValueSet3);
            this.tabValueSets.Controls.Add(this.tabValueSet4);
            this.tabValueSets.Controls.Add(this.tabValueSet5);
            resources.ApplyResources(this.tabValueSets, "tabValueSets");
            this.tabValueSets.Name = "tabValueSets";
            this.tabValueSets.SelectedIndex = 0;
            // 
            // tabValueSet1
            // 
            resources.ApplyResources(this.tabValueSet1, "tabValueSet1");
            this.tabValueSet1.Controls.Add(this.pnlOutput1);
            this.tabValueSet1.Controls.Add(this.chkInvertOutput1);
            this.tabValueSet1.Name = "tabValueSet1";
            // 
            // pnlOutput1
            // 
            resources.ApplyResources(this.pnlOutput1, "pnlOutput1");
            this.pnlOutput1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlOutput1.Name = "pnlOutput1";
            // 
            // chkInvertOutput1
            // 
            resources.ApplyResources(this.chkInvertOutput1, "chkInvertOutput1");
            this.chkInvertOutput1.Name = "chkInvertOutput1";
            this.chkInvertOutput1.CheckedChanged += new System.EventHandler(this.chkInvertOutput1_CheckedChanged);
            // 
            // tabValueSet2
            // 
            resources.ApplyResources(this.tabValueSet2, "tabValueSet2");
            this.tabValueSet2.Controls.Add(this.pnlOutput2);
            this.tabValueSet2.Controls.Add(this.chkInvertOutput2);
            this.tabValueSet2.Name = "tabValueSet2";
            // 
            // pnlOutput2
            // 
            resources.ApplyResources(this.pnlOutput2, "pnlOutput2");
            this.pnlOutput2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlOutput2.Name = "pnlOutput2";
            // 
            // chkInvertOutput2
            // 
            resources.ApplyResources(this.chkInvertOutput2, "chkInvertOutput2");
            this.chkInvertOutput2.Name = "chkInvertOutput2";
            this.chkInvertOutput2.CheckedChanged += new System.EventHandler(this.chkInvertOutput2_CheckedChanged);
            // 
            // tabValueSet3
            // 
            resources.ApplyResources(this.tabValueSet3, "tabValueSet3");
            this.tabValueSet3.Controls.Add(this.pnlOutput3);
            this.tabValueSet3.Controls.Add(this.chkInvertOutput3);
            this.tabValueSet3.Name = "tabValueSet3";
            // 
            // pnlOutput3
            // 
            resources.ApplyResources(this.pnlOutput3, "pnlOutput3");
            this.pnlOutput3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlOutput3.Name = "pnlOutput3";
            // 
            // chkInvertOutput3
            // 
            resources.ApplyResources(this.chkInvertOutput3, "chkInvertOutput3");
            this.chkInvertOutput3.Name = "chkInvertOutput3";
            this.chkInvertOutput3.CheckedChanged += new System.EventHandler(this.chkInvertOutput3_CheckedChanged);
            // 
            // tabValueSet4
            // 
            resources.ApplyResources(this.tabValueSet4, "tabValueSet4");
            this.tabValueSet4.Controls.Add(this.pnlOutput4);
            this.tabValueSet4.Controls.Add(this.chkInvertOutput4);
            this.tabValueSet4.Name = "tabValueSet4";
            // 
            // pnlOutput4
            // 
            resources.ApplyResources(this.pnlOutput4, "pnlOutput4");
            this.pnlOutput4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlOutput4.Name = "pnlOutput4";
            // 
            // chkInvertOutput4
            // 
            resources.ApplyResources(this.chkInvertOutput4, "chkInvertOutput4");
            this.chkInvertOutput4.Name = "chkInvertOutput4";
            this.chkInvertOutput4.CheckedChanged += new System.EventHandler(this.chkInvertOutput4_CheckedChanged);
            // 
            // tabValueSet5
            // 
            resources.ApplyResources(this.tabValueSet5, "tabValueSet5");
            this.tabValueSet5.Controls.Add(this.pnlOutput5);
            this.tabValueSet5.Controls.Add(this.chkInvertOutput5);
            this.tabValueSet5.Name = "tabValueSet5";
            // 
            // pnlOutput5
            // 
            resources.ApplyResources(this.pnlOutput5, "pnlOutput5");
            this.pnlOutput5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlOutput5.Name = "pnlOutput5";
            // 
            // chkInvertOutput5
            // 
            resources.ApplyResources(this.chkInvertOutput5, "chkInvertOutput5");
            this.chkInvertOutput5.Name = "chkInvertOutput5";
            this.chkInvertOutput5.CheckedChanged += new System.EventHandler(this.chkInvertOutput5_CheckedChanged);
            // 
            // WizConfigMAR
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabValueSets);
            this.Name = "WizConfigMAR";
            this.tabValueSets.ResumeLayout(false);
            this.tabValueSet1.ResumeLayout(false);
            this.tabValueSet2.ResumeLayout(false);
            this.tabValueSet3.ResumeLayout(false);
            this.tabValueSet4.ResumeLayout(false);
            this.tabValueSet5.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion designer code
    }
}
