/*
 * Groups the robot unit and the single units for XML, writing the robot as a Robot element and
 * each single as a Single element, and answers whether a joint ID belongs to any of them.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using DRAVEVIO.Robotics.EPS.Base;

namespace DRAVEVIO.Robotics.EPS.BasicXML
{
	public class MechUnitDefinition : IDisposable
	{
		#region Fields
		private MechRobot _MechRobotUnit;
		private MechSingleCollection _MechSingleUnits;
		#endregion

		#region Properties
        [XmlElement(ElementName = "Robot", Type = typeof(MechRobot))]
		public MechRobot MechRobotUnit
		{
			get { return _MechRobotUnit; }
			set { _MechRobotUnit = value; }
		}
		
		[XmlElement(ElementName ="Single", Type=typeof(MechSingle))]
		public MechSingleCollection MechSingleUnits
		{
			get { return _MechSingleUnits; }
			set { _MechSingleUnits = value; }
		}
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public MechUnitDefinition()
		{
			_MechRobotUnit = new MechRobot();
			_MechSingleUnits = new MechSingleCollection();
		}


        #region IDisposable Members
        public void Dispose()
		{
			if (_MechSingleUnits != null)
			{
				_MechSingleUnits.Clear();
				_MechSingleUnits = null;
			}
		}
        #endregion

		/// <summary>
		/// Checks the robot first, then each single in list order, returning true at the first unit
		/// that holds the ID and false when none does or the list is empty.
		/// </summary>
		public bool HasJointId(int jointId)
		{
			if (this.MechRobotUnit.HasJoint(jointId))
				return true;

			foreach(MechSingle single in this.MechSingleUnits)
			{
				if (single.HasJoint(jointId))
					return true;
			}

			return false;
		}
	}
}
