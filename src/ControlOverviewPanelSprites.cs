/*
 * Pairs each control action's sprite array with its explanation text, one pair per action.
 */
using UnityEngine;

/// <summary>
/// Lets Unity serialize and show these fields when the class is a field of a component.
/// </summary>
[System.Serializable]
public class ControlOverviewPanelSprites {
	public Sprite[] SteerSprites;
	public string SteerExplanation;
	public Sprite[] DriftSprites;
	public string DriftExplanation;
	public Sprite[] CounterSteerSprites;
	public string CounterSteerExplanation;
	public Sprite[] UseSprites;
	public string UseExplanation;
	public Sprite[] UseBoostSprites;
	public string UseBoostExplanation;
	public Sprite[] BackwardsSprites;
	public string BackwardsExplanation;
}
