// The host's part of the start, nothing more: selects a virtual controller the way the host
// program does and calls the add-in's start class.
using System;
using System.IO;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Controllers;
using DRAVEVIO.Robotics.EPS.Manager;
using DRAVEVIO.Robotics.RobotStudio.Controllers;
using RobotStudio.Services.RobApi.Internal;

namespace Host
{
	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.WriteLine("usage: mono Host.exe <virtual controller folder>, e.g. stubs/controllers/Cell1");
				return 1;
			}
			string folder = Path.GetFullPath(args[0]);
			ControllerObjectReference reference = new ControllerObjectReference(folder);
			reference.RobControllerConnection = new RobControllerConnection(folder);
			using (Controller controller = new Controller(folder))
			{
				ControllerManager.ControllerReferences[controller.SystemId] = reference;
			}
			ControllerManager.SelectedControllerObject = reference;

			Application.EnableVisualStyles();
			EPSWizardAddin.AddinMain();
			return 0;
		}
	}
}
