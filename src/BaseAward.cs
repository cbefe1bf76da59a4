/*
 * Base for race awards. A tiered subclass sets referenceValue and an ascending values table in its
 * constructor, then stores the result of Check in _finalScore. Check runs BasicCheck, which keeps
 * the points and medal colour of the last tier reached, and logs the outcome; awards with other
 * rules override Check instead. NOTACHIEVED (-1) marks an award that was not earned. The two
 * static factories build the fixed award sets for normal races and time trials from one
 * AwardCheckValues record.
 */
using UnityEngine;

public abstract class BaseAward
{
    public int FinalScore
    {
        get
        {
            return this._finalScore;
        }
    }

    public Color MedalColor
    {
        get
        {
            return this.medalColor;
        }
    }

    /// <summary>
    /// awardName comes from the runtime type, so log lines name the concrete subclass. The medal
    /// colour stays at MEDALCOLOR[0] until a check changes it.
    /// </summary>
    protected BaseAward(string awardText)
    {
        this.awardName = base.GetType().ToString();
        this.text = awardText;
        this.medalColor = BaseAward.MEDALCOLOR[0];
    }

    public string Text
    {
        get
        {
            return text;
        }
    }

    public virtual int Check()
    {
        int result = this.BasicCheck();

        Debug.Log(((result != -1) ? "Received " : "Did not achieve ") + this.awardName + ((result != -1) ? " award" : string.Empty));

        return result;
    }

    /// <summary>
    /// Tiers must be in ascending value order. The loop stops at the first threshold above
    /// referenceValue and keeps the points of the last tier met, or -1 if none was met.
    /// </summary>
    protected int BasicCheck()
    {
        int result = -1;
        float colourStep = (float)BaseAward.MEDALCOLOR.Length / (float)this.values.Length;
        for (int i = 0; i < this.values.Length; i++)
        {
            if (this.referenceValue < this.values[i].value)
            {
                break;
            }
            // With three colours and three tiers colourStep is 1.0, so tier i picks MEDALCOLOR[i].
            this.medalColor = BaseAward.MEDALCOLOR[(int)colourStep * i];
            result = this.values[i].points;
        }

        return result;
    }
    
    /// <summary>
    /// Consolation is listed last, so it is constructed after every other award in the set has run
    /// its check.
    /// </summary>
    public static BaseAward[] CreateNormalAwards(AwardLayer.AwardCheckValues values)
    {
        return new BaseAward[]
        {
            new BumperCar(values.enemyRacerHitCount, "bumperCar"),
            new Anarchy(values.itemsUsed, "anarchy"),
            new MultiplayerParty(values.networkPlayers, "multiplayerParty"),
            new Haste(values.usedRekuperationBoost, "haste"),
            new Pennywise(values.finishedWithFullBoost, "pennywise"),
            new BatteryTiger(values.fillLevelsAfterEachUse, "batteryTiger"),
            new Consolation("consolationPrize")
        };
    }

    public static BaseAward[] CreateTimeTrialAwards(AwardLayer.AwardCheckValues values)
    {
        return new BaseAward[]
        {
            new TopTimeBeaten(values.bestTime, "highFlyer"),
            new Consolation("consolationPrize")
        };
    }

    protected struct Score
    {
        public int value;
        public int points;
    }

    /// <summary>
    /// Sentinel that Check returns when an award is not earned.
    /// </summary>
    public const int NOTACHIEVED = -1;
    public const string BASESPRITENAME = "ros_pvp_achievement_0_";
    public const string MEDALNAMEREPLACEMENT = "%";
    public static Color[] MEDALCOLOR = new Color[]
    {
        Toolbox.ToColor(11633785),
        Toolbox.ToColor(12632256),
        Toolbox.ToColor(16766720)
    };
    protected int referenceValue;
    protected string awardName;
    protected BaseAward.Score[] values;
    protected int _finalScore;
    protected Color medalColor;
    private string text;
}
