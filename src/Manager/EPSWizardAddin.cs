using DRAVEVIO.Robotics.EPS.Base;
using DRAVEVIO.Robotics.EPS.Forms;

namespace DRAVEVIO.Robotics.EPS.Manager
{
	/// <summary>
	/// The start class: the host calls AddinMain once the user has selected a controller.
	/// </summary>
	public static class EPSWizardAddin
	{
		/// <summary>
		/// Creates the data and the nine pages, shows the wizard modally and disposes the data
		/// afterwards, which releases the controller.
		/// </summary>
		public static void AddinMain()
		{
			DataManager dataManager = new DataManager();
			try
			{
				using (DefaultWizard wizard = new DefaultWizard())
				{
					wizard.AddPage(new WizStart(dataManager));
					wizard.AddPage(new WizSelectedController(dataManager));
					wizard.AddPage(new WizConfigFormat(dataManager));
					wizard.AddPage(new WizSelectMechUnit(dataManager));
					wizard.AddPage(new WizConfigMAR(dataManager));
					wizard.AddPage(new WizConfigOSR(dataManager));
					wizard.AddPage(new WizConfigSyncPos(dataManager));
					wizard.AddPage(new WizConfigCalibOffsets(dataManager));
					wizard.AddPage(new WizFinish(dataManager));
					wizard.ShowDialog();
				}
			}
			finally
			{
				dataManager.Dispose();
			}
		}
	}
}
