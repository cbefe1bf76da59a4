using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the kart and driver visuals. Every racer event hook runs the matching action holder of
/// the handler; particle and sound actions act on the systems and sources among this object's
/// children, found by their object names.
/// </summary>
public class RacerAnimationManager : MonoBehaviour
{
    /// <summary>
    /// Sent over the network as an int, so the values must stay non-negative and in this order.
    /// </summary>
    public enum AnimationType
    {
        putDown, throwForward, use, special
    }

    public Animator animator;
    [HideInInspector]
    public Racer racer;

    protected RacerAnimationHandler handler;
    protected bool initFinished;

    private bool isSeenByCamera = true;
    private OffroadTypes currentGround = OffroadTypes.none;
    private List<AudioSource> playedSounds = new List<AudioSource>();

    /// <summary>
    /// True until a renderer on this object reports that no camera sees it.
    /// </summary>
    public bool IsSeenByCamera { get { return isSeenByCamera; } }

    protected virtual void Awake()
    {
        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }
    }

    /// <summary>
    /// Init is also called by the spawners, so subclasses guard against a second call.
    /// </summary>
    protected virtual void Start()
    {
        Init();
    }

    public virtual void Init()
    {
    }

    void OnBecameVisible()
    {
        isSeenByCamera = true;
    }

    void OnBecameInvisible()
    {
        isSeenByCamera = false;
    }

    /// <summary>
    /// Runs the holder the selector picks from the handler. Nothing happens before the handler is
    /// known or for a holder without actions.
    /// </summary>
    protected void Run(Func<RacerAnimationHandler, RacerAnimationHandler.ActionHolder> select)
    {
        if (handler == null)
        {
            return;
        }
        RacerAnimationHandler.ActionHolder holder = select(handler);
        if (holder != null && holder.actions != null)
        {
            handler.InterpretAction(this, holder);
        }
    }

    /// <summary>
    /// Feeds the animator: speeds as 0..1 between the handler's min and max, lean in degrees.
    /// </summary>
    public void UpdateAnimations(float speed, float steer, bool inAir, float velocityY)
    {
        if (handler == null || animator == null)
        {
            return;
        }
        animator.SetFloat("forwardSpeed", Mathf.InverseLerp(handler.forwardMinSpeed, handler.forwardMaxSpeed, speed));
        animator.SetFloat("backwardsSpeed", Mathf.InverseLerp(handler.backwardsMinSpeed, handler.backwardsMaxSpeed, -speed));
        animator.SetFloat("fallingSpeed", Mathf.InverseLerp(handler.fallingMinSpeed, handler.fallingMaxSpeed, -velocityY));
        animator.SetFloat("accendingSpeed", Mathf.InverseLerp(handler.accendingMinSpeed, handler.accendingMaxSpeed, velocityY));
        animator.SetFloat("lean", Mathf.Clamp(steer, -1f, 1f) * handler.maxLeanDegree);
        animator.SetBool("inAir", inAir);
    }

    #region particles and sounds

    public void PlayParticles(string name)
    {
        foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
        {
            if (p.name == name)
            {
                p.Play();
            }
        }
    }

    public void StopParticles(string name)
    {
        foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
        {
            if (p.name == name)
            {
                p.Stop();
            }
        }
    }

    public void PlaySound(string name)
    {
        foreach (AudioSource a in GetComponentsInChildren<AudioSource>(true))
        {
            if (a.name == name)
            {
                a.Play();
                playedSounds.Add(a);
            }
        }
    }

    /// <summary>
    /// Stops only the sources that PlaySound started, so engine and drift sounds go on.
    /// </summary>
    public void StopSound()
    {
        foreach (AudioSource a in playedSounds)
        {
            if (a != null)
            {
                a.Stop();
            }
        }
        playedSounds.Clear();
    }

    public void MuteAudio(bool mute)
    {
        foreach (AudioSource a in GetComponentsInChildren<AudioSource>(true))
        {
            a.mute = mute;
        }
    }

    #endregion

    #region racer events

    /// <summary>
    /// Leaving the old ground and entering the new one run only when the ground kind changes.
    /// </summary>
    public void ChangeGround(OffroadTypes type)
    {
        if (type == currentGround)
        {
            return;
        }
        currentGround = type;
        Run(h => h.aH_ground_leftOldGround);
        switch (type)
        {
            case OffroadTypes.gras: Run(h => h.aH_ground_enteredGras); break;
            case OffroadTypes.water: Run(h => h.aH_ground_enteredWater); break;
            case OffroadTypes.sand: Run(h => h.aH_ground_enteredSand); break;
            case OffroadTypes.dirt: Run(h => h.aH_ground_enteredDirt); break;
            case OffroadTypes.snow: Run(h => h.aH_ground_enteredSnow); break;
            case OffroadTypes.ice: Run(h => h.aH_ground_enteredIce); break;
            default: Run(h => h.aH_ground_enteredRoad); break;
        }
    }

    /// <summary>
    /// An item type with its own animations plays those; otherwise the kind of use and the
    /// direction pick the throw or use animation.
    /// </summary>
    public void useItem(ItemType type, AnimationType anim, bool forward)
    {
        if (handler != null && handler.ItemHasSpecialAnimation(type))
        {
            handler.PlayItemUseAnim(this, type);
        }
        else if (anim == AnimationType.use || anim == AnimationType.special)
        {
            Run(h => h.aH_itemAnimation_useItem);
        }
        else if (!forward)
        {
            Run(h => h.aH_itemAnimation_throwBackwards);
        }
        else if (anim == AnimationType.throwForward)
        {
            Run(h => h.aH_itemAnimation_throwForwardHigh);
        }
        else
        {
            Run(h => h.aH_itemAnimation_throwForwardLow);
        }
    }

    /// <summary>
    /// hitDir points from the racer to the hit; a hit ahead of the kart counts as from the front.
    /// </summary>
    public void wasHitStart(Vector3 hitDir)
    {
        Run(h => h.aH_wasHitStart);
        if (Vector3.Dot(transform.forward, hitDir) > 0)
        {
            Run(h => h.aH_wasHitStartFront);
        }
        else
        {
            Run(h => h.aH_wasHitStartBack);
        }
    }

    /// <summary>
    /// dir points away from the wall, so a push to the right comes from a wall on the left.
    /// </summary>
    public void wallBounce(Vector3 dir)
    {
        if (Vector3.Dot(transform.right, dir) > 0)
        {
            Run(h => h.aH_wallBounceFromLeft);
        }
        else
        {
            Run(h => h.aH_wallBounceFromRight);
        }
    }

    public void wasBounced(Vector3 dir)
    {
        if (Vector3.Dot(transform.right, dir) > 0)
        {
            Run(h => h.aH_wasBouncedFromLeft);
        }
        else
        {
            Run(h => h.aH_wasBouncedFromRight);
        }
    }

    public void wasBouncedWithForce(Vector3 dir)
    {
        if (Vector3.Dot(transform.right, dir) > 0)
        {
            Run(h => h.aH_wasBouncedFromLeftWithForce);
        }
        else
        {
            Run(h => h.aH_wasBouncedFromRightWithForce);
        }
    }

    public void startedDrifting(int direction)
    {
        Run(h => h.aH_startDrift);
        if (direction < 0)
        {
            Run(h => h.aH_startDriftLeft);
        }
        else
        {
            Run(h => h.aH_startDriftRight);
        }
    }

    public virtual void GetNewItem(ItemType type) { Run(h => h.aH_startHavingHoldingItem); }
    public virtual void LoseItem() { Run(h => h.aH_stopHavingHoldingItem); }

    public void endedDrifting() { Run(h => h.aH_endDrift); }
    public void wantingToDrift() { Run(h => h.aH_wantingToDrift); }
    public void itemPickedUp() { Run(h => h.aH_itemPickedUp); }
    public void hasHitSomeone() { Run(h => h.aH_hasHitSomeone); }
    public void wasHitEnd() { Run(h => h.aH_wasHitEnd); }
    public void startBoost() { Run(h => h.aH_startBoost); }
    public void startBoostPlus() { Run(h => h.aH_startBoostPlus); }
    public void endBoost() { Run(h => h.aH_endBoost); }
    public void startShield() { Run(h => h.aH_startShield); }
    public void endShield() { Run(h => h.aH_endShield); }
    public void startFire() { Run(h => h.aH_startFire); }
    public void endFire() { Run(h => h.aH_endFire); }
    public void startAutopilotPlus() { Run(h => h.aH_startAutopilotPlus); }
    public void endAutopilotPlus() { Run(h => h.aH_endAutopilotPlus); }
    public void getHitByOilStart() { Run(h => h.aH_getHitByOilStart); }
    public void getHitByOilEnd() { Run(h => h.aH_getHitByOilEnd); }
    public void slideDueToOilEnd() { Run(h => h.aH_slideFromOilEnd); }
    public void onDirtHit() { Run(h => h.aH_getHitByDirt); }
    public void onDirtEnd() { Run(h => h.aH_endDirtEffect); }
    public void startBlackoutHit() { Run(h => h.aH_blackoutHitStarted); }
    public void endBlackoutHit() { Run(h => h.aH_blackoutHitEnded); }
    public void startDrivingInWater() { Run(h => h.aH_startDrivingInWater); }
    public void endDrivingInWater() { Run(h => h.aH_endDrivingInWater); }
    public void getCoin() { Run(h => h.aH_getCoin); }
    public void onBoostFull() { Run(h => h.aH_boostFull); }
    public void onBoostNotFullAnymore() { Run(h => h.aH_boostNotFullAnymore); }
    public void startInvincible() { Run(h => h.aH_startInvincible); }
    public void endInvincible() { Run(h => h.aH_endInvincible); }
    public void recover() { Run(h => h.aH_setKartBackToTrack); }
    public void startRacePlayer() { Run(h => h.aH_startRacePlayer); }
    public void startRaceNPC() { Run(h => h.aH_startRaceNPC); }
    public void winRace() { Run(h => h.aH_winRace); }
    public void loseRace() { Run(h => h.aH_loseRace); }
    public void startedJump() { Run(h => h.aH_jumpStarted); }
    public void endedJumpSoft() { Run(h => h.aH_jumpEndedSoft); }
    public void endedJumpHard() { Run(h => h.aH_jumpEndedHard); }
    public void openItemSockets() { Run(h => h.aH_openItemSockets); }
    public void closeItemSockets() { Run(h => h.aH_closeItemSockets); }
    public void menuStartScreen() { Run(h => h.aH_mainMenu_startScreenAnimation); }

    #endregion
}
