/*
 * Models a joint-range monitor as a tree for XML: JointRangeMonitor holds ValueSet entries as
 * MValueSet elements, and each ValueSet holds JointRange entries as MJointRange elements with
 * per-joint lower and upper limits. The typed collections wrap CollectionBase so callers get
 * entries without casts. Dispose runs top-down: the monitor disposes each ValueSet, which clears
 * its own JointRanges, and then the monitor clears and drops its list. JointRange setters raise a
 * change event only when the stored value actually changes.
 */
using System;
using System.Xml.Serialization;
using System.Collections;

namespace DRAVEVIO.Robotics.EPS.BasicXML
{
	[XmlRoot( "JointRange_Monitor" )]
	public class JointRangeMonitor : IDisposable
	{
		ValueSetCollection _ValueSets;

		/// <summary>
		/// Entries are written as repeated MValueSet elements directly under JointRange_Monitor,
		/// with no wrapper element.
		/// </summary>
		[XmlElement( Type = typeof(ValueSet) , ElementName = "MValueSet")]
		public ValueSetCollection ValueSets
		{
			get{ return _ValueSets; }
			set{ _ValueSets = value; }
		}
		public JointRangeMonitor()
		{
			_ValueSets = new ValueSetCollection();
		}

		#region IDisposable Members

		public void Dispose()
		{
			// After Dispose, ValueSets returns null, so later use of this monitor needs a new
			// collection assigned first; a second Dispose does nothing.
			if ( _ValueSets != null)
			{
				// Each ValueSet is disposed before Clear, so its JointRanges are emptied as well,
				// not just removed from this list.
				foreach( ValueSet vSet in _ValueSets )
				{
					vSet.Dispose();
				}
				_ValueSets.Clear();
				_ValueSets = null;
			}
		}

		#endregion
	}

	#region Override Indexers and Add Methods

	public class ValueSetCollection: CollectionBase {
		public ValueSet this[int index] {
			get {
				return (ValueSet) base.List[index];
			}
			set {
				base.List[index] = value;
			}
		}
 
		public int Add( ValueSet value ) 
		{
			return base.List.Add( value );
		}

		public int IndexOf( ValueSet value ) 
		{
			return base.List.IndexOf( value );
		}

		public void Insert( int index, ValueSet value ) 
		{
			base.List.Insert( index, value );
		}

		public void Remove( ValueSet value ) 
		{
			base.List.Remove( value );
		}

		public bool Contains( ValueSet value ) 
		{
			return base.List.Contains( value );
		}
	}
	#endregion

	public class ValueSet : IDisposable
	{
		int _ValueSetID;
		int _OutputID;
		bool _AllowInside;
		JointRangeCollection _JointRanges;

		[XmlElement( Type = typeof(JointRange) , ElementName = "MJointRange")]
		public JointRangeCollection JointRanges
		{
			get{ return _JointRanges; }
			set{ _JointRanges = value; }
		}

		[XmlAttribute( "ValueSetID" )]
		public int ValueSetID
		{
			get{ return _ValueSetID; }
			set{ _ValueSetID = value; }
		}

		[XmlAttribute( "Output_ID" )]
		public int OutputID
		{
			get{ return _OutputID; }
			set{ _OutputID = value; }
		}

		[XmlAttribute( "AllowInside" )]
		public bool AllowInside
		{
			get{ return _AllowInside; }
			set{ _AllowInside = value; }
		}
		public ValueSet()
		{
			_JointRanges = new JointRangeCollection();
			_ValueSetID = 0;
			_OutputID = 0;
			// A new ValueSet defaults AllowInside to true, while a new JointRange defaults its own
			// AllowInside to false.
			_AllowInside = true;
		}

		public ValueSet( int ValueSetID, int OutputID, bool AllowInside )
		{
			_JointRanges = new JointRangeCollection();
			_ValueSetID = ValueSetID;
			_OutputID = OutputID;
			_AllowInside = AllowInside;
		}

		#region IDisposable Members

		public void Dispose()
		{
			// Leaves JointRanges null afterwards; a second call does nothing.
			if(_JointRanges !=null)
			{
				_JointRanges.Clear();
				_JointRanges =null;
			}
		}
		#endregion
	}

	#region Override Indexers and Add Methods

	public class JointRangeCollection : CollectionBase {

		//   this function copies all members of the JointRangeCollection to an array,
		//   starting at a specified index position
		public void CopyTo(Array array, int index)
		{
			InnerList.CopyTo(array, index);
		}


