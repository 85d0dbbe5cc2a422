/*
 * Holds OSR entries, each a joint ID with a tolerance and lower and upper limits, written as
 * repeated OSR elements with no wrapper. OSRCollection adds typed access and a JointID lookup that
 * returns null when no entry matches. Every OSR setter raises its own change event only on an
 * actual change. The protected virtual On methods let a subclass hook those changes.
 */
using System;
using System.Xml.Serialization;

namespace DRAVEVIO.Robotics.EPS.BasicXML
{
	public class OSRDefinition : IDisposable
	{
		OSRCollection _OSRs;

		public OSRDefinition()
		{
			_OSRs = new OSRCollection();
		}

		[XmlElement( Type = typeof(OSR), ElementName="OSR" )]
		public OSRCollection OSRs
		{
			get{ return _OSRs; }
			set{ _OSRs = value; }
		}
		#region IDisposable Members

		public void Dispose()
		{
			// Clears the list and leaves OSRs null; a second call does nothing.
			if( _OSRs != null)
			{
				_OSRs.Clear();
				_OSRs = null;
			}
		}

		#endregion
	}

	#region Overrriden Indexers and Add Methods
	public class OSRCollection: System.Collections.CollectionBase 
	{

		#region CollectionBase member functions (that haven't been overridden)
		//   this function copies all members of the OSRCollection to an array,
		//   starting at a specified index position
		public void CopyTo(Array array, int index)
		{
			// Copies straight from the inner ArrayList, so the target array needs room for every
			// entry from index onwards.
			InnerList.CopyTo(array, index);
		}
		#endregion

		#region Overrriden Indexers and Add Methods
		public OSR this[int index] 
		{
			get 
			{
				return (OSR) base.List[index];
			}
			set 
			{
				base.List[index] = value;
			}
		}
 
		public int Add( OSR value ) 
		{
			return base.List.Add( value );
		}

		public int IndexOf( OSR value ) 
		{
			return base.List.IndexOf( value );
		}

		public void Insert( int index, OSR value ) 
		{
			base.List.Insert( index, value );
		}

		public void Remove( OSR value ) 
		{
			base.List.Remove( value );
		}

		public bool Contains( OSR value ) 
		{
			return base.List.Contains( value );
		}

		public OSR GetByJointId(int jointId)
		{
			// Returns the first match, or null when none matches, so callers must check the
			// result; the lookups in the other collections throw instead.
			foreach(OSR osr in List)
				if (osr.JointID == jointId)
					return osr;
			return null;
		}

		#endregion
	}

	#endregion

	public class OSR
	{
		int jointId;
		int tolerance;
		int lowerLimit;
		int upperLimit;

		[XmlAttribute( "JointID" )]
		public int JointID
		{
			get
			{
				return jointId;
			}
			set
			{
				// Equal values return early, so reassigning the current JointID raises no
				// JointIDChanged; the other setters follow the same rule.
				if (value == jointId) return;
				jointId = value;
				OnJointIDChanged();
			}
		}

		[XmlAttribute( "Tolerance" )]
		public int Tolerance
		{
			get
			{
				return tolerance;
			}
			set
			{
				if (value == tolerance) return;
				tolerance = value;
				OnToleranceChanged();
			}
		}

		[XmlAttribute( "LowerLimit" )]
		public int LowerLimit
		{
			get
			{
				return lowerLimit;
			}
			set
			{
				if (value == lowerLimit) return;
				lowerLimit = value;
				OnLowerLimitChanged();
			}
		}

		[XmlAttribute( "UpperLimit" )]
		public int UpperLimit
		{
			get
			{
				return upperLimit;
			}
			set
			{
				if (value == upperLimit) return;
				upperLimit = value;
				OnUpperLimitChanged();
			}
		}

		#region Events

		public event EventHandler ToleranceChanged;

		/// <summary>
		/// Virtual, so a subclass can override it to react to changes; an override that skips the
		/// base call stops ToleranceChanged from firing.
		/// </summary>
		protected virtual void OnToleranceChanged()
		{
			if (ToleranceChanged != null)
				ToleranceChanged(this,EventArgs.Empty);
		}

		public event EventHandler JointIDChanged;
		protected virtual void OnJointIDChanged()
		{
			if (JointIDChanged != null)
				JointIDChanged(this,EventArgs.Empty);
		}

		public event EventHandler LowerLimitChanged;
		protected virtual void OnLowerLimitChanged()
		{
			if (LowerLimitChanged != null)
				LowerLimitChanged(this,EventArgs.Empty);
		}

		public event EventHandler UpperLimitChanged;
		protected virtual void OnUpperLimitChanged()
		{
			if (UpperLimitChanged != null)
				UpperLimitChanged(this,EventArgs.Empty);
		}

		#endregion

		/// <summary>
		/// Constructors assign fields directly, so building an OSR raises no events.
		/// </summary>
		public OSR()
		{
			jointId = 0;
			tolerance = 0;
			lowerLimit = 0;
			upperLimit = 0;
		}

		public OSR( int jointID, int tolerance, int lowerLimit, int upperLimit )
		{
			this.jointId = jointID;
			this.tolerance = tolerance;
			this.lowerLimit = lowerLimit;
			this.upperLimit = upperLimit;
		}

		/// <summary>
		/// Copies the four values only; handlers attached to other stay with other, so the copy
		/// starts with no subscribers.
		/// </summary>
		public OSR( OSR other )
		{
			this.jointId = other.jointId;
			this.tolerance = other.tolerance;
			this.lowerLimit = other.lowerLimit;
			this.upperLimit = other.upperLimit;
		}
	}
}
