// Stand-in for the controller SDK (namespace DRAVEVIO.Robotics.Controllers): a controller is a
// virtual controller's folder, read through VirtualControllerFiles.
using System;
using System.Collections.Generic;
using System.Net;
using DRAVEVIO.Robotics.Controllers.ConfigurationDomain;
using DRAVEVIO.Robotics.Controllers.FileSystemDomain;
using DRAVEVIO.Robotics.Controllers.MotionDomain;

namespace DRAVEVIO.Robotics.Controllers
{
	public class GenericControllerException : Exception
	{
		public GenericControllerException(string message) : base(message) { }
	}

	public class UserInfo
	{
		public UserInfo(string name, string password)
		{
			Name = name;
			Password = password;
		}

		/// <summary>
		/// The user a controller is used as when nobody has logged on.
		/// </summary>
		public static UserInfo DefaultUser
		{
			get { return new UserInfo("Default User", "robotics"); }
		}

		public string Name { get; private set; }
		internal string Password { get; private set; }
	}

	/// <summary>
	/// The grants of the logged-on user: controller.txt's Grants belong to its User.
	/// </summary>
	public class UserAuthorizationSystem
	{
		private readonly Controller controller;

		internal UserAuthorizationSystem(Controller controller)
		{
			this.controller = controller;
		}

		public bool CheckDemandGrant(string grant)
		{
			Dictionary<string, string> settings = VirtualControllerFiles.ReadSettings(controller.Url);
			string user, grants;
			if (!settings.TryGetValue("User", out user) || user != controller.User.Name || !settings.TryGetValue("Grants", out grants))
				return false;
			return Array.Exists(grants.Split(','), g => g.Trim() == grant);
		}
	}

	public class Controller : IDisposable
	{
		private ConfigurationDatabase configuration;
		private bool disposed;

		public Controller(string url)
		{
			Url = url;
			User = UserInfo.DefaultUser;
			VirtualControllerFiles.ReadSettings(url);
		}

		internal string Url { get; private set; }
		internal UserInfo User { get; private set; }

		private void CheckDisposed()
		{
			if (disposed)
				throw new ObjectDisposedException("Controller");
		}

		private string Setting(string key)
		{
			CheckDisposed();
			return VirtualControllerFiles.Setting(Url, key);
		}

		public string Name { get { return Setting("Name"); } }
		public string SystemName { get { return Setting("SystemName"); } }
		public Guid SystemId { get { return new Guid(Setting("SystemId")); } }
		public IPAddress IPAddress { get { return IPAddress.Parse(Setting("IPAddress")); } }
		public Version RobotWareVersion { get { return new Version(Setting("RobotWareVersion")); } }
		public bool IsVirtual { get { return string.Equals(Setting("IsVirtual"), "true", StringComparison.OrdinalIgnoreCase); } }

		public ConfigurationDatabase Configuration
		{
			get
			{
				if (configuration == null)
				{
					CheckDisposed();
					configuration = new ConfigurationDatabase(Url);
				}
				return configuration;
			}
		}

		public MotionSystem MotionSystem { get { CheckDisposed(); return new MotionSystem(this); } }
		public FileSystem FileSystem { get { CheckDisposed(); return new FileSystem(Url); } }
		public UserAuthorizationSystem AuthenticationSystem { get { CheckDisposed(); return new UserAuthorizationSystem(this); } }

		/// <summary>
		/// Succeeds only for controller.txt's User with its Password.
		/// </summary>
		public void Logon(UserInfo user)
		{
			if (user.Name != Setting("User") || user.Password != Setting("Password"))
				throw new GenericControllerException("Logon refused for " + user.Name);
			User = user;
		}

		public void Dispose()
		{
			disposed = true;
			configuration = null;
		}
	}
}
