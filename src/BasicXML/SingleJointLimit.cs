/*
 * Per-joint limit bound to XML as JointID, Upper_Bound and Lower_Bound attributes, and also
 * exposed through IJointLimit.
 */
using System;
using System.Xml.Serialization;

namespace DRAVEVIO.Robotics.EPS.BasicXML
{
	[XmlRoot( "Single_Joint_Limit" )]
	public class SingleJointLimit : IJointLimit
	{
		int logicalAxis;
		int _JointID;
		float _UpperBound;
		float _LowerBound;
		bool rotatingMove;

		public SingleJointLimit()
		{
			_JointID = 0;
			_UpperBound = 0.0f;
			_LowerBound = 0.0f;
		}

		/// <summary>
		/// The bound parameters come upper first, then lower.
		/// </summary>
		public SingleJointLimit( int JointID, float UpperBound, float LowerBound, bool rotatingMove )
		{
			_JointID = JointID;
			_UpperBound = UpperBound;
			_LowerBound = LowerBound;
			this.rotatingMove = rotatingMove;
		}

		[XmlAttribute( "JointID" )]
		public int JointID
		{
			get{ return _JointID; }
			set{ _JointID = value; }
		}

		[XmlAttribute( "Upper_Bound" )]
		public float UpperBound
		{
			get{ return _UpperBound; }
			set{ _UpperBound = value; }
		}

		[XmlAttribute( "Lower_Bound" )]
		public float LowerBound
		{
			get{ return _LowerBound; }
			set{ _LowerBound = value; }
		}

		#region IJointLimit Members

		[ XmlIgnore ]
		public bool LockedAxis
		{
			// LockedAxis always reads false, and setting it throws NotSupportedException whatever
			// the value.
			get
			{
				return false;
			}
			set
			{
				throw( new NotSupportedException( "SingleJointLimit.RotatingMove" ) );
			}
		}

		/// <summary>
		/// RotatingMove and LogicalAxis are kept only in memory: neither is serialized, so both are
		/// false or zero on a limit read from XML.
		/// </summary>
		[ XmlIgnore ]
		public bool RotatingMove
		{
			get
			{
				return rotatingMove;
			}
			set
			{
				rotatingMove = value;
			}
		}

		[XmlIgnore]
		public int LogicalAxis
		{
			get
			{
				return logicalAxis;
			}
			set
			{
				logicalAxis = value;
			}
		}

		#endregion

		bool valid;

		/// <summary>
		/// Not serialized; it stays false until set in code.
		/// </summary>
		[XmlIgnore]
		public bool Valid
		{
			get{ return valid; }
			set{ valid = value; }
		}
	}
}
