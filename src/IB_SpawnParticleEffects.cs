/*
 * Spawns one-off particle prefabs at the item when its events fire and cleans them up. Each
 * ParticleSetup instantiates its prefab at the item, optionally parents it and schedules its
 * destruction. Awake binds each setup's trigger to the item's own events or to collision events
 * from whichever hit component the item carries. Deactivation destroys the attached instances.
 */
using System;
using UnityEngine;

public class IB_SpawnParticleEffects : ItemBehaviour
{

	public enum TriggerType { onHolding, onUse, onDespawn, onCollision, onRacerHit, onLevelObjectHit };
	[Serializable]
	public class ParticleSetup
	{
		public TriggerType trigger;
		public GameObject ParticlePrefab;
        [HideInInspector]
		public Transform obj;
		/// <summary>
		/// Zero or less turns off timed destruction.
		/// </summary>
		public float autoDestroyAfterTime = 5;
		public bool attachedToObject = true;
        /// <summary>
        /// Only the latest spawned instance is kept, so DestroyThis removes that one alone.
        /// </summary>
        GameObject particle;

		public void Triggered()
		{
			if(ParticlePrefab == null)
			{
				return;
			}
			particle = (GameObject) Instantiate(ParticlePrefab, obj.position, obj.rotation);
			if(attachedToObject)
				particle.transform.parent = obj;
			if(autoDestroyAfterTime > 0)
				Destroy(particle, autoDestroyAfterTime);
		}

		public void DestroyThis()
		{
			Destroy(particle);
		}
	}


	public ParticleSetup[] particleSetups;
	protected override void Awake()
	{
		base.Awake();
		IB_CollidedWithRacer collidedWithRacer = null;
		IB_BounceFromObjects bounceFromObjects = null;
		IB_HitSomething hitSomething = null;
		foreach(ParticleSetup ps in particleSetups)
		{
			ps.obj = transform;
			switch(ps.trigger)
			{	
			case TriggerType.onHolding:
				itemBase.objectPutIntoHand += ps.Triggered;
				itemBase.onItemUse += ps.DestroyThis;
				break;
			case TriggerType.onUse:
				itemBase.onItemUse += ps.Triggered;
				itemBase.onItemDespawn += ps.DestroyThis;
                break;
			case TriggerType.onDespawn:
				itemBase.onItemDespawn += ps.Triggered;
				break;
			// Prefers IB_HitSomething's general hit event; without it, both bounces and racer hits
			// count as collisions.
			case TriggerType.onCollision:
				hitSomething = GetComponent<IB_HitSomething>();
				if(hitSomething != null)
				{
					hitSomething.onHitSomething += ps.Triggered;
				}
				else
				{
					bounceFromObjects = GetComponent<IB_BounceFromObjects>();
					if(bounceFromObjects != null)
					{
						bounceFromObjects.onBounce += ps.Triggered;
					}
					collidedWithRacer = GetComponent<IB_CollidedWithRacer>();
					if(collidedWithRacer != null)
					{
						collidedWithRacer.onRacerHit += ps.Triggered;
					}
				}
				break;
			// Falls back to IB_HitSomething's racer hit event; with neither component the effect
			// never spawns.
			case TriggerType.onRacerHit:
				collidedWithRacer = GetComponent<IB_CollidedWithRacer>();
				if(collidedWithRacer != null)
				{
					collidedWithRacer.onRacerHit += ps.Triggered;
				}
				else
				{
					hitSomething = GetComponent<IB_HitSomething>();
					if(hitSomething != null)
					{
						hitSomething.onHitRacer += ps.Triggered;
					}
				}
				break;
			// Falls back to any hit reported by IB_HitSomething.
			case TriggerType.onLevelObjectHit:
				bounceFromObjects = GetComponent<IB_BounceFromObjects>();
				if(bounceFromObjects != null)
				{
					bounceFromObjects.onBounce += ps.Triggered;
				}
				else
				{
					hitSomething = GetComponent<IB_HitSomething>();
					if(hitSomething != null)
					{
						hitSomething.onHitSomething += ps.Triggered;
					}
				}
				break;
			}
		}
	}

	protected override void objectDeactivated()
	{
        foreach(ParticleSetup ps in particleSetups)
		{
			// Detached effects are left to their timers.
			if(ps.attachedToObject)
			{
				ps.DestroyThis();
			}
		}
	}
}
