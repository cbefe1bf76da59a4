/*
 * Names race sound cues, from pre-start voice-overs to pickups and the finish applause.
 */
namespace Sounds
{
	public enum RaceSounds
	{
		/// <summary>
		/// Baboo and Claire each get four numbered pre-start voice-overs, holding values 0–3 and
		/// 4–7.
		/// </summary>
		voiceOverBeforeStart_Baboo_01,
		voiceOverBeforeStart_Baboo_02,
		voiceOverBeforeStart_Baboo_03,
		voiceOverBeforeStart_Baboo_04,
		voiceOverBeforeStart_Claire_01,
		voiceOverBeforeStart_Claire_02,
		voiceOverBeforeStart_Claire_03,
		voiceOverBeforeStart_Claire_04,
		voiceOverLastRound,
		voiceOverKO,
		cameraMoveBeforeStart,
		raceStarted,
		raceEnded,
		pickupCollected,
		coinCollected,
		raceFinishedApplause
	}
	
}
