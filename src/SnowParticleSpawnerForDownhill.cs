/*
 * Attaches a snow particle effect to the main racer when the racer-spawned event fires. The effect
 * is kept world-upright every frame, and its emission is switched off when this object's trigger
 * is entered.
 */
using UnityEngine;

public class SnowParticleSpawnerForDownhill : MonoBehaviour
{
    public GameObject particleEffectPrefab;

    private ParticleSystem emitter;
    private Transform emitterTr;

    private void Start()
    {
        RaceManager.onRacerSpawned += OnRacerSpawned;
    }

    private void OnDestroy()
    {
        RaceManager.onRacerSpawned -= OnRacerSpawned;
    }

    private void OnRacerSpawned()
    {
        if (particleEffectPrefab != null)
        {
            // Parented at the racer's origin with zero local rotation, so the effect follows the
            // racer.
            emitterTr = Instantiate(particleEffectPrefab, Racer.mainRacer.Tr.position, Quaternion.identity).transform;
            emitterTr.parent = Racer.mainRacer.Tr;
            emitterTr.localRotation = Quaternion.identity;
            emitterTr.localPosition = Vector3.zero;
            // The ParticleSystem may sit on the prefab root or on a child, so both are searched.
            emitter = emitterTr.GetComponent<ParticleSystem>();
            if (emitter == null)
            {
                emitter = emitterTr.GetComponentInChildren<ParticleSystem>();
            }
            if (emitter != null)
            {
                var emission = emitter.emission;
                emission.enabled = true;
                emitter.Play();
            }
        }
    }

    private void LateUpdate()
    {
        if (emitterTr != null)
        {
            // Resets world up after the racer's rotation, keeping the effect aligned with the
            // world while it follows.
            emitterTr.up = Vector3.up;
        }
    }

    private void OnTriggerEnter()
    {
        if (emitter != null) 
        {
            var emission = emitter.emission;
            // Stops new particles only; the emitter stays attached to the racer.
            emission.enabled = false;
        }
    }
}
