/*
 * Holds per-joint motor calibration data and moves it to and from XML through one shared
 * XmlSerializer. A Motor owns a MotorCalibCollection of MotorCalib entries, which are written as
 * repeated Motor_Calib elements under a Motor root. Clone copies the list entry by entry, so edits
 * to a clone's entries leave the source entries untouched.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections;

namespace DRAVEVIO.Robotics.EPS.BasicXML.Calibration
{
	[XmlRoot( "Motor" )]
	public class Motor : ICloneable
	{
		private MotorCalibCollection motorCalibrations;

		/// <summary>
		/// Built on first access to Serializer and reused by every later Serialize and Deserialize
		/// call.
		/// </summary>
		static XmlSerializer serializer;
  
		[XmlIgnore]
		public static XmlSerializer Serializer
		{
			get
			{
				if ( serializer == null )
				{
					serializer = new XmlSerializer( typeof( Motor ) );
				}
				return serializer;
			}
		}

		public static void Serialize( Motor motor, Stream stream )
		{
			// Mapping an empty prefix to an empty namespace stops the serializer from adding its
			// default xsi and xsd namespace declarations to the root element.
			XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
			namespaces.Add( "", "" );
			Serializer.Serialize( stream, motor, namespaces );
		}

		public static Motor Deserialize( Stream stream )
		{
			return Serializer.Deserialize( stream ) as Motor;
		}

		/// <summary>
		/// With XmlElement on a collection, each entry is written as its own Motor_Calib element
		/// directly under Motor, with no wrapping element.
		/// </summary>
		[XmlElement( Type= typeof(MotorCalib), ElementName="Motor_Calib" )]
		public MotorCalibCollection MotorCalibrations
		{
			get{ return motorCalibrations; }
			set{ motorCalibrations = value; }
		}

		public Motor()
		{
			motorCalibrations = new MotorCalibCollection();
		}

		public Motor( int numberOfJoints ) : this()
		{
			if ( numberOfJoints < 0 ) 
				throw new ArgumentOutOfRangeException("numberOfJoints");

			// Joint IDs run from 1 up to the count, so 3 creates entries with JointID 1, 2 and 3,
			// and 0 leaves the list empty.
			for ( int a = 0; a < numberOfJoints; a++ )
			{
				this.MotorCalibrations.Add( new MotorCalib(a+1) );
			}
		}

		#region ICloneable Members

		public object Clone()
		{
			Motor clone = new Motor();
			foreach ( MotorCalib cal in MotorCalibrations )
			{
				// MemberwiseClone of each entry also copies its event delegate fields, so a cloned
				// entry raises its change events to the same handlers as the source entry.
				clone.MotorCalibrations.Add( cal.Clone() as MotorCalib );
			}
			return clone;
		}

		#endregion
	}

	public class MotorCalib : ICloneable
	{
		[XmlIgnore]
		public bool Enabled;
	
		[XmlAttribute("JointID")]
		public int JointID;
	
		[XmlAttribute("Cal_Offset")]
		public float CalibrationOffset
		{
			get
			{
				return calibrationOffset;
			}
			set
			{
				// Assigning the current value returns early and raises no
				// CalibrationOffsetChanged; only a real change fires the event.
				if ( value == calibrationOffset )
					return;

				calibrationOffset = value;
				OnCalibrationOffsetChanged();
			}
		}
		private float calibrationOffset;

		[XmlAttribute("AbsAcc")]
		public bool AbsoluteAccuracy
		{
			get
			{
				return absoluteAccuracy;
			}
			set
			{
				if ( value == absoluteAccuracy )
					return;
				absoluteAccuracy = value;
				OnAbsoluteAccuracyChanged();
			}
		}

		private bool absoluteAccuracy;
	
		public MotorCalib()
		{
		}

		public MotorCalib( int jointID )
		{
			JointID = jointID;
		}
		#region Events
		public event EventHandler CalibrationOffsetChanged;
		public event EventHandler AbsoluteAccuracyChanged;

		protected void OnCalibrationOffsetChanged()
		{
			if ( CalibrationOffsetChanged != null)
				CalibrationOffsetChanged(this,EventArgs.Empty);
		}

		protected void OnAbsoluteAccuracyChanged()
		{
			if ( AbsoluteAccuracyChanged != null )
				AbsoluteAccuracyChanged(this,EventArgs.Empty);
		}

		#endregion
		#region ICloneable Members

		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion
	}

	#region Override Indexers and Add Methods
	public class MotorCalibCollection: CollectionBase {
		public MotorCalib this[int index] {
			get {
				return (MotorCalib) base.List[index];
			}
			set {
				base.List[index] = value;
			}
		}
		public MotorCalib ByJointId( int jointId )
		{
			// Linear scan that returns the first entry with a matching JointID; when none matches
			// it throws IndexOutOfRangeException rather than returning null.
			foreach ( MotorCalib c in List )
				if ( c.JointID == jointId )
					return c;
			throw new IndexOutOfRangeException();
		}
		public int Add( MotorCalib value ) 
		{
			return base.List.Add( value );
		}

		public int IndexOf( MotorCalib value ) 
		{
			return base.List.IndexOf( value );
		}

		public void Insert( int index, MotorCalib value ) 
		{
			base.List.Insert( index, value );
		}

		public void Remove( MotorCalib value ) 
		{
			base.List.Remove( value );
		}

		public bool Contains( MotorCalib value ) 
		{
			return base.List.Contains( value );
		}
	}
	#endregion
}
