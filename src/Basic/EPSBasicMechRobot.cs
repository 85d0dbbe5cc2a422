/*
 * Describes one robot mechanical unit by its configured name and axis count, and reads its data
 * from a controller's configuration database on demand. GetRobotSerialNumber follows the ROBOT
 * instance with that name to its ROBOT_SERIAL_NUMBER instance. GetRobotJointLimits walks each
 * logical axis through its joint and arm entries to collect bounds. GetFreeJointId uses only Model
 * and IndependentAxis, so those must be set before it is called. The collection of single units is
 * owned here and emptied by Dispose.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using DRAVEVIO.Robotics.Controllers;
using DRAVEVIO.Robotics.Controllers.ConfigurationDomain;

using DRAVEVIO.Robotics.EPS;
using DRAVEVIO.Robotics.EPS.Base;
using DRAVEVIO.Robotics.EPS.BasicXML;

namespace DRAVEVIO.Robotics.EPS.Basic
{
	/// <summary>
	/// Summary description for EPSBasicRobot.
	/// </summary>
	public class EPSBasicMechRobot : IDisposable
	{ 
		/// <summary>
		/// Neither constructor sets this, so it keeps the enum's default, and GetFreeJointId
		/// returns 0 unless it is set to one of the two models that method checks.
		/// </summary>
		private IRBType robotType;
		/// <summary>
		/// Matched case-sensitively against ROBOT instance names, and used as the instance key
		/// under MOC ROBOT.
		/// </summary>
		private string name; // From manipulator system  param robot. Joint name
		/// <summary>
		/// Sets how many use_joint_N entries GetRobotJointLimits reads; with 0 that method returns
		/// an empty collection.
		/// </summary>
		private int noOfAxis;
		private EPSMechSingleCollection mechSingleUnits;
		private IndependentAxisType independentAxis;

		#region public interface

		#region Properties
		public IndependentAxisType IndependentAxis
		{
			get {return independentAxis;}
			set {independentAxis = value;}
		}

		public string Name
		{
			get {return name;}
			set {name = value;}
		}

		public int NoOfAxis
		{
			get {return noOfAxis;}
			set {noOfAxis = value;}
		}
		
		public EPSMechSingleCollection MechSingleUnits
		{
			get {return mechSingleUnits;}
			set {mechSingleUnits = value;}
		}

		public IRBType Model
		{
			get {return robotType;}
			set {robotType = value;}
		}

		#endregion Properties
		
		public EPSBasicMechRobot()
		{
			name = String.Empty; 
			noOfAxis = 0;
			mechSingleUnits = new EPSMechSingleCollection();
			independentAxis = IndependentAxisType.None;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="Name">Robot Name</param>
		/// <param name="NoOfAxis"></param>
		public EPSBasicMechRobot(string Name, int NoOfAxis)
		{
			name=Name;
			noOfAxis=NoOfAxis;
			mechSingleUnits = new EPSMechSingleCollection();
			independentAxis = IndependentAxisType.None;
		}

		public void Dispose()
		{
			// The null check lets Dispose run twice; after the first call MechSingleUnits returns
			// null.
			if (mechSingleUnits!=null)
			{
				mechSingleUnits.Clear();
				mechSingleUnits=null;
			}
		}
		/// <summary>
		/// Gets the robot serial number.
		/// </summary>
		/// <param name="SelectedController"></param>
		/// <returns></returns>
		public RobotSerialNumber GetRobotSerialNumber(Controller SelectedController)
		{
			string serialNumberName = string.Empty;
			ConfigurationDatabase configuration = SelectedController.Configuration;
			Instance[] robots = configuration.MotionControl["ROBOT"].GetObjects();
			// Takes the first ROBOT instance whose name equals Name exactly, case included, and
			// keeps its use_robot_serial_number reference.
			foreach(Instance inst in robots)
			{
				if (string.Compare(Name, inst["name"].ToString(), false) == 0)
				{
					serialNumberName = inst["use_robot_serial_number"].ToString();
					break;
				}
			}
			// Reached when no ROBOT instance matched or its reference is empty, which leaves the
			// second lookup nothing to search for.
			if (serialNumberName==string.Empty)
				throw new ArgumentException("SerNumberAttribName");
			Instance[] serialNumbers = configuration.MotionControl["ROBOT_SERIAL_NUMBER"].GetObjects();
			foreach(Instance inst in serialNumbers)
			{
				if (string.Compare(serialNumberName, inst["name"].ToString(), false) == 0)
				{
					RobotSerialNumber serialNumber = new RobotSerialNumber();
					serialNumber.SerialNumberHighPart = inst["robot_serial_number_high_part"].ToString();
					serialNumber.SerialNumberLowPart = inst["robot_serial_number_low_part"].ToString();	
					return serialNumber;
				}
			}
			// Reached when no ROBOT_SERIAL_NUMBER instance has the referenced name.
			throw new ArgumentException("");
		}

		public RobotJointLimitCollection GetRobotJointLimits(Controller controller)
		{
			RobotJointLimitCollection rjlc = new RobotJointLimitCollection();
			// The counter advances for every axis, locked ones included, so a six-axis robot with
			// axis 4 locked gets IDs 1, 2, 3, 0, 5, 6.
			int jointId=1; 
			ConfigurationDatabase configuration = controller.Configuration;
		    for (int i = 0; i< NoOfAxis; i++) 
			{
				// Joint config for every logical axis in the mechanical unit robot config.
				string jointconfig =   configuration.Read(new string[] {"MOC", "ROBOT", Name, "use_joint_" + i.ToString()});
				string jointName = EPSHelper.GetArmName(controller,  jointconfig);
				RobotJointLimit rjl = new RobotJointLimit();
				rjl.LogicalAxis = i+1; // i is 0 based.
				// An arm name that begins with LOCKED_ marks the axis as locked.
				rjl.LockedAxis = jointName.StartsWith("LOCKED_");
				if (!rjl.LockedAxis)
				{
					rjl.JointID  = jointId;
				}
				else
				{
					rjl.JointID = 0; // Not used.
				}
				jointId++;
				// Like "MOC ARM LOWER_ARM_LINK lower_joint_bound 15.00000"
				string lower = configuration.Read(new string[] {"MOC", "ARM", jointName, "lower_joint_bound"});
				string upper = configuration.Read(new string[] {"MOC", "ARM", jointName, "upper_joint_bound"});
				rjl.LowerBound = float.Parse(lower,CultureInfo.InvariantCulture.NumberFormat);
				rjl.UpperBound = float.Parse(upper,CultureInfo.InvariantCulture.NumberFormat);
				// The lookup is keyed by the joint config name. Any failure in reading or parsing
				// rotating_move leaves the joint treated as rotating, so its bounds stay unscaled.
				try
				{
					string trans = configuration.Read(new string[]{"MOC", "TRANSMISSION", jointconfig, "rotating_move"});
					rjl.RotatingMove = bool.Parse(trans);
				}
				catch
				{
					rjl.RotatingMove = true; // Must be a rotational joint instead.
				}
				// Logged angle joint limit. and RW5 changed to use rad instead of deg. 
				// Track joint is always in mm unit ( not implemented) but future
				if (!rjl.RotatingMove)
				{
					// Bounds of a non-rotating joint are multiplied by 1000, so a read bound of
					// 1.5 becomes 1500.
					rjl.LowerBound = 1000f*rjl.LowerBound;
					rjl.UpperBound = 1000f*rjl.UpperBound;
				}
				rjlc.Add(rjl);
			}
			return rjlc;
		}

		public int GetFreeJointId()
		{
			// IRBOther gives 7. IRBPalletizer gives 5 with no independent axis and 4 with Axis_6,
			// and throws for any other setting. Every other model gives 0.
			if (Model == IRBType.IRBOther)
				return 7;
			if (Model == IRBType.IRBPalletizer)
			{
				if (IndependentAxis == IndependentAxisType.None)
					return 5;
				else if (IndependentAxis == IndependentAxisType.Axis_6)
					return 4;
				else
					throw new ArgumentOutOfRangeException("IRB 260/660 does not support Independent Axis on locked axis 4.");
			}
			return 0;
		}



		#endregion

		
	}

}
