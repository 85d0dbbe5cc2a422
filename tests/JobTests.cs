/*
 * Each test drives the EPS wizard much as a user would and then checks the pages, the dialogs and
 * the configuration that result. A Cell is opened first and disposed last, wrapping each test.
 * Modal holds what a test feeds to the dialogs and records what they showed. Session steps through
 * the pages, clicks buttons by name and exposes the DataManager as Data. The using blocks dispose
 * them in reverse order, so the session closes before the modal and the cell. The last theory
 * skips the wizard and calls DataManager directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.Robotics.EPS.Base;
using DRAVEVIO.Robotics.EPS.BasicXML;
using DRAVEVIO.Robotics.EPS.BasicXML.Calibration;
using DRAVEVIO.Robotics.EPS.Controls;
using DRAVEVIO.Robotics.EPS.Forms;
using DRAVEVIOInternal.GUISupport;
using DRAVEVIO.Robotics.EPS.Manager;
using Xunit;

namespace EPS_Wizard.Tests
{
	/// <summary>
	/// One test a job, each from the host's selection of a copy of Cell1.
	/// </summary>
	public class JobTests
	{
		[Fact]
		public void StartOpensTheWizardOnWizStartWithTheVersionAndCancelCloses()
		{
			string page = null, version = null;
			string[] pages = null;
			using (new Cell())
			using (var modal = new Modal())
			{
				// The callback gets the wizard form, reads its first page, then presses Cancel, so
				// AddinMain can return inside the using block.
				modal.Wizard = wizard =>
				{
					page = wizard.CurrentPage.Name;
					version = Modal.Get<Label>(wizard.CurrentPage, "lblVersion").Text;
					// Reads the child order of pnlPage, which the assertion below fixes as the
					// nine pages from WizStart to WizFinish.
					pages = Modal.Get<Panel>(wizard, "pnlPage").Controls.Cast<Control>().Select(c => c.Name).ToArray();
					Modal.Get<Button>(wizard, "btnCancel").PerformClick();
					return true;
				};
				EPSWizardAddin.AddinMain();
			}
			Assert.Equal("WizStart", page);
			Assert.Equal(new[] { "WizStart", "WizSelectedController", "WizConfigFormat", "WizSelectMechUnit", "WizConfigMAR", "WizConfigOSR", "WizConfigSyncPos", "WizConfigCalibOffsets", "WizFinish" }, pages);
			// The version label must equal the add-in assembly's own version, not a fixed string.
			Assert.Equal(typeof(EPSWizardAddin).Assembly.GetName().Version.ToString(), version);
			// Cancel must also clear the DefaultWizard singleton, or a later start would find the
			// old wizard.
			Assert.Null(DefaultWizard.Instance);
		}

		[Fact]
		public void ConnectListsTheControllerAndMultiMoveDrivePicksTheRemoteFileNames()
		{
			using (new Cell())
			using (var session = new Session())
			{
				// One Next moves from WizStart to the controller page, which lists the connected
				// system.
				session.Next();
				ListViewItem item = session.Get<ListView>("listSelectedController").Items[0];
				// The subitems are read in order: system name, cell name, then address.
				Assert.Equal(new[] { "Cell1_System", "Cell1", "127.0.0.1" }, item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
				Assert.Equal("EPS Wizard   XML Version: 1.1.0", session.Window.Text);
				session.Get<RadioButton>("radMultiMove").Checked = true;
				// Drive index 2 yields remote names ending in _3, as asserted below.
				session.Get<ComboBox>("cmbDrives").SelectedIndex = 2;
				session.Next();
				Assert.Equal("WizConfigFormat", session.Page.Name);
				Assert.Equal("psc_user_3.sxml", session.Data.RemoteFileName);
				Assert.Equal("psc_calib_3.xml", session.Data.RemoteMotorCalibFileName);
			}
		}

		[Fact]
		public void ConnectWithoutTheSafetyGrantGivesANotice()
		{
			using (var cell = new Cell())
			using (var modal = new Modal())
			using (var session = new Session())
			{
				// The user here holds only UAS_BACKUP_WRITE, so the safety grant check fails.
				cell.Set("Grants", "UAS_BACKUP_WRITE");
				// Without the grant the wizard still moves on to WizConfigFormat after showing its
				// notice.
				session.GoTo("WizConfigFormat");
				Assert.True(modal.Saw("EPS Wizard - Select Controller: EPS Wizard requires the executing user"));
				Assert.False(session.Data.SafetyGrantOk);
				session.Select("ROB_1");
				// Next stays enabled, but every button that reads or writes a configuration is
				// disabled.
				Assert.True(session.Page.NextButton);
				Assert.False(session.Get<Button>("btnLoadFromFile").Enabled || session.Get<Button>("btnFromController").Enabled || session.Get<Button>("btnRestoreFromFile").Enabled);
			}
		}

		[Fact]
		public void ConfigFormatLegacyChoiceSetsVersion100()
		{
			using (new Cell())
			using (var session = new Session())
			{
				session.GoTo("WizConfigFormat");
				// Recommended is the preset choice, so the legacy radio must be checked
				// explicitly.
				Assert.True(session.Get<RadioButton>("radioButtonRecommended").Checked);
				session.Get<RadioButton>("radioButtonLegacy").Checked = true;
				session.Next();
				Assert.Equal("1.0.0", session.Data.BasicEPSConfigData.ConfigVersion);
			}
		}
	
		[Fact]
		public void SelectMechUnitsListsLinkOneUnitsAndNextBuildsTheConfigurationFromTheController()
		{
			using (new Cell())
			using (new Modal())
			using (var session = new Session())
			{
				session.Select("ROB_1", "TRACK_1");
				// The order from Find is not fixed, so names are sorted before being compared.
				Assert.Equal(new[] { "ROB_1", "TRACK_1" }, session.Page.Controls.Find("MechUnitControl", true).Cast<MechUnitControl>().Select(u => u.UnitName).OrderBy(n => n));
				// Next builds MechUnitData from the controller for the selected units and lands on
				// WizConfigMAR.
				session.Next();
				Assert.Equal("WizConfigMAR", session.Page.Name);
				MechUnitDefinition units = session.Data.BasicEPSConfigData.MechUnitData;
				Assert.Equal("14", units.MechRobotUnit.RobotSerialNumber.SerialNumberHighPart);
				Assert.Equal("503217", units.MechRobotUnit.RobotSerialNumber.SerialNumberLowPart);
				// JointLimits is zero-based, so index 1 is axis 2.
				RobotJointLimit axis2 = units.MechRobotUnit.RobotJointLimits.JointLimits[1];
				Assert.Equal(new[] { -1.5708f, 1.91986f }, new[] { axis2.LowerBound, axis2.UpperBound });
				SingleJoint track = units.MechSingleUnits.GetByName("TRACK_1").SingleJoints[0];
				// Checks joint ID, joint transmission, rotating flag and measurement node of
				// TRACK_1's only joint.
				Assert.Equal(new object[] { 7, 1178.1f, false, 7 }, new object[] { track.JointID, track.Transmission.TransmissionJoint, track.Transmission.RotatingMove, track.MeasurementChannel.Node });
				SingleJointLimit limit = units.MechSingleUnits.GetByName("TRACK_1").SingleJointLimits.SingleJointLimits[0];
				Assert.Equal(new[] { -500f, 4500f }, new[] { limit.LowerBound, limit.UpperBound });
			}
		}

		[Fact]
		public void ExtAxisDataDlgShowsTheSingleAxisDataAndKeepsTheEdits()
		{
			decimal transmission = 0;
			using (new Cell())
			using (var modal = new Modal())
			using (var session = new Session())
			{
				// The callback runs while the external axis dialog is open. It reads the
				// transmission shown there and edits the servo lag before the dialog closes.
				modal.Axis = dialog =>
				{
					transmission = Modal.Get<NumericUpDown>(dialog, "numTransmJoint").Value;
					Modal.Get<NumericUpDown>(dialog, "numServoLag").Value = 12.5m;
				};
				session.Configure("TRACK_1");
				// The dialog shows the controller's TRACK_1 transmission, the same 1178.1 that the
				// mech unit test reads.
				Assert.Equal(1178.1m, transmission);
				// The servo lag edit must reach the single joint's data as a float.
				Assert.Equal(12.5f, session.Data.BasicEPSConfigData.MechUnitData.MechSingleUnits[0].SingleJoints[0].ServoLag);
			}
		}

		/// <summary>
		/// A configuration of ROB_1 and TRACK_1 built by the wizard, with a sync check cycle of 36.
		/// </summary>
		private static BasicSafetyControllerData Configured(Session session)
		{
			session.Configure("ROB_1", "TRACK_1");
			// A cycle of 36 differs from the controller's 12, so a loaded configuration showing 36
			// proves it came from this file.
			session.Data.BasicEPSConfigData.SyncCheckData.Cycle = 36;
			return session.Data.BasicEPSConfigData;
		}

		/// <summary>
		/// Seals the session's configuration into a file as a download does, and gives its path.
		/// </summary>
		private static string Sealed(Session session)
		{
			// Uses the session's own seal object, so generating it fills the data that session
			// holds.
			BasicSealDefinition seal = session.Data.BasicEPSSealData;
			seal.BasicSafetyData = Configured(session);
			// Calls go in order: checksum, file, readback, then the file again, so the final file
			// carries the CheckSumReadBack attribute the restore test reads back.
			seal.GenerateSealCheckSum();
			seal.GenerateConfigurationFile();
			seal.GenerateSealReadBack();
			seal.GenerateConfigurationFile();
			// A fresh name each call keeps parallel or repeated runs from overwriting one another,
			// and the pattern matches the controller's user file name.
			string path = Path.Combine(Path.GetTempPath(), "psc_user_" + Guid.NewGuid().ToString("N") + ".sxml");
			// Copies the working file written by GenerateConfigurationFile under the local app
			// data directory.
			File.Copy(AppConfiguration.LocalAppDataDirectory + "EPS_User.tmp", path);
			return path;
		}

		[Fact]
		public void LoadFromFileLoadsTheConfigurationIntoTheSelection()
		{
			string file = Path.GetTempFileName();
			using (new Cell())
			using (var modal = new Modal())
			{
				// A first session only writes the file. The second starts with no configuration,
				// so whatever it shows must come from the file.
				using (var session = new Session())
					Configured(session).GenerateUnsealedFile(file);
				using (var session = new Session())
				{
					session.Select("ROB_1", "TRACK_1");
					modal.FileName = file;
					session.Click("btnLoadFromFile");
					// A cycle of 36 shows the file's data replaced the controller-built
					// configuration.
					Assert.Equal(36, session.Data.BasicEPSConfigData.SyncCheckData.Cycle);
					// After a load the unit selection is locked so it cannot drift from the loaded
					// data.
					Assert.False(session.Get<MechUnitListControl>("mechUnitListControl").Enabled);
					session.Click("btnLoadFromFile");
					// A second load of the same file leaves exactly one single unit rather than
					// adding TRACK_1 again.
					Assert.Single(session.Data.BasicEPSConfigData.MechUnitData.MechSingleUnits);
				}
			}
			File.Delete(file);
		}

		[Fact]
		public void LoadFromControllerLoadsTheSealedConfiguration()
		{
			using (var cell = new Cell())
			using (var modal = new Modal())
			{
				using (var session = new Session())
				{
					session.Select("ROB_1");
					session.Click("btnFromController");
					// Before any sealed file sits on the controller, the load reports that the
					// file does not exist.
					Assert.True(modal.Saw("does not exist"));
				}
				using (var session = new Session())
				{
					string file = Sealed(session);
					// Moves the sealed file to the controller's own user file name, where a
					// controller load looks for it.
					File.Move(file, cell.Psc("psc_user_1.sxml"));
				}
				using (var session = new Session())
				{
					session.Select("ROB_1", "TRACK_1");
					session.Click("btnFromController");
					Assert.Equal(36, session.Data.BasicEPSConfigData.SyncCheckData.Cycle);
				}
			}
		}

		[Fact]
		public void RestoreConfirmsTheNumericSignatureAndPutsTheSealedFileOnTheController()
		{
			using (var cell = new Cell())
			using (var modal = new Modal())
			{
				string file;
				using (var session = new Session())
					file = Sealed(session);
				using (var session = new Session())
				{
					session.Select("ROB_1");
					modal.FileName = file;
					// The first restore succeeds and accounts for the single completion notice
					// counted below.
					session.Click("btnRestoreFromFile");
					// A controller that is no longer reachable gets the failure alone.
					session.Data.Controller.Dispose();
					session.Click("btnRestoreFromFile");
				}
				var seal = new System.Xml.XmlDocument();
				seal.Load(file);
				// The confirmation shows the numeric signature, read here from the sealed file's
				// root attribute.
				Assert.True(modal.Saw(seal.DocumentElement.GetAttribute("CheckSumReadBack")));
				Assert.True(modal.Saw("Failed to restart the controller"));
				Assert.Equal(1, modal.Shown.Count(s => s.Contains("Download to Controller Complete")));
				// The file put on the controller must match the sealed file byte for byte as text.
				Assert.Equal(File.ReadAllText(file), File.ReadAllText(cell.Psc("psc_user_1.sxml")));
				File.Delete(file);
			}
		}
	
		[Fact]
		public void MonitoredAxisRangeOfOutputOneReachesTheConfiguration()
		{
			using (new Cell())
			using (new Modal())
			using (var session = new Session())
			{
				session.Configure("ROB_1", "TRACK_1");
				Panel output1 = session.Get<Panel>("pnlOutput1");
				// Picks the axis 1 control of output 1 by its group box caption. The trailing
				// space keeps the prefix from matching longer captions that only start with it.
				MARControl axis1 = output1.Controls.Find("MARControl", true).Cast<MARControl>().First(c => Modal.Get<GroupBox>(c, "grpBox").Text.StartsWith("Axis 1 "));
				Modal.Get<CheckBox>(axis1, "chkEnable").Checked = true;
				session.Next();
				ValueSet set = session.Data.BasicEPSConfigData.MonitoringData.JointRangeMonitor.ValueSets[0];
				JointRange range = set.JointRanges.Cast<JointRange>().Single();
				// Enabling only axis 1 yields one joint range on output 1, with the -180 to 180
				// span the control starts with.
				Assert.Equal(new[] { 1, 1, -180, 180 }, new[] { set.OutputID, range.JointID, range.LowerLimit, range.UpperLimit });
				// The second value set keeps output ID 0, as no axis was enabled for it.
				Assert.Equal(0, session.Data.BasicEPSConfigData.MonitoringData.JointRangeMonitor.ValueSets[1].OutputID);
			}
		}

		[Fact]
		public void InvertedOutputLoadedIntoANewSelectionIsKept()
		{
			string file = Path.GetTempFileName();
			using (new Cell())
			using (var modal = new Modal())
			using (var session = new Session())
			{
				session.Configure("ROB_1");
				session.Get<CheckBox>("chkInvertOutput1").Checked = true;
				session.Next();
				// Writes the configuration with output 1 inverted before going back.
				session.Data.BasicEPSConfigData.GenerateUnsealedFile(file);
				// Two Back clicks return from WizConfigOSR, via WizConfigMAR, to the unit
				// selection page.
				session.Click("btnBack");
				session.Click("btnBack");
				session.Select("ROB_1");
				modal.FileName = file;
				session.Click("btnLoadFromFile");
				session.Next();
				// The loaded inversion must survive the MAR page rebuilding its controls for the
				// new selection.
				Assert.True(session.Get<CheckBox>("chkInvertOutput1").Checked);
				session.Next();
				// An inverted output is stored as AllowInside false.
				Assert.False(session.Data.BasicEPSConfigData.MonitoringData.JointRangeMonitor.ValueSets[0].AllowInside);
			}
			File.Delete(file);
		}

		[Fact]
		public void OperationalSafetyRangesReachTheConfigurationWhenEnabled()
		{
			using (new Cell())
			using (new Modal())
			using (var session = new Session())
			{
				session.Configure("ROB_1", "TRACK_1");
				session.GoTo("WizConfigOSR");
				session.Get<CheckBox>("chkSoftServo").Checked = true;
				// Next and then Back commit the OSR page into the configuration and return to it.
				session.Next();
				session.Click("btnBack");
				Assert.Equal("WizConfigOSR", session.Page.Name);
				OSRCollection osrs = session.Data.BasicEPSConfigData.OSRData.OSRs;
				// ROB_1's six joints plus TRACK_1's joint 7 each get an OSR.
				Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, osrs.Cast<OSR>().Select(o => o.JointID).OrderBy(i => i));
				Assert.Equal(new[] { -90, 110 }, new[] { osrs.GetByJointId(2).LowerLimit, osrs.GetByJointId(2).UpperLimit });
			}
		}

		[Fact]
		public void SyncPositionsAreReadFromTheControllerAndKept()
		{
			using (new Cell())
			using (new Modal())
			using (var session = new Session())
			{
				session.Configure("ROB_1", "TRACK_1");
				session.GoTo("WizConfigSyncPos");
				// Reads the current joint values from the controller into the sync positions.
				session.Click("btnGetSyncPos");
				session.Next();
				SyncPositionCollection positions = session.Data.BasicEPSConfigData.SyncCheckData.SyncPositions;
				Assert.Equal(new[] { 10.5f, -20.25f, -90f, 1250.5f }, new[] { 1, 2, 6, 7 }.Select(id => positions.GetByJointId(id).JointValue));
				// 12 is the cycle the controller configuration starts with, untouched by the read.
				Assert.Equal(12, session.Data.BasicEPSConfigData.SyncCheckData.Cycle);
			}
		}

		[Fact]
		public void CalibrationOffsetsFromTheControllerEnableTheDownload()
		{
			using (new Cell())
			using (new Modal())
			using (var session = new Session())
			{
				session.Configure("ROB_1", "TRACK_1");
				session.GoTo("WizConfigCalibOffsets");
				// Download of motor calibration starts off and is only switched on by loading
				// offsets.
				Assert.False(session.Data.DownloadMotorCalibrationData);
				session.Click("buttonGetFromController");
				MotorCalibCollection offsets = session.Data.MotorCalibData.MotorCalibrations;
				Assert.Equal(new[] { 0.4512f, 3.3016f, 2.8451f }, new[] { 1, 5, 7 }.Select(id => offsets.ByJointId(id).CalibrationOffset));
				// A successful read also checks chkEnable, which is what turns the download on.
				Assert.True(session.Get<CheckBox>("chkEnable").Checked);
				// A read that fails, here on a lost connection, puts the earlier offsets back.
				session.Data.Controller.Dispose();
				session.Click("buttonGetFromController");
				// Joints enabled by the first read stay enabled after the failed read.
				Assert.Equal(new[] { true, true }, new[] { 1, 7 }.Select(id => offsets.ByJointId(id).Enabled));
				session.Get<CheckBox>("chkEnable").Checked = false;
				Assert.False(session.Data.DownloadMotorCalibrationData);
			}
		}

		[Fact]
		public void CalibrationOffsetsFromAFileEnableTheJointsOfTheConfiguration()
		{
			string file = Path.GetTempFileName();
			// A Motor built for 7 joints, with joint 3 changed so the load can be told apart from
			// the controller's values.
			var motor = new Motor(7);
			motor.MotorCalibrations.ByJointId(3).CalibrationOffset = 1.25f;
			using (var stream = File.Create(file))
				Motor.Serialize(motor, stream);
			using (new Cell())
			using (var modal = new Modal())
			using (var session = new Session())
			{
				session.Configure("ROB_1");
				session.GoTo("WizConfigCalibOffsets");
				modal.FileName = file;
				session.Click("btnLoadFile");
				MotorCalibCollection offsets = session.Data.MotorCalibData.MotorCalibrations;
				Assert.Equal(1.25f, offsets.ByJointId(3).CalibrationOffset);
				// Only ROB_1 is configured, so its joint 6 is enabled but joint 7, which would
				// belong to a single unit, is not.
				Assert.Equal(new[] { true, false }, new[] { offsets.ByJointId(6).Enabled, offsets.ByJointId(7).Enabled });
				Assert.True(session.Data.DownloadMotorCalibrationData);
			}
			File.Delete(file);
		}

		[Fact]
		public void SaveWritesTheConfigurationFileAndAllowsFinish()
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
			using (new Cell())
			using (var modal = new Modal())
			using (var session = new Session())
			{
				session.Configure("ROB_1", "TRACK_1");
				session.GoTo("WizFinish");
				// Finish stays disabled until the configuration has been saved.
				Assert.False(session.Page.FinishButton);
				modal.FileName = file;
				session.Click("btnSaveToFile");
				Assert.True(session.Page.FinishButton);
				// After saving, Back is disabled while Finish is enabled.
				Assert.False(session.Page.BackButton);
			}
			using (var stream = File.OpenRead(file))
			{
				// The saved file must read back with a plain XmlSerializer of
				// BasicSafetyControllerData.
				var saved = (BasicSafetyControllerData)new System.Xml.Serialization.XmlSerializer(typeof(BasicSafetyControllerData)).Deserialize(stream);
				Assert.Equal("ROB_1", saved.MechUnitData.MechRobotUnit.Name);
				Assert.Equal("TRACK_1", saved.MechUnitData.MechSingleUnits[0].Name);
			}
			File.Delete(file);
		}

		[Fact]
		public void DownloadShowsTheReadbackSavesItAndPutsTheSealedFileOnTheControllerWithItsPin()
		{
			string html = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".html");
			using (var cell = new Cell())
			using (var modal = new Modal())
			using (var session = new Session())
			{
				session.Configure("ROB_1", "TRACK_1");
				session.GoTo("WizFinish");
				// Tells Modal where to save the readback it is shown, so the HTML report can be
				// checked.
				modal.SaveReadbackTo = html;
				session.Click("btnDownload");
				// The PIN is created during the download, so it is read only after the click.
				int pin = session.Data.BasicEPSSealData.BasicSafetyData.PinCode;
				Assert.True(modal.Saw("Robot ROB_1, 6 axes, serial number 14-503217"));
				Assert.True(modal.Saw("Transmission: 1178.1"));
				// The readback pads the PIN to four digits with zeros.
				Assert.True(modal.Saw("PIN:                   " + pin.ToString("0000")));
				Assert.True(modal.Saw("PIN Code: "));
				Assert.True(modal.Saw("\t" + pin));
				Assert.Contains("serial number 14-503217", File.ReadAllText(html));
				// The controller's user file carries the same readback checksum as the seal held
				// in memory.
				Assert.Contains("CheckSumReadBack=\"" + session.Data.BasicEPSSealData.CheckSumReadBack + "\"", File.ReadAllText(cell.Psc("psc_user_1.sxml")));
				Assert.True(session.Page.FinishButton);
			}
			File.Delete(html);
		}

		[Fact]
		public void DownloadCancelledInTheReadbackPutsNothingOnTheController()
		{
			using (var cell = new Cell())
			using (var modal = new Modal())
			using (var session = new Session())
			{
				session.Configure("ROB_1");
				session.GoTo("WizFinish");
				// Declining the readback must stop the download before anything is written.
				modal.ConfirmReadback = false;
				session.Click("btnDownload");
				Assert.False(File.Exists(cell.Psc("psc_user_1.sxml")));
				Assert.False(session.Page.FinishButton);
			}
		}

		[Fact]
		public void MotorCalibrationIsDownloadedToTheControllerAndSavedToAFile()
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
			using (var cell = new Cell())
			using (var modal = new Modal())
			using (var session = new Session())
			{
				session.Configure("ROB_1", "TRACK_1");
				session.GoTo("WizConfigCalibOffsets");
				session.Click("buttonGetFromController");
				session.GoTo("WizFinish");
				session.Click("btnDownloadMotorCalib");
				// The file name is set after the download click, so only the save uses it.
				modal.FileName = file;
				session.Click("btnSaveMotorCalib");
				// The controller copy and the saved copy must both deserialize to the TRACK_1
				// offset of joint 7.
				foreach (string path in new[] { cell.Psc("psc_calib_1.xml"), file })
					using (var stream = File.OpenRead(path))
						Assert.Equal(2.8451f, Motor.Deserialize(stream).MotorCalibrations.ByJointId(7).CalibrationOffset);
				Assert.True(session.Page.FinishButton);
			}
			File.Delete(file);
		}

		[Fact]
		public void FinishClosesTheWizardAndReleasesTheController()
		{
			using (new Cell())
			using (var modal = new Modal())
			using (var session = new Session())
			{
				session.Configure("ROB_1");
				session.GoTo("WizFinish");
				modal.FileName = Path.GetTempFileName();
				// Saving first enables Finish, which stays disabled until then.
				session.Click("btnSaveToFile");
				session.Click("btnFinish");
				Assert.False(session.Window.Visible);
				// Finish must drop the controller reference as well as hide the window.
				Assert.Null(session.Data.Controller);
				File.Delete(modal.FileName);
			}
		}

		[Theory]
		[InlineData("TRACK_1", "TRACK", MechSingleType.TRACK)]
		[InlineData("STN_2", "FREE_ROT", MechSingleType.FREE_ROT)]
		[InlineData("STN_2", "OTHER", MechSingleType.UNSUPPORTED)]
		public void GetSingleMechanicsFollowsTheSingleType(string single, string mechanics, MechSingleType expected)
		{
			// Rewrites the mechanics of STN_2 in the cell's configuration text. For a TRACK_1 row
			// it stays FREE_ROT, so only STN_2 rows change the answer.
			using (new Cell(moc => moc.Replace("-name \"STN_2\" -mechanics \"FREE_ROT\"", "-name \"STN_2\" -mechanics \"" + (single == "STN_2" ? mechanics : "FREE_ROT") + "\"")))
			using (var data = new DataManager())
			{
				data.CreateSelectedController();
				// A mechanics value of OTHER maps to UNSUPPORTED.
				Assert.Equal(expected, data.IRC5Controller.GetSingleMechanics(single));
			}
		}
	}
}
