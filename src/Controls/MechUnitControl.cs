/*
 * Shows one mechanical unit as a row: a check box with its name, its type, its axis count and a
 * drop-down for choosing an independent axis. SetUnit stores the unit and calls RefreshGUI, which
 * rebuilds the drop-down and resets the choice to None; SetUnit then restores the requested choice
 * if the drop-down offers it. Ticking or unticking the check box raises the cancelable
 * SelectedChanged event, and a cancel from any handler puts the check box back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DRAVEVIO.Robotics.Controllers.MotionDomain;

using DRAVEVIO.Robotics.EPS.Base;
using DRAVEVIO.Robotics.EPS.BasicXML;

namespace DRAVEVIO.Robotics.EPS.Controls
{
	/// <summary>
	/// Summary description for MechUnitControl.
	/// </summary>
	public class MechUnitControl : System.Windows.Forms.UserControl
	{
		private string name;
    private MechanicalUnitType type;
		private int numberOfAxis;
		private IndependentAxisType independentAxis;
		private MechanicalUnit mechanicalUnit;

		/// <summary>
		/// Set only while the check box is being put back after a cancel, so the second
		/// CheckedChanged that this triggers raises no event.
		/// </summary>
		private bool CancelingSelection = false;

    private System.Windows.Forms.CheckBox checkEnabled;
    private System.Windows.Forms.Label labelType;
    private System.Windows.Forms.Label labelNrOfAxis;
    private System.Windows.Forms.ComboBox comboIndAxis;
    private System.Windows.Forms.Panel panelCombo;
    private System.Windows.Forms.GroupBox groupBorder;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MechUnitControl()
		{
			name = "";
      type = MechanicalUnitType.None;
			numberOfAxis = 0;
			independentAxis = IndependentAxisType.None;

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MechUnitControl));
			this.panelCombo = new System.Windows.Forms.Panel();
			this.comboIndAxis = new System.Windows.Forms.ComboBox();
			this.labelNrOfAxis = new System.Windows.Forms.Label();
			this.labelType = new System.Windows.Forms.Label();
			this.checkEnabled = new System.Windows.Forms.CheckBox();
			this.groupBorder = new System.Windows.Forms.GroupBox();
			this.panelCombo.SuspendLayout();
			this.groupBorder.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelCombo
			// 
			this.panelCombo.Controls.Add(this.comboIndAxis);
			resources.ApplyResources(this.panelCombo, "panelCombo");
			this.panelCombo.Name = "panelCombo";
			// 
			// comboIndAxis
			// 
			resources.ApplyResources(this.comboIndAxis, "comboIndAxis");
			this.comboIndAxis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboIndAxis.Name = "comboIndAxis";
			this.comboIndAxis.SelectedIndexChanged += new System.EventHandler(this.comboIndAxis_SelectedIndexChanged);
			// 
			// labelNrOfAxis
			// 
			resources.ApplyResources(this.labelNrOfAxis, "labelNrOfAxis");
			this.labelNrOfAxis.Name = "labelNrOfAxis";
			// 
			// labelType
			// 
			resources.ApplyResources(this.labelType, "labelType");
			this.labelType.Name = "labelType";
			// 
			// checkEnabled
			// 
			resources.ApplyResources(this.checkEnabled, "checkEnabled");
			this.checkEnabled.Name = "checkEnabled";
			this.checkEnabled.CheckedChanged += new System.EventHandler(this.checkEnabled_CheckedChanged);
			// 
			// groupBorder
			// 
			this.groupBorder.Controls.Add(this.checkEnabled);
			this.groupBorder.Controls.Add(this.labelNrOfAxis);
			this.groupBorder.Controls.Add(this.labelType);
			this.groupBorder.Controls.Add(this.panelCombo);
			this.groupBorder.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.groupBorder, "groupBorder");
			this.groupBorder.Name = "groupBorder";
			this.groupBorder.TabStop = false;
			// 
			// MechUnitControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBorder);
			this.Name = "MechUnitControl";
			this.panelCombo.ResumeLayout(false);
			this.groupBorder.ResumeLayout(false);
			this.groupBorder.PerformLayout();
			this.ResumeLayout(false);
		}
      #endregion

		#region Event Handling

		private void comboIndAxis_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.independentAxis = (IndependentAxisType)this.comboIndAxis.SelectedItem;
		}

		#endregion

		private void checkEnabled_CheckedChanged(object sender, System.EventArgs e)
		{
			if (CancelingSelection) return;
			// All handlers share these args, so a cancel set by any one of them counts.
			System.ComponentModel.CancelEventArgs selectedChangedArgs = new System.ComponentModel.CancelEventArgs();
			this.OnSelectedChanged(selectedChangedArgs);
			if (selectedChangedArgs.Cancel)
			{
				CancelingSelection = true;
				checkEnabled.Checked = !checkEnabled.Checked;
				CancelingSelection = false;
			}
		}

		#region User Control

		protected void RefreshGUI()
		{
			this.checkEnabled.Text = this.name;
			this.labelType.Text = this.type.ToString();
			this.labelNrOfAxis.Text = this.numberOfAxis.ToString();

			this.comboIndAxis.Items.Clear();
			this.comboIndAxis.Items.Add(IndependentAxisType.None);
			// Only TCP robots get a choice beyond None. Example: a six-axis unit of any model
			// other than the excluded one offers None, Axis_4 and Axis_6; a six-axis unit of the
			// excluded model offers None and Axis_6.
			if (type == MechanicalUnitType.TcpRobot)
			{
				// Don't support Axis4 for 640
				if (this.mechanicalUnit.NumberOfAxes >= 4 && this.mechanicalUnit.Model != "IRB640")
					this.comboIndAxis.Items.Add(IndependentAxisType.Axis_4);
				if (this.mechanicalUnit.NumberOfAxes >= 6)
					this.comboIndAxis.Items.Add(IndependentAxisType.Axis_6);
				this.comboIndAxis.Enabled = true;
				this.comboIndAxis.Visible = true;
			}
			else
			{
				this.comboIndAxis.Enabled = false;
				this.comboIndAxis.Visible = false;
			}

			this.comboIndAxis.SelectedIndex = 0; //None
			// Set directly as well, so the field is None whether or not the selection change
			// raised SelectedIndexChanged.
			this.independentAxis = IndependentAxisType.None;
		}

		protected virtual void OnSelectedChanged(CancelEventArgs args)
		{
			if (SelectedChanged != null)
				SelectedChanged(this, args);
		}

		/// <summary>
		/// Must run before RefreshGUI can handle a TCP robot, since RefreshGUI reads the stored
		/// unit's model and axis count.
		/// </summary>
		public void SetUnit(MechanicalUnit unit, IndependentAxisType independentAxisType)
		{
			this.mechanicalUnit = unit;
			this.name = unit.Name;
			this.type = unit.Type;

			// Hide axis 4
			if (unit.Model == "IRB640")
				this.numberOfAxis = 4;
			else
				this.numberOfAxis = unit.NumberOfAxes;

			this.independentAxis = independentAxisType;

			this.RefreshGUI();
			// RefreshGUI ends on None, so the given independent axis is selected again where the
			// combo offers it.
			if (this.comboIndAxis.Items.Contains(independentAxisType))
				this.IndependentAxis = independentAxisType;
		}

		public bool Selected
		{
			get { return this.checkEnabled.Checked; }
		}

		public string UnitName
		{
			get 
			{ 	return this.name; }
		}

		/// <summary>
		/// Reads the unit itself, not the numberOfAxis field shown in the label, so for the model
		/// whose label is capped at 4 the two values can differ.
		/// </summary>
		public int NumberOfAxis
		{
			get
			{	return this.mechanicalUnit.NumberOfAxes;	}
		}

		public IndependentAxisType IndependentAxis
		{
			get 
			{ 
				return this.independentAxis;
			}
			set
			{
				// Only values the drop-down currently offers are accepted. Anything else, such as
				// Axis_4 on a non-TCP unit where only None is listed, throws ArgumentException and
				// leaves the selection unchanged.
				foreach (IndependentAxisType type in this.comboIndAxis.Items)
				{
					if (type == value)
					{
						this.comboIndAxis.SelectedItem = type;
						this.independentAxis = type;
						return;
					}
				}
				throw new ArgumentException("IndependentAxis");
			}
		}

		public MechanicalUnitType UnitType
		{
			get 
			{ 	return this.type; }
		}

		public MechanicalUnit MechanicalUnit
		{
			get { return this.mechanicalUnit;}
		}

		[Category("Action")]
		[Description("Occurs when the unit is selected or unselected by checking/unchecking the unit check box.")]
		public event CancelEventHandler SelectedChanged;
		#endregion
	}
}
