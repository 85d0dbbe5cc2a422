using System.Collections;

namespace DRAVEVIO.Robotics.EPS.BasicXML
{
	/// <summary>
	/// Provide generic information about a Mechanical Unit.
	/// </summary>
	public interface IMechUnit
	{
        /// <summary>
        /// Stores the name of the mechanical unit.
        /// </summary>
        string Name { get;set;}

        /// <summary>
        /// Stores the number of axis that this mechanical unit has.
        /// </summary>
        int NoOfAxis { get;set;}

        /// <summary>
        /// Returns the Joint limit of that specific joint
        /// </summary>
        /// <param name="jointId">Joint Id</param>
        IJointLimit GetJointLimit(int jointId);

        /// <summary>
        /// Returns true if the index is an independent axis
        /// </summary>
        /// <param name="jointIndex">joint index</param>
        /// <returns>Returns true if the index is an independent axis</returns>
		bool IsIndependentAxis(int jointIndex);

        /// <summary>
        /// Returns a collection of all the joint limits in this Mechanical unit
        /// </summary>
        /// <see cref="IJointLimit"/>
        IEnumerable JointLimits { get;}
    }
}
