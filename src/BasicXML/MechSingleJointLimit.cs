/*
 * Typed collections for per-joint limits and joint definitions, plus MechSingleJointLimit, which
 * owns a SingleJointLimitCollection written as repeated Joint_Limit elements. Lookups scan the
 * list in order and match on JointID. GetByJointId throws when nothing matches, so HasJoint lets a
 * caller check first. Dispose clears the list and leaves the property null.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace DRAVEVIO.Robotics.EPS.BasicXML
{
	public class SingleJointLimitCollection: CollectionBase {
		public SingleJointLimit this[int index] {
			get {
				return (SingleJointLimit) base.List[index];
			}
			set {
				base.List[index] = value;
			}
		}

		public int Add( SingleJointLimit value ) 
		{
			return base.List.Add( value );
		}
		public int IndexOf( SingleJointLimit value ) 
		{
			return base.List.IndexOf( value );
		}

		public void Insert( int index, SingleJointLimit value ) 
		{
			base.List.Insert( index, value );
		}

		public void Remove( SingleJointLimit value ) 
		{
			base.List.Remove( value );
		}

		public bool Contains( SingleJointLimit value ) 
		{
			return base.List.Contains( value );
		}

		public SingleJointLimit GetByJointId(int jointId)
		{
			// Returns the first match, so when JointIDs are duplicated the later entries are never
			// reached.
			foreach(SingleJointLimit limit in List)
				if (limit.JointID == jointId)
					return limit;
			throw new ArgumentOutOfRangeException("jointId");
		}

		/// <summary>
		/// Determines whether the joint with the specified identifier can be found in this collection
		/// </summary>
		/// <param name="jointId">Identifier of the joint, typically in the range 1-9</param>
		/// <returns><b>true</b> if the joint was found in this collection; <b>false</b> otherwise</returns>
		public bool HasJoint(int jointId)
		{
			// Entries are enumerated as IJointLimit, so each stored item must implement that
			// interface or the loop throws InvalidCastException.
			foreach(IJointLimit limit in List)
				if (limit.JointID == jointId)
					return true;
			return false;
		}
	}

	/// <summary>
	/// Same typed wrapper for SingleJoint entries, without a JointID lookup.
	/// </summary>
	public class SingleJointCollection: CollectionBase {
		public SingleJoint this[int index] {
			get {
				return (SingleJoint) base.List[index];
			}
			set {
				base.List[index] = value;
			}
		}

		public int Add( SingleJoint value ) 
		{
			return base.List.Add( value );
		}

		public int IndexOf( SingleJoint value ) 
		{
			return base.List.IndexOf( value );
		}

		public void Insert( int index, SingleJoint value ) 
		{
			base.List.Insert( index, value );
		}

		public void Remove( SingleJoint value ) 
		{
			base.List.Remove( value );
		}

		public bool Contains( SingleJoint value ) 
		{
			return base.List.Contains( value );
		}
	}


	public class MechSingleJointLimit : IDisposable
	{
		SingleJointLimitCollection _SingleJointLimits;

		/// <summary>
		/// Each limit is written as its own Joint_Limit element with no wrapper, and the serializer
		/// reads and writes items as SingleJointLimit.
		/// </summary>
		[XmlElement( ElementName = "Joint_Limit" , Type = typeof(SingleJointLimit) )]
		public SingleJointLimitCollection SingleJointLimits
		{
			get{ return _SingleJointLimits; }
			set{ _SingleJointLimits = value; }
		}

		public MechSingleJointLimit()
		{
			_SingleJointLimits = new SingleJointLimitCollection();
		}

		#region IDisposable Members
		public void Dispose ()
		{
			// After Dispose, SingleJointLimits returns null; a second call does nothing.
			if( _SingleJointLimits != null)
			{
				_SingleJointLimits.Clear();
				_SingleJointLimits = null;
			}
		}
		#endregion
	}
}
