/*
 * Collects per-race statistics for one racer by subscribing to its events and to the player
 * vehicle's wall-bounce event. It turns these statistics into score-menu data and award inputs
 * when the race ends. CreateNew or Reset wires up the handlers through Setup. The counters rise as
 * events fire, and a drift is measured from its start to the first event that ends it. When the
 * race finishes, the handlers are removed first, the counters are copied into the supplied
 * CategoryData, and an AwardCheckValues record is built and stored on
 * RaceManager.instance.awardValues.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataCollector
{
    /// <summary>
    /// This is the only way to get an instance, since the constructor is private; the returned
    /// collector is already subscribed.
    /// </summary>
    public static DataCollector CreateNew(Racer racer, RaceSetupVO race_vo, WK_ScoreMenu.CategoryData categoriesData)
    {
        DataCollector dataCollector = new DataCollector();
        DataCollector.Setup(dataCollector, racer, race_vo, categoriesData);
        return dataCollector;
    }

    private DataCollector() { }

    private static void Setup(DataCollector collector, Racer racer, RaceSetupVO race_vo, WK_ScoreMenu.CategoryData categoriesData)
    {
        collector.categoriesData = categoriesData;
        collector.raceSetupVO = race_vo;
        collector.racer = racer;
        // The vehicle comes from the static Racer.playerVehicle, not from the racer argument.
        collector.vehicle = Racer.playerVehicle;
        collector.Subscribe();
    }

    /// <summary>
    /// Unsubscribes from the previous racer before clearing the counters, so its events stop
    /// counting, then rebinds through Setup. Clear empties the same list object that an earlier
    /// RaceFinishedValues handed to categoriesData and the award values.
    /// </summary>
    public void Reset(Racer racer, RaceSetupVO race_vo, WK_ScoreMenu.CategoryData categoriesData)
    {
        this.Usubscribe();
        this.totalenemiesHit = 0;
        this.collectedEnergy = 0;
        this.lastDrivenDistance = 0;
        this.itemUsageCount = 0; 
        this.rekuperationBoostCount = 0;
        this.fillLevelAfterRekuperationBoost.Clear();
        this.longestDrift = 0f;
        this.recordingDrift = false;
        DataCollector.Setup(this, racer, race_vo, categoriesData);
    }

    /// <summary>
    /// Drift end, moving backwards, recovery and wall bounce all route to CalculateDrift, so any of
    /// them closes an open drift.
    /// </summary>
    private void Subscribe()
    {
        this.racer.onDriftStarted += new Action(GetDriftStartDrivenDistance);
        this.racer.onDriftEnded += new Action(CalculateDrift);
        this.racer.onMovingBackwards += new Action(CalculateDrift);
        this.racer.OnRecover += new Racer.OnRecoverCallback(CalculateDrift);
        this.racer.onCoinCollected += new Action(CoinCollected);
        this.racer.onRaceFinished += new Action(RaceFinishedValues);
        this.racer.onEnemyHit += new Action(CountEnemyHits);
        this.racer.onItemUsed += new Action(CountItemUsage);
        this.racer.onUseRekuperationBoost += new Action(CountRekuperationBoost);
        this.vehicle.onWallBounce += new Action(CalculateDrift);
    }

    /// <summary>
    /// Removal uses newly built delegates. A delegate with the same target and method compares
    /// equal, so this detaches the handlers added in Subscribe. Racer and vehicle are checked
    /// separately, so a missing vehicle does not stop the racer handlers from being removed.
    /// </summary>
    private void Usubscribe()
    {
        if (racer != null)
        {
            this.racer.onDriftStarted -= new Action(GetDriftStartDrivenDistance);
            this.racer.onDriftEnded -= new Action(CalculateDrift);
            this.racer.onMovingBackwards -= new Action(CalculateDrift);
            this.racer.OnRecover -= new Racer.OnRecoverCallback(CalculateDrift);
            this.racer.onCoinCollected -= new Action(CoinCollected);
            this.racer.onRaceFinished -= new Action(RaceFinishedValues);
            this.racer.onEnemyHit -= new Action(CountEnemyHits);
            this.racer.onItemUsed -= new Action(CountItemUsage);
            this.racer.onUseRekuperationBoost -= new Action(CountRekuperationBoost);
        }
        if (this.vehicle != null)
        {
            this.vehicle.onWallBounce -= new Action(CalculateDrift);
        }
    }

    private void GetDriftStartDrivenDistance()
    {
        this.recordingDrift = true;
        this.lastDrivenDistance = this.racer.DistanceSinceRaceStart;
    }

    /// <summary>
    /// Only the first ending event after a drift start is measured; clearing recordingDrift makes
    /// later events return early. Example: a drift started at 120 and ended at 185 gives 65, which
    /// is kept if it beats the longest so far.
    /// </summary>
    private void CalculateDrift()
    {
        if (!this.recordingDrift)
        {
            return;
        }
        this.recordingDrift = false;
        float distance = this.racer.DistanceSinceRaceStart - this.lastDrivenDistance;
        if (distance > this.longestDrift)
        {
            this.longestDrift = distance;
        }
    }

    private void CoinCollected()
    {
        this.collectedEnergy++;
    }

    private void CountEnemyHits()
    {
        this.totalenemiesHit++;
    }

    private void CountItemUsage()
    {
        this.itemUsageCount++;
    }

    /// <summary>
    /// Records the boost loading at each use; this list later becomes the fill-level input for
    /// BatteryTiger.
    /// </summary>
    private void CountRekuperationBoost()
    {
        this.rekuperationBoostCount++;
        this.fillLevelAfterRekuperationBoost.Add(this.racer.CurrentBoostLoading);
    }

    private void RaceFinishedValues()
    {
        // Handlers are removed first, so no later event can change the values being copied.
        this.Usubscribe();
        this.categoriesData.racer = this.racer;
        int placeForReferenceTime = this.raceSetupVO.raceTrack.GetPlaceForReferenceTime(RaceManager.instance.RaceTime, RaceManager.instance.raceSetupVO.raceSpeed);
        // Place -1 logs none, 1 logs best, 2 logs second, and any other value logs third.
        Debug.Log("You've beaten " + ((placeForReferenceTime != -1) ? ((placeForReferenceTime != 1) ? ((placeForReferenceTime != 2) ? "third" : "second") : "best") : "none") + " time");
        this.categoriesData.toppedTimePlace = placeForReferenceTime;
        this.categoriesData.hitEnemies = this.totalenemiesHit;
        this.categoriesData.collectedEnergy = this.collectedEnergy;
        this.categoriesData.restEnergy = this.racer.CurrentBoostLoading;
        this.categoriesData.speed = this.raceSetupVO.raceSpeed;
        this.categoriesData.itemUsageCount = this.itemUsageCount;
        this.categoriesData.rekuperationBoostCount = this.rekuperationBoostCount;
        this.categoriesData.fillLevelAfterRekuperationBoost = this.fillLevelAfterRekuperationBoost;
        // Truncated toward zero, so a drift of 65.9 is stored as 65.
        this.categoriesData.longestDrift = (int)this.longestDrift;

        // Award inputs are read back from categoriesData, so they match what the score menu shows.
        AwardLayer.AwardCheckValues values = new AwardLayer.AwardCheckValues();
        values.enemyRacerHitCount = this.categoriesData.hitEnemies;
        values.itemsUsed = this.categoriesData.itemUsageCount;
        values.usedRekuperationBoost = this.categoriesData.rekuperationBoostCount;
        // Offline races report 0 players; online, only player-controlled entries in
        // WK_NetworkInfo.AllPlayers are counted.
        if (WK_NetworkInfo.isNetworkGame)
        {
            int controlledPlayers = 0;
            foreach (WK_NetworkPlayer networkPlayer in WK_NetworkInfo.AllPlayers)
            {
                if(networkPlayer.isPlayerControlled)
                {
                    controlledPlayers++;
                }
            }
            values.networkPlayers = controlledPlayers;
        }
        else
        {
            values.networkPlayers = 0;
        }
        // A full boost means a loading of 1 or more at the finish.
        values.finishedWithFullBoost = this.racer.CurrentBoostLoading >= 1f;
        // This is the same list instance as categoriesData.fillLevelAfterRekuperationBoost, not a
        // copy.
        values.fillLevelsAfterEachUse = this.fillLevelAfterRekuperationBoost;
        values.lastPosition = 6;
        // True when the stored fastest time for this speed, cup and track is larger than this
        // race's time, so an equal time does not count.
        values.bestTime = Profile.GetFastestTimeForTrack(this.raceSetupVO.raceSpeed, this.raceSetupVO.cupID, this.raceSetupVO.raceTrackID) > RaceManager.instance.RaceTime;
        
        RaceManager.instance.awardValues = values;
    }

    private WK_ScoreMenu.CategoryData categoriesData;

    private Racer racer;

    private RaceSetupVO raceSetupVO;

    private RacerVehicle vehicle;

    private float lastDrivenDistance;

    private int totalenemiesHit;

    private int collectedEnergy;

    private int itemUsageCount;

    private int rekuperationBoostCount;

    private float longestDrift;

    private bool recordingDrift;

    /// <summary>
    /// Created once and emptied by Reset through Clear, never replaced.
    /// </summary>
    private List<float> fillLevelAfterRekuperationBoost = new List<float>();
}
