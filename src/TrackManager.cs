/*
 * Follows each racer's position along the waypoint path, keeps a list ranked by total progress,
 * counts laps through checkpoints and runs the finish and knock-out rules. Setup starts a
 * per-frame coroutine that maps each racer to a track alpha, advances checkpoints, detects goal
 * crossings and re-sorts. On the server in KO races the same loop drains health from trailing
 * racers. RacerFinishedRace records finish order by race time and hands out ranks. A static
 * instance answers queries for positions, distances, neighbours, respawn points and targeting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrackManager : MonoBehaviour
{
    /// <summary>
    /// In KO races a racer at health 1 that stays last loses all of it in this many seconds,
    /// because each frame takes deltaTime / 30.
    /// </summary>
    private const float secondsUntilDeath = 30f;
    public const float boostPerSecond = 0.25f;

    public static TrackManager instance;
    private float trackLength;

    public int maxPointIterations = 5;
    public float iterationsPerSecond = 15f;
    public int checkpointCount = 4;

    private List<RacerTrackData> racers = new List<RacerTrackData>();
    private Dictionary<Racer, RacerTrackData> racerToData = new Dictionary<Racer, RacerTrackData>();
    /// <summary>
    /// While true, UpdateRacerHealth does nothing. It is cleared by RaceStarted, either at once or
    /// after a grace period.
    /// </summary>
    private bool racerInvincible = true;

    private List<GameObject> fakeGoals = new List<GameObject>();
    private List<RacerTrackData> allFinishedRacer = new List<RacerTrackData>();
    /// <summary>
    /// Seconds between the first non-KO finish and the server finishing every remaining racer.
    /// </summary>
    private static float networkFinishCountdown = 30f;

    public System.Action<RacerTrackData> onRacerKO;

    private float progressPerCheckpoint;
    /// <summary>
    /// The fields from here down are scratch values that are overwritten on each call and hold no
    /// state between racers.
    /// </summary>
    private float _alpha;
    private Vector3 _tangent;

    private AIWaypoint _point1;
    private AIWaypoint _point2;
    /// <summary>
    /// Leader's normalized alpha from the previous health update, used only on single-lap KO
    /// tracks.
    /// </summary>
    private float _lastFrameAlpha;
    private RacerTrackData _data;


    public float TrackLength { get { return trackLength; } }
    public int racerCount
    {
        get { return racers.Count; }
    }

    #region manager flow
    void Awake()
    {
        // Keeps a single instance; a newer manager replaces the older one.
        if (instance != this && instance != null)
        {
            Destroy(instance);
        }
        instance = this;
        racerInvincible = true;
        // The subscription is removed in OnDestroy so that a destroyed manager is not called on
        // the next gameround setup.
        WK_NetworkManager.onClientStartSetupGameround += OnSetupGameround;
    }

    void Start()
    {
        if (RaceManager.instance != null)
        {
            RaceManager.instance.onFinishedCountdown += RaceStarted;
        }
    }

    void OnDestroy()
    {
        WK_NetworkManager.onClientStartSetupGameround -= OnSetupGameround;

        if (RaceManager.instance != null)
        {
            RaceManager.instance.onFinishedCountdown -= RaceStarted;
        }
    }

    public void RaceStarted()
    {
        // Single-lap tracks get no grace period; on longer races KO damage starts 8 seconds after
        // the countdown ends.
        if (RaceManager.instance.raceSetupVO.raceTrack.lapCount == 1)
        {
            racerInvincible = false;
        }
        else
        {
            StartCoroutine(CountdownUntilNoInvinciblility());
        }
    }

    IEnumerator CountdownUntilNoInvinciblility()
    {
        yield return new WaitForSeconds(8f);
        racerInvincible = false;
    }

    void OnSetupGameround()
    {
        //Find finish and start
        GameObject[] goals = GameObject.FindGameObjectsWithTag("finish");
        GameObject startGO = null;
        GameObject goalGO = null;
        // By default an end offset is used only on non-loop tracks. A combiner goal turns it off
        // because start and finish share one object.
        RacerTrackData.useEndOffset = !AIWaypointManager.instance.isLoop;
        foreach (GameObject go in goals)
        {
            Checkpoint.GoalType type = go.GetComponent<Checkpoint>().type;
            // A combiner serves as both start and goal and ends the search. Other start or end
            // objects fill their own slot, and any other type is kept as a fake goal.
            if (type == Checkpoint.GoalType.combiner)
            {
                startGO = go;
                goalGO = go;
                RacerTrackData.useEndOffset = false;

                break;
            }
            else if (type == Checkpoint.GoalType.start)
            {
                startGO = go;
            }
            else if (type == Checkpoint.GoalType.end)
            {
                goalGO = go;
            }
            else
            {
                fakeGoals.Add(go);
            }
        }

        //Following line must be caled, even in lap1 due to the checkpoints 
        if (startGO != null)
            RacerTrackData.startOffset = AIWaypointManager.GetAlphaOnTrackForPoint(startGO.transform.position);
        if (goalGO != null)
            RacerTrackData.endOffset = AIWaypointManager.GetAlphaOnTrackForPoint(goalGO.transform.position);
    }
    #endregion

    /// <summary>
    /// Must run before positions are tracked, since it starts the UpdatePositions loop and sets the
    /// lap limit and track length. With checkpointCount 4, each checkpoint covers 0.25 of the lap.
    /// </summary>
    public void Setup(int lapCount)
    {
        RacerTrackData.maxLaps = lapCount;
        progressPerCheckpoint = 1f / (float)checkpointCount;
        StartCoroutine(UpdatePositions());
        trackLength = AIWaypointManager.PathLength;
    }
   
    #region add/remove Racer
    /// <summary>
    /// The racer is placed in rank order at once. Adding the same racer twice makes Dictionary.Add
    /// throw an ArgumentException.
    /// </summary>
    public void AddRacer(Racer racer)
    {
        progressPerCheckpoint = 1f / (float)checkpointCount;
        RacerTrackData data = new RacerTrackData(racer, progressPerCheckpoint);
        racers.Add(data);
        UpdateRacerData(data);
        SortRacerData();
        racerToData.Add(racer, data);
    }

    /// <summary>
    /// A racer that was never added makes the dictionary lookup throw a KeyNotFoundException.
    /// </summary>
    public void RemoveRacer(Racer racer)
    {
        racers.Remove(racerToData[racer]);
        racerToData.Remove(racer);
    }
    #endregion

   

    #region position Updates
    IEnumerator UpdatePositions()
    {
        // Runs once per frame for as long as the component lives, re-sorting after every racer so
        // the ranking is current before the next racer is processed.
        while (true)
        {
            for (int i = 0; i < racers.Count; i++)
            {
                UpdateRacerData(racers[i]);
                SortRacerData();
            }
            //Update Health for KO-Race
            if (WK_NetworkInfo.isServer && RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.koRace)
            {
                UpdateRacerHealth();
            }
            yield return null;
        }
    }

    /// <summary>
    /// Bubble sort into descending posAlphaAllLaps that restarts from the front after each swap (i
    /// = -1 becomes 0 after the increment). A finished racer is never compared with the one behind
    /// it, so it cannot move down. Each swap shifts the posChangeSinceLastTest counters by one in
    /// opposite directions.
    /// </summary>
    void SortRacerData()
    {
        for (int i = 0; i < racers.Count - 1; i++)
        {
            if (racers[i].finishedRace)
            {
                continue;
            }
            if (racers[i].posAlphaAllLaps < racers[i + 1].posAlphaAllLaps)
            {
                RacerTrackData savedRacer = racers[i];
                racers[i] = racers[i + 1];
                racers[i + 1] = savedRacer;
                racers[i].posChangeSinceLastTest++;
                racers[i + 1].posChangeSinceLastTest--;
                i = -1;
            }
        }
    }

    void UpdateRacerData(RacerTrackData data)
    {
        if (data == null)
        {
            return;
        }

        if (AIWaypointManager.instance == null)
        {
            return;
        }
        //---
        //racer position on the track.
        //---
        _alpha = AIWaypointManager.instance.GetAlphaOnTrackForPoint(data.racer.Position, out _point1, out _point2);
        data.posAlpha = _alpha;
        data.nearestPoint = _point1.tr.position;
        // Respawn data and lap progress change only while the racer is grounded or on autopilot,
        // so jumps do not move the recover point or count checkpoints.
        if (!data.racer.IsInAir || data.racer.isInAutopilot)
        {
            if(_point1.otherRespawnTarget == null)
            {
                data.recoverPoint = _point1.tr.position;
            }
            else
            {
                data.recoverPoint = _point1.otherRespawnTarget.tr.position;
            }

            _tangent = (_point2.tr.position - _point1.tr.position);
            _tangent.y = 0f;
            _tangent.Normalize();
            data.tangent = _tangent;

        
            //---
            //check if racer passed Goal
            //---
            if (data.posAlphaNormalized > data.currentCheckpointProgress + progressPerCheckpoint 
                && data.posAlphaNormalized < data.currentCheckpointProgress + progressPerCheckpoint * 2f)
            {
                data.currentCheckpointProgress += progressPerCheckpoint;
            }

            if (data.racer == null)
            {
                return;
            }

            //beim Update kann er nach hinten gehen
            if (data.posAlphaNormalized < progressPerCheckpoint
                && data.currentCheckpointProgress > 1f - (progressPerCheckpoint * 2)
                && data.currentCheckpointProgress > 1f - (progressPerCheckpoint * 2))
            {
                RacerPassedGoal(data.racer);
            }

	    // On non-loop tracks, reaching the very end of the path with the last checkpoint reached
	    // also counts as passing the goal.
	    if (!AIWaypointManager.instance.isLoop 
		    && data.posAlphaNormalized >= 0.9999f 
		    && data.currentCheckpointProgress > 1f - (progressPerCheckpoint * 2))
            {
                RacerPassedGoal(data.racer);
            }
        }
    }
    #endregion

    #region KO

    /// <summary>
    /// Racers are ranked leader first, so walking backwards from the end marks the rearmost
    /// unfinished racer as last and every other racer as not last.
    /// </summary>
    void UpdateRacerHealth()
    {
        if (racerInvincible)
        {
            return;
        }
        bool foundFirst = false;
        for(int i = racers.Count - 1; i >= 0; i--) 
        {
            if (!racers[i].finishedRace)
            {
                if (foundFirst) racers[i].racer.NotLastPlayerInKORace();
                else
                {
                    racers[i].racer.LastPlayerInKORace();
                    foundFirst = true;
                }
            }
            else
            {
                racers[i].racer.NotLastPlayerInKORace();
            }
        }
        
        // Index 0 is left out, so when every racer except the leader has finished, the race ends
        // with all racers placed.
        for(int i = racers.Count - 1; i > 0; i--) //last racers health
        {
            if (!racers[i].finishedRace) //not finished
            {
                UpdateHealthForRacer();
                return;
            }
        }
        LetAllRacersWinInCurrentOrder(); //affektive end of the race - all racers except 1 are finished
    }

    void UpdateHealthForRacer()
    {
        float damage = Time.deltaTime / secondsUntilDeath;
        //Single lap tracks!!
        if (RaceManager.instance.raceSetupVO.raceTrack.lapCount == 1)
        {
            // On single-lap tracks the damage follows the leader's progress: the share of the
            // remaining distance covered since the last frame, times the summed health of the
            // unfinished trailing racers. From 0.5 to 0.6, damage is 0.1 / 0.5 = 20% of that sum.
            float sumHealth = 0;
            for (int i = 1; i < racers.Count; i++)
            {
                sumHealth += racers[i].finishedRace ? 0f : Mathf.Clamp01(racers[i].racer.player.Health);
            }
            RacerTrackData data = racers[0];
            float toDist = 1 - _lastFrameAlpha;
            float travelDist = data.posAlphaNormalized - _lastFrameAlpha;
            damage = (travelDist / toDist) * sumHealth;
            _lastFrameAlpha = data.posAlphaNormalized;
        }

        // Damage starts at the rearmost unfinished racer. Whatever that racer could not absorb
        // carries on to the next one up, until nothing is left.
        for (int i = racers.Count - 1; i > 0; i--)//last racers health
        {
            if (!racers[i].finishedRace) //not finished
            {
                damage = DoDamage(racers[i], damage);
                if (damage <= 0) break;
            }
        }
    }

    /// <summary>
    /// Returns the damage beyond the racer's health. At health 0.3 a hit of 0.5 leaves -0.2 health,
    /// knocks the racer out and returns 0.2 for the next racer.
    /// </summary>
    float DoDamage(RacerTrackData data, float dmg)
    {
        float rest = dmg - data.racer.player.Health;
        data.racer.player.Health -= dmg;
        if (data.racer.player.Health <= 0f)
        {
            FinishedRace(data);
            if (onRacerKO != null)
            {
                onRacerKO(data);
            }
        }
        return rest;
    }
    #endregion

    //---
    //When racer passes the goal (on track)
    //---
    public void RacerPassedGoal(Racer racer)
    {
        if (!racerToData.ContainsKey(racer))
        {
            return;
        }
        RacerTrackData data = racerToData[racer];

        racer.FinishedRound();
        //---
        //get the checkpoint
        //---
        data.currentCheckpointProgress = 0f;
        data.lap += 1;

        //---
        //finish racer
        //---
        racer.CrossFinishLine(data.lap);

        //Different Finish conditions for different gamemodes
        if (RaceManager.instance.raceSetupVO.gameMode != RaceSetupVO.GameMode.koRace)
        {
	        // Tutorial races never finish through laps. Other non-KO races finish once lap goes
	        // past maxLaps.
	        if (RaceManager.instance.raceSetupVO.isTutorialGame)
	        {
		        return;
	        }
            if (!data.finishedRace && data.lap > RacerTrackData.maxLaps)
            {
                FinishedRace(data);
            }
        }
        else if (AIWaypointManager.instance.isLoop)
        {
            if (!data.finishedRace)
            {
                // In KO races on loop tracks, each lap restores 10% of the missing health, so 0.4
                // becomes 0.46.
                data.racer.player.Health += (1f - data.racer.player.Health) * 0.1f;
            }
        }
    }

    private void FinishedRace(RacerTrackData data)
    {
        // Outside KO races only the racer whose isOwner is set reports its own finish. In KO races
        // every knocked-out racer is reported here.
        if (RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.koRace || data.racer.isOwner)
        {
            data.racer.player.FinishRace(RaceManager.instance.RaceTime);
        }
    }

    //---
    //Called by racer to ensure only one finish call per racer
    //---
    public void RacerFinishedRace(Racer racer, float time)
    {
        RacerTrackData data = racerToData[racer];
        // The finishedRace flag makes repeated calls for the same racer do nothing.
        if (data.finishedRace)
            return;

        data.finishedRace = true;

        // Inserts the racer before the first stored racer with a later race time, or appends it at
        // the end, keeping the list in finish order. On an empty list the loop does not run, and
        // the block below adds the racer and starts the finish countdown.
        for (int i = 0; i < allFinishedRacer.Count; i++)
        {
            if (allFinishedRacer[i].racer.player.RaceTime > time)
            {
                allFinishedRacer.Insert(i, data);
                break;
            }

            if (i == allFinishedRacer.Count - 1)
            {
                allFinishedRacer.Add(data);
                break;
            }  
        }
        
        if (allFinishedRacer.Count == 0)
        {
            StartCoroutine(FinishCountDownCo());
            allFinishedRacer.Add(data);
        }

        // Non-KO ranks follow finish order from 1. In KO races ranks count down from 6, so the
        // first entry gets 6 and the second 5.
        for (int i = 1; i <= allFinishedRacer.Count; i++)
        {
            int pos = -1;
            if (RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.koRace)
            {
                pos = 7 - i;
            }
            else
            {
                pos = i;
            }
            allFinishedRacer[i - 1].racer.player.UpdateRank(pos);
        }
    }
    
    /// <summary>
    /// Returns the live ranked list, not a copy, so changes made by the caller alter the ranking.
    /// </summary>
    public List<RacerTrackData> GetPosAlphaAllLaps()
    {
        return racers;
    }

	//Get information for respawn an racers
    public Vector3 GetRecoverPosition(Racer racer)
    {
        _data = racerToData[racer];
        return _data.recoverPoint;
    }

    public Vector3 GetRecoverTangent(Racer racer)
    {
        _data = racerToData[racer];
        return _data.tangent;
    }

	//---
    //returns the position of the target racer
	//---
    public int GetRacerPos(Racer racer)
    {
        // Positions start at 1; a racer that is not in the list gives 0.
        int pos = 0;
        for (int i = 0; i < racers.Count; i++)
        {
            if (racers[i].racer == racer)
            {
                pos = i + 1;
                break;
            }
        }
        return pos;
    }

    public Racer GetRacerInfront(Vector3 ownPos)
    {
        return GetRacerInfront(AIWaypointManager.GetAlphaOnTrackForPoint(ownPos));
    }

    //---
    //get racer infront of racer
    //---
    public Racer GetRacerInfront(Racer racer)
    {
        return GetRacerInfront(racerToData[racer].posAlpha);
    }

    public float GetRacerAlphaOnMap(Racer racer)
    {
        return racerToData[racer].posAlpha;
    }

    /// <summary>
    /// Picks the racer with the smallest alpha that is still greater than alphaOnMap. When nobody
    /// is ahead, it searches again from 0, which wraps to the racer nearest the start line. The
    /// recursion with 0 cannot repeat because of the alphaOnMap &gt; 0 guard.
    /// </summary>
    public Racer GetRacerInfront(float alphaOnMap)
    {
        Racer result = null;
        float bestAlpha = 1.1f;
        foreach (RacerTrackData data in racers)
        {
            if (data.posAlpha > alphaOnMap && data.posAlpha < bestAlpha)
            {
                result = data.racer;
                bestAlpha = data.posAlpha;
            }
        }
        if (result == null && alphaOnMap > 0f)
            return GetRacerInfront(0f);

        return result;
    }

    public Racer GetRacerBehind(Vector3 ownPos)
    {
        return GetRacerBehind(AIWaypointManager.GetAlphaOnTrackForPoint(ownPos));
    }

    //---
    //get racer behind
    //---
    public Racer GetRacerBehind(Racer racer)
    {
        return GetRacerBehind(racerToData[racer].posAlpha);
    }

    /// <summary>
    /// Picks the racer with the largest alpha below alphaOnMap. When nobody is behind, it searches
    /// again below 1, which wraps to the racer furthest along the lap.
    /// </summary>
    public Racer GetRacerBehind(float alphaOnMap)
    {
        Racer result = null;
        float bestAlpha = -0.1f;
        foreach (RacerTrackData data in racers)
        {
            if (data.posAlpha < alphaOnMap && data.posAlpha > bestAlpha)
            {
                result = data.racer;
                bestAlpha = data.posAlpha;
            }
        }
        if (result == null)
            return GetRacerBehind(1f);
        else
            return result;
    }
    #region specific Racer Calls
    /// <summary>
    /// Out-of-range positions are clamped to 1..racerCount, and the list is re-sorted first so the
    /// answer matches current progress.
    /// </summary>
    public Racer GetRacerByPosition(int position)
    {
        if (position <= 0) position = 1;
        if (position > racers.Count) position = racers.Count;
        SortRacerData();
        return racers[position - 1].racer;
    }
    public Racer GetLastRacer()
    {
        return GetRacerByPosition(racers.Count);
    }
    #endregion

    #region Distances to specific Racer
    /// <summary>
    /// The leader gets -1 instead of a distance. In GetDistanceToPreviousRacer, the last racer also
    /// gets -1.
    /// </summary>
    public float GetDistanceToFirstRacer(Racer racer)
    {
        int pos = GetRacerPos(racer);
        if (pos == 1)
            return -1;
        return GetDistanceBetweenRacers(racer, GetRacerByPosition(1));
    }

    public float GetDistanceToNextRacer(Racer racer)
    {
        int pos = GetRacerPos(racer);
        if (pos == 1)
            return -1;
        return GetDistanceBetweenRacers(racer, GetRacerByPosition(pos - 1));
    }

    public float GetDistanceToPreviousRacer(Racer racer)
    {
        int pos = GetRacerPos(racer);
        if (pos == racerCount)
            return -1;
        return GetDistanceBetweenRacers(GetRacerByPosition(pos + 1), racer);
    }

    /// <summary>
    /// Measures forward from one to two and wraps past the line when needed. With alphas 0.9 and
    /// 0.1, the gap is 1.1 - 0.9 = 0.2 of the track length.
    /// </summary>
    public float GetDistanceBetweenRacers(Racer one, Racer two)
    {
        float a1 = racerToData[one].posAlpha;
        float a2 = racerToData[two].posAlpha;
        if (a2 < a1) a2++;
        float ad = a2 - a1;
        return trackLength * ad;
    }
    #endregion

    public int GetRacerLapCount(Racer racer)
    {
        return racerToData[racer].lap;
    }

    public bool IsRacerInfront(Racer first, Racer second)
    {
        return racerToData[first].posAlphaAllLaps > racerToData[second].posAlphaAllLaps;
    }

    public float GetCompleteDistance(Racer racer)
    {
        // Adds the fraction of the current lap to lap - 1 whole laps.
        return trackLength * racerToData[racer].posAlphaNormalized + trackLength * (racerToData[racer].lap - 1);
    }

    public Racer GetLastPlayercontrolledRacer()
    {
        // Starts from the leader and keeps any player-controlled racer that is not ahead of the
        // current pick; ties go to the later entry. It returns null if the final pick is not
        // player-controlled.
        RacerTrackData last = racers[0];
        foreach (RacerTrackData data in racers)
        {
            if (data.posAlphaAllLaps <= last.posAlphaAllLaps && data.racer.player.isPlayerControlled)
            {
                last = data;
            }
        }
        if (last.racer.player.isPlayerControlled)
        {
            return last.racer;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Reads the flag on the Racer itself, not the tracking data. An empty race returns true.
    /// </summary>
    public bool HasEveryLocalPlayerFinished()
    {
        foreach (RacerTrackData data in racers)
        {
            if (data.racer.player.isLocalPlayer && !data.racer.finishedRace)
            {
                return false;
            }
        }
        return true;
    }

    public float GetCompleteDistanceForLastPlayercontrolledRacer()
    {
        return GetCompleteDistance(GetLastPlayercontrolledRacer());
    }
    
    /// <summary>
    /// Walks forward through the racers ahead of previous until a candidate qualifies. A candidate
    /// is skipped when it is closer than 0.5, lies more than 80 degrees off the user's velocity, or
    /// the ray toward it hits nothing. The search stops with null when it goes past reach or comes
    /// back to the user.
    /// </summary>
    public Racer FindTarget(Racer user, Racer previous, float reach, float placingDistance)
    {
        Racer curTarget = GetRacerInfront(previous);
        if (curTarget == user) return null;

        float distToNext = GetDistanceBetweenRacers(user, curTarget);
        //too close
        if(distToNext < 0.5f)
        {
            return FindTarget(user, curTarget, reach, placingDistance);
        }
        //Too far away
        if (distToNext > reach)
            return null;
        float angle = Vector3.Angle(user.velocity, curTarget.Position - user.Position);
        if (angle > 80f)
        {
            return FindTarget(user, curTarget, reach, placingDistance);
        }
        
        Vector3 raySource = user.Position + Vector3.up;
        if (!Physics.Raycast(raySource, (curTarget.Position + Vector3.up) - raySource))
        {
            return FindTarget(user, curTarget, reach, placingDistance);
        }
        
        return curTarget;
    }

    public Vector3 GetPositionInfrontOfRacer(Racer user, Racer targetRacer, float reach, float placingDistance)
    {
        // Without a target, the point lies reach units ahead along the user's flat forward
        // direction. With a target, it is offset by placingDistance along a direction turned 30%
        // from the target's velocity toward the track tangent.
        Vector3 point = Vector3.zero;
        if (targetRacer == null)
        {
            point = user.Tr.forward;
            point.y = 0f;
            point.Normalize();
            point *= reach;
            point += user.Position;
        }
        else
        {
            point = targetRacer.Position;
            Vector3 targetForward = targetRacer.velocity;
            targetForward.y = 0;
            targetForward.Normalize();
            Vector3 targetTangent = GetRecoverTangent(targetRacer);
            targetTangent.y = 0;
            targetTangent.Normalize();
            Vector3 perpendicular = Vector3.Slerp(targetForward, targetTangent, 0.3f);
            perpendicular.y = 0;
            perpendicular.Normalize();
            point += perpendicular * placingDistance;
        }

        RaycastHit hit;
        // Snaps the point onto the road by casting down 60 units from 30 above it; if nothing on
        // the road layer is hit, the point is kept as computed.
        if (Physics.Raycast(point + Vector3.up * 30f, Vector3.down, out hit, 60f, (int)Toolbox.RoadLayer))
        {
            point = hit.point;
        }

        return point;
    }

    public void LetAllRacersWinInCurrentOrder()
    {
        float timeStamp = RaceManager.instance.RaceTime;
        // In KO races the unfinished racer with the lowest health is picked on each pass and
        // finished with a timestamp 1 to 2 seconds after the previous one. The loop runs once for
        // each racer that has not finished.
        if (RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.koRace)
        {
            int racersLeft = racers.Count - allFinishedRacer.Count;
            for (int j = 0; j < racersLeft; j++)
            {
                float bestHealth = 2f;
                Racer bestRacer = null;
                for (int i = racers.Count - 1; i >= 0; i--)
                {
                    if (racers[i].finishedRace) continue;
                    if (racers[i].racer.player.Health < bestHealth)
                    {
                        bestRacer = racers[i].racer;
                        bestHealth = bestRacer.player.Health;
                    }
                }
                timeStamp += UnityEngine.Random.Range(1f, 2f);
                bestRacer.player.FinishRace(timeStamp);
            }
        }
        else
        {
            // Walks ranks from first to last and gives each unfinished racer an increasing
            // timestamp, so the finish order matches the current race order.
            for (int i = 0; i < racerToData.Count; i++)
            {
                Racer racer = GetRacerByPosition(i + 1);
                if (!racerToData[racer].finishedRace)
                {
                    timeStamp += UnityEngine.Random.Range(1f, 2f);
                    racer.player.FinishRace(timeStamp);
                }
            }
        }
    }

    /// <summary>
    /// Started by the first finish in RacerFinishedRace. After the countdown, only the server
    /// finishes the stragglers; KO races skip this entirely.
    /// </summary>
    public IEnumerator FinishCountDownCo()
    {
        if (RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.koRace)
            yield break;
        yield return new WaitForSeconds(networkFinishCountdown);
        if (WK_NetworkInfo.isServer)
        {
            LetAllRacersWinInCurrentOrder();
        }
    }

    #region Get Racer with stats
    /// <summary>
    /// Only health above 0 qualifies, so null is returned when no other racer has positive health.
    /// Finished racers are not skipped here.
    /// </summary>
    public Racer GetRacerWithMostHealth(Racer excludeRacer = null)
    {
        Racer result = null;
        float health = 0f;
        foreach (RacerTrackData data in racers)
        {
            if (data.racer == excludeRacer) continue;
            if (data.racer.player.Health > health)
            {
                result = data.racer;
                health = data.racer.player.Health;
            }
        }
        return result;
    }

    public Racer GetRacerWithLeastHealth(Racer excludeRacer = null)
    {
        Racer result = null;
        // Starting at 2 lets any unfinished racer with health below 2 qualify; finished racers and
        // excludeRacer are skipped.
        float health = 2f;
        foreach (RacerTrackData data in racers)
        {
            if (data.finishedRace) continue;
            if (data.racer == excludeRacer) continue;
            if (data.racer.player.Health < health)
            {
                result = data.racer;
                health = data.racer.player.Health;
            }
        }
        return result;
    }
    #endregion

    private void OnApplicationFocus(bool focusStatus)
    {
        // The projector manager is reset only when the application regains focus, not when it
        // loses it.
        if (focusStatus)
        {
            GlobalProjectorManager.Get().Reset();
        }
    }
}
