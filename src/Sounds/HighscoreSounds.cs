/*
 * Names the highscore sound cues for bars, number counts, awards and category bars.
 */
namespace Sounds
{
	public enum HighscoreSounds
	{
		barFull,
		barCount,
		barFinished,
		numberCount,
		numberEnd,
		award,
		categoryBarCount,
		categoryBarFull,
	
	
	}
}
