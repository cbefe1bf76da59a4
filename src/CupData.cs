using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class CupData
{
	public enum Trophy
	{
		/// <summary>
		/// Values equal the finishing place, which SetTrophy casts directly.
		/// </summary>
		NoTrophy = 0,
		Gold = 1,
		Silver = 2,
		Bronce = 3,
	}
	
	private int _cupID;
	public int CupID { get { return _cupID; } }
	
	public CupData(int cupID)
	{
		_cupID = cupID;
	}
	
	List<TrackData> trackList = new List<TrackData>();
	/// <summary>
	/// Never returns null. A missing track is created and kept, so lookups grow the list.
	/// </summary>
	public TrackData TrackByID(int trackID)
	{
		foreach (TrackData track in trackList)
		{
			if (track.TrackID == trackID) return track;
		}
		
		TrackData newTrack = new TrackData(trackID);
		trackList.Add(newTrack);
		return newTrack;
	}

	private Trophy trophy = Trophy.NoTrophy;
	public Trophy WonTrophy { get { return trophy; } }
	
	// placeAfterCup is index of rank thats been won
	public void SetTrophy(int placeAfterCup)
	{
		// For a cup with no trophy, places past 3 leave it unchanged.
		if (placeAfterCup > (trophy == Trophy.NoTrophy ? 3 : (int) trophy - 1)) return; // there's already a better trophy in this cup, cannot overwrite it!
		placeAfterCup = Mathf.Clamp(placeAfterCup, 1, 3);
		trophy = (Trophy) placeAfterCup;
	}
	
	private int collectedStars = 0;
	
	// returns whether stars is a new record
	public bool SetStars(int stars)
	{
		if (stars > collectedStars)
		{
			collectedStars = stars;
			return true;
		}
		else return false;
	}
	
	private int collectedPoints = 0;
	
	// returns whether points is a new record
	public bool SetPoints(int points)
	{
		if (points > collectedPoints)
		{
			collectedPoints = points;
			return true;
		}
		else return false;
	}
	
	public bool RemoveTrack(int trackID)
	{
		for (int i = 0; i < trackList.Count; i++)
		{
			if (trackList[i].TrackID == trackID)
			{
				// Only the first track with that ID is removed.
				return trackList.Remove(trackList[i]);
			}
		}
		return false;
	}
}
