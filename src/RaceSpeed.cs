// The project's race speed classes; the values 0..3 index score tables and are saved.
public enum RaceSpeed
{
    ccm50,
    ccm100,
    ccm150,
    ccm200
}
