/// <summary>
/// Cup five, of type Monster, named "Migo Cup", with an empty course list.
/// </summary>
public class MigoCup : CupSetup
{
    public MigoCup()
    {
        cupID = 5;
        type = CupType.Monster;
        name = "Migo Cup";
        courses = new Courses[] { };
    }
}
