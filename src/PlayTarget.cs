/// <summary>
/// An enum with no members, so only its default value, zero, exists.
/// </summary>
public enum PlayTarget
{
}
