using System.Linq;


namespace InControl
{
	/// <summary>
	/// Unknown is value zero, so any unset device class field defaults to Unknown rather than a
	/// real class.
	/// </summary>
	public enum InputDeviceClass
	{
		Unknown,
		Keyboard,
		Mouse,
		Controller,
		Remote,
		FlightStick
	}

	/// <summary>
	/// Members take implicit sequential values starting at Unknown as zero. Inserting or reordering
	/// entries shifts every later value, which changes any number already stored or compared, so
	/// new styles belong at the end.
	/// </summary>
	public enum InputDeviceStyle
	{
		Unknown,
		Xbox360,
		XboxOne,
		PlayStation2,
		PlayStation3,
		PlayStation4,
		PlayStationVita,
		PlayStationMove, 
		Ouya,
		Steam,
		AppleMFi,
		AmazonFireTV,
		NVIDIAShield,
		NintendoNES,
		NintendoSNES,
		Nintendo64,
		NintendoGameCube,
		NintendoWii,
		NintendoWiiU,
		NintendoSwitch,
		Vive,
		Oculus
	}

	/// <summary>
	/// The method of calculating an analog value from a binary input source.
	/// </summary>
	public enum InputRangeType
	{
		/// <summary>
		/// The range type is not specified.
		/// </summary>
		None,
		/// <summary>
		/// The analog value is between -1.0 and 1.0. Values will be clamped if out of this range.
		/// </summary>
		MinusOneToOne,
		/// <summary>
		/// The analog value between 1.0 and -1.0. Values will be clamped if out of this range.
		/// </summary>
		OneToMinusOne,
		/// <summary>
		/// The analog value is between 0.0 and 1.0. Values will be clamped if out of this range.
		/// </summary>
		ZeroToOne,
		/// <summary>
		/// The analog value is between 0.0 and -1.0. Values will be clamped if out of this range.
		/// </summary>
		ZeroToMinusOne,
		/// <summary>
		/// The analog value is between 1.0 and 0.0. Values will be clamped if out of this range.
		/// </summary>
		OneToZero,
		/// <summary>
		/// The analog value is between -1.0 and 0.0. Values will be clamped if out of this range.
		/// </summary>
		MinusOneToZero,
		/// <summary>
		/// The analog value is between 0.0 and -infinity. Values will be clamped if out of this range.
		/// </summary>
		ZeroToNegativeInfinity,
		/// <summary>
		/// The analog value is between 0.0 and positive infinity. Values will be clamped if out of this range.
		/// </summary>
		ZeroToPositiveInfinity,
		/// <summary>
		/// The analog value is not clamped to any range.
		/// </summary>
		Everything
	}
}
