/*
 * Plays a one-shot clip at a world position on a pooled object and hands the object back to its
 * pool once the clip's length has passed. The pool is set through SetOwnPool.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudiosourceAtPoint : MonoBehaviour, IPooling
{
    Pool ownPool;

    public void SetOwnPool(Pool pool)
    {
        ownPool = pool;
    }

    /// <summary>
    /// Plays clip at pos with the pitch and spatial blend of source (when given).
    /// </summary>
    public void Play(AudioSource source, Vector3 pos, AudioClip clip, float volume)
    {
        transform.position = pos;
        AudioSource audioSource = GetComponent<AudioSource>();
        if (source != null)
        {
            audioSource.pitch = source.pitch;
            audioSource.spatialBlend = source.spatialBlend;
        }
        audioSource.clip = clip;
        audioSource.volume = volume;
        audioSource.loop = false;
        audioSource.Play();
        // Cancels a pending return from an earlier Play, so it cannot recycle this object while
        // the new clip is still playing.
        StopAllCoroutines();
        StartCoroutine(ReturnToPool(clip != null ? clip.length : 0f));
    }

    IEnumerator ReturnToPool(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (ownPool != null)
        {
            ownPool.PoolObject = gameObject;
        }
    }
}
