/*
 * Shows one added page at a time and routes the four buttons to the current page's hooks. Next
 * moves to the page whose name OnNext returns, and Back steps one place back in added order.
 * Finish and Cancel close the window with OK or Cancel only when the page's hook returns true.
 * Pages must be added before the window loads, because OnLoad shows the first one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using WizardBase;

namespace DRAVEVIO.Robotics.EPS.Manager
{
	/// <summary>
	/// The wizard window: a header with the page's Header and Description, the page area and the
	/// Back, Next, Finish and Cancel buttons. Pages are shown in the order they were added.
	/// </summary>
	public class DefaultWizard : Form
	{
		/// <summary>
		/// Set by each constructor and cleared on close only if it still points at this window, so
		/// an older window closing does not clear a newer one.
		/// </summary>
		private static DefaultWizard instance;

		private readonly List<PageBase> pages = new List<PageBase>();
		private PageBase currentPage;

		private System.Windows.Forms.Panel pnlHeader;
		private System.Windows.Forms.Label lblHeader;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.Panel pnlPage;
		internal System.Windows.Forms.Button btnBack;
		internal System.Windows.Forms.Button btnNext;
		internal System.Windows.Forms.Button btnFinish;
		internal System.Windows.Forms.Button btnCancel;

		public DefaultWizard()
		{
			InitializeComponent();
			instance = this;
		}

		/// <summary>
		/// The open window.
		/// </summary>
		public static DefaultWizard Instance
		{
			get { return instance; }
		}

		public PageBase CurrentPage
		{
			get { return currentPage; }
		}

		public void AddPage(PageBase page)
		{
			page.Wizard = this;
			page.Visible = false;
			pages.Add(page);
			pnlPage.Controls.Add(page);
		}

		/// <summary>
		/// The name of the page after the given one, or an empty name on the last page.
		/// </summary>
		internal string PageNameAfter(PageBase page)
		{
			// An unknown page gives index -1 and so the first page's name. The empty name on the
			// last page makes btnNext_Click stay where it is.
			int index = pages.IndexOf(page);
			return index + 1 < pages.Count ? pages[index + 1].Name : string.Empty;
		}

		/// <summary>
		/// Sets the buttons from the page's Enable…() methods, then activates it, which may change
		/// them.
		/// </summary>
		private void ShowPage(PageBase page)
		{
			if (currentPage != null)
				currentPage.Visible = false;
			currentPage = page;
			lblHeader.Text = page.Header;
			lblDescription.Text = page.Description;
			page.Visible = true;
			btnNext.Enabled = page.EnableNext();
			btnBack.Enabled = page.EnableBack();
			btnFinish.Enabled = page.EnableFinish();
			btnCancel.Enabled = page.EnableCancel();
			page.OnActivate();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (pages.Count > 0)
				ShowPage(pages[0]);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (instance == this)
				instance = null;
			base.OnFormClosed(e);
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			string name = currentPage.OnNext();
			// With pages A, B and C, A.OnNext returning C skips B. An empty name, the current
			// page's own name, or a name of no added page keeps the current page.
			if (string.IsNullOrEmpty(name) || name == currentPage.Name)
				return;
			PageBase next = pages.Find(p => p.Name == name);
			if (next != null)
				ShowPage(next);
		}

		private void btnBack_Click(object sender, EventArgs e)
		{
			// Back goes to the previous page in added order, not to the page Next came from, so
			// after jumping from A to C it shows B.
			int index = pages.IndexOf(currentPage);
			if (index > 0 && currentPage.OnBack())
				ShowPage(pages[index - 1]);
		}

		private void btnFinish_Click(object sender, EventArgs e)
		{
			if (currentPage.OnFinish())
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			if (currentPage.OnCancel())
			{
				DialogResult = DialogResult.Cancel;
				Close();
			}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DefaultWizard));
			this.pnlHeader = new System.Windows.Forms.Panel();
			this.lblHeader = new System.Windows.Forms.Label();
			this.lblDescription = new System.Windows.Forms.Label();
			this.pnlPage = new System.Windows.Forms.Panel();
			this.btnBack = new System.Windows.Forms.Button();
			this.btnNext = new System.Windows.Forms.Button();
			this.btnFinish = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.pnlHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlHeader
			// 
			resources.ApplyResources(this.pnlHeader, "pnlHeader");
			this.pnlHeader.BackColor = System.Drawing.SystemColors.Window;
			this.pnlHeader.Controls.Add(this.lblDescription);
			this.pnlHeader.Controls.Add(this.lblHeader);
			this.pnlHeader.Name = "pnlHeader";
			// 
			// lblHeader
			// 
			resources.ApplyResources(this.lblHeader, "lblHeader");
			this.lblHeader.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
			this.lblHeader.Name = "lblHeader";
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "lblDescription");
			this.lblDescription.Name = "lblDescription";
			// 
			// pnlPage
			// 
			resources.ApplyResources(this.pnlPage, "pnlPage");
			this.pnlPage.Name = "pnlPage";
			// 
			// btnBack
			// 
			resources.ApplyResources(this.btnBack, "btnBack");
			this.btnBack.Name = "btnBack";
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// btnNext
			// 
			resources.ApplyResources(this.btnNext, "btnNext");
			this.btnNext.Name = "btnNext";
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// btnFinish
			// 
			resources.ApplyResources(this.btnFinish, "btnFinish");
			this.btnFinish.Name = "btnFinish";
			this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// DefaultWizard
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnFinish);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.pnlPage);
			this.Controls.Add(this.pnlHeader);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DefaultWizard";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.pnlHeader.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
