/*
 * Holds the EPS configuration and seal data for one session, together with the IRC5Controller
 * wrapper it reads from. CreateSelectedController must run first. It connects to the selected
 * controller and stamps ConfigVersion from GetVersion, and GetDataFromFile later compares an
 * imported file against that value. An import deserializes the XML, rejects a version or robot
 * mismatch, strips ranges that fall on independent axes, and then copies the accepted sections
 * into the held config object instead of replacing the object. Dispose releases the config data
 * and the controller, after which the controller-backed properties cannot be used.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.Robotics.Controllers;
using DRAVEVIO.Robotics.Controllers.RapidDomain;
using DRAVEVIO.Robotics.Controllers.MotionDomain;
using DRAVEVIO.Robotics.Controllers.ConfigurationDomain;
using DRAVEVIO.Robotics.EPS.BasicXML;
using DRAVEVIO.Robotics.EPS.BasicXML.Calibration;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using DRAVEVIO.Robotics.EPS.Base;
using DRAVEVIO.Robotics.EPS.Basic;
using System.Configuration;


namespace DRAVEVIO.Robotics.EPS.Base
{
	public class DataManager : IDisposable
	{
		private BasicSafetyControllerData _basicEPSConfigData;
		private BasicSealDefinition _basicEPSSealData;
		private string _Version = "1.0.3 Beta1";
		/// <summary>
		/// Public fields that MaxJointValue and MinJointValue wrap; writing either the field or the
		/// property changes the same value.
		/// </summary>
		public float _MaxJointValue = 32767;
		public float _MinJointValue = -32767;
		private BasicXML.Calibration.Motor motorCalibData;
		private bool downloadMotorCalibrationData;


		private IRC5Controller _controller = null;

		private string _strRemoteFileName;
		private string remoteMotorCalibFileName;
		private const string _strRemotePath = "(SYSTEM)$/INTERNAL/OPTIONS/PSC";

		public bool DownloadMotorCalibrationData
		{
			get { return downloadMotorCalibrationData; }
			set { downloadMotorCalibrationData = value; }
		}

		public IRC5Controller IRC5Controller
		{
			get { return _controller; }
		}

		public string Version
		{
			get { return _Version; }
		}

		public string RemotePath
		{
			get { return DataManager._strRemotePath; }
		}

		public string RemoteFileName
		{
			get { return _strRemoteFileName; }
			set { _strRemoteFileName = value; }
		}
		public string RemoteMotorCalibFileName
		{
			get { return remoteMotorCalibFileName; }
			set { remoteMotorCalibFileName = value; }
		}


		public BasicSealDefinition BasicEPSSealData
		{
			get { return _basicEPSSealData; }
			set { _basicEPSSealData = value; }
		}

		public BasicSafetyControllerData BasicEPSConfigData
		{
			get { return _basicEPSConfigData; }
			set { _basicEPSConfigData = value; }
		}

		public BasicXML.Calibration.Motor MotorCalibData
		{
			get { return motorCalibData; }
			set { motorCalibData = value; }
		}

		/// <summary>
		/// Reads and writes the wrapper's selection directly. It is null until
		/// CreateSelectedController or this setter supplies one, and any access throws once Dispose
		/// has nulled _controller.
		/// </summary>
		public Controller Controller
		{
			get { return _controller.SelectedController; }
			set { _controller.SelectedController = value; }
		}

		public bool EPSisPresent
		{
			get { return _controller.EPSisPresent; }
		}

		/// <summary>
		/// Each read re-runs the grant check on the controller rather than returning a cached
		/// answer.
		/// </summary>
		public bool SafetyGrantOk
		{
			get { return _controller.SafetyGrantOk; }
		}

		public string UserName
		{
			get { return _controller.UserName; }
		}

		public event EventHandler MechUnitSelectionChanged;
		/// <summary>
		/// Raises MechUnitSelectionChanged with this manager as sender; with no subscribers it does
		/// nothing.
		/// </summary>
		public void OnMechUnitSelectionChanged()
		{
			if (MechUnitSelectionChanged != null)
			{
				MechUnitSelectionChanged(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Each instance starts with empty config and seal objects, an unconnected controller
		/// wrapper and an empty remote file name. Version then reports the executing assembly's
		/// version instead of the field's initial text.
		/// </summary>
		public DataManager()
		{
			if (_basicEPSSealData == null)
			{
				_basicEPSSealData = new BasicSealDefinition();
			}

			if (_basicEPSConfigData == null)
			{
				_basicEPSConfigData = new BasicSafetyControllerData();
			}

			if (_controller == null)
			{
				_controller = new IRC5Controller();
			}
			_strRemoteFileName = String.Empty;

			_Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		/// <summary>
		/// Picks the EPS XML schema version. An EPSXMLVersion app setting of exactly 1.0.0 wins.
		/// RobotWare 5.12 or lower gives 1.0.0, and newer RobotWare on a virtual controller gives
		/// 1.1.0. Otherwise the safety controller's software version and revision decide.
		/// </summary>
		private string GetVersion()
		{
			// Check routine added to see if the App.config file contains a section
			//   <!--  For development purposes only, override the  XML schema to use to force the use of the 1.0.0 schema for the demo robot or older controllers  --> 
			// <add key = "EPSXMLVersion" value="1.0.0" />
			string val = System.Configuration.ConfigurationManager.AppSettings["EPSXMLVersion"];
			if (val != null)
			{
				if (val.Equals("1.0.0"))
				{
					return "1.0.0";
				}
			}

            // True for 5.13 and later 5.x, and for any 6.x or above; for example, 5.12 takes the
            // else branch and 6.0 enters here.
            if ((((Controller.RobotWareVersion.Major == 5) && (Controller.RobotWareVersion.Minor > 12)) || (Controller.RobotWareVersion.Major >= 6)))
			{
				if (Controller.IsVirtual)
				{
					return "1.1.0";
				}
				try
				{
					string swPath = string.Empty;
					string swVerPath = "";
					string swVer = string.Empty;
					string swRev = string.Empty;
					string controllerPath = "/DEVICES/HW_DEVICES/CONTROLLER/";
					// Probes drive systems 1 to 4 and stops at the first whose version and
					// revision both read without an exception. If none do, swVer stays empty, the
					// int.Parse below throws into the outer catch, and the result is 1.0.0.
					for (int i = 1; i <= 4; i++)
					{
						swPath = controllerPath + "DRIVE_SYSTEM" + i.ToString() + "/CPU_AND_MEM_DRV" + i.ToString() + "/SAFETY_CONTROLLER_" + i.ToString() + "/PROPERTY_PSC" + i.ToString() + "_SW_";
						swVerPath = swPath + "VER";
						string swRevPath = swPath + "REV";
						try
						{
							swVer = EPSHelper.GetRobData(Controller, swVerPath);
							swRev = EPSHelper.GetRobData(Controller, swRevPath);
							break;
						}
						catch
						{
						}
					}

					// A newer safety controller needs version 1.1.0 of the EPSConfig file
					if ((int.Parse(swVer) == 2 && int.Parse(swRev) >= 2) || int.Parse(swVer) > 2)
						return "1.1.0";
				}
				catch
				{
				}

				// Reached when the version is too old or could not be read. SW 2 rev 1 ends here
				// with 1.0.0, while SW 2 rev 2, or SW 3 with any revision, returns 1.1.0 above.
				return "1.0.0";
			}
			else
			{
				// If rw 5.12 or lower, always use the 1.0.0 xml scheme
				return "1.0.0";
			}
		}

		/// <summary>
		/// Each member is nulled after release, so a second call skips it; the seal data is only
		/// dropped, not disposed.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
			if (_basicEPSConfigData != null)
			{
				_basicEPSConfigData.Dispose();
				_basicEPSConfigData = null;
			}

			if (_basicEPSSealData != null)
			{
				_basicEPSSealData = null;
			}

			if (_controller != null)
			{
				_controller.Dispose();
				_controller = null;
			}
		}

		~DataManager()
		{
			Dispose();
		}

		/// <summary>
		/// Any exception from opening, deserializing or validating is rethrown after the stream is
		/// closed. The held config is then left untouched, because every assignment comes after the
		/// try block.
		/// </summary>
		public void GetDataFromFile(string FileName, Basic.EPSBasicMechRobot selectedRobot)
		{
			BasicSafetyControllerData _importedEPSConfigData = null;
			Stream fs = null;
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(BasicSafetyControllerData));
			try
			{
				fs = new FileStream(FileName, FileMode.Open, FileAccess.Read);
				_importedEPSConfigData = (BasicSafetyControllerData)xmlSerializer.Deserialize(fs);

				// The held ConfigVersion must equal the file's; for example, a 1.0.0 file loaded
				// into a 1.1.0 session throws VersionMismatchException.
				if (!this._basicEPSConfigData.ConfigVersion.Equals(_importedEPSConfigData.ConfigVersion.ToString()))
				{
					throw new VersionMismatchException("Version_Conflict");
				}

				ValidateRobotType(_importedEPSConfigData, selectedRobot);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}

			// Remove invalid axis ranges for independent axes
			StripInvalidMonitorAxisRanges(_importedEPSConfigData);
			// Stripping runs on the imported object before anything is copied, using the imported
			// robot's own independent-axis settings.
			StripInvalidOperationalSafetyRanges(_importedEPSConfigData);

			// Assign imported data to actual EPS data.
			_basicEPSConfigData.SyncCheckData = _importedEPSConfigData.SyncCheckData;
			_basicEPSConfigData.OSRData = _importedEPSConfigData.OSRData;
			_basicEPSConfigData.MonitoringData = _importedEPSConfigData.MonitoringData;

			// Only the independent-axis flags and the axis count of the robot unit come from the
			// file; the rest of the held robot unit stays as it was.
			_basicEPSConfigData.MechUnitData.MechRobotUnit.IndependentAxis = _importedEPSConfigData.MechUnitData.MechRobotUnit.IndependentAxis;
			_basicEPSConfigData.MechUnitData.MechRobotUnit.NoOfAxis = _importedEPSConfigData.MechUnitData.MechRobotUnit.NoOfAxis;

			// The imported single units replace any already present.
			_basicEPSConfigData.MechUnitData.MechSingleUnits.Clear();
			foreach (DRAVEVIO.Robotics.EPS.BasicXML.MechSingle sglImp in _importedEPSConfigData.MechUnitData.MechSingleUnits)
			{
				_basicEPSConfigData.MechUnitData.MechSingleUnits.Add(sglImp);
			}

			_basicEPSConfigData.PinCodeEncrypt = _importedEPSConfigData.PinCodeEncrypt;
			_basicEPSConfigData.Date = _importedEPSConfigData.Date;
			_basicEPSConfigData.ControllerID = _importedEPSConfigData.ControllerID;
			_basicEPSConfigData.UserID = _importedEPSConfigData.UserID;
			_basicEPSConfigData.HWVersion = _importedEPSConfigData.HWVersion;

		}

		/// <summary>
		/// When loading an old version file into a newer config, remove invalid OSR ranges
		/// that haven't previously been prevented from being configured
		/// </summary>
		private void StripInvalidOperationalSafetyRanges(BasicSafetyControllerData data)
		{
			// Iterates a snapshot array so that Remove can change the live OSR collection without
			// disturbing the loop.
			OSR[] osrArray = new OSR[data.OSRData.OSRs.Count];
			data.OSRData.OSRs.CopyTo(osrArray, 0);

			MechRobot robot = data.MechUnitData.MechRobotUnit;
			foreach (OSR osr in osrArray)
			{
				// HasJoint gets the JointID as stored, while IsIndependentAxis gets JointID - 1.
				// An OSR on joint 7 is therefore checked at index 6 and removed if that axis is
				// independent.
				if (robot.HasJoint(osr.JointID) && robot.IsIndependentAxis(osr.JointID - 1))
				{
					data.OSRData.OSRs.Remove(osr);
				}
			}
		}

		/// <summary>
		/// Applies the same rule as the OSR stripping to every value set of the joint range
		/// monitor, taking a separate snapshot of each set.
		/// </summary>
		private void StripInvalidMonitorAxisRanges(BasicSafetyControllerData data)
		{
			foreach (ValueSet set in data.MonitoringData.JointRangeMonitor.ValueSets)
			{
				JointRange[] jrArray = new JointRange[set.JointRanges.Count];
				set.JointRanges.CopyTo(jrArray, 0);

				MechRobot robot = data.MechUnitData.MechRobotUnit;
				foreach (JointRange jr in jrArray)
				{
					if (robot.HasJoint(jr.JointID) && robot.IsIndependentAxis(jr.JointID - 1))
					{
						set.JointRanges.Remove(jr);
					}
				}
			}
		}

		/// <summary>
		/// Connects first and only then sets ConfigVersion, because GetVersion reads Controller.
		/// </summary>
		public void CreateSelectedController()
		{

			_controller.CreateSelectedController();
			_basicEPSConfigData.ConfigVersion = this.GetVersion();
		}

		/// <summary>
		/// Linear search by exact name. If no unit matches, MechUnit stays null and the GetPosition
		/// call throws a NullReferenceException.
		/// </summary>
		public JointTarget GetSyncPosition(Controller SelectedController, string MechUnitName)
		{
			MechanicalUnit MechUnit = null;
			MechanicalUnitCollection MechUnits = SelectedController.MotionSystem.MechanicalUnits;

			foreach (MechanicalUnit unit in MechUnits)
			{
				if (unit.Name == MechUnitName)
				{
					MechUnit = unit;
					break;
				}
			}
			return MechUnit.GetPosition();

		}

		/// <summary>
		/// Throws RobotMismatchException, without a message, on the first difference in axis count,
		/// single-unit count or robot name, and only then checks joints.
		/// </summary>
		private void ValidateRobotType(BasicSafetyControllerData scData, EPSBasicMechRobot selectedRobot)
		{
			// First see that the counts match
			if (selectedRobot.NoOfAxis != scData.MechUnitData.MechRobotUnit.NoOfAxis)
			{
				throw new RobotMismatchException();
			}

			if (selectedRobot.MechSingleUnits.Count != scData.MechUnitData.MechSingleUnits.Count)
			{
				throw new RobotMismatchException();
			}

			if (selectedRobot.Name != scData.MechUnitData.MechRobotUnit.Name)
			{
				throw new RobotMismatchException();
			}


			// Then validate all joints.
			// Normal Robot
			ValidateTcpRobot(scData, selectedRobot);

			// Additional Axes
			ValidateAdditionalAxes(scData, selectedRobot);
		}

		/// <summary>
		/// Each selected single unit must have an imported unit with the same name, or
		/// RobotMismatchException is thrown. Exceptions from reading its joint limit or
		/// transmission are swallowed, so they do not reject the import.
		/// </summary>
		private void ValidateAdditionalAxes(BasicSafetyControllerData scData, EPSBasicMechRobot selectedRobot)
		{
			for (int idx = 0; idx < selectedRobot.MechSingleUnits.Count; idx++)
			{
				Basic.EPSBasicMechSingle msUnit = selectedRobot.MechSingleUnits[idx];
				BasicXML.MechSingle importedMechSingleUnit = scData.MechUnitData.MechSingleUnits.GetByName(msUnit.Name);
				if (importedMechSingleUnit == null)
				{
					throw new RobotMismatchException();
				}

				try
				{
					BasicXML.SingleJointLimit jointLimit = msUnit.GetJointLimit(this.Controller);
					BasicXML.SingleJointLimit importedJointLimit = importedMechSingleUnit.SingleJointLimits.SingleJointLimits[0];
					msUnit.GetTransmission(this.Controller);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// When the robot has axes, reads its joint limits from the controller and returns one more
		/// than their count; for example, six limits give 7 and no axes give 1. ValidateRobotType
		/// ignores the result, but a failed read propagates and aborts the import.
		/// </summary>
		private int ValidateTcpRobot(BasicSafetyControllerData scData, EPSBasicMechRobot selectedRobot)
		{
			int jointAxis = 1;
			if (selectedRobot.NoOfAxis > 0)
			{
				BasicXML.RobotJointLimitCollection jointLimitCollection = selectedRobot.GetRobotJointLimits(this.Controller);
				BasicXML.RobotJointLimitCollection importedJointLimitCollection = scData.MechUnitData.MechRobotUnit.RobotJointLimits.JointLimits;

				for (int idx = 0; idx < jointLimitCollection.Count; idx++)
				{
					jointAxis++;
				}
			}

			return jointAxis;
		}

		#region parameters
		public float MaxJointValue
		{
			get { return _MaxJointValue; }
			set { _MaxJointValue = value; }
		}

		public float MinJointValue
		{
			get { return _MinJointValue; }
			set { _MinJointValue = value; }
		}

		#endregion parameters
	}
}
