/*
 * Stores a native version as four unsigned parts: major, minor, patch and build.
 */
#pragma warning disable 169,649


namespace InControl
{
	public struct NativeVersionInfo
	{
		public uint major;
		public uint minor;
		public uint patch;
		public uint build;
	}
}
