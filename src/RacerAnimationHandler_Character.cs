/*
 * Exposes the most recently awakened character handler through a static field; Awake also runs in
 * edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RacerAnimationHandler_Character : RacerAnimationHandler
{
    public static RacerAnimationHandler_Character instance;

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }
}
