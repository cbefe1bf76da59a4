/*
 * Exposes the most recently awakened kart handler through a static field, assigned after base
 * setup completes.
 */
using UnityEngine;

public class RacerAnimationHandler_Kart : RacerAnimationHandler
{
    public static RacerAnimationHandler_Kart instance;

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }
}
