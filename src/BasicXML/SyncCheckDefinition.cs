/*
 * Holds synchronization-check settings and their sync positions for XML. The mode is stored as two
 * flags, dualChannel and swSync, which SyncIndex reads and writes as one value: 0, 1 or 2. Writing
 * SyncIndex also sets preWarningSpecified, which decides whether PreWarning is serialized. Most
 * setters raise a change event only when the value changes. SyncPositionCollection offers a
 * JointID lookup that returns null on a miss.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace DRAVEVIO.Robotics.EPS.BasicXML
{
	public class SyncCheckDefinition : IDisposable
	{
		#region Internal Member Variables
		SyncPositionCollection syncPositions;
		int cycle;
		bool warningOnly;
		int preWarning;
		bool dualChannel;
		bool swSync;
		#endregion

		#region Constructors
		public SyncCheckDefinition()
		{
			syncPositions = new SyncPositionCollection();
			// Both mode flags start false, which SyncIndex reports as 0.
			this.cycle = 12;
			this.warningOnly = false;
			this.preWarning = 1;
			this.dualChannel = false;
			this.swSync = false;
			// PreWarning is written in every mode but software sync, as SyncIndex sets it.
			this.preWarningSpecified = true;
		}

		public SyncCheckDefinition( int cycle, bool warningOnly, int preWarning, bool dualChannel, bool swSync )
		{
			syncPositions = new SyncPositionCollection();
			this.cycle = cycle;
			this.warningOnly = warningOnly;
			this.preWarning = preWarning;
			this.dualChannel = dualChannel;
			this.swSync = swSync;
			// Matches what SyncIndex would set: dualChannel true gives true, swSync alone gives
			// false, and neither gives true. For example, (12, false, 1, false, true) yields
			// SyncIndex 2 and no PreWarning attribute.
			this.preWarningSpecified = dualChannel || !swSync;
		}
		#endregion

		#region Public Properties
		
		/// <summary>
		/// Positions are written as repeated SyncPosition elements with no wrapper.
		/// </summary>
		[XmlElement( Type = typeof(SyncPosition), ElementName="SyncPosition")]
		public SyncPositionCollection SyncPositions
		{
			get{ return syncPositions; }
			set{ syncPositions = value; }
		}
		
		[XmlAttribute( "Cycle" )]
		public int Cycle
		{
			get{ return cycle; }
			set
			{
				if (value == cycle) return;
				cycle = value;
				OnCycleChanged();
			}
		}

		[XmlAttribute( "WarningOnly" )]
		public bool WarningOnly
		{
			get{ return warningOnly; }
			set
			{
				if (value == warningOnly) return;
				warningOnly = value;
				OnWarningOnlyChanged();
			}
		}

		/// <summary>
		/// A document without a PreWarning attribute leaves the value at the constructor default of
		/// 1.
		/// </summary>
		[XmlAttribute( "PreWarning" )]
		public int PreWarning
		{
			get{ return preWarning; }
			set
			{
				if (value == preWarning) return;
				preWarning = value;
				OnPreWarningChanged();
			}
		}

		/// <summary>
		/// This flag is kept in step with SyncIndex. XmlSerializer takes it as the Specified member
		/// of PreWarning, so PreWarning is written only while it is true.
		/// </summary>
		bool preWarningSpecified;

		/// <summary>
		/// XmlIgnore keeps the flag itself out of the XML; the serializer still finds it by name to
		/// decide whether PreWarning is written.
		/// </summary>
		[XmlIgnore]
		public bool PreWarningSpecified
		{
			get{ return preWarningSpecified; }
			set{ preWarningSpecified = value; }
		}

		[XmlAttribute( "DualChannel" )]
		public bool DualChannel
		{
			get{ return dualChannel; }
			set
			{
				// Setting DualChannel or SwSynchronize directly updates neither
				// preWarningSpecified nor the other flag; only SyncIndex and the constructors keep
				// them consistent.
				if (value == dualChannel) return;
				dualChannel = value;
				OnDualChannelChanged();
			}
		}

        [XmlAttribute("SwSynchronize")]
		public bool SwSynchronize
		{
			get{ return swSync; }
			set
			{
				if (value == swSync) return;
				swSync = value;
				OnSwSyncChanged();
			}
		}

		[XmlIgnore]
		public int SyncIndex
		{
			get
			{
				// Dual channel is checked first, so if both flags are true SyncIndex reports 1.
				if (dualChannel) return 1;
				if (swSync) return 2;
				return 0;
			}
			set
			{
				// The setter assigns fields directly, so it raises neither DualChannelChanged nor
				// SwSyncChanged.
				if (value == 1) // dual channel
				{
					swSync = false;
					dualChannel = true;
                    preWarningSpecified = true;
					return;
				}
				if (value == 2) // swsync
				{
					swSync = true;
					dualChannel = false;
                    preWarningSpecified = false;
					return;
				}

				// default: hwsync
				swSync = false;
				dualChannel = false;
				preWarningSpecified = true;
			}
		}
		#endregion

		#region Events
		public event EventHandler CycleChanged;

		/// <summary>
		/// Virtual, so a subclass may override it; an override that omits the base call silences
		/// CycleChanged.
		/// </summary>
		protected virtual void OnCycleChanged()
		{
			if (CycleChanged != null)
				CycleChanged(this,EventArgs.Empty);
		}

		public event EventHandler WarningOnlyChanged;

		protected virtual void OnWarningOnlyChanged()
		{
			if (WarningOnlyChanged != null)
				WarningOnlyChanged(this,EventArgs.Empty);
		}

		public event EventHandler PreWarningChanged;

		protected virtual void OnPreWarningChanged()
		{
			if (PreWarningChanged != null)
				PreWarningChanged(this,EventArgs.Empty);
		}

		public event EventHandler DualChannelChanged;

		protected virtual void OnDualChannelChanged()
		{
			if(DualChannelChanged != null)
				DualChannelChanged(this,System.EventArgs.Empty);	
		}

		public event EventHandler SwSyncChanged;

		protected virtual void OnSwSyncChanged()
		{
			if(SwSyncChanged != null)
				SwSyncChanged(this,System.EventArgs.Empty);
		}
		#endregion

		#region IDisposable Members

		/// <summary>
		/// Clears the positions and leaves SyncPositions null; a second call does nothing.
		/// </summary>
		public void Dispose()
		{
			if( syncPositions != null)
			{
				syncPositions.Clear();
				syncPositions = null;
			}
		}

		#endregion
	}

	#region Overridden Indexers and Add Methods
	public class SyncPositionCollection: CollectionBase {
		public SyncPosition this[int index] {
			get {
				return (SyncPosition) base.List[index];
			}
			set {
				base.List[index] = value;
			}
		}
 
		public int Add( SyncPosition value ) 
		{
			return base.List.Add( value );
		}

		public int IndexOf( SyncPosition value ) 
		{
			return base.List.IndexOf( value );
		}

		public void Insert( int index, SyncPosition value ) 
		{
			base.List.Insert( index, value );
		}

		public void Remove( SyncPosition value ) 
		{
			base.List.Remove( value );
		}

		public bool Contains( SyncPosition value ) 
		{
			return base.List.Contains( value );
		}

		public SyncPosition GetByJointId(int jointId)
		{
			// Returns the first position with this JointID, or null when none matches.
			foreach(SyncPosition position in List)
				if (position.JointID == jointId)
					return position;
			return null;
		}
	}
	#endregion

	public class SyncPosition
	{
		#region Internal Member Variables
		int jointID;
		float jointValue;
		#endregion

		#region Constructors
		public SyncPosition()
		{
			jointID = 0;
			jointValue = 0.0f;
		}

		public SyncPosition( int jointID, float jointValue )
		{
			this.jointID = jointID;
			this.jointValue = jointValue;
		}
		#endregion

		#region Public Properties

		[XmlAttribute( "JointID" )]
		public int JointID
		{
			get{ return jointID; }
			set
			{
				// Equal values return early, so reassigning the current JointID raises no change
				// event.
				if (value == jointID) return;
				jointID = value;
				OnJointIDChanged();
			}
		}

		[XmlAttribute( "JointValue" )]
		public float JointValue
		{
			get{ return jointValue; }
			set
			{
				// Floats are compared with ==, so only an exactly equal value is skipped; any
				// other value, however close, fires JointValueChanged.
				if (value == jointValue) return;
				jointValue = value;
				OnJointValueChanged();
			}
		}
		#endregion

		#region Events
		public event EventHandler JointIDChanged;
		protected virtual void OnJointIDChanged()
		{
			if (JointIDChanged != null)
				JointIDChanged(this,EventArgs.Empty);
		}

		public event EventHandler JointValueChanged;
		protected virtual void OnJointValueChanged()
		{
			if (JointValueChanged != null)
				JointValueChanged(this,EventArgs.Empty);
		}
		#endregion

	}
}
