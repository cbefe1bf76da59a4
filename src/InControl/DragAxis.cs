/*
 * Selects which axes a drag follows: both, horizontal only, or vertical only.
 */
namespace InControl
{
	public enum DragAxis
	{
		Both,
		Horizontal,
		Vertical
	}
}
