/*
 * Names the menu sound cues; NoSound is pinned at 99, outside the implicit range 0 to 11.
 */
namespace Sounds
{
	public enum MenuSounds
	{
		click,
		move,
		back,
		block,
		select,
		start,
		pause,
		racerSelect,
		alertSuccess,
		alertError,
		alertAchieved,
		alertGeneral,
		
		NoSound = 99
	}
}
