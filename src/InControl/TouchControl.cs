namespace InControl
{
	/// <summary>
	/// Specifies one of nine anchor controlAnchor for a touch control.
	/// </summary>
	public enum TouchControlAnchor
	{
		/// <summary>
		/// The controlAnchor on the top left.
		/// </summary>
		TopLeft,
		/// <summary>
		/// The controlAnchor on the middle left.
		/// </summary>
		CenterLeft,
		/// <summary>
		/// The controlAnchor on the bottom left.
		/// </summary>
		BottomLeft,
		/// <summary>
		/// The controlAnchor on the top center.
		/// </summary>
		TopCenter,
		/// <summary>
		/// The controlAnchor in the center.
		/// </summary>
		Center,
		/// <summary>
		/// The controlAnchor on the bottom center.
		/// </summary>
		BottomCenter,
		/// <summary>
		/// The controlAnchor on the top right.
		/// </summary>
		TopRight,
		/// <summary>
		/// The controlAnchor on the middle right.
		/// </summary>
		CenterRight,
		/// <summary>
		/// The controlAnchor on the bottom right.
		/// </summary>
		BottomRight
	}

	/// <summary>
	/// Specifies a shape for the sprite generated on the touch control gizmo.
	/// </summary>
	public enum TouchSpriteShape
	{
		/// <summary>
		/// A perfect oval or circle.
		/// </summary>
		Oval,
		/// <summary>
		/// A perfect rectangle or square.
		/// </summary>
		Rectangle
	}
}
