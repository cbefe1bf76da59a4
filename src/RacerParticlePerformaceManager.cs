/*
 * Decides whether a racer's particle effect should spawn, from the particle quality tier and
 * whether the racer belongs to the player.
 */
using UnityEngine;

public class RacerParticlePerformaceManager : MonoBehaviour
{
	public enum SpawnSetup{
		never,
		onlyOnPlayer,
		onlyOnEnemies,
		allways,
	}

	[SerializeField]
	SpawnSetup onSlowDevice;
	[SerializeField]
	SpawnSetup onMediumDevice = SpawnSetup.allways;
	[SerializeField]
	SpawnSetup onFastDevice = SpawnSetup.allways;

	/// <summary>
	/// Unknown tiers fall back to never. The slow tier defaults to never, the first member; e.g.
	/// onlyOnEnemies returns false for the player and true for everyone else.
	/// </summary>
	public bool shouldSpawn(bool isPlayer){
		SpawnSetup setup = SpawnSetup.never;
		switch(GraphicsSetup.instance.ParticleEffects){
		case GraphicsSetup.QualitySetting.low:
			setup = onSlowDevice;
			break;
		case GraphicsSetup.QualitySetting.medium:
			setup = onMediumDevice;
			break;
		case GraphicsSetup.QualitySetting.high:
			setup = onFastDevice;
			break;
		}
		if(setup == SpawnSetup.never) return false;
		if(setup == SpawnSetup.allways) return true; // both
		if(setup == SpawnSetup.onlyOnEnemies && !isPlayer) return true;
		if(setup == SpawnSetup.onlyOnPlayer && isPlayer) return true;
		
		return false;
	}
}
