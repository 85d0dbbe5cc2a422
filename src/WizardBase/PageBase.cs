using System.Windows.Forms;

using DRAVEVIO.Robotics.EPS.Manager;

namespace WizardBase
{
	/// <summary>
	/// Base class of the wizard pages. A page's name is its Control.Name, which is what OnNext
	/// returns to move to it. While the page is shown, the button properties get and set the
	/// Enabled state of the window's buttons.
	/// </summary>
	public class PageBase : UserControl
	{
		private string header = string.Empty;
		private string description = string.Empty;

		/// <summary>
		/// The window the page was added to; set by DefaultWizard.AddPage.
		/// </summary>
		internal DefaultWizard Wizard;

		public string Header
		{
			get { return header; }
			set { header = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public bool NextButton
		{
			get { return Wizard != null && Wizard.btnNext.Enabled; }
			set { if (Wizard != null) Wizard.btnNext.Enabled = value; }
		}

		public bool BackButton
		{
			get { return Wizard != null && Wizard.btnBack.Enabled; }
			set { if (Wizard != null) Wizard.btnBack.Enabled = value; }
		}

		public bool FinishButton
		{
			get { return Wizard != null && Wizard.btnFinish.Enabled; }
			set { if (Wizard != null) Wizard.btnFinish.Enabled = value; }
		}

		public bool CancelButton
		{
			get { return Wizard != null && Wizard.btnCancel.Enabled; }
			set { if (Wizard != null) Wizard.btnCancel.Enabled = value; }
		}

		public Cursor WizardCursor
		{
			set { if (Wizard != null) Wizard.Cursor = value; }
		}

		/// <summary>
		/// The name of the page to go to: the base gives the next page in order.
		/// </summary>
		public virtual string OnNext()
		{
			return Wizard != null ? Wizard.PageNameAfter(this) : string.Empty;
		}

		public virtual bool OnBack()
		{
			return true;
		}

		public virtual void OnActivate()
		{
		}

		public virtual bool OnCancel()
		{
			return true;
		}

		public virtual bool OnFinish()
		{
			return true;
		}

		public virtual bool EnableNext()
		{
			return true;
		}

		public virtual bool EnableBack()
		{
			return true;
		}

		public virtual bool EnableCancel()
		{
			return true;
		}

		public virtual bool EnableFinish()
		{
			return false;
		}
	}
}
