/*
 * A thrown ball: on activation it is launched along the racer's direction of travel, and after
 * stayTime it shrinks away and returns to the void. The despawn animation is mirrored to clients
 * by RPC, and the static instance is the first ball to wake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class BilliardBall : LevelItemBase, I_LevelItem
{
    IB_AnimateScale scaleAnimator;

    public static BilliardBall instance;
    private Rigidbody ownRigidBody;
    [SerializeField]
    private float startSpeed = 20;

    [SerializeField]
    private float stayTime = 4;

    protected override void Awake()
    {
        base.Awake();
        if (instance == null) { instance = this; }

        ownRigidBody = GetComponent<Rigidbody>();
        scaleAnimator = GetComponent<IB_AnimateScale>();
    }

    protected override void OnDestroy()
    {
        instance = null;
    }

    protected override void OnOwnerObjectActivated(Vector3 racerPos, Vector3 racerVelocity, Vector3 racerRotation, bool forward)
    {
        base.OnOwnerObjectActivated(racerPos, racerVelocity, racerRotation, forward);


        // Adds startSpeed along the racer's heading to the racer's velocity. For example, velocity
        // (0,0,30) with startSpeed 20 gives (0,0,50), or (0,0,-50) backward; a racer standing
        // still gives zero, because a normalized zero vector is zero.
        ownRigidBody.velocity = (racerVelocity.normalized * startSpeed + racerVelocity) * (forward ? 1 : -1);

        StartCoroutine(WaitForDestroy());
    }

    IEnumerator WaitForDestroy()
    {
        // Taking off 0.3 leaves room for the 0.2 s fade, so the whole life stays close to
        // stayTime.
        yield return new WaitForSeconds(stayTime-0.3f);

        StartCoroutine(DespawnBall());
    }

    public void CollideWithItem(Vector3 otherItemPos)
    {
    }

    public void ForceDespawn()
    {
        StartCoroutine(DespawnBall());
    }

    IEnumerator DespawnBall()
    {
        // Clients get the fade by RPC, while the server plays it here and waits for it to finish
        // before SetToVoid.
        if (WK_NetworkInfo.isNetworkGame)
        {
            Rpc_StartZoomAlpha();
        }
        yield return StartCoroutine(scaleAnimator.ZoomToAlphaCo(0, 0.2f));



        SetToVoid();
    }

    protected override void OnObjectDeactivated()
    {
        base.OnObjectDeactivated();
        GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    [ClientRpc]
    private void Rpc_StartZoomAlpha()
    {
        // The server already plays the fade in DespawnBall.
        if (WK_NetworkInfo.isServer) { return; }

        StartCoroutine(scaleAnimator.ZoomToAlphaCo(0, 0.2f));
    }
}
