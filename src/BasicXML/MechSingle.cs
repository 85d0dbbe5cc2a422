/*
 * Describes single mechanical units for XML. MechSingle holds a name, type, axis count,
 * independent-axis setting, a list of joints and a joint-limit section, and MechSingleCollection
 * is a typed list of such units searchable by name. Through IMechUnit, IsIndependentAxis,
 * GetJointLimit and HasJoint let callers treat a single like the robot, while JointID and
 * LogicalAxis read from the first joint limit and first joint. The seal serializer hides the type,
 * axis count, limits and independent-axis setting, so in seal XML a single shows only its name and
 * joints.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using DRAVEVIO.Robotics.EPS.Base;

namespace DRAVEVIO.Robotics.EPS.BasicXML
{
    public class MechSingleCollection : System.Collections.CollectionBase
    {
        public MechSingle this[int index]
        {
            get { return (MechSingle)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Add an object to the collection.
        /// </summary>
        /// <param name="value">Represents the MechSingle to add to the collection.</param>
        /// <returns>The index at which the new element was inserted</returns>
        public int Add(MechSingle value)
        {
            return (List.Add(value));
        }

        public int IndexOf(MechSingle value)
        {
            return (List.IndexOf(value));
        }

        public void Insert(int index, MechSingle value)
        {
            List.Insert(index, value);
        }

        public void Remove(MechSingle value)
        {
            List.Remove(value);
        }

        public bool Contains(MechSingle value)
        {
            // If value is not of type MechSingle, this will return false. 
            return (List.Contains(value));
        }
        /// <summary>
        /// Uses case-sensitive string equality and returns the first match; it returns null when no
        /// unit has that name, so callers must check.
        /// </summary>
        public MechSingle GetByName(string singleName)
        {
            foreach (MechSingle single in this.List)
            {
                if (single.Name == singleName)
                    return single;
            }

            return null;
        }
    }

    public class MechSingle : IDisposable, IMechUnit
    {
        #region Fields
        private string _Name;
        private MechSingleType _Type;
        private int _NoOfAxis;
        private SingleJointCollection _SingleJoints;
        private MechSingleJointLimit _SingleJointLimits;
        // xmlignore members
        private IndependentAxisType independentAxis;

        #endregion

        #region Properties

        /// <summary>
        /// Joints are written as repeated Joint elements directly inside the Single element, with
        /// no wrapper.
        /// </summary>
        [XmlElement(Type = typeof(SingleJoint), ElementName = "Joint")]
        public SingleJointCollection SingleJoints 
		{ 
			get { return _SingleJoints; } 
			set { _SingleJoints = value; } 
		}

        [XmlElement("Joint_Limits")]
        public MechSingleJointLimit SingleJointLimits
        {
            get { return _SingleJointLimits; }
            set { _SingleJointLimits = value; }
        }

        [XmlAttribute("Name")]
        public string Name { get { return _Name; } set { _Name = value; } }
        [XmlAttribute("Type")]
        public MechSingleType Type { get { return _Type; } set { _Type = value; } }
        [XmlAttribute("NoOfAxis")]
        public int NoOfAxis { get { return _NoOfAxis; } set { _NoOfAxis = value; } }
        [XmlAttribute]
        public IndependentAxisType IndependentAxis { get { return independentAxis; } set { independentAxis = value; } }
        #endregion

        #region Constructors
        /// <summary>
        /// XmlSerializer uses this constructor when reading, so a unit read without a Type
        /// attribute stays TRACK and one without IndependentAxis stays None.
        /// </summary>
        public MechSingle()
        {
			_SingleJoints = new SingleJointCollection();
			_SingleJointLimits = new MechSingleJointLimit();
            _Name = string.Empty;
            _Type = MechSingleType.TRACK;
            _NoOfAxis = 0;
            this.IndependentAxis = IndependentAxisType.None; 
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Type"></param>
        /// <param name="NoOfAxis"></param>
        /// <param name="independentAxis">Is this a independent axis</param>
        public MechSingle(string Name, MechSingleType Type, int NoOfAxis, IndependentAxisType independentAxis)
        {
			_SingleJoints = new SingleJointCollection();
			_SingleJointLimits = new MechSingleJointLimit();
            _Name = Name;
            _Type = Type;
            _NoOfAxis = NoOfAxis;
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
            
            // Valid indices are 0 to NoOfAxis - 1; with NoOfAxis 0 every call throws.
            if(jointIndex < 0 || jointIndex >= _NoOfAxis)
                throw new ArgumentOutOfRangeException("jointIndex", jointIndex,
                                          "");

            // The enum's numeric value is taken as the 1-based first independent joint: if that
            // value were 2, index 0 would return false and indices 1 and up true.
            return this.independentAxis != IndependentAxisType.None && jointIndex + 1 >= (int)this.independentAxis;
        }

        /// <summary>
        /// The collection lookup throws when jointId is absent; HasJoint tests first without
        /// throwing.
        /// </summary>
        public IJointLimit GetJointLimit(int jointId)
        {
            return this._SingleJointLimits.SingleJointLimits.GetByJointId(jointId);
        }

        public bool HasJoint(int jointId)
        {
            return this.SingleJointLimits.SingleJointLimits.HasJoint(jointId);
        }

        /// <summary>
        /// used by OSR
        /// </summary>
        [XmlIgnore]
        public System.Collections.IEnumerable JointLimits
        {
            get { return this._SingleJointLimits.SingleJointLimits; }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Being get-only, it is not written by XmlSerializer; it reads the first joint limit and
        /// throws when the unit has none.
        /// </summary>
        public int JointID
        {
            get { return this._SingleJointLimits.SingleJointLimits[0].JointID; }
        }

        [XmlIgnore]
        public int LogicalAxis
        {
            // Reads the first joint only, and throws when the unit has no joints.
            get { return this._SingleJoints[0].LogicalAxis; }
        }

        /// <summary>
        /// Clears and drops both lists, so after Dispose JointID, LogicalAxis and the joint lookups
        /// fail.
        /// </summary>
        public void Dispose()
        {
            if (_SingleJoints != null)
            {
                _SingleJoints.Clear();
                _SingleJoints = null;
            }
            if (_SingleJointLimits != null)
            {
                _SingleJointLimits.Dispose();
                _SingleJointLimits = null;
            }
        }
        #endregion

    }
}
