/*
 * Holds the robot's joint limits for XML. MechRobotJointLimit wraps a RobotJointLimitCollection, a
 * typed list of RobotJointLimit entries written as repeated Joint_Limit elements. Each entry
 * stores a joint ID and upper and lower bounds as attributes, while its locked, rotating-move and
 * logical-axis values stay out of the XML. Lookups by joint ID scan the list in order:
 * GetByJointId throws when the ID is absent, and HasJoint answers the same question without
 * throwing.
 */
using System;
using System.Xml.Serialization;

using DRAVEVIO.Robotics.EPS.Base;

namespace DRAVEVIO.Robotics.EPS.BasicXML
{
    public class MechRobotJointLimit : IDisposable
    {
        #region Fields
        private RobotJointLimitCollection _JointLimits;
        #endregion

        #region Properties
        /// <summary>
        /// No wrapper element is written for the collection; each entry becomes a Joint_Limit child
        /// directly inside this object's element.
        /// </summary>
        [XmlElement(ElementName = "Joint_Limit", Type = typeof(RobotJointLimit))]
        public RobotJointLimitCollection JointLimits
        {
            get { return _JointLimits; }
            set { _JointLimits = value; }
        }

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public MechRobotJointLimit()
        {
            _JointLimits = new RobotJointLimitCollection();
        }

        #region IDisposable Members
        public void Dispose()
        {
            if (_JointLimits != null)
            {
                // After Dispose, JointLimits is null, so later lookups through it fail.
                _JointLimits.Clear();
                _JointLimits = null;
            }
        }
        #endregion
    }

    /// <summary>
    /// Accepts any RobotJointLimit, including repeats of the same joint ID; the lookups below then
    /// see only the first match.
    /// </summary>
    public class RobotJointLimitCollection : System.Collections.CollectionBase
    {
        public RobotJointLimit this[int index]
        {
            get { return (RobotJointLimit)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Add an object to the collection.
        /// </summary>
        /// <param name="value">Represents the RobotJointLimit to add to the collection.</param>
        /// <returns>The index at which the new element was inserted</returns>
        public int Add(RobotJointLimit value)
        {
            return (List.Add(value));
        }

        public int IndexOf(RobotJointLimit value)
        {
            return (List.IndexOf(value));
        }

        public void Insert(int index, RobotJointLimit value)
        { 
            List.Insert(index, value); 
        } 

        public void Remove(RobotJointLimit value) 
        { 
            List.Remove(value); 
        }

        public bool Contains(RobotJointLimit value)
        { 
            // If value is not of type RobotJointLimit, this will return false. 
            return (List.Contains(value)); 
        }
        
        /// <summary>
        /// Returns the first entry with that ID in list order; a missing ID throws
        /// ArgumentOutOfRangeException instead of returning null.
        /// </summary>
        public RobotJointLimit GetByJointId(int jointId)
        {
            foreach(RobotJointLimit rjl in this.List)
            {
                if (rjl.JointID == jointId)
                   return rjl;
            }

            throw new ArgumentOutOfRangeException("jointId");
        }

        /// <summary>
        /// Returns a boolean value if the specified jointid is present in the collection.
        /// </summary>
        /// <param name="jointId">Joint id to query.</param>
        /// <returns>True if the jointId is present, false otherwise.</returns>
        public bool HasJoint(int jointId)
        {
            foreach(RobotJointLimit rjl in this.List)
            {
                if (rjl.JointID == jointId)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// XmlSerializer builds entries with the parameterless constructor, so after reading XML
    /// LockedAxis is false, RotatingMove true and LogicalAxis 0, as none of them is stored.
    /// </summary>
    public class RobotJointLimit : IJointLimit
    {
        #region Fields
        /// <summary>
        /// No constructor takes this value; it is only set through LogicalAxis.
        /// </summary>
        private int logicalAxis;
        int _JointID;
        float _UpperBound;
        float _LowerBound;
        bool _LockedAxis;
        bool _RotatingMove;
		
        #endregion
		
        #region Properties
        [XmlIgnore]
        public bool LockedAxis { get { return _LockedAxis; }set { _LockedAxis = value; } }
        [XmlAttribute("JointID")]
        public int JointID { get { return _JointID; } set { _JointID = value; } }
        [XmlAttribute("Upper_Bound")]
        public float UpperBound { get { return _UpperBound; } set { _UpperBound = value; } }
        [XmlAttribute("Lower_Bound")]
        public float LowerBound { get { return _LowerBound; } set { _LowerBound = value; } }
        [XmlIgnore]
        public bool RotatingMove { get { return _RotatingMove; } set { _RotatingMove = value; } }
        [XmlIgnore]
        public int LogicalAxis { get { return logicalAxis; } set { this.logicalAxis = value; } }
		#endregion

        #region Constructors

        public RobotJointLimit()
        {
            _JointID = 0;
            _UpperBound = 0.0f;
            _LowerBound = 0.0f;
            _LockedAxis = false;
            _RotatingMove = true;
        }

        /// <summary>
        /// Contructor.
        /// </summary>
        /// <param name="JointID"></param>
        /// <param name="UpperBound"></param>
        /// <param name="LowerBound"></param>
        /// <param name="LockedAxis"></param>
        public RobotJointLimit(int JointID, float UpperBound, float LowerBound, bool LockedAxis)
        {
            _JointID = JointID;
            _UpperBound = UpperBound;
            _LowerBound = LowerBound;
            _LockedAxis = LockedAxis;
            _RotatingMove = true;
        }

        /// <summary>
        /// Like the four-argument constructor, but RotatingMove is chosen by the caller instead of
        /// fixed to true.
        /// </summary>
        public RobotJointLimit(int JointID, float UpperBound, float LowerBound, bool LockedAxis, bool RotatingMove)
        {
            _JointID = JointID;
            _UpperBound = UpperBound;
            _LowerBound = LowerBound;
            _LockedAxis = LockedAxis;
            _RotatingMove = RotatingMove;
        } 
        #endregion
    }
}
