// The project's ground kinds off the road; asphalt is none of them.
public enum OffroadTypes
{
    none,
    gras,
    dirt,
    sand,
    water,
    snow,
    ice,
    wood
}
