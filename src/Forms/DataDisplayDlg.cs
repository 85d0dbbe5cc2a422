/*
 * Turns the readback markup into plain text for a read-only, unwrapped text box: tags are dropped,
 * the three entities are decoded and line ends become CRLF, so "<pre>a &lt;b&gt;</pre>" shows as
 * "a <b>". OK and Cancel close the modal dialog through their DialogResult, and also answer to
 * Enter and Esc.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.EPS.Forms
{
	/// <summary>
	/// Shows the readback of the sealed configuration for the user to confirm before the
	/// download: OK confirms, Cancel stops the download. Save writes the readback to a file.
	/// </summary>
	public class DataDisplayDlg : Form
	{
		private string htmlPath;

		private System.Windows.Forms.TextBox txtConfiguration;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.SaveFileDialog saveFileDlg;

		/// <param name="configurationText">The readback text.</param>
		/// <param name="htmlPath">The readback page that Save copies.</param>
		public DataDisplayDlg(string configurationText, string htmlPath)
		{
			InitializeComponent();
			this.Text = EPS_Wizard.Properties.Resources.DataDisplayDlg_Header;
			this.htmlPath = htmlPath;
			// The readback is one <pre> block of plain lines, shown as text.
			this.txtConfiguration.Text = System.Text.RegularExpressions.Regex.Replace(configurationText, "<[^>]*>", string.Empty)
				.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&").Trim().Replace("\r\n", "\n").Replace("\n", "\r\n");
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			if (saveFileDlg.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}
			try
			{
				// Save copies the page at htmlPath unchanged, not the stripped text. Any failure,
				// such as a missing source file, shows the error box instead of propagating.
				File.Copy(htmlPath, saveFileDlg.FileName, true);
			}
			catch (Exception)
			{
				MessageBox.Show(this, EPS_Wizard.Properties.Resources.DataDisplayDlg_SaveFailedText, EPS_Wizard.Properties.Resources.DataDisplayDlg_SaveFailedCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataDisplayDlg));
			this.txtConfiguration = new System.Windows.Forms.TextBox();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.saveFileDlg = new System.Windows.Forms.SaveFileDialog();
			this.SuspendLayout();
			// 
			// txtConfiguration
			// 
			resources.ApplyResources(this.txtConfiguration, "txtConfiguration");
			this.txtConfiguration.Multiline = true;
			this.txtConfiguration.Name = "txtConfiguration";
			this.txtConfiguration.ReadOnly = true;
			this.txtConfiguration.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtConfiguration.WordWrap = false;
			// 
			// btnSave
			// 
			resources.ApplyResources(this.btnSave, "btnSave");
			this.btnSave.Name = "btnSave";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			// 
			// saveFileDlg
			// 
			this.saveFileDlg.DefaultExt = "html";
			this.saveFileDlg.FileName = "EPS_User";
			resources.ApplyResources(this.saveFileDlg, "saveFileDlg");
			// 
			// DataDisplayDlg
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.txtConfiguration);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DataDisplayDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
