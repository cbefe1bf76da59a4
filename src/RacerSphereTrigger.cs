/*
 * Tracks which Player-tagged racers, and how many environment-tagged colliders, overlap this
 * trigger, whose parent holds the owning Racer. Each physics step it makes the owner bounce off
 * every tracked racer still in range, and off the environment while any overlap remains. When the
 * owner is on fire, it also knocks the other racer sideways. The owner's OnRecover event,
 * subscribed in Start and removed in OnDestroy, empties both records.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// If attached to an SphereCollider, will trigger any collision with a Racer.
/// The Racer will recognise the Collision and "bounce" off of it for some distance.
/// </summary>
public class RacerSphereTrigger : MonoBehaviour
{
    Racer owner;
    List<Racer> racersInTrigger = new List<Racer>();
    /// <summary>
    /// Number of overlapping environment colliders; enter adds one and exit subtracts one, so
    /// bouncing continues until every one has left.
    /// </summary>
    int enviromentStack = 0;

	void Start ()
    {
        owner = transform.parent.GetComponent<Racer>();
        col = GetComponent<SphereCollider>();
        owner.OnRecover += OnRecover;
        if (col != null)
        {
            // Squared distance, for comparison with sqrMagnitude: radius 1 gives (1+2)² = 9, and
            // without a SphereCollider it is 36, i.e. 6 units.
            maxRacerDistance = (col.radius + 2) * (col.radius + 2);
        }
        else
        {
            maxRacerDistance = 36;
        }
    }

    SphereCollider col;
    float maxRacerDistance;

    void OnDestroy ()
    {
        if (owner != null)
        {
            owner.OnRecover -= OnRecover;
        }
    }

    void OnRecover ()
    {
        racersInTrigger.Clear();
        enviromentStack = 0;
        StartCoroutine(OnRecoverBackupCo());
    }

    /// <summary>
    /// Clears again one frame later, so trigger enters that arrive right after the recover are
    /// dropped too.
    /// </summary>
    IEnumerator OnRecoverBackupCo()
    {
        yield return null;
        racersInTrigger.Clear();
        enviromentStack = 0;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            var playerRacer = other.GetComponent<Racer>();
            if (playerRacer != null)
            {
                racersInTrigger.Add(playerRacer);
            }
        }
        else if (other.CompareTag("environment"))
        {
            enviromentStack++;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            var playerRacer = other.GetComponent<Racer>();
            if (playerRacer != null)
            {
                racersInTrigger.Remove(playerRacer);
            }
        }
        else if (other.CompareTag("environment"))
        {
            enviromentStack--;
        }
    }

    Racer r;
	void FixedUpdate ()
    {
        if (racersInTrigger.Count > 0)
        {
            // Iterating backwards keeps the indices valid while entries are removed.
            for (int i = racersInTrigger.Count - 1; i >= 0; i--)
            {
                r = racersInTrigger[i];
                // Destroyed racers compare equal to null under Unity's overloaded operator and are
                // dropped here.
                if (r == null)
                {
                    racersInTrigger.RemoveAt(i);
                }
                else
                {
                    // Racers beyond the range are dropped even when no exit event came.
                    if ((r.Position - owner.Position).sqrMagnitude > maxRacerDistance)
                    {
                        racersInTrigger.RemoveAt(i);
                    }
                    else
                    {
                        owner.BounceFromRacer(r);
                        if (owner.isOnFire)
                        {
                            Vector3 directionToStumble = (r.Position - owner.Position);
                            // Keeps only the part of the offset along the owner's local x axis, so
                            // the hit racer is pushed sideways, not forward or up.
                            directionToStumble = owner.Tr.InverseTransformDirection(directionToStumble);
                            directionToStumble.z = 0;
                            directionToStumble.y = 0;
                            directionToStumble = owner.Tr.TransformDirection(directionToStumble);
                            float duration = Mathf.Lerp(2.5f, 1, 1 - Mathf.Clamp01(directionToStumble.magnitude));
                            duration = 10;
                            // normalized gives a unit sideways direction, or zero when the other
                            // racer is straight ahead or behind.
                            r.ChangeState(Racer.States.getBounced, duration, directionToStumble.normalized, false);
                        }
                    }
                }
            }
        }
        if (enviromentStack > 0)
        {
            owner.BounceFromEnviroment();
        }
    }
}
