/*
 * Turns the bomb into delayed blasts at coins found by the "coinItem" tag, skipping any that are
 * respawning. On use, it starts each listed coin's explosion effect, waits out the warning time,
 * and plays a global hit sound. The owning client then spawns an explosion at each coin. The
 * coroutine runs on RaceManager, so despawning the bomb shortly after activation does not cancel
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

/// <summary>
/// The bomb
/// </summary>
public class ItemBomb : LevelItemBase {
	public static ItemBomb instance;
	[SerializeField]
	float explosionRadius = 0;
	[SerializeField]
	float warningTime = 0.2f;

	protected override void Awake() {
		base.Awake();
		if (instance == null) {
			instance = this;
		}
	}

	protected override void OnDestroy() {
		instance = null;
	}
	protected override void OnOwnerObjectActivated(Vector3 racerPos, Vector3 racerVelocity, Vector3 racerRotation, bool forward) {
		base.OnOwnerObjectActivated(racerPos, racerVelocity, racerRotation, forward);
		// With the default warningTime of 0.2 s, the bomb despawns 0.3 s after activation.
		SetToVoid(warningTime + 0.1f);
	}

	protected override void OnItemUse() {
		base.OnItemUse();

		RaceManager.instance.StartCoroutine(WaitForItemExplosion(warningTime));
	}

	IEnumerator WaitForItemExplosion(float currWarningTime) {
		IB_Explosion exploder = GetComponent<IB_Explosion>();
		bool hasHitSomeone = false;
		List<Coin> coins = new List<Coin>();
		foreach (var item in GameObject.FindGameObjectsWithTag("coinItem")) {
			var coin = item.GetComponent<Coin>();
			if (coin != null)
				if (!coin.isRespawning) {
					coins.Add(coin);
				}
		}
		foreach (var coin in coins) {
			coin.PlayExplosionEffect(true);
		}
		// The hit sound comes 0.2 s before the blasts, so with the default warning time this first
		// wait is zero.
		yield return new WaitForSeconds(currWarningTime - 0.2f);
		SoundManager.instance.PlayGlobalOneshot(audio_hitNPC.GetRandomClip(), audio_hitNPC.volume);
		yield return new WaitForSeconds(0.2f);
		foreach (var coin in coins) {
			if (owner.isOwner)
				hasHitSomeone |= exploder.SpawnExplosion(coin.tr.position, explosionRadius, null);
		}
		if (owner.isOwner && hasHitSomeone) {
			owner.Racer.ChangeState(Racer.States.hasHitSomeone, false);
		}
	}
}
