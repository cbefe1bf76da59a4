using System.Collections;
using UnityEngine;

/// <summary>
/// Placed coins come back after respawnTime; lost coins from LevelObjectFactory go inactive.
/// While hidden or flying a coin is respawning and cannot be collected.
/// </summary>
public class Coin : MonoBehaviour
{
    public float respawnTime = 5f;
    public bool respawns = true;
    public float flightTime = 0.5f;
    public float flightHeight = 3f;
    public GameObject explosionEffect;
    public bool isRespawning;

    public Transform tr { get { return transform; } }

    /// <summary>
    /// Every peer hides the coin; only the racer's owner sends the coin state.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        Racer racer = other.GetComponent<Racer>();
        if (isRespawning || racer == null)
            return;
        if (racer.isOwner)
            racer.ChangeState(Racer.States.getCoin);
        Vanish();
    }

    public void PlayExplosionEffect(bool showEffect)
    {
        if (isRespawning)
            return;
        if (showEffect && explosionEffect != null)
            Destroy(Instantiate(explosionEffect, tr.position, tr.rotation), 2f);
        Vanish();
    }

    public void FlyTo(Vector3 origin, Vector3 target)
    {
        StartCoroutine(FlyCo(origin, target));
    }

    /// <summary>
    /// A parabola that peaks flightHeight above the straight line halfway along.
    /// </summary>
    IEnumerator FlyCo(Vector3 origin, Vector3 target)
    {
        isRespawning = true;
        for (float t = 0f; t < flightTime; t += Time.deltaTime)
        {
            float k = t / flightTime;
            tr.position = Vector3.Lerp(origin, target, k) + Vector3.up * flightHeight * 4f * k * (1f - k);
            yield return null;
        }
        tr.position = target;
        isRespawning = false;
    }

    void Vanish()
    {
        if (respawns)
            StartCoroutine(RespawnCo());
        else
            gameObject.SetActive(false);
    }

    IEnumerator RespawnCo()
    {
        isRespawning = true;
        ShowChildren(false);
        yield return new WaitForSeconds(respawnTime);
        ShowChildren(true);
        isRespawning = false;
    }

    void ShowChildren(bool show)
    {
        foreach (Transform child in tr)
            child.gameObject.SetActive(show);
    }
}
