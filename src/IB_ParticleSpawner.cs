/*
 * Spawns configured particle effects on an item and plays or stops them as the item is taken, used
 * and despawned. Awake instantiates each effect the current particle quality allows, parents it to
 * its socket, groups it by trigger state and hooks the item's events once per state. PlayParticles
 * places each effect in a group by its stay type and starts it. StopParticles halts it and sends
 * it back to its socket unless it is bound to the hand.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IB_ParticleSpawner : ItemBehaviour
{

	public enum UseStates { onGetItem, duringItemHold, onUseItem, duringItemFlying, onItemDespawn };
	public enum TriggerType { enableEmission, callStart }
	public enum TriggerStayType { stayChildedToItem, childToHand, stayAtWorldPos }
	[Serializable]
	public class ParticleHolder
	{
		public UseStates trigger;
		public Transform socket;
		public GameObject particlePrefab;
		public TriggerType emissionOrStart;
		public TriggerStayType stayType;
		public DeviceInfo.StrengthType minimumDeviceStrength;

		public Quaternion startRot;

		[HideInInspector]
		public ParticleSystem particle;
		[HideInInspector]
		public Transform tr;
	}
	
	Transform handTr;
	/// <summary>
	/// Holders grouped by trigger state; a state gets an entry and event hooks only if at least one
	/// of its effects passed the quality check.
	/// </summary>
	Dictionary<UseStates, List<ParticleHolder>> particleByState = new Dictionary<UseStates, List<ParticleHolder>>();
	public ParticleHolder[] particles;


	protected override void Awake()
	{
		base.Awake();
		// Registered before the particle handlers below, which read handTr for childToHand
		// effects.
		itemBase.objectPutIntoHand += OnPutIntoHand;

		foreach(ParticleHolder p in particles)
		{
			// Skips effects that need a stronger device than the chosen particle setting,
			// comparing the two enums by their integer order.
			if(((int)GraphicsSetup.instance.ParticleEffects) < ((int)p.minimumDeviceStrength))
			{
				continue;
			}

			GameObject newP = Instantiate(p.particlePrefab);
			p.particle = newP.GetComponent<ParticleSystem>();
			p.tr = newP.transform;
			// Keeps the rotation the instance spawned with, before reparenting; stayAtWorldPos
			// effects reuse it when they are detached.
			p.startRot = p.tr.rotation;
			if(p.socket != null)
			{
				newP.transform.parent = p.socket;
			}else{
				// With no socket the item itself becomes the socket, so StopParticles always has a
				// place to return the effect to.
				p.socket = transform;
				newP.transform.parent = transform;
			}
			newP.transform.localPosition = Vector3.zero;
			newP.transform.rotation = Quaternion.identity;
			// Only the first holder of each state adds handlers, so one event call plays or stops
			// the whole group once instead of once per holder.
			if(!particleByState.ContainsKey(p.trigger))
			{
				switch(p.trigger)
				{
				case UseStates.onGetItem:
					itemBase.objectPutIntoHand += () => { PlayParticles(p.trigger); };
					break;
				case UseStates.duringItemHold:
					itemBase.objectPutIntoHand += () => { PlayParticles(p.trigger); };
					itemBase.onItemUse += () => { StopParticles(p.trigger); };
					break;
				case UseStates.onUseItem:
					itemBase.onItemUse += () => { PlayParticles(p.trigger); };
					break;
				case UseStates.duringItemFlying:
					itemBase.onItemUse += () => { PlayParticles(p.trigger); };
					itemBase.onItemDespawn += () => { StopParticles(p.trigger); };
					break;
				case UseStates.onItemDespawn:
					itemBase.onItemDespawn += () => { PlayParticles(p.trigger); };
					break;
				}

				particleByState.Add(p.trigger, new List<ParticleHolder>());
			}
			particleByState[p.trigger].Add(p);
		}
	}

	void OnPutIntoHand()
	{
		handTr = tr.parent;
	}

	void PlayParticles(UseStates trigger)
	{
		foreach(ParticleHolder p in particleByState[trigger])
		{
			switch(p.stayType)
			{
			case TriggerStayType.stayChildedToItem:
				break;
			case TriggerStayType.stayAtWorldPos:
				p.tr.parent = null;
				p.tr.position = transform.position;
				p.tr.rotation = p.startRot;
				break;
			case TriggerStayType.childToHand:
				p.tr.parent = handTr;
				break;
			}
            if(p.emissionOrStart == TriggerType.enableEmission)
			{
				var em = p.particle.emission;
				em.enabled = true;
			}else{
				p.particle.Play();
			}			
		}
	}

	void StopParticles(UseStates trigger)
	{
		foreach(ParticleHolder p in particleByState[trigger])
		{
			if(p.emissionOrStart == TriggerType.enableEmission)
			{
				var em = p.particle.emission;
				em.enabled = false;
			}else{
				p.particle.Stop();
			}

			// Hand-bound effects stay on the hand; the others go back to their socket pose, so the
			// next play starts from the item.
			if(p.stayType != TriggerStayType.childToHand)
			{
				p.tr.parent = p.socket;
				p.tr.position = p.socket.position;
				p.tr.rotation = p.socket.rotation;
			}
		}
	}
}
