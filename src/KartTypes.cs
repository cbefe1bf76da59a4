// Stand-in for the project's kart bodies.
public enum KartTypes
{
    baseKart
}
