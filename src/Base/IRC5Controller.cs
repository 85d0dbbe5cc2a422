/*
 * Wraps one Controller connection for the controller currently selected in ControllerManager.
 * CreateSelectedController resolves the selected object's root and records the logged-in user. It
 * then releases any earlier Controller, opens a new one, and logs on with the connection's stored
 * credentials when present. The static helpers read motor calibration offsets from the MOC
 * configuration, using EPSHelper to find each joint's MOTOR_CALIB instance. SafetyGrantOk
 * re-checks the UAS grant on every read.
 */
using System;
using DRAVEVIO.Robotics.EPS.BasicXML;
using DRAVEVIO.Robotics.EPS.BasicXML.Calibration;
using DRAVEVIO.Robotics.EPS.Base;
using DRAVEVIO.Robotics.Controllers;
using DRAVEVIO.Robotics.Controllers.ConfigurationDomain;
using DRAVEVIO.Robotics.Controllers.MotionDomain;
using System.Globalization;
using DRAVEVIO.Robotics.RobotStudio.Controllers;
using global::RobotStudio.Services.RobApi.Internal;

namespace DRAVEVIO.Robotics.EPS.Base
{
	public class IRC5Controller : IDisposable
	{
		private Controller _Controller;
		private bool _SafetyGrantOk;
		private bool _EPSisPresent = true;
		private bool isOfflineController;

		private const string _UASSafetyGrantName = "UAS_SAFETY_CONFIG";

		public IRC5Controller()
		{
			_Controller = null;
			// Starts with the default user's name, replaced only when a connected selection
			// reports a logged-in user.
			this.UserName = UserInfo.DefaultUser.Name;
		}

		~IRC5Controller()
		{
			Dispose();
		}

		public void CreateSelectedController()
		{
			CreateController();
		}

		public Controller SelectedController
		{
			get { return _Controller; }
			set { _Controller = value; }
		}

		public string UserName { get; private set; }

		public bool EPSisPresent
		{
			get { return _EPSisPresent; }
		}

		public bool SafetyGrantOk
		{
			get
			{
				CheckSafetyGrant();
				return _SafetyGrantOk;
			}
		}

		/// <summary>
		/// Tries the robot lookup first. Only a GenericControllerException switches to the
		/// single-axis path, which returns a one-item collection; other exceptions propagate.
		/// </summary>
		public MotorCalibCollection GetCalibrationOffsets(string mechUnitName)
		{
			try
			{
				return GetRobotCalibrationOffsets(this.SelectedController, mechUnitName);
			}
			catch (GenericControllerException)
			{
			}

			var calibrationOffsets = new MotorCalibCollection();
			calibrationOffsets.Add(GetSingleCalibrationOffset(this.SelectedController, mechUnitName));
			return calibrationOffsets;
		}

		protected static MotorCalibCollection GetRobotCalibrationOffsets(Controller controller, string mechUnitName)
		{
			var calibrationOffsets = new MotorCalibCollection();
			bool isAbsoluteAccuracy = false;

			int idx = 1;
			// more than 6 axises --> Mechanical Units instead
			ConfigurationDatabase motionDomain = controller.Configuration;
			// Reads use_joint_0 through use_joint_5. Locked joints keep JointID 0 and the others
			// are numbered from 1 in order, so joints A, LOCKED_B and C get IDs 1, 0 and 2.
			for (int jointNumber = 0; jointNumber < 6; ++jointNumber)
			{
				string jointName = motionDomain.Read("MOC", "ROBOT", mechUnitName, "use_joint_" + jointNumber.ToString());
				if (!string.IsNullOrEmpty(jointName))
				{
					MotorCalib calibrationOffset = GetCalibrationOffsetForJoint(controller, jointName);
					calibrationOffset.AbsoluteAccuracy = isAbsoluteAccuracy;
					calibrationOffsets.Add(calibrationOffset);
					if (null != calibrationOffset && !jointName.StartsWith("LOCKED_"))
					{
						calibrationOffset.JointID = idx;
						idx++;
					}
				}
			}

			return calibrationOffsets;
		}

		/// <summary>
		/// The single joint always gets JointID 7 and AbsoluteAccuracy false, even when it is a
		/// locked, disabled entry. An empty use_joint throws InvalidOperationException.
		/// </summary>
		protected static MotorCalib GetSingleCalibrationOffset(Controller controller, string mechUnitName)
		{
			ConfigurationDatabase motionDomain = controller.Configuration;
			string jointName = motionDomain.Read("MOC", "SINGLE", mechUnitName, "use_joint");
			if (!string.IsNullOrEmpty(jointName))
			{
				MotorCalib calibrationOffset = GetCalibrationOffsetForJoint(controller, jointName);
				if (null != calibrationOffset)
				{
					calibrationOffset.JointID = 7;
					calibrationOffset.AbsoluteAccuracy = false;
					return calibrationOffset;
				}
				else
				{
					return null;
				}
			}
			else
			{
				throw new InvalidOperationException();
			}
		}

