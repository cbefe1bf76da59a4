/*
 * Implements an item that, on activation, puts every other racer into the paint-hit state and then
 * despawns; only the server applies this. Using it plays one global clip for the local user and
 * another for everyone else.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The paint gun
/// </summary>
public class PaintGun : LevelItemBase {

	public static PaintGun instance;
	[SerializeField]
	ParticleSystem hitEffect;
	[SerializeField]
	float duration = 1, aiSkillInterference = 1, aiImprecisionMultiplier = 1;
	protected override void Awake() {
		base.Awake();
		if (instance == null) {
			instance = this;
		}
	}

	protected override void OnDestroy() {
		instance = null;
	}
	protected override void OnObjectActivated() {
		base.OnObjectActivated();
		if (!WK_NetworkInfo.isServer)
			return;
		foreach (var item in RaceManager.instance.allRacers) {
			if (item == owner.Racer)
				continue;
			// The duration and the two AI tuning values travel packed as the x, y and z of one
			// Vector3.
			item.ChangeState(Racer.States.getHitByPaint, new Vector3(duration, aiSkillInterference, aiImprecisionMultiplier), false);
		}
		SetToVoid();
	}
	protected override void OnItemUse() {
		base.OnItemUse();
		if (owner.isLocalPlayer)
			SoundManager.instance.PlayGlobalOneshot(audio_hitNPC.GetRandomClip(), audio_hitNPC.volume);
		else
			SoundManager.instance.PlayGlobalOneshot(audio_hitPlayer.GetRandomClip(), audio_hitPlayer.volume);
	}
	protected override void OnItemPutIntoHand() {
		base.OnItemPutIntoHand();
		// Shows the first child only while the item is held; it is not hidden again in this class.
		transform.GetChild(0).gameObject.SetActive(true);
	}
}
