/*
 * A water bomb with two modes. Used forward, it is thrown to a point ahead, flies with
 * IB_ThrowToPosition and explodes on landing in FinishedFlight. Used backward, it becomes a trap
 * that falls to the road and explodes when a racer or another item sets it off, or if it never
 * lands within autoExplosionTime. isPlacedAsTrap gates every mine explosion so that each one
 * happens only once; in network games the flight and the puddle fade are mirrored to clients by
 * RPC.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class Waterbomb : LevelItemBase, I_LevelItem
{

    public static Waterbomb instance;

    [SerializeField]
    private ParticleSystem explosionParticleEffect;

    [SerializeField]
    private SoundEffect audio_splooshFromBomb;

    [SerializeField]
    private string layingAroundAnimTriggerName = "laying";

    [SerializeField]
    private float explosionRadiusThrow=15;
    [SerializeField]
    private float explosionRadiusMine=15;

    [SerializeField]
    private float autoExplosionTime = 15;

    [SerializeField]
    private Vector3 offsetToGround = Vector3.up*0.3f;

    /// <summary>
    /// The throw target lies twice this distance ahead, 40 units by default.
    /// </summary>
    [SerializeField]
    private float placingDistance = 20;

    private bool isPlacedAsTrap = false;
    private RaycastHit hit;

    protected override void Awake()
    {
        base.Awake();
        if (instance == null) { instance = this; }

        // Hooks up the racer-collision callbacks and the throw-finished callback; only the first
        // instance to wake becomes the static instance.
        GetComponent<IB_CollidedWithRacer>().hasHitSomethingCallback += OnRacerTriggerEnter;
        GetComponent<IB_CollidedWithRacer>().somethingHasLeftTrigger += OnRacerTriggerExit;

        GetComponent<IB_ThrowToPosition>().callback += FinishedFlight;
    }

    protected override void OnDestroy()
    {
        instance = null;
    }

    protected override void OnOwnerObjectActivated(Vector3 racerPos, Vector3 racerVelocity, Vector3 racerRotation, bool forward)
    {
        base.OnOwnerObjectActivated(racerPos, racerVelocity, racerRotation, forward);

        Vector3 targetPos = Vector3.zero;

        if (forward)
        {
            // Aims placingDistance*2 along the racer's rotation, plus a tenth of a second of its
            // travel. It then drops the point onto the road with a ray cast from 100 units above
            // over 200 units; if there is no road below, the unsnapped point is kept.
            targetPos = racerPos + racerVelocity * 0.1f + Quaternion.Euler(racerRotation) * Vector3.forward * placingDistance * 2;

            if (Physics.Raycast(targetPos + Vector3.up * 100, Vector3.down, out hit, 200, Toolbox.RoadLayer))
            {
                targetPos = hit.point;
            }
            StartFlight(targetPos, owner.ConnectionLag);
            // Clients get the same target and lag, and the owner ignores the RPC because it has
            // already started the flight locally.
            if (WK_NetworkInfo.isNetworkGame)
            {
                Rpc_StartFlight(targetPos, owner.ConnectionLag);
            }

        }
        else
        {
            isPlacedAsTrap = true;

        }

    }

    protected override void OnObjectActivated()
    {
        base.OnObjectActivated();

        if (!forward)
        {
            // A backward bomb turns on its sphere trigger and starts falling here.
            isPlacedAsTrap = true;
            GetComponent<SphereCollider>().enabled = true;
            StartCoroutine(FallDownCo());
        }
    }

    protected override void OnItemUse()
    {
        base.OnItemUse();

        // Only the owner launches, and only when throwing forward; this target is not snapped to
        // the road.
        if (!owner.isOwner)
        {
            return;
        }

        if (!forward)
        {
            return;
        }


        Vector3 targetPos = Vector3.zero;

        targetPos = owner.Racer.Position + owner.Racer.velocity * 0.1f + owner.Racer.Tr.forward * placingDistance*2;


        StartFlight(targetPos, owner.ConnectionLag);
    }
    protected override void OnItemPutIntoHand()
    {
        base.OnItemPutIntoHand();
        // Shows the first child again, which FinishedFlight hides.
        transform.GetChild(0).gameObject.SetActive(true);
    }

    #region Flying

    [ClientRpc]
    private void Rpc_StartFlight(Vector3 targetPos, float lag)
    {
        if (owner.isOwner) { return; }

        StartFlight(targetPos, lag);
    }

    private void StartFlight(Vector3 targetPos, float lag)
    {
        GetComponent<IB_ThrowToPosition>().StartThrow(targetPos, lag);
    }

    private void FinishedFlight()
    {
        transform.GetChild(0).gameObject.SetActive(false);

        // If the explosion reached anyone, the owner's racer is told that it hit someone.
        if (GetComponent<IB_Explosion>().SpawnExplosion(transform.position, explosionRadiusThrow))
        {
            owner.Racer.ChangeState(Racer.States.hasHitSomeone);
        }

        PlaySoundeffectAtPosition(audio_splooshFromBomb, transform.position);

        if (explosionParticleEffect != null)
        {
            // The particle copy is destroyed after 2 seconds.
            Destroy(Instantiate(explosionParticleEffect.gameObject, transform.position + Vector3.up, Quaternion.identity), 2);
        }

        SetToVoid();
    }
    #endregion Flying


    #region mine

    private void OnRacerTriggerEnter(Collider col)
    {

        Racer otherRacer = Toolbox.GetRacerFromCollider(col);
        // Only a racer controlled on this machine sets the mine off directly.
        if (otherRacer != null && otherRacer.isOwner)
        {
            ExplodeMine();
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        Racer otherRacer = Toolbox.GetRacerFromCollider(col);


        // On clients, a locally owned racer that is not the bomb's owner reports the hit to
        // Racer_ItemCallHandler instead of exploding the mine here.
        if (isPlacedAsTrap && IsInAction && !(WK_NetworkInfo.isServer) && otherRacer != null && otherRacer.isOwner && otherRacer.player != owner)
        {
            Racer_ItemCallHandler.instance.WaterbombMineWasTriggered(this);
        }
    }

    public void WasTriggered()
    {
        // Damage to others is applied only where the owner's racer is locally owned; other
        // machines only show the effects.
        ExplodeMine(owner.isOwner);

    }

    private void ExplodeMine(bool hitOthers=true)
    {
        // The flag is cleared before the effects play, so any later call stops here.
        if (isPlacedAsTrap == false)
        {
            return;
        }
        isPlacedAsTrap = false;
        if (explosionParticleEffect != null)
        {
            Destroy(Instantiate(explosionParticleEffect.gameObject, transform.position + Vector3.up, Quaternion.identity), 2);
        }

        PlaySoundeffectAtPosition(audio_splooshFromBomb, transform.position);

        if (hitOthers)
            if (GetComponent<IB_Explosion>().SpawnExplosion(transform.position, explosionRadiusMine, r =>
             {
                 r.ShowWatersplash();
             }))
        {
            owner.Racer.ChangeState(Racer.States.hasHitSomeone);
        }

        Animator anim = GetComponentInChildren<Animator>();
        if (anim != null)
        {
            anim.SetTrigger(layingAroundAnimTriggerName);
        }


        // The owner can no longer set it off. StopAllCoroutines ends FallDownCo before the
        // immediate return to the void.
        GetComponent<IB_CollidedWithRacer>().collideWithOwner = false;

        StopAllCoroutines();
        SetToVoid(0);

    }

    private void OnRacerTriggerExit(Collider col)
    {
        // Racers leaving the trigger are passed to ActionHandler.ExitWater.
        ActionHandler.instance.ExitWater(col);
    }

    public void CollideWithItem(Vector3 otherItemPos)
    {
    }

    private IEnumerator FallDownCo()
    {
        float t = 0;

        Transform tr = transform;

        float currentFallSpeed = 2;

        while (t < autoExplosionTime)
        {
            yield return null;


            t += Time.deltaTime;

            // The fall speed grows as 2 + 10t²: after 1 s it is 12, so a 0.02 s step moves 0.24
            // units.
            currentFallSpeed = 2 + 10* t * t;

            // The ray reaches 10% past this step, 0.264 in that example, so the ground is found
            // before the bomb moves through it.
            if (Physics.Raycast(tr.position, Vector3.down, out hit, currentFallSpeed * Time.deltaTime * 1.1f, Toolbox.RoadLayer))
            {
                tr.position = hit.point + offsetToGround;
                break;
            }
            tr.position = tr.position + Vector3.down * currentFallSpeed * Time.deltaTime;
        }



        // If it is still falling after autoExplosionTime (15 s by default), it explodes in the
        // air.
        if (t >= autoExplosionTime)
        {
            ExplodeMine();
        }
        else
        {
            Animator anim = GetComponentInChildren<Animator>();
            if (anim != null)
            {
                anim.SetTrigger(layingAroundAnimTriggerName);
            }

            // Once landed, the bomb can be set off by its owner only after 5 seconds.
            yield return new WaitForSeconds(5);
            GetComponent<IB_CollidedWithRacer>().collideWithOwner = true;
        }
    }
    #endregion mine

    public void ForceDespawn()
    {
        isPlacedAsTrap = false;
        StartCoroutine(FadeOutPuddleCo());
    }

    IEnumerator FadeOutPuddleCo()
    {
        // Clients fade the puddle by RPC while the local copy fades as well; after 0.4 s the bomb
        // returns to the void.
        if (WK_NetworkInfo.isNetworkGame)
        {
            Rpc_FadeOutPuddle();
        }

        GetComponent<IB_ManagePuddle>().FadeOut();

        yield return new WaitForSeconds(0.4f);

        SetToVoid();

        ExplodeMine();
    }

    [ClientRpc]
    private void Rpc_FadeOutPuddle()
    {
        GetComponent<IB_ManagePuddle>().FadeOut();
    }

    protected override void OnHitByOtherItem(LevelItemBase other)
    {
        // Only a placed trap reacts to other items, and it explodes after the base handling.
        if (!isPlacedAsTrap)
        {
            return;
        }

        base.OnHitByOtherItem(other);
        ExplodeMine();
    }

    protected override void OnItemDespawn()
    {
        // Cleared before the base despawn so that a despawned bomb can no longer explode as a
        // mine.
        isPlacedAsTrap = false;
        base.OnItemDespawn();
    }
}
