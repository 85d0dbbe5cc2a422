/*
 * Describes one single mechanical unit by name and reads its joint data from a controller's
 * configuration database. Every reader first resolves the joint through GetJointName, which
 * follows the unit's first single to that single's joint. It then looks up the related ARM,
 * TRANSMISSION, MOTOR_CALIB, MEASUREMENT_CHANNEL or JOINT entry, mostly through EPSHelper, and
 * parses the text it reads. GetJointLimit keeps the configured bounds when they lie inside their
 * min and max limits and otherwise clamps them through setDefaultLimits. A value that fails to
 * parse passes the parse method's exception on to the caller.
 */
using System;
using DRAVEVIO.Robotics.Controllers;
using DRAVEVIO.Robotics.Controllers.ConfigurationDomain;
using DRAVEVIO.Robotics.EPS;
using DRAVEVIO.Robotics.EPS.Base;
using DRAVEVIO.Robotics.EPS.BasicXML;
using System.Globalization;

namespace DRAVEVIO.Robotics.EPS.Basic
{
	/// <summary>
	/// Summary description for EPSBasicSingle.
	/// </summary>
	public class EPSBasicMechSingle
	{
		#region constructors

		public EPSBasicMechSingle()
		{
			_Name = string.Empty; 
			_NoOfAxis = 0;
			independentAxis = IndependentAxisType.None;
		}

		/// <summary>
		/// Leaves SingleType and JointID at their defaults; callers set them through the
		/// properties.
		/// </summary>
		public EPSBasicMechSingle(string Name, int NoOfAxis,
			IndependentAxisType independentAxis)
		{
			_Name = Name;
			_NoOfAxis = NoOfAxis;
			IndependentAxis = independentAxis;
		}
		#endregion

		#region properties
		public IndependentAxisType IndependentAxis
		{
			get {return independentAxis;}
			set {independentAxis = value;}
		}

		public string Name
		{
			get {return _Name;}
			set {_Name = value;}
		}

		public MechSingleType SingleType
		{
			get {return _SingleType;}
			set {_SingleType = value;}
		}

		public int NoOfAxis
		{
			get { return _NoOfAxis; }
			set {_NoOfAxis = value;}
		}

		public int JointID
		{
			get {return jointId;}
			set {jointId = value;}
		}
		#endregion
		#region public methods
		public SingleJointLimit GetJointLimit(Controller controller)
		{
			// Reads the bounds of the unit's first single. lowerMin and upperMax are passed on as
			// the min and max of the allowed range.
			string jointName = GetJointName(controller);
			// The arm is found from the joint name, and all four bound values below are read from
			// that arm's entry.
			string armName = EPSHelper.GetArmName(controller, jointName);
			SingleJointLimit sjl = new SingleJointLimit();
			ConfigurationDatabase configuration = controller.Configuration;
			// Like "MOC ARM LOWER_ARM_LINK lower_joint_bound 15.00000"
			string lower = configuration.Read(new string[] {"MOC", "ARM", armName, "lower_joint_bound"});
			string upper = configuration.Read(new string[] {"MOC", "ARM", armName, "upper_joint_bound"});
			string lowerMin = configuration.Read(new string[] {"MOC", "ARM", armName, "lower_joint_bound_min"});
			string upperMax = configuration.Read(new string[] {"MOC", "ARM", armName, "upper_joint_bound_max"});
			// Bug ID 95978: EPS Wizard: Out of range error when using 302/5050 or 302/TS4825
			// arms when platform and task have different joint limits  
			if (float.Parse(upper,CultureInfo.InvariantCulture.NumberFormat) >= float.Parse(lower,CultureInfo.InvariantCulture.NumberFormat))
			{
				// Bounds are kept as read when both lie inside the limits, with the edges counting
				// as inside: lower -170 and upper 170 with min -180 and max 180 stay -170 and 170.
				// Otherwise, and also when upper is below lower, setDefaultLimits clamps each
				// bound separately.
				if (checkBoundLimits(lower,upper,lowerMin,upperMax))
				{
					sjl.LowerBound = float.Parse(lower,CultureInfo.InvariantCulture.NumberFormat);
					sjl.UpperBound = float.Parse(upper,CultureInfo.InvariantCulture.NumberFormat);
				}
				else
					sjl = setDefaultLimits(lower,upper,lowerMin,upperMax);					
			}
			else
				sjl = setDefaultLimits(lower,upper,lowerMin,upperMax);
			try
			{
				string trans = configuration.Read(new string[]{"MOC", "TRANSMISSION", jointName, "rotating_move"});
			}
			catch
			{
			}
			return sjl;
		}

