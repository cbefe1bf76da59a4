// The project's kart bodies.
public enum KartTypes
{
    baseKart
}
