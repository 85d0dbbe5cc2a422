/*
 * Declares four System.Exception subclasses, each with a message constructor and a parameterless
 * one. DataManager throws RobotMismatchException and VersionMismatchException during import, and
 * EPSHelper throws SystemParameterProtectedException when a MOC lookup chain fails.
 */
using System;

namespace DRAVEVIO.Robotics.EPS.Base
{
	public class RobotMismatchException : System.Exception
	{
		public RobotMismatchException(string message) : base(message) { }
		public RobotMismatchException() { }

	}
	public class RobotSelectionException : System.Exception
	{
		public RobotSelectionException(string message) : base(message) { }
		public RobotSelectionException() { }

	}

	public class SystemParameterProtectedException : System.Exception
	{
		public SystemParameterProtectedException(string message) : base(message) { }
		public SystemParameterProtectedException() { }
	}

	public class VersionMismatchException : System.Exception
	{
		public VersionMismatchException(string message) : base(message) { }
		public VersionMismatchException() { }
	}
}
