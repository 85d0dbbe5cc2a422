using System;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

using DRAVEVIO.Robotics.EPS.Base;


namespace DRAVEVIO.Robotics.EPS.BasicXML
{
	/// <summary>
	/// Robot part of a mechanical unit, serialized as the Robot element.
	/// </summary>
	public class MechRobot : IDisposable, IMechUnit
	{
		#region Fields
        private IRBType model;
		private string _Name;
		private int _NoOfAxis;
		private RobotSerialNumber _RobotSerialNumber;
		private MechRobotJointLimit _RobotJointLimits;
		// xmlignore members
		private IndependentAxisType independentAxis;
        #endregion

		#region Properties
		[XmlElement("Robot_Serial_Number")]
		public RobotSerialNumber RobotSerialNumber
		{
			get { return _RobotSerialNumber; }
			set { _RobotSerialNumber = value; }
		}

		[XmlElement("Joint_Limits")]
		public MechRobotJointLimit RobotJointLimits
		{
			get { return _RobotJointLimits; }
			set { _RobotJointLimits = value; }
		}

		[XmlAttribute("Name")]
		public string Name { get { return _Name; } set { _Name = value; } }
		[XmlAttribute("NoOfAxis")]
		public int NoOfAxis { get { return _NoOfAxis; } set { _NoOfAxis = value; } }
        /// <summary>
        /// Written to the unsealed file, but ignored by the seal serializer.
        /// </summary>
        [XmlAttribute]
        public IndependentAxisType IndependentAxis { get { return independentAxis; } set { independentAxis = value; } }
		/// <summary>
		/// Not serialized; after loading it holds the enum's default value.
		/// </summary>
		[XmlIgnore]
		public IRBType Model { get { return model; } set { model = value; } }
		#endregion

		#region Constructors
		
		public MechRobot()
		{
			_Name = string.Empty;
			_NoOfAxis = 0;
			_RobotJointLimits = new MechRobotJointLimit();
			this.IndependentAxis = IndependentAxisType.None;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="name">The name of the mechanical unit.</param>
		/// <param name="noOfAxis">The number of axis attached to the mechanical unit.</param>
		/// <param name="independentAxis">The first axis that’s defined to be an independent axis. All axes follow each other in order of definition, starting at 1. IF no axis are defined as independent: independent_axis_no = NONE.</param>
        public MechRobot(string name, int noOfAxis, IndependentAxisType independentAxis)
		{
			_Name = name;
			_NoOfAxis = noOfAxis;
			_RobotJointLimits = new MechRobotJointLimit();
            this.IndependentAxis = independentAxis;
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Check if an axis is consider an independent axis.
		/// </summary>
		/// <param name="jointIndex">0-based joint index</param>
		/// <returns></returns>
		public bool IsIndependentAxis(int jointIndex)
		{
			
			// Valid indices are 0..NoOfAxis-1.
			if(jointIndex < 0 || jointIndex >= _NoOfAxis)
				throw new ArgumentOutOfRangeException("jointIndex", jointIndex,
										  "");

            // The enum's numeric value is taken as the 1-based number of the first independent
            // axis, and every later axis counts as independent too. With a value of 4, indices 3
            // and up return true.
            return independentAxis != IndependentAxisType.None && jointIndex + 1 >= (int)independentAxis;
		}

		/// <summary>
		/// Check if a joint is configured as a locked axis.
		/// </summary>
		/// <param name="axis">0-based joint index</param>
		/// <returns></returns>
		public bool IsLockedAxis(int axis)
		{
			// No range check here. An index past the list throws ArgumentOutOfRangeException from
			// the collection.
			return _RobotJointLimits.JointLimits[axis].LockedAxis;
		}

        /// <summary>
        /// Looks up by JointID, not by index. It throws when the ID is missing, so check HasJoint
        /// first.
        /// </summary>
        public IJointLimit GetJointLimit(int jointId)
        {
            return this._RobotJointLimits.JointLimits.GetByJointId(jointId);
        }

        /// <summary>
        /// used by OSR
        /// </summary>
        [XmlIgnore]
        public System.Collections.IEnumerable JointLimits
        {
            get { return this._RobotJointLimits.JointLimits; }
        }
        #endregion


        #region IDisposable Members

        /// <summary>
        /// Dispose the object.
        /// </summary>
        public void Dispose()
		{
			// Nulled after disposal; RobotJointLimits returns null afterwards.
			if(_RobotJointLimits != null)
			{
				_RobotJointLimits.Dispose();
				_RobotJointLimits = null;
			}
		}
#endregion

		public bool HasJoint(int jointId)
		{
			return this.RobotJointLimits.JointLimits.HasJoint(jointId);
		}

	}
}
