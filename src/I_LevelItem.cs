// The project's level item interface: items that can be removed from the track at once.
public interface I_LevelItem
{
    void ForceDespawn();
}
