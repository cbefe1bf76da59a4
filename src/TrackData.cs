using UnityEngine;

[System.Serializable]
public class TrackData
{
	private int _trackID;
	public int TrackID { get { return _trackID; } }
	
	private float _bestTime;
	public float BestTime
	{
		get { return _allTimeBests[0]; }
	}
	
	/// <summary>
	/// Ten ranked times, fastest first. -1 marks an empty rank.
	/// </summary>
	float[] _allTimeBests = new float[] {-1,-1,-1,-1,-1,-1,-1,-1,-1,-1};
	public float[] AllTimeBests
	{
		get { return _allTimeBests; }
	}
	
	private int _bestScore = 0;
	public int BestScore
	{
		get { return _bestScore; }
	}
	
	public int highestStarCount = 0;
	
	public int allTimeCollectedStars = 0;

	public TrackData(int trackID)
	{
		_trackID = trackID;
	}
	
	public bool SetNewTime(float time)
	{
		bool didBeatRecord = false;
		for (int i = 0; i < _allTimeBests.Length; i++)
		{
			if (time < _allTimeBests[i] || _allTimeBests[i] <= 0) // if time is better than time at rank i or time at rank i is invalid
			{
				// move values so that time fills in at rank i
				for (int j = _allTimeBests.Length - 1; j > i; j--)
				{
					// Shifting from the end drops the slowest time. Example: [50, 60, -1, ...]
					// plus 55 gives [50, 55, 60, -1, ...].
					float temp = _allTimeBests[j-1];
					_allTimeBests[j] = temp;
				}
				_allTimeBests[i] = time;
				
				// update best time if necessary
				if (i == 0)
				{
					_bestTime = time;
					didBeatRecord = true;
					Debug.Log("Top time has been beaten");
				}
				
				break;
			}
		}
		return didBeatRecord;
	}
	
	public bool SetNewScore(int score)
	{
		// A best of 0 counts as unset, so the first score always replaces it.
		if (_bestScore == 0 || _bestScore < score)
		{
			_bestScore = score;
			return true;
		}
		
		return false;
	}
	
	public bool SetStars(int stars)
	{
		if (stars > highestStarCount)
		{
			highestStarCount = stars;
			return true;
		}
		else return false;
	}
}