		public JointRange this[int index] 
		{
			get 
			{
				return (JointRange) base.List[index];
			}
			set 
			{
				base.List[index] = value;
			}
		}
 
		public int Add( JointRange value ) 
		{
			return base.List.Add( value );
		}

		public int IndexOf( JointRange value ) 
		{
			return base.List.IndexOf( value );
		}

		public void Insert( int index, JointRange value ) 
		{
			base.List.Insert( index, value );
		}

		public void Remove( JointRange value ) 
		{
			base.List.Remove( value );
		}

		public bool Contains( JointRange value ) 
		{
			return base.List.Contains( value );
		}

		/// <summary>
		/// Returns the first range whose JointID matches; when none matches it throws
		/// ArgumentOutOfRangeException, unlike OSRCollection.GetByJointId, which returns null.
		/// </summary>
		public JointRange GetByJointId(int jointId)
		{
			foreach(JointRange jr in List)
				if (jr.JointID == jointId)
					return jr;
			throw(new ArgumentOutOfRangeException( "jointId"));
		}
	}
	#endregion

	[XmlRoot( "MJointRange" )]
	public class JointRange
	{
		int jointId;
		int lowerLimit;
		int upperLimit;
		bool allowInside;
		bool supervise;

		[XmlAttribute( "JointID" )]
		public int JointID
		{
			get{ return jointId; }
			// Unlike the limits and flags below, changing JointID raises no event.
			set{ jointId = value; }
		}

		[XmlAttribute( "LowerLimit" )]
		public int LowerLimit
		{
			get{ return lowerLimit; }
			set
			{
				// Equal values return early, so assigning the current limit raises no
				// LowerLimitChanged; the same rule holds for the setters below.
				if (value == lowerLimit) return;

				lowerLimit = value;
				OnLowerLimitChanged();
			}
		}

		[XmlAttribute( "UpperLimit" )]
		public int UpperLimit
		{
			get{ return upperLimit; }
			set
			{
				if (value == upperLimit) return;

				upperLimit = value;
				OnUpperLimitChanged();
			}
		}

		[XmlAttribute( "AllowInside" )]
		public bool AllowInside
		{
			get{ return allowInside; }
			set
			{
				if (value == allowInside) return;

				allowInside = value;
				OnAllowInsideChanged();
			}
		}

		/// <summary>
		/// Supervise is not serialized, so it is false on every JointRange read from XML, but the
		/// copy constructor carries it over.
		/// </summary>
		[XmlIgnore]
		public bool Supervise
		{
			get{ return supervise; }
			set
			{
				if (value == supervise) return;
				supervise = value;
				OnSuperviseChanged();
			}
		}

		public JointRange()
		{
			// Constructors set fields directly, so none of them raise change events.
			jointId = 0;
			lowerLimit = 0;
			upperLimit = 0;
			allowInside = false;
		}

		public JointRange( int JointID, int LowerLimit, int UpperLimit, bool AllowInside )
		{
			jointId = JointID;
			lowerLimit = LowerLimit;
			upperLimit = UpperLimit;
			allowInside = AllowInside;
		}

		/// <summary>
		/// Copies the four stored values plus Supervise; event subscribers of other are not copied,
		/// because the new object's events start empty.
		/// </summary>
		public JointRange( JointRange other )
		{
			jointId = other.jointId;
			lowerLimit = other.lowerLimit;
			upperLimit = other.upperLimit;
			allowInside = other.allowInside;
			supervise = other.supervise;
		}

		public event EventHandler LowerLimitChanged;
		public event EventHandler UpperLimitChanged;
		public event EventHandler AllowInsideChanged;
		public event EventHandler SuperviseChanged;

		protected void OnLowerLimitChanged()
		{
			if (LowerLimitChanged != null)
				LowerLimitChanged(this,EventArgs.Empty);
		}

		protected void OnUpperLimitChanged()
		{
			if (UpperLimitChanged != null)
				UpperLimitChanged(this,EventArgs.Empty);
		}
		
		protected void OnAllowInsideChanged()
		{
			if (AllowInsideChanged != null)
				AllowInsideChanged(this,EventArgs.Empty);
		}

		protected void OnSuperviseChanged()
		{
			if (SuperviseChanged != null)
				SuperviseChanged(this,EventArgs.Empty);
			
		}
	}
}
