#pragma warning disable 169,649


namespace InControl
{
	public struct NativeInputOptions
	{
		/// <summary>
		/// As a ushort, the update rate cannot exceed 65535; larger values do not fit.
		/// </summary>
		public ushort updateRate;
		public bool enableXInput;
		public bool preventSleep;
	}
}
