/*
 * Keeps progress per race speed as lists of CupData, creating the speed entry and the cup on first
 * lookup so a cup is always returned.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GlobalRaceData
{
	private Dictionary<RaceSpeed, List<CupData>> raceByCup = new Dictionary<RaceSpeed, List<CupData>>();

	public CupData CupBySpeedAndID(RaceSpeed speed, int cupID)
	{
		if (!raceByCup.ContainsKey(speed)) raceByCup.Add(speed, new List<CupData>());
		
		foreach (CupData cup in raceByCup[speed])
		{
			if (cup.CupID == cupID) return cup;
		}
		
		CupData newCup = new CupData(cupID);
		raceByCup[speed].Add(newCup);
		return newCup;
	}
	
	public bool RemoveTrack(RaceSpeed speed, int trackID)
	{
		if (!raceByCup.ContainsKey(speed)) return false;
		
		foreach (CupData cup in raceByCup[speed])
		{
			// Stops at the first cup that held the track, so only one cup loses it.
			if (cup.RemoveTrack(trackID)) return true;
		}
		return false;
	}
}
