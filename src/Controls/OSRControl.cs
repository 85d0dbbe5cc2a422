using System;
using System.Windows.Forms;
using DRAVEVIO.Robotics.EPS.BasicXML;
using EPS_Wizard.Properties;

namespace DRAVEVIO.Robotics.EPS.Controls
{
	/// <summary>
	///   Summary description for OSRControl.
	/// </summary>
	public class OSRControl : AxisRangeControl
	{
		private string toleranceText;
		private NumericUpDown numTolerance;
		private Label labelTolerance;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( OSRControl ) );
			this.numTolerance = new System.Windows.Forms.NumericUpDown();
			this.labelTolerance = new System.Windows.Forms.Label();
			this.grpBox.SuspendLayout();
			( (System.ComponentModel.ISupportInitialize)( this.numTolerance ) ).BeginInit();
			this.SuspendLayout();
			// 
			// grpBox
			// 
			this.grpBox.Controls.Add( this.numTolerance );
			this.grpBox.Controls.Add( this.labelTolerance );
			resources.ApplyResources( this.grpBox, "grpBox" );
			this.grpBox.Controls.SetChildIndex( this.labelTolerance, 0 );
			this.grpBox.Controls.SetChildIndex( this.numTolerance, 0 );
			// 
			// numTolerance
			// 
			resources.ApplyResources( this.numTolerance, "numTolerance" );
			this.numTolerance.Minimum = new decimal( new int[] {
            1,
            0,
            0,
            0} );
			this.numTolerance.Name = "numTolerance";
			this.numTolerance.Value = new decimal( new int[] {
            1,
            0,
            0,
            0} );
			this.numTolerance.ValueChanged += new System.EventHandler( this.numTolerance_ValueChanged );
			// 
			// labelTolerance
			// 
			resources.ApplyResources( this.labelTolerance, "labelTolerance" );
			this.labelTolerance.Name = "labelTolerance";
			// 
			// OSRControl
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.InsideColor = System.Drawing.Color.Red;
			this.Name = "OSRControl";
			this.grpBox.ResumeLayout( false );
			this.grpBox.PerformLayout();
			( (System.ComponentModel.ISupportInitialize)( this.numTolerance ) ).EndInit();
			this.ResumeLayout( false );
		}

		/// <summary>
		///   This enables the Tolerance to be read or set by the code.
		/// </summary>
		public int Tolerance
		{
			get
			{
				return ( int )this.numTolerance.Value;
			}
			set
			{
				// NumericUpDown throws ArgumentOutOfRangeException for values below its minimum of
				// 1, so a stored tolerance of 0 cannot be set.
				// Setting Value raises ValueChanged, and so the event, when the number changes; an
				// unchanged value fires it here once.
				bool unchanged = this.numTolerance.Value == value;
				this.numTolerance.Value = value;
				if( unchanged )
					this.OnToleranceChanged();
			}
		}

		/// <summary>
		///   This changes only the Unit Name on the Control but does not Reset the Unit value for the Control
		///   To do so, use the AxisRangeControl.MeasurementUnitName property.
		///
		/// </summary>
		public new string MeasurementUnitName
		{
			set
			{
				base.MeasurementUnitName = value;
				// save it the first time
				if( toleranceText == null )
					this.toleranceText = this.labelTolerance.Text;
				this.labelTolerance.Text = this.toleranceText + " " + value;
			}
		}

		/// <summary>
		///   This is so that both the limit values can be maximized failing when they are the same.
		///	Note: Since each control only contains one arrow, we don't have to check for which arrow
		///   is set to True, we can just set both limits
		/// </summary>
		public void MaximizeLimits()
		{
			this.UpperLimitValue = this.UpperBoundValue;
			this.LowerLimitValue = this.LowerBoundValue;
		}

		public event EventHandler ToleranceChanged;

		protected virtual void OnToleranceChanged()
		{
			if( this.ToleranceChanged != null )
				this.ToleranceChanged( this, EventArgs.Empty );
		}

		protected override void OnIsEnabledChanged()
		{
			base.OnIsEnabledChanged ();
			// The base class can call this during its own construction, before InitializeComponent
			// has created numTolerance.
			if( this.numTolerance != null )
			{
				this.numTolerance.Enabled = this.IsEnabled;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OSRControl"/> class.
		/// </summary>
		public OSRControl()
		{
			this.InitializeComponent();
			
			// disable the IsEnabled checkbox, since this axis can't be disabled.
			this.AllowUserEnabling = false;
			this.InsideColor = System.Drawing.Color.Red;
			this.OutsideColor = System.Drawing.Color.DarkGray;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OSRControl"/> class.
		/// </summary>
		/// <param name="osr">The osr.</param>
		/// <param name="jointLimit">The joint limit.</param>
		/// <param name="axis">The axis.</param>
		public OSRControl( OSR osr, IJointLimit jointLimit, int axis )
            : this()
		{
			this.AxisName = Resources.TXT_Axis + " " + axis.ToString();
            if (jointLimit.RotatingMove)
            {
                // Rotational move, convert from rad to deg
                this.UpperBoundValue = (int)Math.Round(jointLimit.UpperBound * 180.0 / Math.PI);
                this.LowerBoundValue = (int)Math.Round(jointLimit.LowerBound * 180.0 / Math.PI);
                this.MeasurementUnitName = "[deg]";
            }
            else
            {
                // Translational move
                this.UpperBoundValue = (int)jointLimit.UpperBound;
                this.LowerBoundValue = (int)jointLimit.LowerBound;
                this.MeasurementUnitName = "[mm]";
            }
			this.numTolerance.Enabled = false;

			// Bindings are added after the bounds are set, so the stored limits are applied
			// against the axis range already in place.
			this.DataBindings.Add( "Tolerance", osr, "Tolerance", false, DataSourceUpdateMode.OnPropertyChanged );
			this.DataBindings.Add( "LowerLimitValue", osr, "LowerLimit", false, DataSourceUpdateMode.OnPropertyChanged );
			this.DataBindings.Add( "UpperLimitValue", osr, "UpperLimit", false, DataSourceUpdateMode.OnPropertyChanged );
		}
		#region Private Methods

		private void numTolerance_ValueChanged( object sender, EventArgs e )
		{
			this.OnToleranceChanged();
		}


		#endregion
	}
}
