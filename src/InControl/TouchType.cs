namespace InControl
{
	/// <summary>
	/// Specifies the unit in which screen positions and sizes are measured.
	/// </summary>
	public enum TouchUnitType
	{
		/// <summary>
		/// Screen units are in percentage of the current screen's resolution [0..1].
		/// </summary>
		Percent,
		/// <summary>
		/// Screen units are in pixels of the current screen's resolution [0..screen.width,0..screen.height].
		/// </summary>
		Pixels
	}

	/// <summary>
	/// Specifies the type of touch event. This is useful to detect the source of a touch event.
	/// </summary>
	public enum TouchType
	{
		/// <summary>
		/// This touch was direct a contact with the device's screen surface.
		/// </summary>
		Direct,
		/// <summary>
		/// This touch was an indirect contact with the device's screen surface.
		/// </summary>
		Indirect,
		/// <summary>
		/// This touch was caused by a stylus or some other input device.
		/// </summary>
		Stylus,
		/// <summary>
		/// This touch was caused by the mouse.
		/// </summary>
		Mouse
	}
}
