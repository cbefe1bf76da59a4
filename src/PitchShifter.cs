/*
 * Gives the audio source a random pitch within pitchRange once, at start.
 */
using PigeonCoopToolkit.Utillities;
using UnityEngine;

public class PitchShifter : MonoBehaviour {
	public Range pitchRange;
	public AudioSource src;
	void Start () {
		src.pitch = Random.Range (pitchRange.Min, pitchRange.Max);
	}
}
