using UnityEngine;

/// <summary>
/// Each effect is a racer state change, so it reaches every peer through the racer's player.
/// Holds no state; the one instance exists from first use.
/// </summary>
public class ActionHandler
{
    public static readonly ActionHandler instance = new ActionHandler();

    /// <summary>
    /// False when the collider belongs to no racer or the racer cannot be hit right now.
    /// </summary>
    public bool HitCar(Collider col, Vector3 hitPosition)
    {
        Racer racer = Toolbox.GetRacerFromCollider(col);
        return racer != null && HitCar(racer, hitPosition);
    }

    /// <summary>
    /// Invincible racers and racers on autopilot ignore hits; a shield still takes the hit.
    /// </summary>
    public bool HitCar(Racer racer, Vector3 hitPosition)
    {
        if (racer.IsInvincible || racer.isInAutopilot)
            return false;
        racer.ChangeState(Racer.States.getHit, hitPosition, true);
        return true;
    }

    public void StartAutopilot(Racer racer, float duration, float minDuration)
    {
        racer.ChangeState(Racer.States.startAutopilot, new Vector3(duration, minDuration, 0f), true);
    }

    public void StartBoostPlus(Racer racer, float duration)
    {
        racer.ChangeState(Racer.States.startBoostPlus, duration, true);
    }

    public void StartShield(Racer racer, float duration)
    {
        racer.ChangeState(Racer.States.startShield, duration, true);
    }

    public void StartSlowdown(Racer racer, float duration)
    {
        racer.ChangeState(Racer.States.startSlowdown, duration, true);
    }

    /// <summary>
    /// A racer leaving a puddle counts down its water volumes.
    /// </summary>
    public void ExitWater(Collider col)
    {
        Racer racer = Toolbox.GetRacerFromCollider(col);
        if (racer != null)
            racer.EndDriveThroughWater();
    }
}
