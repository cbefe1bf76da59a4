/*
 * Chooses one axis to lock, or None to leave both free.
 */
namespace InControl
{
	public enum LockAxis
	{
		None,
		Horizontal,
		Vertical
	}
}
