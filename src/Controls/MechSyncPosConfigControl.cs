/*
 * Builds a panel of up to seven numeric boxes, one per joint of a mechanical unit, for editing
 * that unit's sync positions. The second constructor hides every box, then walks the unit's joint
 * limits in order and stops at the first independent axis. For each unlocked joint it titles the
 * box, sets its range in degrees or millimetres, clamps the stored sync position into that range
 * with AdjustSyncPos and binds the box to the position's JointValue. The default constructor must
 * run first, because it builds the two arrays that the walk indexes by joint position.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DRAVEVIO.Robotics.EPS.BasicXML;

namespace DRAVEVIO.Robotics.EPS.Controls
{
	/// <summary>
	/// Summary description for MechSyncPosConfigControl.
	/// </summary>
  public class MechSyncPosConfigControl : UserControl
	{
    private NumericUpDown[] axisPositions;
    private GroupBox[] axisGroups;

    private System.ComponentModel.IContainer components;
    private GroupBox groupMech;
    private GroupBox groupAxis1;
    private NumericUpDown numAxis1Position;
    private GroupBox groupAxis3;
    private NumericUpDown numAxis3Position;
    private GroupBox groupAxis2;
    private NumericUpDown numAxis2Position;
    private TableLayoutPanel tableLayoutPanel1;
    private GroupBox groupAxis6;
    private NumericUpDown numAxis6Position;
    private GroupBox groupAxis5;
    private NumericUpDown numAxis5Position;
    private GroupBox groupAxis4;
    private NumericUpDown numAxis4Position;
    private GroupBox groupAxis7;
    private NumericUpDown numAxis7Position;

    public MechSyncPosConfigControl()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      // Index n holds the controls for joint position n; the constructor below indexes these
      // arrays by joint position, so up to seven joints can be shown.
      axisPositions = new NumericUpDown[] { numAxis1Position, numAxis2Position, numAxis3Position, numAxis4Position, numAxis5Position, numAxis6Position, numAxis7Position };
      axisGroups = new GroupBox[] { groupAxis1, groupAxis2, groupAxis3, groupAxis4, groupAxis5, groupAxis6, groupAxis7 };
    }

    /// <summary>
    /// The binding writes each change to JointValue of the SyncPosition returned by GetByJointId as
    /// soon as the box value changes, not only when the box loses focus.
    /// </summary>
    public MechSyncPosConfigControl(SyncPositionCollection positions, IMechUnit mechanicalUnit) : this()
    {
      groupMech.Text = mechanicalUnit.Name;

      // All seven boxes start hidden. Only unlocked joints are shown again, so a locked joint leaves
      // its slot empty.
      foreach (Control cntr in axisGroups)
        cntr.Visible = false;

      int cnt = 0;
      foreach (IJointLimit jl in mechanicalUnit.JointLimits)
      {
        // Joints at or past the first position the unit reports as an independent axis get no box,
        // even unlocked ones, because the loop ends here.
        if (mechanicalUnit.IsIndependentAxis(cnt)) break;

        if (!jl.LockedAxis)
        {
          axisGroups[cnt].Visible = true;
          axisGroups[cnt].Text = EPS_Wizard.Properties.Resources.TXT_Axis + " " + jl.LogicalAxis.ToString();

          // Limits of rotating joints are radians and are turned into whole degrees: an upper
          // bound of 2.0 rad gives 114.59, which rounds to 115. Math.Round rounds halves to even.
          if (jl.RotatingMove)
          {
            axisGroups[cnt].Text += " [deg]";
            axisPositions[cnt].Minimum = (decimal)Math.Round(jl.LowerBound * 180 / Math.PI);
            axisPositions[cnt].Maximum = (decimal)Math.Round(jl.UpperBound * 180 / Math.PI);
          }
          else
          {
            axisGroups[cnt].Text += " [mm]";
            axisPositions[cnt].Minimum = (decimal)jl.LowerBound;
            axisPositions[cnt].Maximum = (decimal)jl.UpperBound;
          }

          SyncPosition syncPos = positions.GetByJointId(jl.JointID);

          // Clamping has to come before the binding. NumericUpDown rejects a Value outside
          // Minimum..Maximum with an exception, and that range was just set above.
          AdjustSyncPos(ref syncPos, jl, jl.LogicalAxis);

          Binding binding = axisPositions[cnt].DataBindings.Add("Value", syncPos, "JointValue", false, DataSourceUpdateMode.OnPropertyChanged);
          binding.Format += new ConvertEventHandler(binding_Format);
        }
        cnt++;
      }
    }

    private void binding_Format(object sender, ConvertEventArgs e)
    {
      // JointValue arrives as a boxed float. It is passed unrounded, so a value clamped to a bound
      // with more decimals stays inside Minimum/Maximum and the binding writes back no rounded
      // value; DecimalPlaces = 1 only shows it rounded, e.g. 12.34f shows as 12.3.
      e.Value = (decimal)(float)e.Value;
    }

    /// <summary>
    /// Clamps JointValue into the joint's range, using the same rounded degree bounds as the box so
    /// the box accepts the clamped value. Example: a rotating upper bound of 2.0 rad gives 115, so
    /// a value of 120 becomes 115, a message reports the axis, 120 and 115, and true is returned. A
    /// value already in range is left as it is and no message is shown.
    /// </summary>
    private bool AdjustSyncPos(ref SyncPosition syncPos, IJointLimit jointLimit, int axis)
    {
      bool outOfRange = false;

      float old = syncPos.JointValue;

      float upperBound = (jointLimit.RotatingMove ? (float)Math.Round(jointLimit.UpperBound * 180 / Math.PI) : jointLimit.UpperBound);
      float lowerBound = (jointLimit.RotatingMove ? (float)Math.Round(jointLimit.LowerBound * 180 / Math.PI) : jointLimit.LowerBound);
		
      if (syncPos.JointValue > upperBound)
      {
		  syncPos.JointValue = upperBound;
        outOfRange = true;
      }
      else if (syncPos.JointValue < lowerBound)
      {
		  syncPos.JointValue = lowerBound;
        outOfRange = true;
      }

      if (outOfRange)
      {
        // axis is the logical axis number, so the message names the axis the same way the box
        // title does.
        string msg = String.Format(EPS_Wizard.Properties.Resources.TXT_SyncPositionJointLimits, axis, old, syncPos.JointValue);
        MessageBox.Show(this, msg + "\r\n", EPS_Wizard.Properties.Resources.TXT_ConfigCaption, MessageBoxButtons.OK, 
          MessageBoxIcon.Asterisk);
      }

      return outOfRange;
    }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MechSyncPosConfigControl));
            this.groupAxis1 = new System.Windows.Forms.GroupBox();
            this.numAxis1Position = new System.Windows.Forms.NumericUpDown();
            this.groupAxis2 = new System.Windows.Forms.GroupBox();
            this.numAxis2Position = new System.Windows.Forms.NumericUpDown();
            this.groupAxis3 = new System.Windows.Forms.GroupBox();
            this.numAxis3Position = new System.Windows.Forms.NumericUpDown();
            this.groupMech = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupAxis6 = new System.Windows.Forms.GroupBox();
            this.numAxis6Position = new System.Windows.Forms.NumericUpDown();
            this.groupAxis5 = new System.Windows.Forms.GroupBox();
            this.numAxis5Position = new System.Windows.Forms.NumericUpDown();
            this.groupAxis4 = new System.Windows.Forms.GroupBox();
            this.numAxis4Position = new System.Windows.Forms.NumericUpDown();
            this.groupAxis7 = new System.Windows.Forms.GroupBox();
            this.numAxis7Position = new System.Windows.Forms.NumericUpDown();
            System.Windows.Forms.FlowLayoutPanel flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.groupAxis1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numAxis1Position)).BeginInit();
            this.groupAxis2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numAxis2Position)).BeginInit();
            this.groupAxis3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numAxis3Position)).BeginInit();
            this.groupMech.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupAxis6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numAxis6Position)).BeginInit();
            this.groupAxis5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numAxis5Position)).BeginInit();
            this.groupAxis4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numAxis4Position)).BeginInit();
            this.groupAxis7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numAxis7Position)).BeginInit();
            this.SuspendLayout();
            // 
            // flowLayoutPanel
            // 
            resources.ApplyResources(flowLayoutPanel, "flowLayoutPanel");
            flowLayoutPanel.Name = "flowLayoutPanel";
            // 
            // groupAxis1
            // 
            resources.ApplyResources(this.groupAxis1, "groupAxis1");
            this.groupAxis1.Controls.Add(this.numAxis1Position);
            this.groupAxis1.Name = "groupAxis1";
            this.groupAxis1.TabStop = false;
            // 
            // numAxis1Position
            // 
            this.numAxis1Position.DecimalPlaces = 1;
            resources.ApplyResources(this.numAxis1Position, "numAxis1Position");
            this.numAxis1Position.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.numAxis1Position.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.numAxis1Position.Name = "numAxis1Position";
            // 
            // groupAxis2
            // 
            resources.ApplyResources(this.groupAxis2, "groupAxis2");
            this.groupAxis2.Controls.Add(this.numAxis2Position);
            this.groupAxis2.Name = "groupAxis2";
            this.groupAxis2.TabStop = false;
            // 
            // numAxis2Position
            // 
            this.numAxis2Position.DecimalPlaces = 1;
            resources.ApplyResources(this.numAxis2Position, "numAxis2Position");
            this.numAxis2Position.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.numAxis2Position.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.numAxis2Position.Name = "numAxis2Position";
            // 
            // groupAxis3
            // 
            resources.ApplyResources(this.groupAxis3, "groupAxis3");
            this.groupAxis3.Controls.Add(this.numAxis3Position);
            this.groupAxis3.Name = "groupAxis3";
            this.groupAxis3.TabStop = false;
            // 
            // numAxis3Position
            // 
            this.numAxis3Position.DecimalPlaces = 1;
            resources.ApplyResources(this.numAxis3Position, "numAxis3Position");
            this.numAxis3Position.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.numAxis3Position.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.numAxis3Position.Name = "numAxis3Position";
            // 
            // groupMech
            // 
            resources.ApplyResources(this.groupMech, "groupMech");
            this.groupMech.Controls.Add(this.tableLayoutPanel1);
            this.groupMech.Controls.Add(flowLayoutPanel);
            this.groupMech.Name = "groupMech";
            this.groupMech.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.groupAxis6, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupAxis5, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupAxis4, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupAxis3, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupAxis2, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupAxis1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupAxis7, 0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // groupAxis6
            // 
            resources.ApplyResources(this.groupAxis6, "groupAxis6");
            this.groupAxis6.Controls.Add(this.numAxis6Position);
            this.groupAxis6.Name = "groupAxis6";
            this.groupAxis6.TabStop = false;
            // 
            // numAxis6Position
            // 
            this.numAxis6Position.DecimalPlaces = 1;
            resources.ApplyResources(this.numAxis6Position, "numAxis6Position");
            this.numAxis6Position.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.numAxis6Position.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.numAxis6Position.Name = "numAxis6Position";
            // 
            // groupAxis5
            // 
            resources.ApplyResources(this.groupAxis5, "groupAxis5");
            this.groupAxis5.Controls.Add(this.numAxis5Position);
            this.groupAxis5.Name = "groupAxis5";
            this.groupAxis5.TabStop = false;
            // 
            // numAxis5Position
            // 
            this.numAxis5Position.DecimalPlaces = 1;
            resources.ApplyResources(this.numAxis5Position, "numAxis5Position");
            this.numAxis5Position.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.numAxis5Position.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.numAxis5Position.Name = "numAxis5Position";
            // 
            // groupAxis4
            // 
            resources.ApplyResources(this.groupAxis4, "groupAxis4");
            this.groupAxis4.Controls.Add(this.numAxis4Position);
            this.groupAxis4.Name = "groupAxis4";
            this.groupAxis4.TabStop = false;
            // 
            // numAxis4Position
            // 
            this.numAxis4Position.DecimalPlaces = 1;
            resources.ApplyResources(this.numAxis4Position, "numAxis4Position");
            this.numAxis4Position.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.numAxis4Position.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.numAxis4Position.Name = "numAxis4Position";
            // 
            // groupAxis7
            // 
            resources.ApplyResources(this.groupAxis7, "groupAxis7");
            this.groupAxis7.Controls.Add(this.numAxis7Position);
            this.groupAxis7.Name = "groupAxis7";
            this.groupAxis7.TabStop = false;
            // 
            // numAxis7Position
            // 
            this.numAxis7Position.DecimalPlaces = 1;
            resources.ApplyResources(this.numAxis7Position, "numAxis7Position");
            this.numAxis7Position.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.numAxis7Position.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.numAxis7Position.Name = "numAxis7Position";
            // 
            // MechSyncPosConfigControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupMech);
            this.DoubleBuffered = true;
            this.Name = "MechSyncPosConfigControl";
            this.groupAxis1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numAxis1Position)).EndInit();
            this.groupAxis2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numAxis2Position)).EndInit();
            this.groupAxis3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numAxis3Position)).EndInit();
            this.groupMech.ResumeLayout(false);
            this.groupMech.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.groupAxis6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numAxis6Position)).EndInit();
            this.groupAxis5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numAxis5Position)).EndInit();
            this.groupAxis4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numAxis4Position)).EndInit();
            this.groupAxis7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numAxis7Position)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion
	}
}
