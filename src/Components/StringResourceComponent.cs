using System;
using System.ComponentModel;

namespace DRAVEVIO.Robotics.EPS.Components
{
	/// <summary>
	/// Summary description for StringResourceComponent.
	/// </summary>
	public class StringResourceComponent : System.ComponentModel.Component
	{
		private System.ComponentModel.Container components;
		string text = "";

		#region Constructor / Destructor
		/// <summary>
		/// Adding this component to the container lets the owning form dispose it together with its
		/// other components.
		/// </summary>
		public StringResourceComponent(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		public StringResourceComponent()
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			InitializeComponent();
		}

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
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region Data Properties
		/// <summary>
		/// Localizable makes the designer store Text per culture in the form's resources.
		/// </summary>
		[Localizable(true)]
		public string Text
		{
			get { return text; }
			set { text = value; }
		}
		#endregion

		#region Overrides
		public override string ToString()
		{
			return Text;
		}
		#endregion

		#region helper functions
		/// <summary>
		/// Lets the component be used wherever a string is expected. A null component throws
		/// NullReferenceException here.
		/// </summary>
		public static implicit operator String(StringResourceComponent res)
		{
			return res.Text;
		}
		#endregion


	}
}
