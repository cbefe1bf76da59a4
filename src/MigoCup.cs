// The project's sixth cup (CupSetup.cups[5]), which has no courses yet.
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
