/*
 * Check only logs a warning with the type name and returns -1; no tier table is ever set.
 */
using UnityEngine;

public sealed class Intact : BaseAward
{
    public Intact(string awardText) : base(awardText)
    {
        this._finalScore = this.Check();
    }

    public override int Check()
    {
        Debug.LogWarning("NOT YET IMPLEMENTED, DONT USE " + base.GetType().ToString());
        return NOTACHIEVED;
    }
}
