/*
 * Resolves the names of MOC configuration instances linked to a joint by trying a chain of lookups
 * in order, falling back to an instance named after the joint itself. Any exception in one attempt
 * moves on to the next. Only when the last attempt fails does a method throw
 * SystemParameterProtectedException carrying the attribute it was after. GetRobData reads a
 * RobData value through the connection that ControllerManager holds for the controller.
 */
using DRAVEVIO.Robotics.Controllers;
using DRAVEVIO.Robotics.Controllers.ConfigurationDomain;
using DRAVEVIO.Robotics.RobotStudio.Controllers;


namespace DRAVEVIO.Robotics.EPS.Base
{
    internal static class EPSHelper
    {
        /// <summary>
        /// Makes four attempts in order. The first follows JOINT to DRIVE_SYSTEM to MOTOR to
        /// MOTOR_CALIB. The next two try a MOTOR named like the joint, then a MOTOR_CALIB named
        /// like the joint. The last tries a MOTOR_CALIB named after the joint's drive system.
        /// </summary>
        internal static string GetMotorCalibrationName(Controller controller, string jointName)
        {
            ConfigurationDatabase motionDomain = controller.Configuration;
            try
            {
                string driveSys = motionDomain.Read("MOC", "JOINT", jointName, "use_drive_system");
                string motor = motionDomain.Read("MOC", "DRIVE_SYSTEM", driveSys, "use_motor");
                string motorCalibId = motionDomain.Read("MOC", "MOTOR", motor, "use_motor_calib");
                return motionDomain.Read("MOC", "MOTOR_CALIB", motorCalibId, "name");
            }
            catch
            { }

            // Reached when any read in the full chain threw, for example for a joint without
            // use_drive_system.
            try
            {
                string motorCalibId = motionDomain.Read("MOC", "MOTOR", jointName, "use_motor_calib");
                return motionDomain.Read("MOC", "MOTOR_CALIB", motorCalibId, "name");
            }
            catch
            { }

            try
            {
                return motionDomain.Read("MOC", "MOTOR_CALIB", jointName, "name");
            }
            catch
            { }

            try
            {
                string driveSysname = motionDomain.Read("MOC", "JOINT", jointName, "use_drive_system");
                return motionDomain.Read("MOC", "MOTOR_CALIB", driveSysname, "name");
            }
            catch
            {
                throw new SystemParameterProtectedException("use_motor_calib");
            }
        }

        /// <summary>
        /// Follows the same pattern with two attempts: the joint's use_measurement_channel link,
        /// then a channel named like the joint.
        /// </summary>
        internal static string GetMeasurementChannelName(Controller controller, string jointName)
        {
            ConfigurationDatabase motionDomain = controller.Configuration;
            try
            {
                string measurementChannel = motionDomain.Read("MOC", "JOINT", jointName, "use_measurement_channel");
                return motionDomain.Read("MOC", "MEASUREMENT_CHANNEL", measurementChannel, "name");
            }
            catch { }

            try
            {
                return motionDomain.Read("MOC", "MEASUREMENT_CHANNEL", jointName, "name");
            }
            catch
            {
                throw new SystemParameterProtectedException("use_measurement_channel");
            }
        }

        /// <summary>
        /// Uses the same two-step pattern for the arm, and GetTransmissionName below does the same
        /// for transmissions.
        /// </summary>
        internal static string GetArmName(Controller controller, string jointName)
        {
            ConfigurationDatabase motionDomain = controller.Configuration;
            try
            {
                string arm = motionDomain.Read("MOC", "JOINT", jointName, "use_arm");
                return motionDomain.Read("MOC", "ARM", arm, "name");
            }
            catch { }

            try
            {
                return motionDomain.Read("MOC", "ARM", jointName, "name");
            }
            catch
            {
                throw new SystemParameterProtectedException("use_arm");
            }
        }

        internal static string GetTransmissionName(Controller controller, string jointName)
        {
            ConfigurationDatabase motionDomain = controller.Configuration;
            try
            {
                string transmission = motionDomain.Read("MOC", "JOINT", jointName, "use_transmission");
                return motionDomain.Read("MOC", "TRANSMISSION", transmission, "name");
            }
            catch { }

            try
            {
                return motionDomain.Read("MOC", "TRANSMISSION", jointName, "name");
            }
            catch
            {
                throw new SystemParameterProtectedException("use_transmission");
            }
        }

        /// <summary>
        /// Looks up the controller reference by SystemId; a missing reference or connection leaves
        /// ctrlConnection null and the call throws. Result waits synchronously for the read, so a
        /// failure surfaces as an exception, which GetVersion catches to try the next drive system.
        /// </summary>
        internal static string GetRobData(Controller ctrl, string url)
        {
            var ctrlRef = ControllerManager.ControllerReferences[ctrl.SystemId];
            var ctrlConnection = ctrlRef?.RobControllerConnection;
            // ReSharper disable once PossibleNullReferenceException
            return ctrlConnection.RobData.GetValue(url).Result;
        }
    }
}
