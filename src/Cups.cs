/*
 * Defines the selectable cups. Each subclass sets its ID, enum type, display name and course list
 * in its constructor. The static cups array holds one shared instance of each cup, looked up by
 * array position.
 */
using System;

[Serializable]
public class CupSetup
{
    public enum CupType {
        Girl,
        Panda,
        Princess,
        Robot,
        Boy,
        Monster
    }

    public int cupID;
    public Courses[] courses;
    public string name;

    public CupType type;

    /// <summary>
    /// Built once, when the class is first used. An index such as RaceSetupVO.cupID selects by
    /// position in this array, not by each instance's cupID field.
    /// </summary>
    public static CupSetup[] cups = new CupSetup[] { new GirlCup(), new PandaCup(), new RobotCup(), new PrincessCup(), new BoyCup(), new MigoCup() };
}

public class GirlCup : CupSetup
{
    public GirlCup()
    {
        cupID = 0;
        type = CupType.Girl;
        name = "Claire Cup";
        courses = new Courses[] { new Claire_01(), new Claire_02(), new Claire_03(), new Claire_04() };
    }
}

public class PandaCup : CupSetup
{
    public PandaCup()
    {
        cupID = 1;
        type = CupType.Panda;
        name = "Baboo Cup";
        courses = new Courses[] { new Baboo_01(), new Baboo_02(), new Baboo_03(), new Baboo_04() };
    }
}

public class BoyCup : CupSetup
{
    public BoyCup()
    {
        cupID = 2;
        type = CupType.Boy;
        name = "Ben Cup";
        // An empty course list makes courses.Length - 1 equal -1, which is the value
        // RaceSetupVO.lastRaceInCup compares against.
        courses = new Courses[] { };
    }
}

public class RobotCup : CupSetup
{
    public RobotCup()
    {
        cupID = 3;
        type = CupType.Robot;
        name = "Ion Cup";
        courses = new Courses[] { new Ion_01() };
    }
}

public class PrincessCup : CupSetup
{
    public PrincessCup()
    {
        cupID = 4;
        type = CupType.Princess;
        name = "Pieta Cup";
        courses = new Courses[] { };
    }
}
