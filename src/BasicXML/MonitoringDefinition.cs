/*
 * Wraps one JointRangeMonitor in a JointRange_Monitor element; Dispose passes disposal down
 * through the monitor, its value sets and their ranges, then leaves the property null.
 */
using System;
using System.Xml.Serialization;

namespace DRAVEVIO.Robotics.EPS.BasicXML
{
	public class MonitoringDefinition : IDisposable
	{
		JointRangeMonitor _JointRangeMonitor;

		[XmlElement( ElementName = "JointRange_Monitor" )]
		public JointRangeMonitor JointRangeMonitor
		{
			get{ return _JointRangeMonitor; }
			set{ _JointRangeMonitor = value; }
		}

		public MonitoringDefinition()
		{
			_JointRangeMonitor = new JointRangeMonitor();
		}

		#region IDisposable Members
		public void Dispose ()
		{
			if( _JointRangeMonitor != null)
			{
				_JointRangeMonitor.Dispose();
				_JointRangeMonitor =null;
			}
		}
		#endregion
	}
}
