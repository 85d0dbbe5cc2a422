/*
 * Describes one joint for XML: ID, logical axis, servo lag, servo delay and commutation offset as
 * attributes, with optional Measurement_Channel and Transmission child elements.
 */
using System;
using System.Xml.Serialization;

namespace DRAVEVIO.Robotics.EPS.BasicXML
{
	[XmlRoot( "Joint" )]
	public class SingleJoint
	{
		int _JointID;
		int _LogicalAxis;
		float _ServoLag;
		float _ServoDelay;

		[XmlAttribute( "JointID" )]
		public int JointID
		{
			get{ return _JointID; }
			set{ _JointID = value; }
		}

		[XmlAttribute( "Logical_Axis" )]
		public int LogicalAxis
		{
			get{ return _LogicalAxis; }
			set{ _LogicalAxis = value; }
		}

		[XmlAttribute( "Servo_Lag" )]
		public float ServoLag
		{
			get{ return _ServoLag; }
			set{ _ServoLag = value; }
		}

		[XmlAttribute( "Servo_Delay" )]
		public float ServoDelay
		{
			get{ return _ServoDelay; }
			set{ _ServoDelay = value; }
		}

		/// <summary>
		/// Neither constructor creates a MeasurementChannel or a Transmission, so both stay null
		/// until assigned, and a null child is left out of the written XML.
		/// </summary>
		[XmlElement( Type = typeof(MeasurementChannel), ElementName = "Measurement_Channel" )]
		public MeasurementChannel MeasurementChannel
		{
			get{ return _MeasurementChannel; }
			set{ _MeasurementChannel = value; }
		}
		MeasurementChannel _MeasurementChannel;

		[XmlElement( Type = typeof(Transmission), ElementName = "Transmission" )]
		public Transmission Transmission
		{
			get{ return _Transmission; }
			set{ _Transmission = value; }
		}
		Transmission _Transmission;
		float commutationOffset;
  
		[XmlAttribute("Comm_Offset")]
		public float CommutationOffset
		{
			get{ return commutationOffset; }
			set{ commutationOffset = value; }
		}
  
		public SingleJoint()
		{
			_JointID = 0;
			_LogicalAxis = 0;
			_ServoLag = 0.0f;
			_ServoDelay = 0.0f;
			// The cast applies to Math.PI before the division, so the default is the float nearest
			// π/2, about 1.5707964.
			CommutationOffset = (float) Math.PI/2;
		}
  
		public SingleJoint( int JointID, int LogicalAxis, float ServoLag, float ServoDelay )
		{
			_JointID = JointID;
			_LogicalAxis = LogicalAxis;
			_ServoLag = ServoLag;
			_ServoDelay = ServoDelay;
			// Sets the same default commutation offset as the parameterless constructor.
			CommutationOffset = (float) Math.PI/2;
		}
	}
}
