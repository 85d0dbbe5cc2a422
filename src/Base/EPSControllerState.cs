
namespace DRAVEVIO.Robotics.EPS.Base
{
	/// <summary>
	/// Enumeration for EPS options
	/// </summary>
	public enum EPSType
	{
		/// <summary>
		/// No EPS support
		/// </summary>
		None,
		/// <summary>
		/// Basic EPS support (Limit guarding)
		/// </summary>
		Basic,
		/// <summary>
		/// Premium EPS support
		/// </summary>
		Premium
	}

    /// <summary>
    /// Enumeration for EPS state. This tell us whether the system is supporting the configured EPS, or are we using Default Limits.
    /// </summary>
    public enum EPSState
    {
        /// <summary>
        /// State of the system is not known..can be any.
        /// </summary>
        None,
        /// <summary>
        /// System is configured to use the configured EPS.
        /// </summary>
        Configured,
        /// <summary>
        /// System has fallen back to default limits and is using those configured in the default configuration.
        /// </summary>
        Default
    }
}