		/// <summary>
		/// Returns true only when upper &lt;= max and lower &gt;= min, with equality counting as
		/// inside. Upper is not compared with lower here; GetJointLimit does that before calling.
		/// </summary>
		private bool checkBoundLimits(string lowerBound, string upperBound, string minBound, string maxBound)
		{
			// Check if bounds are within min and max boundaries
			if(float.Parse(upperBound,CultureInfo.InvariantCulture.NumberFormat) <= float.Parse(maxBound,CultureInfo.InvariantCulture.NumberFormat) &&
				float.Parse(lowerBound,CultureInfo.InvariantCulture.NumberFormat) >= float.Parse(minBound,CultureInfo.InvariantCulture.NumberFormat))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Clamps each bound on its own. Upper becomes the smaller of upper and max, and lower
		/// becomes the larger of lower and min. So lower -200, upper 200, min -180, max 180 gives
		/// -180 and 180, while a bound already inside is kept.
		/// </summary>
		private SingleJointLimit setDefaultLimits(string lowerBound, string upperBound, string minBound, string maxBound)
		{
			SingleJointLimit sjl = new SingleJointLimit();
			// Check if upper bound is lower than max boundary
			if(float.Parse(maxBound,CultureInfo.InvariantCulture.NumberFormat) >= float.Parse(upperBound,CultureInfo.InvariantCulture.NumberFormat))
			{
				sjl.UpperBound = float.Parse(upperBound,CultureInfo.InvariantCulture.NumberFormat);
			}
			else
			{
				sjl.UpperBound = float.Parse(maxBound,CultureInfo.InvariantCulture.NumberFormat);	
			}
			// Check if lower bound is higher than min boundary
			if(float.Parse(minBound,CultureInfo.InvariantCulture.NumberFormat) <= float.Parse(lowerBound,CultureInfo.InvariantCulture.NumberFormat))
			{
				sjl.LowerBound = float.Parse(lowerBound,CultureInfo.InvariantCulture.NumberFormat);
			}
			else
			{
				sjl.LowerBound = float.Parse(minBound,CultureInfo.InvariantCulture.NumberFormat);	
			}
			return sjl;
		}


		/// <summary>
		/// rotating_move is parsed with bool.Parse and transm_joint as an invariant-culture float.
		/// There is no fallback to a rotating joint as in GetRobotJointLimits, so a value
		/// bool.Parse rejects throws.
		/// </summary>
		public Transmission GetTransmission(Controller controller)
		{
			string jointconfig = GetJointName(controller);
			string transmissionName = EPSHelper.GetTransmissionName(controller, jointconfig);
			Transmission transmission = new Transmission();

			ConfigurationDatabase database = controller.Configuration;
			string transmissionMoveType = database.Read(new string[] {"MOC", "TRANSMISSION", transmissionName, "rotating_move"});
			string transm_Joint = database.Read(new string[] {"MOC", "TRANSMISSION", transmissionName, "transm_joint"});
			transmission.RotatingMove = bool.Parse(transmissionMoveType);
			transmission.TransmissionJoint = float.Parse(transm_Joint,CultureInfo.InvariantCulture.NumberFormat);
			return transmission;
		}

		/// <summary>
		/// Reads com_offset from the motor calibration entry EPSHelper finds for this unit's joint.
		/// The invariant culture is used, so a dot is always the decimal separator.
		/// </summary>
		public float GetCommutationOffset(Controller controller)
		{
			string jointName = GetJointName(controller);
			string motorCalibrationName = EPSHelper.GetMotorCalibrationName(controller, jointName);
			ConfigurationDatabase configuration = controller.Configuration;
			string com_offset = configuration.Read(new string[] {"MOC", "MOTOR_CALIB", motorCalibrationName, 
																	"com_offset"});
			return float.Parse(com_offset,CultureInfo.InvariantCulture.NumberFormat);
		}

		public MeasurementChannel GetMeasurementChannel(Controller controller)
		{
			string jointName = GetJointName(controller);
			string measurementChannelName = EPSHelper.GetMeasurementChannelName(controller, jointName);
			MeasurementChannel measChannel = new MeasurementChannel();

			ConfigurationDatabase configuration = controller.Configuration;
			// The three numeric fields go through int.Parse without a culture, so they follow the
			// current culture, while the board type is kept as the text read.
			measChannel.BoardPosition = int.Parse(configuration.Read(new string[] {"MOC", "MEASUREMENT_CHANNEL", measurementChannelName, 
																	 "board_position"}));
			measChannel.BoardType = configuration.Read(new string[] {"MOC", "MEASUREMENT_CHANNEL", measurementChannelName, 
																	 "use_measurement_board_type"});
			measChannel.Link = int.Parse(configuration.Read(new string[] {"MOC", "MEASUREMENT_CHANNEL", measurementChannelName, 
																	 "measurement_link"}));
			measChannel.Node = int.Parse(configuration.Read(new string[] {"MOC", "MEASUREMENT_CHANNEL", measurementChannelName, 
																	 "measurement_node"}));

			return measChannel;
		}

		/// <summary>
		/// Returns the logical_axis value stored in this unit's JOINT entry.
		/// </summary>
		public int GetLogicalAxis(Controller SelectedController)
		{
			string jointName = GetJointName(SelectedController);
			ConfigurationDatabase configuration = SelectedController.Configuration;
			return int.Parse(configuration.Read(new string[] {"MOC", "JOINT", jointName, "logical_axis"}));
		}

		/// <summary>
		/// Both servo values are constants; no configuration is read, so every unit gets the same
		/// result.
		/// </summary>
		public float ComputeServoLag()
		{
			return 10.1f;
		}

		public float ComputeServoDelay()
		{
			return 2;
		}
		#endregion
		#region private methods
		/// <summary>
		/// Only use_single_0 is followed, so for a unit with several singles every reader sees the
		/// first one. The returned joint name is the key the other readers pass to EPSHelper or use
		/// directly.
		/// </summary>
		private string GetJointName(Controller SelectedController)
		{
			ConfigurationDatabase configuration = SelectedController.Configuration;
			string singleName = configuration.Read(new string[] {"MOC","MECHANICAL_UNIT", _Name, "use_single_0"});
			return configuration.Read(new string[] {"MOC", "SINGLE", singleName, "use_joint"});
		}

		/// <summary>
		/// Converts in single precision; Math.PI gives about 180.
		/// </summary>
		private float RadiansToDegrees(float rad)
		{
			return rad*180.0f/(float)Math.PI;
		}

		#endregion



		#region private variables
		/// <summary>
		/// Names the MOC MECHANICAL_UNIT entry that GetJointName, and through it every reader,
		/// starts from.
		/// </summary>
		private string _Name; // Key
		private MechSingleType _SingleType;
		private int _NoOfAxis;
		private IndependentAxisType independentAxis;
		/// <summary>
		/// Neither constructor sets this, so it is 0 until it is assigned through JointID.
		/// </summary>
		private int jointId;
		#endregion
	}
}
