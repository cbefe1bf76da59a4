/*
 * Holds the serializable look of a racer, meaning its character type, kart type and color, plus a
 * default setup and a fixed color for each character type.
 */
using UnityEngine;

[System.Serializable]
public class RacerVisualSetup
{
	public RacerTypes racerType;
	public KartTypes kartType;

	public Color racerColor;

	/// <summary>
	/// Each read builds a new instance, so callers can change it without affecting other callers.
	/// </summary>
	public static RacerVisualSetup BaseSetup
	{
		get 
		{
			RacerVisualSetup visualSetup = new RacerVisualSetup();

			visualSetup.kartType = KartTypes.baseKart;
			visualSetup.racerType = RacerTypes.girl;
			visualSetup.racerColor = RacerColor(RacerTypes.girl);

			return visualSetup;
		}
	}

	/// <summary>
	/// Each color is built from an integer code by Toolbox.ToColor, and any type not listed falls
	/// back to black.
	/// </summary>
	public static Color RacerColor(RacerTypes type)
	{
		switch(type)
		{
			case RacerTypes.girl:
				return Toolbox.ToColor(16756992);
			case RacerTypes.boy:
				return Toolbox.ToColor(16721408);
			case RacerTypes.panda:
				return Toolbox.ToColor(63488);
			case RacerTypes.robot:
				return Toolbox.ToColor(16776064);
			case RacerTypes.migo:
				return Toolbox.ToColor(14526704);
			case RacerTypes.princess:
				return Toolbox.ToColor(7858431);
		}

		return Color.black;
	}
}
