using System.Collections;
using UnityEngine;

/// <summary>
/// On a collider tagged pickupItem. While respawning its children are hidden and it cannot be
/// taken.
/// </summary>
public class ItemObject : MonoBehaviour
{
    public float respawnTime = 2f;
    public GameObject explosionEffect;
    public bool isRespawning;

    public Transform tr { get { return transform; } }

    /// <summary>
    /// Every peer sees the box burst; only the racer's owner asks for the item.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        Racer racer = other.GetComponent<Racer>();
        if (isRespawning || racer == null)
            return;
        if (racer.isOwner)
            racer.TryingToPickUpItem();
        PlayExplosionEffect(true);
    }

    public void PlayExplosionEffect(bool showEffect)
    {
        if (isRespawning)
            return;
        if (showEffect && explosionEffect != null)
            Destroy(Instantiate(explosionEffect, tr.position, tr.rotation), 2f);
        StartCoroutine(RespawnCo());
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
