/// <summary>
/// Declares one method, ForceDespawn, for level items to implement.
/// </summary>
public interface I_LevelItem
{
    void ForceDespawn();
}
