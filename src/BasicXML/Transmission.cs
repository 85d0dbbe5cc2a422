/*
 * Holds a joint's transmission value and rotating-move flag as Transm_Joint and Rotating_Move
 * attributes; they default to zero and false.
 */
using System.Xml.Serialization;

namespace DRAVEVIO.Robotics.EPS.BasicXML
{
	[XmlRoot( "Transmission" )]
	public class Transmission
	{
		float _TransmissionJoint;
		bool _RotatingMove;

		public Transmission()
		{
			_TransmissionJoint = 0;
			_RotatingMove = false;
		}

		public Transmission( float TransmissionJoint, bool RotatingMove )
		{
			_TransmissionJoint = TransmissionJoint;
			_RotatingMove = RotatingMove;
		}

		[XmlAttribute( "Transm_Joint" )]
		public float TransmissionJoint
		{
			get{ return _TransmissionJoint; }
			set{ _TransmissionJoint = value; }
		}

		[XmlAttribute( "Rotating_Move" )]
		public bool RotatingMove
		{
			get{ return _RotatingMove; }
			set{ _RotatingMove = value; }
		}

		bool valid;

		/// <summary>
		/// Valid is not serialized, so it reads false on any instance read from XML until it is set
		/// in code.
		/// </summary>
		[XmlIgnore]
		public bool Valid
		{
			get{ return valid; }
			set{ valid = value; }
		}
	}
}
