/*
 * Shows and edits the settings of one external axis joint in a fixed dialog with no control box,
 * so the OK button is its only on-screen exit. The constructor copies values from the caller's
 * joint and joint-limit objects into numeric controls. It reads the allowed limit range from the
 * controller's MOC configuration and, for rotating axes, converts the stored radians to whole
 * degrees. When first shown, the dialog checks the safety controller software and may show one
 * warning. OK writes every control back into those same objects and closes, while the boolean
 * properties let the caller enable or disable groups of controls and attach or clear error-icon
 * messages.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.EPS.Forms
{
    /// <summary>
    /// Wizard page External Axis Data.
    /// </summary>
    public class ExtAxisDataDlg : Form
    {
        #region Private Member Variables
        /// <summary>
        /// The caller's joint object; btnOk_Click writes the edits straight into it, so the caller
        /// sees the changes through its own reference.
        /// </summary>
        private BasicXML.SingleJoint _singleJoint;
        /// <summary>
        /// The caller's limit object; its bounds are read in the constructor and overwritten on OK.
        /// </summary>
        private BasicXML.SingleJointLimit _singleJointLimit;
        private Basic.EPSBasicMechSingle _selectedSingle;
        /// <summary>
        /// Supplies the controller and the fallback joint range used when the configuration bounds
        /// cannot be read.
        /// </summary>
        private Base.DataManager _data;
        private Controllers.Controller _selectedController;
        /// <summary>
        /// Backing field for JointLimitReadbackFailed; unlike the transmission and measurement
        /// properties, that getter reads a stored flag instead of a control's Enabled state.
        /// </summary>
        private bool jointLimitReadbackFailed = false;
        private bool jointLimitsAdjusted = false;
        /// <summary>
        /// True while the constructor loads values, so the limit ValueChanged handlers don't clamp
        /// one limit against the other before both are set.
        /// </summary>
        private bool initializingDlg = false;

        private System.Windows.Forms.GroupBox grpConfiguration;
        private System.Windows.Forms.Label lblLogicalAxis;
        private System.Windows.Forms.NumericUpDown numLogicalAxis;
        private System.Windows.Forms.NumericUpDown numServoLag;
        private System.Windows.Forms.Label lblServoLag;
        private System.Windows.Forms.NumericUpDown numServoDelay;
        private System.Windows.Forms.Label lblServoDelay;
        private System.Windows.Forms.GroupBox grpTransmission;
        private System.Windows.Forms.Label lblTransmJoint;
        private System.Windows.Forms.NumericUpDown numTransmJoint;
        private System.Windows.Forms.GroupBox grpJointLimit;
        private System.Windows.Forms.Label lblUpperLim;
        private System.Windows.Forms.Label lblLowerLim;
        private System.Windows.Forms.NumericUpDown numUpperLim;
        private System.Windows.Forms.NumericUpDown numLowerLim;
        private System.Windows.Forms.GroupBox grpMeasureChannel;
        private System.Windows.Forms.Label lblLink;
        private System.Windows.Forms.Label lblNode;
        private System.Windows.Forms.NumericUpDown numNode;
        private System.Windows.Forms.NumericUpDown numBoardPos;
        private System.Windows.Forms.Label lblBoardPos;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.NumericUpDown numLink;
        private System.Windows.Forms.Label lblMeasureUnit;
        private System.Windows.Forms.NumericUpDown numMotorCommutation;
        private System.Windows.Forms.CheckBox chkRotatingMove;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Panel panelTransmission;
        private System.Windows.Forms.Label labelRotatingMove;
        private System.ComponentModel.IContainer components;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtAxisDataDlg"/> class.
        /// </summary>
        /// <param name="singleJoint">The single joint object.</param>
        /// <param name="singleJointLim">The single joint limit.</param>
        /// <param name="selectedSingle">The mechanical unit currently configured.</param>
        public ExtAxisDataDlg(BasicXML.SingleJoint singleJoint, BasicXML.SingleJointLimit singleJointLim, Basic.EPSBasicMechSingle selectedSingle, Base.DataManager dataManager)
        {
            this._selectedController = dataManager.Controller;
            this._data = dataManager;

            // The controls must exist before any value below is assigned to them.
            InitializeComponent();

            _singleJoint = singleJoint;
            _singleJointLimit = singleJointLim;
            _selectedSingle = selectedSingle;

            initializingDlg = true;

            // A negative logical axis is treated as unknown: the control shows 7 and stays
            // editable with an error icon. A known axis is shown read-only.
            if (_singleJoint.LogicalAxis < 0)
            {
                numLogicalAxis.Value = 7;
                errorProvider.SetError(numLogicalAxis, EPS_Wizard.Properties.Resources.TXT_LogAxisFailed);
            }
            else
            {
                numLogicalAxis.Value = _singleJoint.LogicalAxis;
                numLogicalAxis.Enabled = false;
            }

            // NumericUpDown.Value throws when given a value outside Minimum..Maximum, so an
            // out-of-range servo lag falls back to the control's minimum instead of aborting the
            // dialog.
            try
            {
                numServoLag.Value = (decimal)_singleJoint.ServoLag;
            }
            catch
            {
                numServoLag.Value = numServoLag.Minimum;
            }
            try
            {
                numServoDelay.Value = (decimal)_singleJoint.ServoDelay;
            }
            catch
            {
                numServoDelay.Value = numServoDelay.Minimum;
            }


            // Stored link, node, board position and transmission values must lie inside the ranges
            // set in InitializeComponent, because these assignments have no fallback like the
            // servo values do.
            numLink.Value = _singleJoint.MeasurementChannel.Link;
            numNode.Value = _singleJoint.MeasurementChannel.Node;
            numBoardPos.Value = _singleJoint.MeasurementChannel.BoardPosition;
            numTransmJoint.Value = (decimal)_singleJoint.Transmission.TransmissionJoint;
            chkRotatingMove.Checked = singleJoint.Transmission.RotatingMove;

            // Setting Checked raises CheckedChanged only when the state changes, so this call also
            // sets the unit label when the box stays unchecked.
            UpdateJointUnit();

            // The bounds must be set before the limit values, since a value outside the current
            // range is rejected. If any configuration read or parse fails, only the outer edges
            // fall back to the DataManager range.
            try
            {
                setNumUpDownBounds(this._selectedController, _singleJoint, _selectedSingle);
            }
            catch
            {
                numUpperLim.Maximum = (decimal)this._data.MaxJointValue;
                numLowerLim.Minimum = (decimal)this._data.MinJointValue;
            }

            // Rotating limits are stored in radians and shown as whole degrees. For example, an
            // upper bound of 3.1416 rad gives 3.1416 * 180 / π ≈ 180.0004, which rounds to 180.
            if (singleJoint.Transmission.RotatingMove)
            {
                numLowerLim.Value = (decimal)Math.Round(_singleJointLimit.LowerBound * 180.0 / Math.PI);
                numUpperLim.Value = (decimal)Math.Round(_singleJointLimit.UpperBound * 180.0 / Math.PI);
            }
            else
            {
                numLowerLim.Value = (decimal)_singleJointLimit.LowerBound;
                numUpperLim.Value = (decimal)_singleJointLimit.UpperBound;
            }

            numMotorCommutation.Value = (decimal)singleJoint.CommutationOffset;

            // Both the group caption and the window title get the unit's name appended to their
            // resource text.
            grpConfiguration.Text += ": " + selectedSingle.Name;
            this.Text = this.Text + ": " + selectedSingle.Name;

            // From here on, the limit handlers enforce lower ≤ upper on user edits.
            initializingDlg = false;
        }
        #endregion

        #region Help Method
      
        /// <summary>
        /// Follows the configuration chain from the mechanical unit to its first single, then to
        /// that single's joint and the joint's arm, and reads the arm's lower and upper joint
        /// bounds as invariant-culture strings. Both limit controls get the same range, so each can
        /// take any value in it, and the ValueChanged handlers keep the lower limit from passing
        /// the upper one. A failed read or parse throws to the constructor's catch.
        /// </summary>
        private void setNumUpDownBounds(Controllers.Controller selectedController, BasicXML.SingleJoint singleJoint, Basic.EPSBasicMechSingle selectedSingle)
        {
            Controllers.ConfigurationDomain.ConfigurationDatabase configDB = selectedController.Configuration;

            string sSingleName = configDB.Read("MOC", "MECHANICAL_UNIT", selectedSingle.Name, "use_single_0");
            string sJointName = configDB.Read("MOC", "SINGLE", sSingleName, "use_joint");
            String sArmName = Base.EPSHelper.GetArmName(selectedController, sJointName);
            string sLowerBoundMin = configDB.Read("MOC", "ARM", sArmName, "lower_joint_bound_min");
            string sUpperBoundMax = configDB.Read("MOC", "ARM", sArmName, "upper_joint_bound_max");

            // For rotating axes the radian bounds become rounded degrees. For example, -3.14 rad
            // gives about -179.9 and rounds to -180; linear bounds are used exactly as read.
            if (singleJoint.Transmission.RotatingMove)
            {
                numLowerLim.Minimum = (decimal)Math.Round(float.Parse(sLowerBoundMin, NumberFormatInfo.InvariantInfo) * 180.0 / Math.PI);
                numLowerLim.Maximum = (decimal)Math.Round(float.Parse(sUpperBoundMax, NumberFormatInfo.InvariantInfo) * 180.0 / Math.PI);
                numUpperLim.Minimum = (decimal)Math.Round(float.Parse(sLowerBoundMin, NumberFormatInfo.InvariantInfo) * 180.0 / Math.PI);
                numUpperLim.Maximum = (decimal)Math.Round(float.Parse(sUpperBoundMax, NumberFormatInfo.InvariantInfo) * 180.0 / Math.PI);
            }
            else
            {
                numLowerLim.Minimum = decimal.Parse(sLowerBoundMin, NumberFormatInfo.InvariantInfo);
                numLowerLim.Maximum = decimal.Parse(sUpperBoundMax, NumberFormatInfo.InvariantInfo);
                numUpperLim.Minimum = decimal.Parse(sLowerBoundMin, NumberFormatInfo.InvariantInfo);
                numUpperLim.Maximum = decimal.Parse(sUpperBoundMax, NumberFormatInfo.InvariantInfo);
            }
        }

        #endregion

        #region Dispose 
        /// <summary>
        /// Releases the unmanaged resources used by the application and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the ErrorProvider created in InitializeComponent, so disposing it
            // also releases that provider.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Visual Studio generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label labelMotorCommutation;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtAxisDataDlg));
            this.grpConfiguration = new System.Windows.Forms.GroupBox();
            this.numMotorCommutation = new System.Windows.Forms.NumericUpDown();
            this.grpMeasureChannel = new System.Windows.Forms.GroupBox();
            this.numBoardPos = new System.Windows.Forms.NumericUpDown();
            this.lblBoardPos = new System.Windows.Forms.Label();
            this.numNode = new System.Windows.Forms.NumericUpDown();
            this.lblNode = new System.Windows.Forms.Label();
            this.numLink = new System.Windows.Forms.NumericUpDown();
            this.lblLink = new System.Windows.Forms.Label();
            this.grpJointLimit = new System.Windows.Forms.GroupBox();
            this.lblMeasureUnit = new System.Windows.Forms.Label();
            this.numLowerLim = new System.Windows.Forms.NumericUpDown();
            this.numUpperLim = new System.Windows.Forms.NumericUpDown();
            this.lblLowerLim = new System.Windows.Forms.Label();
            this.lblUpperLim = new System.Windows.Forms.Label();
            this.grpTransmission = new System.Windows.Forms.GroupBox();
            this.panelTransmission = new System.Windows.Forms.Panel();
            this.labelRotatingMove = new System.Windows.Forms.Label();
            this.chkRotatingMove = new System.Windows.Forms.CheckBox();
            this.numTransmJoint = new System.Windows.Forms.NumericUpDown();
            this.lblTransmJoint = new System.Windows.Forms.Label();
            this.numServoDelay = new System.Windows.Forms.NumericUpDown();
            this.lblServoDelay = new System.Windows.Forms.Label();
            this.numServoLag = new System.Windows.Forms.NumericUpDown();
            this.lblServoLag = new System.Windows.Forms.Label();
            this.numLogicalAxis = new System.Windows.Forms.NumericUpDown();
            this.lblLogicalAxis = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            labelMotorCommutation = new System.Windows.Forms.Label();
            this.grpConfiguration.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMotorCommutation)).BeginInit();
            this.grpMeasureChannel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numBoardPos)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numNode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLink)).BeginInit();
            this.grpJointLimit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLowerLim)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numUpperLim)).BeginInit();
            this.grpTransmission.SuspendLayout();
            this.panelTransmission.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTransmJoint)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numServoDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numServoLag)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLogicalAxis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // labelMotorCommutation
            // 
            resources.ApplyResources(labelMotorCommutation, "labelMotorCommutation");
            labelMotorCommutation.Name = "labelMotorCommutation";
            // 
            // grpConfiguration
            // 
            resources.ApplyResources(this.grpConfiguration, "grpConfiguration");
            this.grpConfiguration.Controls.Add(this.numMotorCommutation);
            this.grpConfiguration.Controls.Add(labelMotorCommutation);
            this.grpConfiguration.Controls.Add(this.grpMeasureChannel);
            this.grpConfiguration.Controls.Add(this.grpJointLimit);
            this.grpConfiguration.Controls.Add(this.grpTransmission);
            this.grpConfiguration.Controls.Add(this.numServoDelay);
            this.grpConfiguration.Controls.Add(this.lblServoDelay);
            this.grpConfiguration.Controls.Add(this.numServoLag);
            this.grpConfiguration.Controls.Add(this.lblServoLag);
            this.grpConfiguration.Controls.Add(this.numLogicalAxis);
            this.grpConfiguration.Controls.Add(this.lblLogicalAxis);
            this.grpConfiguration.Name = "grpConfiguration";
            this.grpConfiguration.TabStop = false;
            // 
            // numMotorCommutation
            // 
            this.numMotorCommutation.DecimalPlaces = 3;
            this.numMotorCommutation.Increment = new decimal(new int[] {
            314,
            0,
            0,
            196608});
            resources.ApplyResources(this.numMotorCommutation, "numMotorCommutation");
            this.numMotorCommutation.Maximum = new decimal(new int[] {
            628318,
            0,
            0,
            327680});
            this.numMotorCommutation.Minimum = new decimal(new int[] {
            628318,
            0,
            0,
            -2147155968});
            this.numMotorCommutation.Name = "numMotorCommutation";
            // 
            // grpMeasureChannel
            // 
            this.grpMeasureChannel.Controls.Add(this.numBoardPos);
            this.grpMeasureChannel.Controls.Add(this.lblBoardPos);
            this.grpMeasureChannel.Controls.Add(this.numNode);
            this.grpMeasureChannel.Controls.Add(this.lblNode);
            this.grpMeasureChannel.Controls.Add(this.numLink);
            this.grpMeasureChannel.Controls.Add(this.lblLink);
            resources.ApplyResources(this.grpMeasureChannel, "grpMeasureChannel");
            this.grpMeasureChannel.Name = "grpMeasureChannel";
            this.grpMeasureChannel.TabStop = false;
            // 
            // numBoardPos
            // 
            resources.ApplyResources(this.numBoardPos, "numBoardPos");
            this.numBoardPos.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numBoardPos.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numBoardPos.Name = "numBoardPos";
            this.numBoardPos.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblBoardPos
            // 
            resources.ApplyResources(this.lblBoardPos, "lblBoardPos");
            this.lblBoardPos.Name = "lblBoardPos";
            // 
            // numNode
            // 
            resources.ApplyResources(this.numNode, "numNode");
            this.numNode.Maximum = new decimal(new int[] {
            7,
            0,
            0,
            0});
            this.numNode.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numNode.Name = "numNode";
            this.numNode.Value = new decimal(new int[] {
            7,
            0,
            0,
            0});
            // 
            // lblNode
            // 
            resources.ApplyResources(this.lblNode, "lblNode");
            this.lblNode.Name = "lblNode";
            // 
            // numLink
            // 
            resources.ApplyResources(this.numLink, "numLink");
            this.numLink.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numLink.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numLink.Name = "numLink";
            this.numLink.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblLink
            // 
            resources.ApplyResources(this.lblLink, "lblLink");
            this.lblLink.Name = "lblLink";
            // 
            // grpJointLimit
            // 
            this.grpJointLimit.Controls.Add(this.lblMeasureUnit);
            this.grpJointLimit.Controls.Add(this.numLowerLim);
            this.grpJointLimit.Controls.Add(this.numUpperLim);
            this.grpJointLimit.Controls.Add(this.lblLowerLim);
            this.grpJointLimit.Controls.Add(this.lblUpperLim);
            resources.ApplyResources(this.grpJointLimit, "grpJointLimit");
            this.grpJointLimit.Name = "grpJointLimit";
            this.grpJointLimit.TabStop = false;
            // 
            // lblMeasureUnit
            // 
            resources.ApplyResources(this.lblMeasureUnit, "lblMeasureUnit");
            this.lblMeasureUnit.Name = "lblMeasureUnit";
            // 
            // numLowerLim
            // 
            this.numLowerLim.DecimalPlaces = 3;
            resources.ApplyResources(this.numLowerLim, "numLowerLim");
            this.numLowerLim.Maximum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numLowerLim.Minimum = new decimal(new int[] {
            32767,
            0,
            0,
            -2147483648});
            this.numLowerLim.Name = "numLowerLim";
            this.numLowerLim.ValueChanged += new System.EventHandler(this.numLowerLim_ValueChanged);
            // 
            // numUpperLim
            // 
            this.numUpperLim.DecimalPlaces = 3;
            resources.ApplyResources(this.numUpperLim, "numUpperLim");
            this.numUpperLim.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
            this.numUpperLim.Name = "numUpperLim";
            this.numUpperLim.ValueChanged += new System.EventHandler(this.numUpperLim_ValueChanged);
            // 
            // lblLowerLim
            // 
            resources.ApplyResources(this.lblLowerLim, "lblLowerLim");
            this.lblLowerLim.Name = "lblLowerLim";
            // 
            // lblUpperLim
            // 
            resources.ApplyResources(this.lblUpperLim, "lblUpperLim");
            this.lblUpperLim.Name = "lblUpperLim";
            // 
            // grpTransmission
            // 
            this.grpTransmission.Controls.Add(this.panelTransmission);
            this.errorProvider.SetIconAlignment(this.grpTransmission, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("grpTransmission.IconAlignment"))));
            resources.ApplyResources(this.grpTransmission, "grpTransmission");
            this.grpTransmission.Name = "grpTransmission";
            this.grpTransmission.TabStop = false;
            // 
            // panelTransmission
            // 
            this.panelTransmission.Controls.Add(this.labelRotatingMove);
            this.panelTransmission.Controls.Add(this.chkRotatingMove);
            this.panelTransmission.Controls.Add(this.numTransmJoint);
            this.panelTransmission.Controls.Add(this.lblTransmJoint);
            resources.ApplyResources(this.panelTransmission, "panelTransmission");
            this.panelTransmission.Name = "panelTransmission";
            // 
            // labelRotatingMove
            // 
            resources.ApplyResources(this.labelRotatingMove, "labelRotatingMove");
            this.labelRotatingMove.Name = "labelRotatingMove";
            // 
            // chkRotatingMove
            // 
            resources.ApplyResources(this.chkRotatingMove, "chkRotatingMove");
            this.chkRotatingMove.Name = "chkRotatingMove";
            this.chkRotatingMove.UseVisualStyleBackColor = true;
            this.chkRotatingMove.CheckedChanged += new System.EventHandler(this.chkRotatingMove_CheckedChanged);
            // 
            // numTransmJoint
            // 
            this.numTransmJoint.DecimalPlaces = 3;
            resources.ApplyResources(this.numTransmJoint, "numTransmJoint");
            this.numTransmJoint.Maximum = new decimal(new int[] {
            15000,
            0,
            0,
            0});
            this.numTransmJoint.Minimum = new decimal(new int[] {
            15000,
            0,
            0,
            -2147483648});
            this.numTransmJoint.Name = "numTransmJoint";
            this.numTransmJoint.Value = new decimal(new int[] {
            200,
            0,
            0,
            0});
            // 
            // lblTransmJoint
            // 
            this.errorProvider.SetIconAlignment(this.lblTransmJoint, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lblTransmJoint.IconAlignment"))));
            resources.ApplyResources(this.lblTransmJoint, "lblTransmJoint");
            this.lblTransmJoint.Name = "lblTransmJoint";
            // 
            // numServoDelay
            // 
            this.numServoDelay.DecimalPlaces = 1;
            resources.ApplyResources(this.numServoDelay, "numServoDelay");
            this.numServoDelay.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numServoDelay.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numServoDelay.Name = "numServoDelay";
            this.numServoDelay.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // lblServoDelay
            // 
            resources.ApplyResources(this.lblServoDelay, "lblServoDelay");
            this.lblServoDelay.Name = "lblServoDelay";
            // 
            // numServoLag
            // 
            this.numServoLag.DecimalPlaces = 1;
            resources.ApplyResources(this.numServoLag, "numServoLag");
            this.numServoLag.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.numServoLag.Name = "numServoLag";
            this.numServoLag.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // lblServoLag
            // 
            resources.ApplyResources(this.lblServoLag, "lblServoLag");
            this.lblServoLag.Name = "lblServoLag";
            // 
            // numLogicalAxis
            // 
            resources.ApplyResources(this.numLogicalAxis, "numLogicalAxis");
            this.numLogicalAxis.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.numLogicalAxis.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numLogicalAxis.Name = "numLogicalAxis";
            this.numLogicalAxis.Value = new decimal(new int[] {
            7,
            0,
            0,
            0});
            // 
            // lblLogicalAxis
            // 
            this.errorProvider.SetIconAlignment(this.lblLogicalAxis, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lblLogicalAxis.IconAlignment"))));
            resources.ApplyResources(this.lblLogicalAxis, "lblLogicalAxis");
            this.lblLogicalAxis.Name = "lblLogicalAxis";
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // ExtAxisDataDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.grpConfiguration);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ExtAxisDataDlg";
            this.grpConfiguration.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numMotorCommutation)).EndInit();
            this.grpMeasureChannel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numBoardPos)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numNode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLink)).EndInit();
            this.grpJointLimit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numLowerLim)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numUpperLim)).EndInit();
            this.grpTransmission.ResumeLayout(false);
            this.panelTransmission.ResumeLayout(false);
            this.panelTransmission.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTransmJoint)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numServoDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numServoLag)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLogicalAxis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Visual Studio generated code

        #region Event Handling
        /// <summary>
        /// Runs once the dialog is visible, so the warning box can use the dialog as its owner.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            // Any exception, including a failed read or parse on an early unit, ends the whole
            // check silently, and later units are then not examined.
            try
            {
                string nodePathSafety = string.Empty, unitPathSafety = string.Empty, swVerPath = string.Empty, swRevPath = string.Empty, swVer = string.Empty, swRev = string.Empty;
                int unitCounter = 0;
                bool warningShown = false;


                nodePathSafety = "/DEVICES/HW_DEVICES/CONTROLLER/";
                // Checks safety controllers 1 to 4 and stops after the first warning, so the
                // message appears at most once.
                for (unitCounter = 1; unitCounter <= 4; unitCounter++)
                {
                    if (warningShown)
                        break;


                    // For unitCounter 2 this yields
                    // /DEVICES/HW_DEVICES/CONTROLLER/DRIVE_SYSTEM2/CPU_AND_MEM_DRV2/SAFETY_CONTROLLER_2/PROPERTY_PSC2_SW_,
                    // and VER or REV is appended next.
                    unitPathSafety = string.Format("{0}DRIVE_SYSTEM{1}/CPU_AND_MEM_DRV{1}/SAFETY_CONTROLLER_{1}/PROPERTY_PSC{1}_SW_", nodePathSafety, unitCounter);
                    swVerPath = unitPathSafety + "VER";
                    swRevPath = unitPathSafety + "REV";

                    swVer = Base.EPSHelper.GetRobData(_selectedController, swVerPath);
                    swRev = Base.EPSHelper.GetRobData(_selectedController, swRevPath);
                    // Warns only for a non-rotating axis on a unit that reports software version
                    // 1, revision 0. Int32.Parse throws on an empty or non-numeric reading.
                    if ((Int32.Parse(swVer) == 1) && (Int32.Parse(swRev) == 0) && (_singleJoint.Transmission.RotatingMove == false))
                    {  
                        string noTrackSupport = EPS_Wizard.Properties.Resources.ExtAxisDataDlg_no_track_motion_support;
                        string warningCaption = EPS_Wizard.Properties.Resources.ExtAxisDataDlg_warning_caption;
                        MessageBox.Show(this, noTrackSupport, warningCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        warningShown = true;
                    }
                }
            }
            catch
            { }
            // Placed after the try block, so Shown subscribers still run when the check fails.
            base.OnShown(e);
        }
        #endregion Event Handling
        #region Button Click
        /// <summary>
        /// Handles the Click event of the btnOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Values are copied back only here, so the caller's objects stay untouched until OK is
            // pressed. The logical axis is written even when its control was disabled.
            _singleJoint.LogicalAxis = (int)numLogicalAxis.Value;
           
            _singleJoint.ServoLag = (float)numServoLag.Value;
            _singleJoint.ServoDelay = (float)numServoDelay.Value;

            _singleJoint.MeasurementChannel.Link = (int)numLink.Value;
            _singleJoint.MeasurementChannel.Node = (int)numNode.Value;
            _singleJoint.MeasurementChannel.BoardPosition = (int)numBoardPos.Value;

            _singleJoint.Transmission.TransmissionJoint = (float)numTransmJoint.Value; 

            _singleJoint.Transmission.RotatingMove = chkRotatingMove.Checked;

            _singleJoint.CommutationOffset = (float)numMotorCommutation.Value;
            
            //Change the UI display back to radians to work with the rest of the EPS Wizard

            if (_singleJoint.Transmission.RotatingMove)
            {
                // The float arithmetic turns degrees back into radians. For example, 180 gives 180
                // * 3.1415927 / 180 = 3.1415927.
                _singleJointLimit.LowerBound = (float)numLowerLim.Value * (float)Math.PI / 180.0f;
                _singleJointLimit.UpperBound = (float)numUpperLim.Value * (float)Math.PI / 180.0f;

            }
            else
            {
                _singleJointLimit.LowerBound = (float)numLowerLim.Value * 1000f;  
                _singleJointLimit.UpperBound = (float)numUpperLim.Value * 1000f;  
            }
            // The limit object keeps its own copy of the rotating flag, so here it is set to match
            // the joint's transmission.
            _singleJointLimit.RotatingMove = chkRotatingMove.Checked;

            Close();
        }
        #endregion Button Click

        /// <summary>
        /// Picks the unit label from the checkbox: degrees when it is checked, metres otherwise.
        /// </summary>
        private void UpdateJointUnit()
        {
            if (chkRotatingMove.Checked)
            {
                lblMeasureUnit.Text = "[°]"; 
            }
            else
            {
                lblMeasureUnit.Text = "[m]";
            }
        }

        private void chkRotatingMove_CheckedChanged(object sender, EventArgs e)
        {
            UpdateJointUnit();
        }


      
        /// <summary>
        /// The getter reports numTransmJoint.Enabled rather than a stored flag. The setter enables
        /// or disables both transmission controls together and shows or clears the error text;
        /// SetError with an empty string removes the icon.
        /// </summary>
        public bool TransmissionReadbackFailed
        {
            get
            {
                return numTransmJoint.Enabled;
            }
            set
            {
                numTransmJoint.Enabled = value;
                chkRotatingMove.Enabled = value;
                if (value)
                {
                    errorProvider.SetError(numTransmJoint, EPS_Wizard.Properties.Resources.TXT_TransmFailed);
                }
                else
                {
                    errorProvider.SetError(numTransmJoint, string.Empty);
                }
            }
        }

        /// <summary>
        /// The getter reports numNode.Enabled. The setter toggles the node and board position
        /// controls together and gives both the same error text or clears it.
        /// </summary>
        public bool MeasurementChannelReadbackFailed
        {
            get
            {
                return numNode.Enabled;
            }
            set
            {
                numNode.Enabled = value;
                numBoardPos.Enabled = value;
                if (value)
                {
                    errorProvider.SetError(numNode, EPS_Wizard.Properties.Resources.TXT_MeasureChFailed);
                    errorProvider.SetError(numBoardPos, EPS_Wizard.Properties.Resources.TXT_MeasureChFailed);
                }
                else
                {
                    errorProvider.SetError(numNode, string.Empty);
                    errorProvider.SetError(numBoardPos, string.Empty);
                }
            }
        }

        /// <summary>
        /// Shares the two limit controls and their error slots with JointLimitsAdjusted, so
        /// whichever property is set last decides the enabled state and the message shown.
        /// </summary>
        public bool JointLimitReadbackFailed
        {
            get
            {
                return jointLimitReadbackFailed;
            }
            set
            {
                numUpperLim.Enabled = value;
                numLowerLim.Enabled = value;
                jointLimitReadbackFailed = value;
                if (value)
                {
                    errorProvider.SetError(numUpperLim, EPS_Wizard.Properties.Resources.TXT_JointLimitFailed);
                    errorProvider.SetError(numLowerLim, EPS_Wizard.Properties.Resources.TXT_JointLimitFailed);
                }
                else
                {
                    errorProvider.SetError(numUpperLim, string.Empty);
                    errorProvider.SetError(numLowerLim, string.Empty);
                }
            }
        }

        /// <summary>
        /// Like JointLimitReadbackFailed, but it stores its own flag and shows the
        /// unsupported-range message instead.
        /// </summary>
        public bool JointLimitsAdjusted
        {
            get
            {
                return jointLimitsAdjusted;
            }
            set
            {
                numUpperLim.Enabled = value;
                numLowerLim.Enabled = value;
                jointLimitsAdjusted = value;
                if (value)
                {
                    errorProvider.SetError(numUpperLim, EPS_Wizard.Properties.Resources.TXT_UnsupportedJointLimitRange);
                    errorProvider.SetError(numLowerLim, EPS_Wizard.Properties.Resources.TXT_UnsupportedJointLimitRange);
                }
                else
                {
                    errorProvider.SetError(numUpperLim, string.Empty);
                    errorProvider.SetError(numLowerLim, string.Empty);
                }
            }
        }

        /// <summary>
        /// Pulls an upper limit typed below the lower one back up: with a lower limit of 50,
        /// entering 30 leaves 50. The reassignment raises ValueChanged again, but the condition is
        /// then false, so it does not loop.
        /// </summary>
        private void numUpperLim_ValueChanged(object sender, EventArgs e)
        {
            if (!initializingDlg)
            {
                if (numUpperLim.Value < numLowerLim.Value)
                {
                    numUpperLim.Value = numLowerLim.Value;
                }
            }
        }

        /// <summary>
        /// Mirrors the upper handler: a lower limit raised above the upper one is pulled back down
        /// to equal it.
        /// </summary>
        private void numLowerLim_ValueChanged(object sender, EventArgs e)
        {
            if (!initializingDlg)
            {
                if (numUpperLim.Value < numLowerLim.Value)
                {
                    numLowerLim.Value = numUpperLim.Value;
                }
            }
        }
    }
}
