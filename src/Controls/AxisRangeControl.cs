/*
 * Lets a user pick a sub-range of an axis with two trackbars, one per limit, inside fixed bounds,
 * and draws that pick as an inner panel over an outer panel. Writes to the limit properties and
 * drags of either trackbar both end in the trackbar ValueChanged handlers. These handlers keep the
 * lower limit from passing the upper one, resize the inner panel through UpdateRange, and raise
 * the matching change event after updating the read-only text boxes. Changing a bound moves both
 * trackbar ranges and pulls the limits into them. IsEnabled, which the enable checkbox also
 * drives, switches the inputs on or off and greys the panels.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.EPS.Controls
{
    public class AxisRangeControl : UserControl
    {
        private String _AxisName;
        private String _MeasurementUnitName;
        /// <summary>
        /// Bounds become the trackbars' Minimum and Maximum, and limits are the chosen values
        /// inside them; the handlers keep the lower limit from rising above the upper limit.
        /// </summary>
        private Int32 _UpperBoundValue;
        private Int32 _LowerBoundValue;
        private Int32 _LowerLimitValue;
        private Int32 _UpperLimitValue;
        private Boolean _IsEnabled;
        /// <summary>
        /// The panels take these colours while enabled; when disabled they use fixed greys instead.
        /// </summary>
        private Color insideColor = Color.Green;
        private Color outsideColor = Color.Red;
        private System.Windows.Forms.TrackBar trackLowLim;
        private System.Windows.Forms.TrackBar trackHighLim;
        private System.Windows.Forms.TextBox txtLowLim;
        private System.Windows.Forms.TextBox txtHighLim;
        private System.Windows.Forms.Panel pnlOutside;
        private System.Windows.Forms.Panel pnlInside;
        protected System.Windows.Forms.GroupBox grpBox;
        private CheckBox chkEnable;
        private System.ComponentModel.Container components;

        #region Public variables and classes

        public Boolean IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                // This check ends a loop: Enable/DisableInputControl set chkEnable.Checked, whose
                // handler assigns IsEnabled again with the same value and returns here.
                if (value == _IsEnabled)
                    return;

                _IsEnabled = value;

                if (_IsEnabled == true)
                {
                    EnableInputControl();
                }
                else
                {
                    DisableInputControl();
                }
                this.OnIsEnabledChanged();
            }
        }

        public String AxisName
        {
            set
            {
                _AxisName = value;
                grpBox.Text = _AxisName;
            }
        }
        public String MeasurementUnitName
        {
            set
            {
                _MeasurementUnitName = value;
                // The unit is appended to whatever the group box already shows, so AxisName must
                // be set first; each further assignment appends again.
                grpBox.Text = grpBox.Text + " " + _MeasurementUnitName;
            }
        }

        public Int32 UpperBoundValue
        {
            get
            {
                return _UpperBoundValue;
            }
            set
            {
                _UpperBoundValue = value;
                trackLowLim.Maximum = value;
                trackHighLim.Maximum = value;
                // The trackbars raise no ValueChanged for a new range, so the limits are brought
                // inside it here and the bar is redrawn.
                UpperLimitValue = Math.Min(UpperLimitValue, value);
                LowerLimitValue = Math.Min(LowerLimitValue, value);
                UpdateRange();
            }
        }

        public Int32 LowerBoundValue
        {
            get
            {
                return _LowerBoundValue;
            }
            set
            {
                _LowerBoundValue = value;
                trackLowLim.Minimum = value;
                trackHighLim.Minimum = value;
                // Same as UpperBoundValue.
                LowerLimitValue = Math.Max(LowerLimitValue, value);
                UpperLimitValue = Math.Max(UpperLimitValue, value);
                UpdateRange();
            }
        }

        public int UpperLimitValue
        {
            get
            {
                return _UpperLimitValue;
            }
            set
            {
                if (value == _UpperLimitValue)
                    return;

                // Precondition: value lies within LowerBoundValue..UpperBoundValue, or TrackBar
                // throws ArgumentOutOfRangeException. Assigning the trackbar runs
                // trackHighLim_ValueChanged, which can raise the limit to LowerLimitValue and
                // raises the change event; a bar already at value raises it here.
                _UpperLimitValue = value;
                if (trackHighLim.Value != value)
                    trackHighLim.Value = value;
                else
                    OnUpperLimitValueChanged();
            }
        }

        public int LowerLimitValue
        {
            get
            {
                return _LowerLimitValue;
            }
            set
            {
                if (value == _LowerLimitValue)
                    return;

                _LowerLimitValue = value;
                // Mirrors UpperLimitValue: the trackbar write runs trackLowLim_ValueChanged, which
                // may pull the limit down to UpperLimitValue and raises the event.
                if (trackLowLim.Value != value)
                    trackLowLim.Value = value;
                else
                    OnLowerLimitValueChanged();
            }
        }
        #endregion

        #region Public Constructors
        public AxisRangeControl()
        {
            // The fields are set before the handlers are attached, so the ValueChanged calls fired
            // by the trackbar writes below compare against the intended limits.
            this._LowerBoundValue = -180;
            this._LowerLimitValue = -180;
            this._UpperBoundValue = 180;
            this._UpperLimitValue = 180;
            InitializeComponent();
            txtLowLim.Text = _LowerLimitValue.ToString();
            txtHighLim.Text = this._UpperLimitValue.ToString();

            // Set initial values
            this.trackHighLim.Maximum = _UpperBoundValue;
            this.trackHighLim.Minimum = _LowerBoundValue;
            // Moving the bar away from the designer's 50 raises ValueChanged, so the handler
            // stores the limit, sizes the inner panel and raises the event.
            this.trackHighLim.Value = _UpperLimitValue;
            this.trackLowLim.Maximum = _UpperBoundValue;
            this.trackLowLim.Minimum = _LowerBoundValue;
            this.trackLowLim.Value = _LowerLimitValue;
            // _IsEnabled is forced to true first so that the IsEnabled setter sees a change, runs
            // DisableInputControl and raises IsEnabledChanged; the control therefore starts
            // disabled.
            this._IsEnabled = true;
            this.IsEnabled = false;
            // These are raised explicitly so that the text boxes and listeners get the starting
            // values even when no ValueChanged fired.
            this.OnUpperLimitValueChanged();
            this.OnLowerLimitValueChanged();
        }

        /// <summary>
        /// Runs the same sequence as the default constructor, using the caller's bounds as both the
        /// bounds and the starting limits; for example, (-90, 90) starts with the full range
        /// -90..90 selected.
        /// </summary>
        public AxisRangeControl(Int32 LowerBoundLimit, Int32 UpperBoundLimit)
        {
            this._LowerBoundValue = LowerBoundLimit;
            this._LowerLimitValue = LowerBoundLimit;
            this._UpperBoundValue = UpperBoundLimit;
            this._UpperLimitValue = UpperBoundLimit;
            InitializeComponent();
            txtLowLim.Text = _LowerLimitValue.ToString();
            txtHighLim.Text = this._UpperLimitValue.ToString();

            // Set initial values
            this.trackHighLim.Maximum = _UpperBoundValue;
            this.trackHighLim.Minimum = _LowerBoundValue;
            this.trackHighLim.Value = _UpperLimitValue;
            this.trackLowLim.Maximum = _UpperBoundValue;
            this.trackLowLim.Minimum = _LowerBoundValue;
            this.trackLowLim.Value = _LowerLimitValue;
            this._IsEnabled = true;
            this.IsEnabled = false;
            this.OnUpperLimitValueChanged();
            this.OnLowerLimitValueChanged();
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // Disposes the components container when one is present, then lets the base class
            // dispose the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Places the control inside the group box next to the trackbars; MARControl adds its
        /// checkbox this way.
        /// </summary>
        public void AddControl(Control newControl)
        {
            grpBox.Controls.Add(newControl);
        }


        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AxisRangeControl));
            this.trackLowLim = new System.Windows.Forms.TrackBar();
            this.grpBox = new System.Windows.Forms.GroupBox();
            this.pnlOutside = new System.Windows.Forms.Panel();
            this.pnlInside = new System.Windows.Forms.Panel();
            this.txtLowLim = new System.Windows.Forms.TextBox();
            this.txtHighLim = new System.Windows.Forms.TextBox();
            this.chkEnable = new System.Windows.Forms.CheckBox();
            this.trackHighLim = new System.Windows.Forms.TrackBar();
            ((System.ComponentModel.ISupportInitialize)(this.trackLowLim)).BeginInit();
            this.grpBox.SuspendLayout();
            this.pnlOutside.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackHighLim)).BeginInit();
            this.SuspendLayout();
            // 
            // trackLowLim
            // 
            resources.ApplyResources(this.trackLowLim, "trackLowLim");
            this.trackLowLim.LargeChange = 10;
            this.trackLowLim.Maximum = 100;
            this.trackLowLim.Name = "trackLowLim";
            this.trackLowLim.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackLowLim.Value = 50;
            this.trackLowLim.ValueChanged += new System.EventHandler(this.trackLowLim_ValueChanged);
            // 
            // grpBox
            // 
            this.grpBox.Controls.Add(this.pnlOutside);
            this.grpBox.Controls.Add(this.txtLowLim);
            this.grpBox.Controls.Add(this.txtHighLim);
            this.grpBox.Controls.Add(this.chkEnable);
            this.grpBox.Controls.Add(this.trackHighLim);
            this.grpBox.Controls.Add(this.trackLowLim);
            resources.ApplyResources(this.grpBox, "grpBox");
            this.grpBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpBox.Name = "grpBox";
            this.grpBox.TabStop = false;
            // 
            // pnlOutside
            // 
            this.pnlOutside.Controls.Add(this.pnlInside);
            resources.ApplyResources(this.pnlOutside, "pnlOutside");
            this.pnlOutside.Name = "pnlOutside";
            // 
            // pnlInside
            // 
            resources.ApplyResources(this.pnlInside, "pnlInside");
            this.pnlInside.Name = "pnlInside";
            // 
            // txtLowLim
            // 
            resources.ApplyResources(this.txtLowLim, "txtLowLim");
            this.txtLowLim.Name = "txtLowLim";
            this.txtLowLim.ReadOnly = true;
            this.txtLowLim.TabStop = false;
            // 
            // txtHighLim
            // 
            resources.ApplyResources(this.txtHighLim, "txtHighLim");
            this.txtHighLim.Name = "txtHighLim";
            this.txtHighLim.ReadOnly = true;
            this.txtHighLim.TabStop = false;
            // 
            // chkEnable
            // 
            resources.ApplyResources(this.chkEnable, "chkEnable");
            this.chkEnable.Name = "chkEnable";
            this.chkEnable.CheckedChanged += new System.EventHandler(this.chkEnable_CheckedChanged);
            // 
            // trackHighLim
            // 
            resources.ApplyResources(this.trackHighLim, "trackHighLim");
            this.trackHighLim.LargeChange = 10;
            this.trackHighLim.Maximum = 100;
            this.trackHighLim.Name = "trackHighLim";
            this.trackHighLim.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackHighLim.Value = 50;
            this.trackHighLim.ValueChanged += new System.EventHandler(this.trackHighLim_ValueChanged);
            // 
            // AxisRangeControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpBox);
            this.DoubleBuffered = true;
            this.Name = "AxisRangeControl";
            ((System.ComponentModel.ISupportInitialize)(this.trackLowLim)).EndInit();
            this.grpBox.ResumeLayout(false);
            this.grpBox.PerformLayout();
            this.pnlOutside.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackHighLim)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Event Handling

        protected virtual void EnableInputControl()
        {
            this.trackHighLim.Enabled = true;
            this.trackLowLim.Enabled = true;
            this.txtHighLim.Enabled = true;
            this.txtLowLim.Enabled = true;
            // DisableInputControl leaves grpBox as it is, so chkEnable inside it stays clickable
            // for switching back on.
            this.grpBox.Enabled = true;
            this.chkEnable.Checked = true;
            // Applies the stored colours; InsideColor and OutsideColor paint directly only while
            // enabled, so this restores their latest values.
            this.pnlInside.BackColor = insideColor;
            this.pnlOutside.BackColor = outsideColor;
        }

        protected virtual void DisableInputControl()
        {
            this.trackHighLim.Enabled = false;
            this.trackLowLim.Enabled = false;
            this.txtHighLim.Enabled = false;
            this.txtLowLim.Enabled = false;
            this.pnlInside.BackColor = Color.LightGray;
            this.pnlOutside.BackColor = Color.DarkGray;
            this.chkEnable.Checked = false;
        }

        /// <summary>
        /// Shows or hides the enable checkbox; IsEnabled can still be set from code either way.
        /// </summary>
        protected bool AllowUserEnabling
        {
            set
            {
                chkEnable.Visible = value;
            }
        }

        private void chkEnable_CheckedChanged(object sender, EventArgs e)
        {
            IsEnabled = chkEnable.Checked;
            // Repaints at once so the panel colours change without waiting for the next paint.
            this.Refresh();
        }

        /// <summary>
        /// Runs for trackbar writes from UpperLimitValue and the constructors as well as for user
        /// drags.
        /// </summary>
        private void trackHighLim_ValueChanged(object sender, EventArgs e)
        {
           _UpperLimitValue = trackHighLim.Value;

          // Reaching or crossing the lower limit pins the upper limit to it. Writing the bar
          // raises ValueChanged once more; that nested call finds the two values equal, writes the
          // same value without raising another event, and finishes, so the change event fires
          // twice.
          if (_UpperLimitValue <= _LowerLimitValue)
          {
             _UpperLimitValue = _LowerLimitValue;
             trackHighLim.Value = _UpperLimitValue;
             // A placeholder width only; UpdateRange below recomputes it and keeps it at least 1
             // pixel.
             pnlInside.Width = 1;
          }
          UpdateRange();
          OnUpperLimitValueChanged();
        }

        private void trackLowLim_ValueChanged(object sender, EventArgs e)
        {
          _LowerLimitValue = trackLowLim.Value;

          // Mirrors the upper handler: meeting or passing the upper limit pins the lower limit to
          // it, with the same nested ValueChanged call.
          if (_LowerLimitValue >= UpperLimitValue)
          {
             _LowerLimitValue = _UpperLimitValue;
             trackLowLim.Value = _UpperLimitValue;
             pnlInside.Width = 1;
          }
          UpdateRange();
          OnLowerLimitValueChanged();
      }

        private void UpdateRange()
        {
          // Maps the limits to pixels across pnlOutside. For example, width 200, bounds -180..180
          // and limits -90..90 give fullRange 360, a start of 200*90/360 = 50 and an end of
          // 200*270/360 = 150, so Left is 50 and Width is 100.
          double fullRange = Math.Abs(UpperBoundValue - LowerBoundValue);
          // The width is taken from the rounded end minus the rounded start, so the right edge
          // lands on the rounded end whatever rounding the start got.
          double insideStart = pnlOutside.Width * Math.Abs(LowerLimitValue - LowerBoundValue) / fullRange;
          int insideEnd = (int)Math.Round(pnlOutside.Width * Math.Abs(UpperLimitValue - LowerBoundValue) / fullRange);

          pnlInside.Left = (int)Math.Round(insideStart);
          pnlInside.Width = insideEnd - pnlInside.Left;

          // Keeps a visible sliver when both limits map to the same pixel.
          if (pnlInside.Width <= 0)
            pnlInside.Width = 1;
        }
        /// <summary>
        /// These events are named after their property plus "Changed", so WinForms data binding
        /// uses them to detect changes to LowerLimitValue, UpperLimitValue and IsEnabled.
        /// </summary>
        public event EventHandler LowerLimitValueChanged;

        public event EventHandler UpperLimitValueChanged;

        public event EventHandler IsEnabledChanged;

        protected virtual void OnLowerLimitValueChanged()
        {
            // The text box is updated before listeners run, so it already shows the new limit when
            // they see the event.
            txtLowLim.Text = LowerLimitValue.ToString();
            if (LowerLimitValueChanged != null)
                LowerLimitValueChanged(this, EventArgs.Empty);
        }
        protected virtual void OnUpperLimitValueChanged()
        {
            txtHighLim.Text = UpperLimitValue.ToString();
            if (UpperLimitValueChanged != null)
                UpperLimitValueChanged(this, EventArgs.Empty);
        }

        protected virtual void OnIsEnabledChanged()
        {
            if (IsEnabledChanged != null)
                IsEnabledChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The colour is always stored but painted at once only while enabled; disabled panels stay
        /// grey until EnableInputControl applies the stored colour.
        /// </summary>
        public Color InsideColor
        {
            get
            {
                return insideColor;
            }
            set
            {
                insideColor = value;
                if (_IsEnabled == true)
                {
                    pnlInside.BackColor = value;
                }
            }
        }

        /// <summary>
        /// Follows the same rule as InsideColor.
        /// </summary>
        public Color OutsideColor
        {
            get
            {
                return outsideColor;
            }
            set
            {
                outsideColor = value;
                if (_IsEnabled == true)
                {
                    pnlOutside.BackColor = value;
                }
            }
        }
        #endregion
    }
}
