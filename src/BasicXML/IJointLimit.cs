using System;
using DRAVEVIO.Robotics.Controllers.FileSystemDomain;
using DRAVEVIO.Robotics.Controllers;
using System.Security;
using System.Security.Permissions;

namespace DRAVEVIO.Robotics.EPS.BasicXML
{
    /// <summary>
    /// Stores Joint Limits information common to all systems, irrespective independent joints
    /// </summary>
    public interface IJointLimit
    {
        /// <summary>
        /// Stores the logical axis number of a joint.
        /// This is axis number perceived by the user.
        /// </summary>
        int LogicalAxis { get; set; }

        /// <summary>
        /// Stores corresponding axis ids. Axis id defind by the user while 
        /// configuring Mechunit. Optional and set as -1 if not configured by the user.
        /// </summary>
        int JointID { get; set; }

        /// <summary>
        /// Indicates if the axis is locked. Lockes axis can neither be jogged nor executed :)
        /// </summary>
        bool LockedAxis { get; set; }

        /// <summary>
        /// Stores Lower Joint Limit
        /// </summary>
        float LowerBound { get; set; }

        /// <summary>
        /// Stores Upper Joint Limit
        /// </summary>
        float UpperBound { get; set; }

        /// <summary>
        /// Boolean which if true indicates that the move is rotary, if false linear.
        /// </summary>
        bool RotatingMove { get; set; }
    }
}
