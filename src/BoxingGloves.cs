/*
 * Runs a held race item that, when used, hides its hand icon, shows an animated glove rig, moves
 * onto the owning racer's attach point and punches repeatedly for a set time. Activation starts
 * two coroutines on the race manager. One eases the item onto the attach point over half a second.
 * The other, on a cooldown, sets the hit animation, plays a sound and the particle bursts, and
 * spawns an explosion on each side at `distance`. The `_animating` flag blocks a second activation
 * until the item despawns, and after the punch loop the sockets close and the item is sent to the
 * void.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class BoxingGloves : LevelItemBase {

	const string DRIFTLEFT = "driftLeft";
	const string DRIFTRIGHT = "driftRight";

	public static BoxingGloves instance;

	[SerializeField] GameObject handheldIcon;
	[SerializeField] Transform boxingAnimationTransform;
	[SerializeField] float explosionRadius;
	[SerializeField] GameObject explosionEffect;
	[SerializeField] float distance;
	[SerializeField] float duration;
	[SerializeField] float cooldown;
	[SerializeField] SoundEffect audio_onHitWithGloves;

	IB_Explosion exploder;
	Transform tr;
	Animator animator;
	ParticleSystem[] explosions;
	bool _animating = false;

	protected override void Awake()
	{
		base.Awake();

		if (instance == null)
		{
			instance = this;
		}

		tr = transform;
		animator = boxingAnimationTransform.GetComponent<Animator>();
		exploder = GetComponent<IB_Explosion>();

		// On low particle quality no effect copies are made and `explosions` stays empty, so
		// punches play no particles. Otherwise one copy sits `distance` to each side and 2 units
		// forward, parented so it moves with the item.
		if (GraphicsSetup.instance.ParticleEffects != GraphicsSetup.QualitySetting.low)
		{
			GameObject left = Instantiate(explosionEffect);
			left.transform.position = transform.position + transform.right * distance + transform.forward * 2f;
			left.transform.parent = transform;
			GameObject right = Instantiate(explosionEffect);
			right.transform.position = transform.position - transform.right * distance + transform.forward * 2f;
			right.transform.parent = transform;

			List<ParticleSystem> pss = new List<ParticleSystem>();
			pss.Add(left.GetComponent<ParticleSystem>());
			foreach (var item in left.GetComponentsInChildren<ParticleSystem>())
			{
				pss.Add(item);
			}
			pss.Add(right.GetComponent<ParticleSystem>());
			foreach (var item in right.GetComponentsInChildren<ParticleSystem>())
			{
				pss.Add(item);
			}
			explosions = pss.ToArray();
		}
		else
		{
			explosions = new ParticleSystem[0];
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		instance = null;
	}

	protected override void OnOwnerObjectActivated(Vector3 racerPos, Vector3 racerVelocity, Vector3 racerRotation, bool forward)
	{
		base.OnOwnerObjectActivated(racerPos, racerVelocity, racerRotation, forward);
	}

	protected override void OnObjectActivated()
	{
		base.OnObjectActivated();

		if (_animating)
		{
			return;
		}

		_animating = true;

		handheldIcon.gameObject.SetActive(false);
		boxingAnimationTransform.gameObject.SetActive(true);

		tr.parent = owner.Racer.AnimationManager.itemAttachPoint;
		// Hosting the coroutines on the race manager keeps them running even if this object is
		// deactivated.
		RaceManager.instance.StartCoroutine(MoveToCharacter());
		RaceManager.instance.StartCoroutine(ExplosionCo());
	}

	protected override void OnItemPutIntoHand()
	{
		base.OnItemPutIntoHand();
		handheldIcon.gameObject.SetActive(true);
		boxingAnimationTransform.gameObject.SetActive(false);
	}

	IEnumerator MoveToCharacter()
	{
		float _t = 0f;
		float _dur = 0.5f;
		while (_t < _dur)
		{
			yield return null;
			_t += Time.deltaTime;
			// Re-parenting every frame keeps the item on the attach point even if that point
			// changes during the move.
			tr.parent = owner.Racer.AnimationManager.itemAttachPoint;
			tr.localScale = Vector3.Lerp(tr.localScale, Vector3.one, _t / _dur);
			tr.localPosition = Vector3.Lerp(tr.localPosition, Vector3.zero, _t / _dur);
			tr.localRotation = Quaternion.Slerp(tr.localRotation, Quaternion.identity, _t / _dur);
		}

		tr.localPosition = Vector3.zero;
		tr.localRotation = Quaternion.identity;
		tr.localScale = Vector3.one;
	}

	IEnumerator ExplosionCo()
	{
		owner.Racer.AnimationManager.openItemSockets();

		float totaltime = 0f;
		// The first punch comes about 0.1 s after activation and later ones every `cooldown`
		// seconds. The two extra frames after each punch are not added to `totaltime`, so the real
		// run is a little longer than `duration`.
		float cooldownTime = 0.1f;
		while (totaltime < duration)
		{
			totaltime += Time.deltaTime;
			cooldownTime -= Time.deltaTime;
			if (cooldownTime > 0f)
			{
				yield return null;
				continue;
			}

			// A positive drift direction picks the right-drift punch, any other the left one;
			// without drifting both flags are cleared.
			if (Racer.playerVehicle.isDrifting)
			{
				if (Racer.playerVehicle.driftDirecton > 0)
				{
					animator.SetBool(DRIFTRIGHT, true);
				}
				else
				{
					animator.SetBool(DRIFTLEFT, true);
				}
			}
			else
			{
				animator.SetBool(DRIFTLEFT, false);
				animator.SetBool(DRIFTRIGHT, false);
			}

			animator.SetTrigger("hit");
			PlaySoundeffect(audio_onHitWithGloves, owner.isLocalPlayer, false);
			yield return null; // need to wait for next frame (otherwise the particle effetcs won't start)

			if (explosions != null)
			{
				foreach (var pE in explosions)
				{
					pE.Play();
				}
			}
			yield return null; // need to wait for next frame (otherwise the particle effetcs won't start)


			// The single `|` evaluates both sides, so both explosions always spawn; with `||` a
			// hit on the left would skip the right.
			if (exploder.SpawnExplosion(tr.position + tr.right * distance, explosionRadius) |
				exploder.SpawnExplosion(tr.position - tr.right * distance, explosionRadius))
			{
				owner.Racer.ChangeState(Racer.States.hasHitSomeone);
			}
			cooldownTime = cooldown;
		}

		owner.Racer.AnimationManager.closeItemSockets();
		yield return new WaitForSeconds(0.5f);
		SetToVoid();
	}

	/// <summary>
	/// Clearing the flag lets the next activation animate again.
	/// </summary>
	protected override void OnItemDespawn()
	{
		_animating = false;
		base.OnItemDespawn();
	}

#pragma warning disable 108,114
	void UNetVersion()
	{
	}
#pragma warning restore 108,114
	override public bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		bool dirty = false;
		dirty |= base.OnSerialize(writer, forceAll);
		return dirty;
	}
	override public void OnDeserialize(NetworkReader reader, bool initialState)
	{
		base.OnDeserialize(reader, initialState);
	}
}
