/*
 * Tests the rules the wizard jobs rest on, most of them without opening the wizard.
 * Controller-bound tests open a Cell, sometimes with a rewritten configuration text, and call
 * DataManager and the mech unit types directly. ConfigurationFile writes ROB_1 files that
 * GetDataFromFile then reads back. The other tests check the PIN, the seal checksum, serialization
 * and single controls with no cell at all.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.Robotics.EPS;
using DRAVEVIO.Robotics.EPS.Base;
using DRAVEVIO.Robotics.EPS.Basic;
using DRAVEVIO.Robotics.EPS.BasicXML;
using DRAVEVIO.Robotics.EPS.BasicXML.Calibration;
using DRAVEVIO.Robotics.EPS.Controls;
using Xunit;

namespace EPS_Wizard.Tests
{
	/// <summary>
	/// The rules and error paths the jobs rest on.
	/// </summary>
	public class RuleTests
	{
		/// <summary>
		/// The {0} slots all take the drive system number, naming one safety controller's software
		/// version property. Adding VER or REV completes it.
		/// </summary>
		private const string Safety = "/DEVICES/HW_DEVICES/CONTROLLER/DRIVE_SYSTEM{0}/CPU_AND_MEM_DRV{0}/SAFETY_CONTROLLER_{0}/PROPERTY_PSC{0}_SW_";

		[Theory]
		[InlineData("5.12.0", "false", 1, "3", "0", "1.0.0")]
		[InlineData("5.13.0", "false", 1, "2", "2", "1.1.0")]
		[InlineData("6.8.0", "true", 0, null, null, "1.1.0")]
		[InlineData("6.8.0", "false", 1, "2", "1", "1.0.0")]
		[InlineData("6.8.0", "false", 3, "3", "0", "1.1.0")]
		[InlineData("6.8.0", "false", 0, null, null, "1.0.0")]
		public void ConfigurationVersionFollowsRobotWareAndTheSafetyControllerSoftware(string robotWare, string isVirtual, int drive, string ver, string rev, string expected)
		{
			using (var cell = new Cell())
			{
				cell.Set("RobotWareVersion", robotWare);
				cell.Set("IsVirtual", isVirtual);
				// Drive 1's properties are cleared first, so each row controls exactly which drive
				// reports safety software.
				cell.Set(string.Format(Safety, 1) + "VER", null);
				cell.Set(string.Format(Safety, 1) + "REV", null);
				if (drive > 0)
				{
					cell.Set(string.Format(Safety, drive) + "VER", ver);
					cell.Set(string.Format(Safety, drive) + "REV", rev);
				}
				using (var data = new DataManager())
				{
					// The configuration version is decided while connecting to the controller.
					data.CreateSelectedController();
					// The rows give 1.0.0 on RobotWare 5.12 even with safety software 3.0, and
					// 1.1.0 on 5.13 with 2.2. On 6.8, 2.1 gives 1.0.0, while 3.0 found on drive 3
					// gives 1.1.0. With no safety software, 6.8 gives 1.1.0 only when virtual.
					Assert.Equal(expected, data.BasicEPSConfigData.ConfigVersion);
				}
			}
		}

		[Fact]
		public void EPSXMLVersionSettingForcesVersion100()
		{
			// The setting is read from the application's configuration file, so the check runs in
			// a domain whose configuration file holds it.
			string config = Path.GetTempFileName();
			File.WriteAllText(config, "<configuration><appSettings><add key=\"EPSXMLVersion\" value=\"1.0.0\" /></appSettings></configuration>");
			// The new domain shares the test's base directory, so it loads the same assemblies.
			AppDomain domain = AppDomain.CreateDomain("EPSXMLVersion", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
			try
			{
				// ReadVersion is static, so the callback needs no serializable target to cross
				// into the domain.
				domain.DoCallBack(ReadVersion);
				// The version comes back as domain data, since the DataManager stays in the other
				// domain.
				Assert.Equal("1.0.0", domain.GetData("version"));
			}
			finally
			{
				AppDomain.Unload(domain);
				File.Delete(config);
			}
		}

		private static void ReadVersion()
		{
			using (new Cell())
			using (DataManager data = Connected())
				AppDomain.CurrentDomain.SetData("version", data.BasicEPSConfigData.ConfigVersion);
		}

		/// <summary>
		/// A configuration file of ROB_1 as GetDataFromFile reads it, changed as the test needs.
		/// </summary>
		private static string ConfigurationFile(Action<BasicSafetyControllerData> change)
		{
			// The data starts as a 1.1.0 configuration for Cell1, which a matching selection
			// accepts.
			var data = new BasicSafetyControllerData(EPSType.Basic, "1.0.0", "1.1.0", "Cell1", "Operator", 0);
			data.Date = "2026-12-13  10:00:00";
			data.MechUnitData.MechRobotUnit = new MechRobot("ROB_1", 6, IndependentAxisType.None);
			for (int id = 1; id <= 6; id++)
				data.MechUnitData.MechRobotUnit.RobotJointLimits.JointLimits.Add(new RobotJointLimit(id, 3f, -3f, false));
			// A cycle of 24 marks data that came from this file rather than from the controller.
			data.SyncCheckData.Cycle = 24;
			// The change runs last, so it can undo any default above.
			change(data);
			string path = Path.GetTempFileName();
			data.GenerateUnsealedFile(path);
			return path;
		}

		private static MechSingle Single(string name)
		{
			var single = new MechSingle(name, MechSingleType.TRACK, 1, IndependentAxisType.None);
			// One joint with limits of -1 to 4 on joint 7 gives the unit the shape the file format
			// needs.
			single.SingleJoints.Add(new SingleJoint());
			single.SingleJointLimits.SingleJointLimits.Add(new SingleJointLimit(7, 4f, -1f, false));
			return single;
		}

		[Theory]
		[InlineData("version", typeof(VersionMismatchException))]
		[InlineData("name", typeof(RobotMismatchException))]
		[InlineData("axes", typeof(RobotMismatchException))]
		[InlineData("single count", typeof(RobotMismatchException))]
		[InlineData("single name", typeof(RobotMismatchException))]
		public void GetDataFromFileRejectsAFileThatDoesNotFitTheSelection(string mismatch, Type exception)
		{
			var selected = new EPSBasicMechRobot("ROB_1", 6);
			// Only the single name row adds TRACK_1 to the selection, so that the file's STN_2
			// differs only in name.
			if (mismatch == "single name")
				selected.MechSingleUnits.Add(new EPSBasicMechSingle("TRACK_1", 1, IndependentAxisType.None));
			string file = ConfigurationFile(data =>
			{
				if (mismatch == "version") data.ConfigVersion = "1.0.0";
				if (mismatch == "name") data.MechUnitData.MechRobotUnit.Name = "ROB_2";
				if (mismatch == "axes") data.MechUnitData.MechRobotUnit.NoOfAxis = 5;
				if (mismatch == "single count") data.MechUnitData.MechSingleUnits.Add(Single("TRACK_1"));
				if (mismatch == "single name") data.MechUnitData.MechSingleUnits.Add(Single("STN_2"));
			});
			using (new Cell())
			using (var data = new DataManager())
			{
				data.CreateSelectedController();
				Assert.Throws(exception, () => data.GetDataFromFile(file, selected));
				// A rejected file leaves the configuration alone, so the cycle stays the
				// controller's 12 and not the file's 24.
				Assert.Equal(12, data.BasicEPSConfigData.SyncCheckData.Cycle);
			}
			File.Delete(file);
		}

		[Fact]
		public void GetDataFromFileDropsRangesOnIndependentAxes()
		{
			string file = ConfigurationFile(data =>
			{
				// Axis 6 is marked independent, so ranges on joint 6 must be dropped while joint 5
				// is kept.
				data.MechUnitData.MechRobotUnit.IndependentAxis = IndependentAxisType.Axis_6;
				data.OSRData.OSRs.Add(new OSR(5, 1, -10, 10));
				data.OSRData.OSRs.Add(new OSR(6, 1, -10, 10));
				var set = new ValueSet(1, 1, true);
				set.JointRanges.Add(new JointRange(5, -10, 10, true));
				set.JointRanges.Add(new JointRange(6, -10, 10, true));
				data.MonitoringData.JointRangeMonitor.ValueSets.Add(set);
			});
			using (new Cell())
			using (var data = new DataManager())
			{
				data.CreateSelectedController();
				data.GetDataFromFile(file, new EPSBasicMechRobot("ROB_1", 6));
				Assert.Equal(new[] { 5 }, data.BasicEPSConfigData.OSRData.OSRs.Cast<OSR>().Select(o => o.JointID));
				Assert.Equal(new[] { 5 }, data.BasicEPSConfigData.MonitoringData.JointRangeMonitor.ValueSets[0].JointRanges.Cast<JointRange>().Select(r => r.JointID));
				// The file's cycle of 24 shows the rest of the file still loaded.
				Assert.Equal(24, data.BasicEPSConfigData.SyncCheckData.Cycle);
			}
			File.Delete(file);
		}

		private static DataManager Connected()
		{
			var data = new DataManager();
			data.CreateSelectedController();
			return data;
		}

		[Fact]
		public void CalibrationOffsetsOfTheRobotFollowEveryLookupRoute()
		{
			// rob1_1 and rob1_2 go through their drive system and motor, rob1_3 through the motor
			// named like it, rob1_4 and rob1_6 to the calibration named like them, rob1_5 to the
			// calibration named like its drive system.
			using (new Cell())
			using (DataManager data = Connected())
			{
				MotorCalibCollection offsets = data.IRC5Controller.GetCalibrationOffsets("ROB_1");
				// The offsets come in joint order, each found by its own route.
				Assert.Equal(new[] { 0.4512f, 5.2341f, 2.0125f, 1.1873f, 3.3016f, 0.9944f }, offsets.Cast<MotorCalib>().Select(o => o.CalibrationOffset));
				Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, offsets.Cast<MotorCalib>().Select(o => o.JointID));
			}
		}

		[Fact]
		public void CalibrationOffsetsSkipLockedJoints()
		{
			// Marking rob1_4 as locked for use_joint_3 takes the fourth joint out of calibration.
			using (new Cell(moc => moc.Replace("-use_joint_3 \"rob1_4\"", "-use_joint_3 \"LOCKED_rob1_4\"")))
			using (DataManager data = Connected())
			{
				MotorCalib[] offsets = data.IRC5Controller.GetCalibrationOffsets("ROB_1").Cast<MotorCalib>().ToArray();
				// The locked joint gets JointID 0, and the joints after it are numbered 4 and 5
				// rather than 5 and 6, with six entries in all.
				Assert.Equal(new[] { 1, 2, 3, 0, 4, 5 }, offsets.Select(o => o.JointID));
				Assert.False(offsets[3].Enabled);
			}
		}

		[Fact]
		public void CalibrationOffsetOfASingleAxisIsJointSeven()
		{
			using (new Cell())
			using (DataManager data = Connected())
			{
				// A single axis unit yields one offset, filed under joint 7.
				MotorCalib offset = data.IRC5Controller.GetCalibrationOffsets("TRACK_1").Cast<MotorCalib>().Single();
				Assert.Equal(new object[] { 7, 2.8451f }, new object[] { offset.JointID, offset.CalibrationOffset });
			}
		}

		[Fact]
		public void CalibrationOffsetThatIsNotValidThrows()
		{
			// Sets valid_cal_offset to FALSE on TRACK_1's calibration while leaving its
			// commutation offset valid.
			using (new Cell(moc => moc.Replace("-name \"TRACK_1_calib\" -valid_com_offset -com_offset 1.2566\\\n      -valid_cal_offset", "-name \"TRACK_1_calib\" -valid_com_offset -com_offset 1.2566\\\n      -valid_cal_offset \"FALSE\"")))
			using (DataManager data = Connected())
				Assert.Throws<InvalidOperationException>(() => data.IRC5Controller.GetCalibrationOffsets("TRACK_1"));
		}

		[Fact]
		public void LookupsFailWhenNoRouteFindsTheParameter()
		{
			// Renaming rob1_6 and STN_2 in the text leaves their lookups with no route to a
			// parameter.
			using (new Cell(moc => moc.Replace("-name \"rob1_6\" -valid_com_offset", "-name \"rob1_6_gone\" -valid_com_offset").Replace("-name \"STN_2\" -lower_joint_bound", "-name \"STN_2_gone\" -lower_joint_bound")))
			using (DataManager data = Connected())
			{
				// The exception message names the parameter no route could find.
				Assert.Equal("use_motor_calib", Assert.Throws<SystemParameterProtectedException>(() => data.IRC5Controller.GetCalibrationOffsets("ROB_1")).Message);
				Assert.Equal("use_arm", Assert.Throws<SystemParameterProtectedException>(() => new EPSBasicMechSingle("STN_2", 1, IndependentAxisType.None).GetJointLimit(data.Controller)).Message);
			}
		}

		[Fact]
		public void SingleAxisDataFollowsTheJointLinksAndTheInstancesNamedLikeTheJoint()
		{
			using (new Cell())
			using (DataManager data = Connected())
			{
				var track = new EPSBasicMechSingle("TRACK_1", 1, IndependentAxisType.None);
				var station = new EPSBasicMechSingle("STN_2", 1, IndependentAxisType.None);
				// The track is linear with measurement node 7 and link 1, while the station
				// rotates on link 2.
				Assert.Equal(new object[] { 1178.1f, false, 7, 1 }, new object[] { track.GetTransmission(data.Controller).TransmissionJoint, track.GetTransmission(data.Controller).RotatingMove, track.GetMeasurementChannel(data.Controller).Node, track.GetMeasurementChannel(data.Controller).Link });
				Assert.Equal(new object[] { 96.2f, true, 2 }, new object[] { station.GetTransmission(data.Controller).TransmissionJoint, station.GetTransmission(data.Controller).RotatingMove, station.GetMeasurementChannel(data.Controller).Link });
				// The commutation offset is TRACK_1's com_offset from its calibration instance.
				Assert.Equal(1.2566f, track.GetCommutationOffset(data.Controller));
			}
		}

		[Theory]
		[InlineData("-0.5", "4.5", -0.5f, 4.5f)]
		[InlineData("-2", "6", -1f, 5f)]
		[InlineData("-2", "4", -1f, 4f)]
		public void SingleAxisLimitsAreClampedToTheArmsExtremes(string lower, string upper, float expectedLower, float expectedUpper)
		{
			// Rewrites TRACK_1's arm bounds, which otherwise read -0.5 and 4.5.
			using (new Cell(moc => moc.Replace("-name \"TRACK_1_arm\" -lower_joint_bound -0.5 -upper_joint_bound 4.5", "-name \"TRACK_1_arm\" -lower_joint_bound " + lower + " -upper_joint_bound " + upper)))
			using (DataManager data = Connected())
			{
				SingleJointLimit limit = new EPSBasicMechSingle("TRACK_1", 1, IndependentAxisType.None).GetJointLimit(data.Controller);
				// A lower bound of -2 comes back as -1 and an upper of 6 as 5, while an upper of 4
				// is kept as it is.
				Assert.Equal(new[] { expectedLower, expectedUpper }, new[] { limit.LowerBound, limit.UpperBound });
			}
		}

		[Theory]
		[InlineData(IRBType.IRBOther, IndependentAxisType.None, 7)]
		[InlineData(IRBType.IRBPalletizer, IndependentAxisType.None, 5)]
		[InlineData(IRBType.IRBPalletizer, IndependentAxisType.Axis_6, 4)]
		[InlineData(IRBType.Unknown, IndependentAxisType.None, 0)]
		public void FreeJointIdFollowsTheModel(IRBType model, IndependentAxisType independent, int expected)
		{
			var robot = new EPSBasicMechRobot("ROB_1", 6) { Model = model, IndependentAxis = independent };
			// An other model gives 7. A palletizer gives 5, or 4 with axis 6 independent, and an
			// unknown model gives 0.
			Assert.Equal(expected, robot.GetFreeJointId());
		}

		[Fact]
		public void FreeJointIdOfAPalletizerWithIndependentAxisFourThrows()
		{
			var robot = new EPSBasicMechRobot("ROB_1", 6) { Model = IRBType.IRBPalletizer, IndependentAxis = IndependentAxisType.Axis_4 };
			// A palletizer with independent axis 4 has no free joint ID and throws instead.
			Assert.Throws<ArgumentOutOfRangeException>(() => robot.GetFreeJointId());
		}

		[Fact]
		public void PinIsEncryptedWithTheSecondsOfTheDateAndDecryptedBack()
		{
			var data = new BasicSafetyControllerData { Date = "2026-12-13  13:28:25" };
			data.GeneratePinCode();
			int pin = data.PinCode;
			// The PIN is four digits, from 1000 to 9998.
			Assert.InRange(pin, 1000, 9998);
			// The seconds of the date are 25, so a PIN of 1234 encrypts to (1234 + 25) * 98 =
			// 123382.
			Assert.Equal((pin + 25) * 98, data.PinCodeEncrypt);
			// Clearing the PIN makes sure the decryption restores it rather than leaving it in
			// place.
			data.PinCode = 0;
			data.DeCryptPinCode();
			Assert.Equal(pin, data.PinCode);
		}

		[Fact]
		public void SealChecksumIsTheSameForTheSameDataAndChangesWithAValue()
		{
			var data = new BasicSafetyControllerData(EPSType.Basic, "1.0.0", "1.1.0", "Cell1", "Operator", 0);
			data.MechUnitData.MechRobotUnit = new MechRobot("ROB_1", 6, IndependentAxisType.None);
			var seal = new BasicSealDefinition { BasicSafetyData = data };
			seal.GenerateSealCheckSum();
			string first = seal.CheckSum;
			// Sealing the same data twice must give the same checksum.
			seal.GenerateSealCheckSum();
			Assert.Equal(first, seal.CheckSum);
			// Changing one value, the cycle, must change the checksum.
			data.SyncCheckData.Cycle = 13;
			seal.GenerateSealCheckSum();
			Assert.NotEqual(first, seal.CheckSum);
		}

		[Fact]
		public void SealKeepsEverySingleUnitWhenTheFirstHasAnIndependentAxis()
		{
			var data = new BasicSafetyControllerData(EPSType.Basic, "1.0.0", "1.1.0", "Cell1", "Operator", 0);
			data.MechUnitData.MechRobotUnit = new MechRobot("ROB_1", 6, IndependentAxisType.None);
			data.MechUnitData.MechSingleUnits.Add(new MechSingle("STN_1", MechSingleType.FREE_ROT, 1, IndependentAxisType.Axis_1));
			data.MechUnitData.MechSingleUnits.Add(Single("TRACK_1"));
			// Generating the checksum must leave the unit list as it was, including the unit that
			// follows one with an independent axis.
			new BasicSealDefinition { BasicSafetyData = data }.GenerateSealCheckSum();
			Assert.Equal(new[] { "STN_1", "TRACK_1" }, data.MechUnitData.MechSingleUnits.Cast<MechSingle>().Select(s => s.Name));
		}

		[Fact]
		public void RobotJointLimitKeepsTheLockedAxisArgument()
		{
			Assert.True(new RobotJointLimit(4, 1f, -1f, true).LockedAxis);
			// The overload with a further flag still keeps the locked argument.
			Assert.True(new RobotJointLimit(4, 1f, -1f, true, false).LockedAxis);
		}

		[Fact]
		public void SyncCheckInHardwareModeWritesThePreWarning()
		{
			var writer = new StringWriter();
			// With these arguments the serialized XML must carry a PreWarning attribute of 3.
			new System.Xml.Serialization.XmlSerializer(typeof(SyncCheckDefinition)).Serialize(writer, new SyncCheckDefinition(24, false, 3, false, false));
			Assert.Contains("PreWarning=\"3\"", writer.ToString());
		}

		[Fact]
		public void AxisRangeBoundsBringTheLimitsInside()
		{
			var range = new AxisRangeControl(-180, 180);
			// Narrowing the bounds to -45 and 90 pulls the limits in from -180 and 180.
			range.UpperBoundValue = 90;
			range.LowerBoundValue = -45;
			Assert.Equal(new[] { -45, 90 }, new[] { range.LowerLimitValue, range.UpperLimitValue });
		}

		[Fact]
		public void SyncPositionControlShowsTheSeventhAxisOfARobot()
		{
			var robot = new MechRobot("ROB_1", 7, IndependentAxisType.None);
			var positions = new SyncPositionCollection();
			for (int id = 1; id <= 7; id++)
			{
				// Each joint's logical axis matches its ID, so axis 7 is a real seventh axis.
				robot.RobotJointLimits.JointLimits.Add(new RobotJointLimit(id, 3f, -3f, false) { LogicalAxis = id });
				positions.Add(new SyncPosition(id, 0));
			}
			using (var form = new Form())
			{
				form.Controls.Add(new MechSyncPosConfigControl(positions, robot));
				// The form is shown because a control reports Visible only while its parents are
				// visible.
				form.Show();
				Assert.True(Modal.Get<GroupBox>(form, "groupAxis7").Visible);
			}
		}

		[Theory]
		[InlineData(IndependentAxisType.None, 5, false)]
		[InlineData(IndependentAxisType.Axis_4, 2, false)]
		[InlineData(IndependentAxisType.Axis_4, 3, true)]
		[InlineData(IndependentAxisType.Axis_6, 5, true)]
		public void IsIndependentAxisFromTheIndependentAxisOn(IndependentAxisType independent, int index, bool expected)
		{
			// The index is zero-based, so axis 4 is index 3 and axis 6 is index 5.
			Assert.Equal(expected, new MechRobot("ROB_1", 6, independent).IsIndependentAxis(index));
		}

		[Fact]
		public void IsIndependentAxisOutsideTheAxesThrows()
		{
			// Index 6 is past the last axis of a six-axis robot, which is index 5.
			Assert.Throws<ArgumentOutOfRangeException>(() => new MechRobot("ROB_1", 6, IndependentAxisType.Axis_6).IsIndependentAxis(6));
		}
	}
}
