// Stand-in for the host program the add-in runs in: the controller selection, the connection to
// a controller, the host's options and application folders. A controller is a virtual
// controller's folder, read through VirtualControllerFiles.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using DRAVEVIO.Robotics.Controllers;

namespace DRAVEVIO.Robotics.RobotStudio.Controllers
{
	/// <summary>
	/// The controllers the host knows; the host sets the selection.
	/// </summary>
	public static class ControllerManager
	{
		private static readonly ControllerReferenceCollection references = new ControllerReferenceCollection();

		public static ControllerObjectReference SelectedControllerObject { get; set; }

		public static ControllerReferenceCollection ControllerReferences
		{
			get { return references; }
		}
	}

	public class ControllerReferenceCollection
	{
		private readonly Dictionary<Guid, ControllerObjectReference> references = new Dictionary<Guid, ControllerObjectReference>();

		/// <summary>
		/// The reference of the controller with that SystemId, or null.
		/// </summary>
		public ControllerObjectReference this[Guid systemId]
		{
			get
			{
				ControllerObjectReference reference;
				return references.TryGetValue(systemId, out reference) ? reference : null;
			}
			set { references[systemId] = value; }
		}
	}

	public class ControllerObjectReference
	{
		public ControllerObjectReference(string url)
		{
			Url = url;
		}

		public string Url { get; private set; }

		public ControllerObjectReference Root
		{
			get { return this; }
		}

		public global::RobotStudio.Services.RobApi.Internal.RobControllerConnection RobControllerConnection { get; set; }

		public bool IsStationController { get; set; }
	}
}

namespace RobotStudio.Services.RobApi.Internal
{
	/// <summary>
	/// The host's connection to a controller, logged on as controller.txt's User.
	/// </summary>
	public class RobControllerConnection
	{
		private readonly string url;

		public RobControllerConnection(string url)
		{
			this.url = url;
			RobData = new RobData(url);
		}

		public bool IsConnected
		{
			get { return File.Exists(Path.Combine(url, "controller.txt")); }
		}

		public string LoggedInUser
		{
			get { return VirtualControllerFiles.Setting(url, "User"); }
		}

		public RobCredentials Credentials
		{
			get
			{
				string user = VirtualControllerFiles.Setting(url, "User");
				string password = VirtualControllerFiles.Setting(url, "Password");
				if (user.Length == 0 || password.Length == 0)
					return null;
				return new RobCredentials(user, password);
			}
		}

		public RobData RobData { get; private set; }
	}

	public class RobCredentials
	{
		private readonly string password;

		internal RobCredentials(string userName, string password)
		{
			UserName = userName;
			this.password = password;
		}

		public string UserName { get; private set; }

		public NetworkCredential GetNetworkCredentials()
		{
			return new NetworkCredential(UserName, password);
		}
	}

	/// <summary>
	/// Device values, keyed by their path in controller.txt.
	/// </summary>
	public class RobData
	{
		private readonly string url;

		internal RobData(string url)
		{
			this.url = url;
		}

		public Task<string> GetValue(string path)
		{
			return Task.Run(() =>
			{
				string value;
				if (!VirtualControllerFiles.ReadSettings(url).TryGetValue(path, out value))
					throw new GenericControllerException("No value at " + path);
				return value;
			});
		}
	}
}

namespace DRAVEVIO.Robotics.RobotStudio.Environment
{
	/// <summary>
	/// A type of the host's assembly, whose version is the host's.
	/// </summary>
	public static class UIEnvironment
	{
	}
}

namespace DRAVEVIO.Robotics.RobotStudio
{
	public static class Options
	{
		/// <summary>
		/// The host's UI culture name.
		/// </summary>
		public static string Language
		{
			get { return CultureInfo.CurrentUICulture.Name; }
		}
	}
}

namespace DRAVEVIOInternal.GUISupport
{
	public static class AppConfiguration
	{
		/// <summary>
		/// The add-in's folder under the user's local application data, created when missing,
		/// ending with a directory separator.
		/// </summary>
		public static string LocalAppDataDirectory
		{
			get
			{
				string folder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "EPS_Wizard");
				Directory.CreateDirectory(folder);
				return folder + Path.DirectorySeparatorChar;
			}
		}
	}
}
