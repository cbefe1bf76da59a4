/*
 * Names the music tracks: start scene, main menu, two levels and race finish.
 */
namespace Sounds
{
	public enum Music
	{
		startScene,
		mainMenu,
		claireLevel,
		babooLevel,
		raceFinished
	}
	
}
