namespace DRAVEVIO.Robotics.EPS
{
	/// <summary>
	/// Enumeration of possible IRB types
	/// </summary>
	public enum IRBType
	{
		/// <summary>
		/// IRB Type Unknown
		/// </summary>
		Unknown,
		/// <summary>
		/// IRB Palletizer
		/// </summary>
		IRBPalletizer,
		/// <summary>
		/// Other IRB
		/// </summary>
		IRBOther
	}
}
