/*
 * Stacks MechUnitControl rows in one panel and gives access to them by their child index in that
 * panel's control collection. Rows come either from units, built with no independent axis, or
 * ready-made. Each row is put at child index 0, docked to the top and given the shared handler
 * that forwards its SelectedChanged as UnitSelectionChanged. Clear removes, unhooks and disposes
 * every row. The Get, Set and IsUnitSelected methods cast the child at the given index to
 * MechUnitControl, so the panel must hold nothing but rows.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using DRAVEVIO.Robotics.Controllers.MotionDomain;

using DRAVEVIO.Robotics.EPS.Base;
using DRAVEVIO.Robotics.EPS.BasicXML;

namespace DRAVEVIO.Robotics.EPS.Controls
{
	/// <summary>
	/// Summary description for MechUnitListControl.
	/// </summary>
	public class MechUnitListControl : UserControl
	{
    /// <summary>
    /// One delegate instance, attached to each row when it is added and detached from each row in
    /// Clear.
    /// </summary>
    private CancelEventHandler unit_SelectedChangedHandler;

    private System.Windows.Forms.Panel panelBg;
    private System.Windows.Forms.Panel panelHeaders;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.GroupBox groupHeaders;
    private System.Windows.Forms.Panel panelUnits;
    private System.Windows.Forms.GroupBox groupUnitsBorder;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MechUnitListControl));
			this.panelBg = new System.Windows.Forms.Panel();
			this.groupUnitsBorder = new System.Windows.Forms.GroupBox();
			this.panelUnits = new System.Windows.Forms.Panel();
			this.panelHeaders = new System.Windows.Forms.Panel();
			this.groupHeaders = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.panelBg.SuspendLayout();
			this.groupUnitsBorder.SuspendLayout();
			this.panelHeaders.SuspendLayout();
			this.groupHeaders.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBg
			// 
			this.panelBg.Controls.Add(this.groupUnitsBorder);
			this.panelBg.Controls.Add(this.panelHeaders);
			resources.ApplyResources(this.panelBg, "panelBg");
			this.panelBg.Name = "panelBg";
			// 
			// groupUnitsBorder
			// 
			this.groupUnitsBorder.Controls.Add(this.panelUnits);
			resources.ApplyResources(this.groupUnitsBorder, "groupUnitsBorder");
			this.groupUnitsBorder.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupUnitsBorder.Name = "groupUnitsBorder";
			this.groupUnitsBorder.TabStop = false;
			// 
			// panelUnits
			// 
			resources.ApplyResources(this.panelUnits, "panelUnits");
			this.panelUnits.Name = "panelUnits";
			// 
			// panelHeaders
			// 
			this.panelHeaders.Controls.Add(this.groupHeaders);
			resources.ApplyResources(this.panelHeaders, "panelHeaders");
			this.panelHeaders.Name = "panelHeaders";
			// 
			// groupHeaders
			// 
			this.groupHeaders.Controls.Add(this.label1);
			this.groupHeaders.Controls.Add(this.label2);
			this.groupHeaders.Controls.Add(this.label3);
			this.groupHeaders.Controls.Add(this.label4);
			resources.ApplyResources(this.groupHeaders, "groupHeaders");
			this.groupHeaders.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupHeaders.Name = "groupHeaders";
			this.groupHeaders.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// MechUnitListControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelBg);
			this.Name = "MechUnitListControl";
			this.panelBg.ResumeLayout(false);
			this.groupUnitsBorder.ResumeLayout(false);
			this.panelHeaders.ResumeLayout(false);
			this.groupHeaders.ResumeLayout(false);
			this.ResumeLayout(false);
		}
      #region Event Handling

		private void Unit_SelectedChanged(object sender, CancelEventArgs args)
		{
			// The row's own args are passed on, so a cancel set by a UnitSelectionChanged
			// subscriber reaches the row, which then puts its check box back. Subscribers see this
			// list as the sender, not the row.
			this.OnUnitSelectionChanged(args);
		}

		#endregion

		protected void Add(DRAVEVIO.Robotics.Controllers.MotionDomain.MechanicalUnit unit)
		{
			MechUnitControl control = new MechUnitControl();
			control.SetUnit(unit, IndependentAxisType.None);
			this.panelUnits.Controls.Add(control);
			// Docking runs from the back of the z-order, so a row moved to the front is placed
			// below the rows already there. Adding A, B, C shows them top to bottom as A, B, C,
			// with child indices 2, 1, 0. The other methods take these child indices, so index 0
			// is the last row added.
			this.panelUnits.Controls.SetChildIndex(control, 0);
			control.Dock = DockStyle.Top;
			control.SelectedChanged += this.unit_SelectedChangedHandler;
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected virtual void OnUnitSelectionChanged(CancelEventArgs args)
		{
			if (this.UnitSelectionChanged != null)
				this.UnitSelectionChanged(this, args);
		}

		public MechUnitListControl()
		{
			InitializeComponent();

			this.unit_SelectedChangedHandler = new CancelEventHandler(this.Unit_SelectedChanged);
		}

		#region UserControlInterface

		public void AddRange(ArrayList mechanicalUnits)
		{
			// Layout is held until all rows are in, so the panel lays out once instead of once per
			// row.
			this.panelUnits.SuspendLayout();
			foreach (MechanicalUnit mechanicalUnit in mechanicalUnits)
			{
				this.Add(mechanicalUnit);
			}
			this.panelUnits.ResumeLayout(true);
			this.panelUnits.PerformLayout();
		}

		public void AddMechUnitControls(ArrayList mechUnits)
		{
			this.panelUnits.SuspendLayout();
			foreach (MechUnitControl mechUnit in mechUnits)
			{
				this.panelUnits.Controls.Add(mechUnit);
				this.panelUnits.Controls.SetChildIndex(mechUnit, 0);
				mechUnit.Dock = DockStyle.Top;
				mechUnit.SelectedChanged += this.unit_SelectedChangedHandler;
			}
			this.panelUnits.ResumeLayout(true);
			this.panelUnits.PerformLayout();
		}

    public void Clear()
    {
      Control[] controls = new Control[this.panelUnits.Controls.Count];
      // Copied first because each Remove changes the live collection the loop would otherwise
      // enumerate.
      this.panelUnits.Controls.CopyTo(controls, 0);

      foreach (MechUnitControl unit in controls)
      {
        this.panelUnits.Controls.Remove(unit);
        unit.SelectedChanged -= this.unit_SelectedChangedHandler;
        unit.Dispose();
      }
    }

		public int Count
		{
			get {	return this.panelUnits.Controls.Count; }
		}

		public int[] SelectedUnits
		{	
			get
			{
				ArrayList selected = new ArrayList();

				foreach (MechUnitControl mechUnit in this.panelUnits.Controls)
				{
					// Controls is walked from index 0 upward and each hit is inserted at the
					// front, so the result runs from the highest index down, top row first: with
					// A, B, C all ticked it is {2, 1, 0}.
					if (mechUnit.Selected)
						selected.Insert(0, this.panelUnits.Controls.GetChildIndex(mechUnit));
				}
				return (int[])selected.ToArray(typeof(int));
			}
		}

		public int[] DeselectedUnits
		{
			get
			{
				ArrayList deselected = new ArrayList();

				foreach (MechUnitControl mechUnit in this.panelUnits.Controls)
				{
					// Appended in walk order, so unlike SelectedUnits this list runs from index 0
					// upward, bottom row first: {0, 1, 2} for three unticked rows.
					if (!mechUnit.Selected)
						deselected.Add(this.panelUnits.Controls.GetChildIndex(mechUnit));
				}
				return (int[])deselected.ToArray(typeof(int));
			}
		}

		public string GetUnitName(int unitIndex)
		{ 	return ((MechUnitControl)this.panelUnits.Controls[unitIndex]).UnitName; }

		public int GetNumberOfAxis(int unitIndex)
		{ 	return ((MechUnitControl)this.panelUnits.Controls[unitIndex]).NumberOfAxis; }

		public MechanicalUnitType GetUnitType(
			int unitIndex)
		{	return ((MechUnitControl)this.panelUnits.Controls[unitIndex]).UnitType;	}

		public MechanicalUnit GetUnit(int unitIndex)
		{ return ((MechUnitControl) this.panelUnits.Controls[unitIndex]).MechanicalUnit; }

		public IndependentAxisType GetIndependentAxis(int unitIndex)
		{ return ((MechUnitControl) this.panelUnits.Controls[unitIndex]).IndependentAxis; }

		/// <summary>
		/// Throws ArgumentException through the row's IndependentAxis setter if that row's
		/// drop-down does not offer type.
		/// </summary>
		public void SetIndependentAxis(int unitIndex, IndependentAxisType type)
		{ ((MechUnitControl) this.panelUnits.Controls[unitIndex]).IndependentAxis = type; }

		public bool IsUnitSelected(int unitIndex)
		{
			if (((MechUnitControl)this.panelUnits.Controls[unitIndex]).Selected)
				return true;
			else
				return false;
		}

		public void SetUnitEnabled(int unitIndex, bool enabled)
		{	((MechUnitControl)this.panelUnits.Controls[unitIndex]).Enabled = enabled;	}

		[Category("Action")]
		[Description("Occurs when a unit have been selected or deselected in list.")]
		public event CancelEventHandler UnitSelectionChanged;
		#endregion
	}
}
