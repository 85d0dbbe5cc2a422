using DRAVEVIO.Robotics.Controllers;

namespace DRAVEVIO.Robotics.EPS.Base
{
	/// <summary>
	/// The enum austoMech type describes the various types of automatic mechanical units.
	/// </summary>
	public enum MechSingleType
	{
		/// <summary>
		/// No AutoMechUnit
		/// </summary>
		UNSUPPORTED,
		/// <summary>
		/// TRACK is an axis that runs parallel to the robots axis 1.
		/// </summary>
		TRACK,
		/// <summary>
		/// FREE_ROT is a free rotating axis capable of perfoming a full 360 degrees rotation (no mech stop).
		/// </summary>
		FREE_ROT
	}

	/// <summary>
	/// Enumeration of the robot axes that can be independent.
	/// </summary>
	public enum IndependentAxisType
	{
		/// <summary>
		/// No independent axis
		/// </summary>
		None = 0,
		/// <summary>
		/// Axis 1 is independent
		/// </summary>
		Axis_1 = 1,
		/// <summary>
		/// Axis 4 is independent
		/// </summary>
		Axis_4 = 4,
		/// <summary>
		/// Axis 6 is independent
		/// </summary>
		Axis_6 = 6
	}
}
