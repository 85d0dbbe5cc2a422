/*
 * Edits one axis's calibration offset in a numeric box and an absolute-accuracy flag in a
 * checkbox. Both are bound to a MotorCalib once MotorCalibration is assigned. An enable checkbox
 * switches the panel holding both inputs, and when the box is left, a validating handler clamps
 * the value to the allowed range.
 */
using System;
using DRAVEVIO.Robotics.EPS.BasicXML.Calibration;
using EPS_Wizard.Properties;

namespace DRAVEVIO.Robotics.EPS.Controls
{
  public class CalibOffsetControl : System.Windows.Forms.UserControl
  {
    private System.Windows.Forms.GroupBox grpBorder;
    private System.Windows.Forms.Label lblOffset;
    private System.Windows.Forms.Panel pnlGroup;
    private System.Windows.Forms.CheckBox chkAbsAcc;
    private System.Windows.Forms.NumericUpDown numCalibOffset;
    private System.Windows.Forms.CheckBox chkEnable;

    /// <summary>
    /// Starts at 0, so assigning 0 before any other axis leaves the group caption untouched.
    /// </summary>
    private int logicalAxis;
    private MotorCalib calibration;

    public CalibOffsetControl()
      : base()
    {
      InitializeComponent();

      // Hard coded range
      numCalibOffset.Minimum = -6.28318530717958m;
      numCalibOffset.Maximum = 6.28318530717958m;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalibOffsetControl));
      this.grpBorder = new System.Windows.Forms.GroupBox();
      this.pnlGroup = new System.Windows.Forms.Panel();
      this.numCalibOffset = new System.Windows.Forms.NumericUpDown();
      this.chkAbsAcc = new System.Windows.Forms.CheckBox();
      this.lblOffset = new System.Windows.Forms.Label();
      this.chkEnable = new System.Windows.Forms.CheckBox();
      this.grpBorder.SuspendLayout();
      this.pnlGroup.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numCalibOffset)).BeginInit();
      this.SuspendLayout();
      // 
      // grpBorder
      // 
      this.grpBorder.Controls.Add(this.pnlGroup);
      this.grpBorder.Controls.Add(this.chkEnable);
      resources.ApplyResources(this.grpBorder, "grpBorder");
      this.grpBorder.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.grpBorder.Name = "grpBorder";
      this.grpBorder.TabStop = false;
      // 
      // pnlGroup
      // 
      resources.ApplyResources(this.pnlGroup, "pnlGroup");
      this.pnlGroup.Controls.Add(this.numCalibOffset);
      this.pnlGroup.Controls.Add(this.chkAbsAcc);
      this.pnlGroup.Controls.Add(this.lblOffset);
      this.pnlGroup.Name = "pnlGroup";
      // 
      // numCalibOffset
      // 
      this.numCalibOffset.DecimalPlaces = 6;
      resources.ApplyResources(this.numCalibOffset, "numCalibOffset");
      this.numCalibOffset.Maximum = new decimal(new int[] {
            628,
            0,
            0,
            131072});
      this.numCalibOffset.Minimum = new decimal(new int[] {
            628,
            0,
            0,
            -2147352576});
      this.numCalibOffset.Name = "numCalibOffset";
      this.numCalibOffset.Validating += new System.ComponentModel.CancelEventHandler(this.numCalibOffset_Validating);
      // 
      // chkAbsAcc
      // 
      resources.ApplyResources(this.chkAbsAcc, "chkAbsAcc");
      this.chkAbsAcc.Name = "chkAbsAcc";
      // 
      // lblOffset
      // 
      this.lblOffset.FlatStyle = System.Windows.Forms.FlatStyle.System;
      resources.ApplyResources(this.lblOffset, "lblOffset");
      this.lblOffset.Name = "lblOffset";
      // 
      // chkEnable
      // 
      resources.ApplyResources(this.chkEnable, "chkEnable");
      this.chkEnable.Checked = true;
      this.chkEnable.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkEnable.Name = "chkEnable";
      this.chkEnable.CheckedChanged += new System.EventHandler(this.chkEnable_CheckedChanged);
      // 
      // CalibOffsetControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.grpBorder);
      this.Name = "CalibOffsetControl";
      this.grpBorder.ResumeLayout(false);
      this.grpBorder.PerformLayout();
      this.pnlGroup.ResumeLayout(false);
      this.pnlGroup.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numCalibOffset)).EndInit();
      this.ResumeLayout(false);

    }

    #region Public properties

    /// <summary>
    /// Gets or sets the logical axis to which the offset belong.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public int LogicalAxis
    {
      get
      {
        return logicalAxis;
      }
      set
      {
        if (value == logicalAxis)
        {
            return;
        }
        logicalAxis = value;
        // For example, axis 3 shows the Resources.TXT_Axis text followed by " 3".
        grpBorder.Text = Resources.TXT_Axis + " " + logicalAxis;
      }
    }

    /// <summary>
    /// Gets or sets the MotorCalib instance to which this control is bound.
    /// </summary>
    public MotorCalib MotorCalibration
    {
      get
      {
        return calibration;
      }
      set
      {
        if (value == calibration)
          return;

        calibration = value;
        // Bindings are cleared first because adding a second binding for the same property throws
        // ArgumentException.
        numCalibOffset.DataBindings.Clear();
        numCalibOffset.DataBindings.Add("Value", calibration, "CalibrationOffset");
        chkAbsAcc.DataBindings.Clear();
        chkAbsAcc.DataBindings.Add("Checked", calibration, "AbsoluteAccuracy");
      }
    }

    /// <summary>
    /// The calibration offset.
    /// </summary>
    [System.ComponentModel.Category("Positional Safety Controller")]
    public float CalibrationOffset
    {
      get
      {
        // The cast to float keeps about seven significant digits of the six-decimal value.
        return (float)numCalibOffset.Value;
      }
      set
      {
        // NumericUpDown throws ArgumentOutOfRangeException for a value outside Minimum..Maximum.
        numCalibOffset.Value = (decimal)value;
      }
    }

    /// <summary>
    /// The minimum value allowed for the calibration offset.
    /// </summary>
    [System.ComponentModel.Category("Positional Safety Controller")]
    public float CalibrationOffsetMin
    {
       get
       {
         return (float)numCalibOffset.Minimum;
       }
       set
       {
         numCalibOffset.Minimum = (decimal)value;
       }
    }

    /// <summary>
    /// The maximum value allowed for the calibration offset.
    /// </summary>
    [System.ComponentModel.Category("Positional Safety Controller")]
    public float CalibrationOffsetMax
    {
       get
       {
         return (float)numCalibOffset.Maximum;
       }
       set
       {
         numCalibOffset.Maximum = (decimal)value;
       }
    }

    #endregion

    #region Event handling
    private void chkEnable_CheckedChanged(object sender, EventArgs e)
    {
        pnlGroup.Enabled = chkEnable.Checked;
    }

    private void numCalibOffset_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // The value is read through the float property, so it is rounded to float before being
      // compared with the decimal bounds.
      if ((decimal)CalibrationOffset > numCalibOffset.Maximum)
      {
        CalibrationOffset = (float)numCalibOffset.Maximum;
      }
      else if ((decimal)CalibrationOffset < numCalibOffset.Minimum)
      {
        CalibrationOffset = (float)numCalibOffset.Minimum;
      }
    }
    #endregion
  }
}
