// The project's sound effect target (the code uses no member).
public enum PlayTarget
{
}