		protected static MotorCalib GetCalibrationOffsetForJoint(Controller controller, string jointName)
		{
			// Joints whose name starts with LOCKED_ skip the configuration reads and get a
			// disabled entry with JointID 0.
			if (jointName.StartsWith("LOCKED_"))
			{
				MotorCalib calibrationOffsetLocked = new MotorCalib();
				calibrationOffsetLocked.JointID = 0;
				calibrationOffsetLocked.Enabled = false;
				return calibrationOffsetLocked;
			}

			string calibrationName = EPSHelper.GetMotorCalibrationName(controller, jointName);

			ConfigurationDatabase motionDomain = controller.Configuration;
			string valid = motionDomain.Read("MOC", "MOTOR_CALIB", calibrationName, "valid_cal_offset");
			// An offset not marked valid throws InvalidOperationException instead of producing an
			// entry.
			if (!bool.Parse(valid))
			{
				throw new InvalidOperationException();
			}
			string calibrationOffset = motionDomain.Read("MOC", "MOTOR_CALIB", calibrationName, "cal_offset");
			MotorCalib axisCalibOffset = new DRAVEVIO.Robotics.EPS.BasicXML.Calibration.MotorCalib();
			// Invariant culture makes an offset such as 0.5 parse the same on a machine whose
			// locale uses a comma as decimal separator.
			axisCalibOffset.CalibrationOffset = float.Parse(calibrationOffset, CultureInfo.InvariantCulture.NumberFormat);

			return axisCalibOffset;
		}

		/// <summary>
		/// Follows the robot's use_robot_calib link to its ROBOT_CALIB instance and returns absacc,
		/// which must be a boxed bool for the cast to succeed.
		/// </summary>
		protected bool UsesAbsAcc(Domain motionDomain, Instance robotInstance)
		{
			string robotCalib = robotInstance["use_robot_calib"] as string;
			return (bool)motionDomain["ROBOT_CALIB"][robotCalib]["absacc"];
		}

		/// <summary>
		/// Only the exact, case-sensitive mechanics values TRACK and FREE_ROT map to a type;
		/// anything else is UNSUPPORTED.
		/// </summary>
		public MechSingleType GetSingleMechanics(string singleName)
		{
			Domain motionDomain = _Controller.Configuration.MotionControl;

			string singleType = (string)motionDomain["SINGLE"][singleName]["use_single_type"];
			string mechanics = (string)motionDomain["SINGLE_TYPE"][singleType]["mechanics"];
			if (mechanics == "TRACK")
			{
				return MechSingleType.TRACK;
			}
			else if (mechanics == "FREE_ROT")
			{
				return MechSingleType.FREE_ROT;
			}
			else
			{
				return MechSingleType.UNSUPPORTED;
			}
		}

		/// <summary>
		/// With no selection it returns early and keeps any existing Controller; otherwise the old
		/// one is disposed before the new one is assigned.
		/// </summary>
		private void CreateController()
		{
			ControllerObjectReference ctrlRef = GetSelectedControllerObjectReference();
			if (null == ctrlRef)
				return;

			// A controller held from an earlier selection is released first.
			_Controller?.Dispose();
			_Controller = new Controller(ctrlRef.Url);

			var credentials = ctrlRef.RobControllerConnection?.Credentials;
			if (credentials != null)
				_Controller.Logon(new UserInfo(credentials.UserName, credentials.GetNetworkCredentials().Password));

			this.isOfflineController = ctrlRef.IsStationController;
		}

		/// <summary>
		/// The flag is cleared first so that a failed check never leaves an earlier true in place.
		/// Station controllers pass without asking, and if querying UAS throws, the result falls
		/// back to whether the controller is virtual.
		/// </summary>
		private void CheckSafetyGrant()
		{
			UserAuthorizationSystem authorizationSystem = null;
			_SafetyGrantOk = false;

			if (isOfflineController)
			{
				_SafetyGrantOk = true;
				return;
			}

			try
			{
				authorizationSystem = _Controller.AuthenticationSystem;
				_SafetyGrantOk = authorizationSystem.CheckDemandGrant(_UASSafetyGrantName);
			}
			catch
			{
				_SafetyGrantOk = _Controller.IsVirtual;
			}
			finally
			{
				if (authorizationSystem != null)
				{
					authorizationSystem = null;
				}
			}
		}

		/// <summary>
		/// Replaces the selected object with its Root before use, and changes UserName only while
		/// the connection reports IsConnected true.
		/// </summary>
		private ControllerObjectReference GetSelectedControllerObjectReference()
		{
			this.Initialize();
			ControllerObjectReference ctrlRef = ControllerManager.SelectedControllerObject;
			if ((null != ctrlRef))
				ctrlRef = ctrlRef.Root;
			if ((null == ctrlRef))
				return null;

			var ctrlConnection = ctrlRef.RobControllerConnection;
			if (ctrlConnection?.IsConnected == true)
			{
				string loggedInUser = ctrlConnection.LoggedInUser;
				UserName = string.IsNullOrEmpty(loggedInUser) ? UserInfo.DefaultUser.Name : loggedInUser;
			}

			this.Uninitialize();
			return ctrlRef;
		}



		private void Initialize()
		{
			//no init required anymore in IRC5Controller
		}

		private void Uninitialize()
		{
			//no init required anymore in IRC5Controller
		}


		#region IDisposable Members

		/// <summary>
		/// Leaves SelectedController null until CreateSelectedController or the setter supplies a
		/// new one.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
			if (_Controller != null)
			{
				_Controller.Dispose();
				_Controller = null;
			}
		}



		#endregion

		/// <summary>
		/// Follows MECHANICAL_UNIT.use_single_0 to that SINGLE's joint and its measurement channel,
		/// then parses measurement_link; non-numeric text throws FormatException.
		/// </summary>
		public int GetSingleAxisMeasurementChannelLink(string mechanicalUnitName)
		{
			ConfigurationDatabase motionDomain = this.SelectedController.Configuration;

			string singleId = motionDomain.Read("MOC", "MECHANICAL_UNIT", mechanicalUnitName, "use_single_0");
			string jointName = motionDomain.Read("MOC", "SINGLE", singleId, "use_joint");
			string name = EPSHelper.GetMeasurementChannelName(this.SelectedController, jointName);
			string measurementLink = motionDomain.Read("MOC", "MEASUREMENT_CHANNEL", name, "measurement_link");
			return int.Parse(measurementLink);
		}
	}
}
