/*
 * Extends the axis range control for one joint, binding its limits, enable state and an
 * inside/outside flag two-way to a JointRange. A checkbox flips which side of the limits counts as
 * allowed, and the panel colours swap to match.
 */
using System;
using System.Windows.Forms;
using DRAVEVIO.Robotics.EPS.BasicXML;
using System.Drawing;
using EPS_Wizard.Properties;


namespace DRAVEVIO.Robotics.EPS.Controls
{
  public class MARControl : AxisRangeControl
  {
    private CheckBox chkExclusiveWA;
    /// <summary>
    /// A snapshot of the base colours taken at construction; AllowInside swaps between these two.
    /// </summary>
    private Color insideColor;
    private Color outsideColor;
    private JointRange jointRange;

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MARControl));
      this.chkExclusiveWA = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // grpBox
      // 
      resources.ApplyResources(this.grpBox, "grpBox");
      // 
      // chkExclusiveWA
      // 
      resources.ApplyResources(this.chkExclusiveWA, "chkExclusiveWA");
      this.chkExclusiveWA.Name = "chkExclusiveWA";
      this.chkExclusiveWA.CheckedChanged += new System.EventHandler(this.chkExclusiveWA_CheckedChanged);
      // 
      // MARControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "MARControl";
      this.ResumeLayout(false);

    }

    public MARControl()
      : base()
    {
      InitializeComponent();
      insideColor = InsideColor;
      outsideColor = OutsideColor;
      AddControl(chkExclusiveWA);
      chkExclusiveWA.Checked = false;
    }

    /// <summary>
    /// The bounds and unit are set before the bindings so that bound limits land inside the
    /// trackbar range. Rotating joints convert radians to degrees; for example, 3.1416 rad becomes
    /// round(180.0) = 180, while linear bounds are truncated by the int cast.
    /// </summary>
    public MARControl(JointRange jointRange, IJointLimit jointLimit, int axis)
      : this()
    {
      this.jointRange = jointRange;

      AxisName = Resources.TXT_Axis + " " + axis.ToString();
      if (jointLimit.RotatingMove)
      {
        UpperBoundValue = (int)Math.Round(jointLimit.UpperBound * 180 / Math.PI);
        LowerBoundValue = (int)Math.Round(jointLimit.LowerBound * 180 / Math.PI);
        MeasurementUnitName = "[deg]";
      }
      else
      {
        UpperBoundValue = (int)jointLimit.UpperBound;
        LowerBoundValue = (int)jointLimit.LowerBound;
        MeasurementUnitName = "[mm]";
      }

      // With OnPropertyChanged, each binding writes back to the JointRange whenever the control's
      // matching ...Changed event fires.
      this.DataBindings.Add("LowerLimitValue", jointRange, "LowerLimit",
        false, DataSourceUpdateMode.OnPropertyChanged);
      this.DataBindings.Add("UpperLimitValue", jointRange, "UpperLimit",
        false, DataSourceUpdateMode.OnPropertyChanged);
      this.DataBindings.Add("AllowInside", jointRange, "AllowInside",
        false, DataSourceUpdateMode.OnPropertyChanged);
      this.DataBindings.Add("IsEnabled", jointRange, "Supervise",
        false, DataSourceUpdateMode.OnPropertyChanged);
    }

    #region Public properties
    public bool AllowInside
    {
      get
      {
        return !chkExclusiveWA.Checked;
      }
      set
      {
        // When Checked actually changes, its handler re-enters this setter once, so the colours
        // are applied again and AllowInsideChanged is raised twice.
        chkExclusiveWA.Checked = !value;

        if (chkExclusiveWA.Checked == true)
        {
          InsideColor = outsideColor;
          OutsideColor = insideColor;
        }
        else
        {
          InsideColor = insideColor;
          OutsideColor = outsideColor;
        }
        OnAllowInsideChanged();
      }
    }

    #endregion

    #region Event Handling

    private void chkExclusiveWA_CheckedChanged(object sender, EventArgs e)
    {
      // Store the current value and update the graphical output
      AllowInside = !chkExclusiveWA.Checked;
    }

    public event EventHandler AllowInsideChanged;

    protected virtual void OnAllowInsideChanged()
    {
      if (AllowInsideChanged != null)
      {
        AllowInsideChanged(this, EventArgs.Empty);
      }
    }

    protected override void OnIsEnabledChanged()
    {
      base.OnIsEnabledChanged();
      // The null check is needed because the base constructor sets IsEnabled before
      // InitializeComponent here has created the checkbox.
      if (chkExclusiveWA != null)
        chkExclusiveWA.Enabled = IsEnabled;
    }
    #endregion

  }
}
