using System;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Each round the player spawns its Racer at its start position and relays the racer's state
/// changes, item requests, hits and lost coins through the server to every peer, where
/// Racer.InterpretRPC and the racer's sync methods carry them out. Placing points and stars add
/// up over the rounds the player takes part in (a cup).
/// </summary>
public class RacerPlayer : WK_NetworkPlayer
{
    /// <summary>
    /// The kart (Racer, RacerVehicle, ...) spawned for each round.
    /// </summary>
    public GameObject racerPrefab;

    [SyncVar]
    public float boostFillState;

    [SyncVar]
    string playerName;

    [SyncVar]
    RacerVisualSetup visualSetup;

    Racer racer;
    int startRank = 1;
    int rank;
    int starsBeforeRound;
    int pointsBeforeRound;
    float health = 1f;
    float raceTime;

    public RubberbandSetup.RacerTypeHolder AiRacerType { get; set; }

    public int ControllerID { get; set; }

    public string PlayerName
    {
        get { return playerName; }
    }

    /// <summary>
    /// Null until a racer is chosen for the player.
    /// </summary>
    public RacerVisualSetup VisualSetup
    {
        get { return visualSetup; }
    }

    public Racer Racer
    {
        get { return racer; }
    }

    /// <summary>
    /// 1 at the start of a round; a KO race drains it.
    /// </summary>
    public float Health
    {
        get { return health; }
        set { health = value; }
    }

    public float RaceTime
    {
        get { return raceTime; }
    }

    public int RacerStars
    {
        get { return starsBeforeRound + ScoreTable.StarsPerPosition(rank); }
    }

    public int RacerPlacingPoints
    {
        get { return pointsBeforeRound + ScoreTable.PointsPerPosition(rank); }
    }

    /// <summary>
    /// Seconds a message takes to the other peers; none in one process.
    /// </summary>
    public float ConnectionLag
    {
        get { return 0f; }
    }

    public float NetworkboostFillState
    {
        get { return boostFillState; }
        set { SetSyncVar(value, ref boostFillState, 1u); }
    }

    /// <summary>
    /// A human names itself on its own device: the profile's name for the first player there.
    /// </summary>
    protected override void OnInit()
    {
        if (isLocalPlayer)
        {
            playerName = localPlayerID == 0 && Profile.IsProfileLoaded ? Profile.LoadedProfile.PlayerName : "Player " + (localPlayerID + 1);
        }
    }

    /// <summary>
    /// Takes a copy in the racer type's colour, so later changes to the caller's setup stay there.
    /// </summary>
    public void ChangeVisualSetup(RacerVisualSetup setup)
    {
        RacerVisualSetup copy = new RacerVisualSetup();
        copy.racerType = setup.racerType;
        copy.kartType = setup.kartType;
        copy.racerColor = RacerVisualSetup.RacerColor(setup.racerType);
        visualSetup = copy;
    }

    /// <summary>
    /// Sent by the server before a round: the start position, fresh health and time, and the last
    /// round's result added to the totals. An AI takes its racer's name.
    /// </summary>
    public void CallRpc_SetupPlayer(int startRank)
    {
        this.startRank = startRank;
        starsBeforeRound = RacerStars;
        pointsBeforeRound = RacerPlacingPoints;
        rank = 0;
        health = 1f;
        raceTime = 0f;
        boostFillState = 0f;
        if (!isPlayerControlled)
        {
            playerName = RacerFactory.TypeToRacerName(visualSetup.racerType);
        }
        ReportPlayerSetup();
    }

    /// <summary>
    /// Every peer spawns the racer: driven by user input on the player's device, by the AI on the
    /// server for an AI player, and a copy elsewhere. It registers for the race when it starts
    /// (RacerFactory.SetRacerValues).
    /// </summary>
    protected override void SetupGameround()
    {
        Transform start = RaceManager.instance.GetStartPosition(startRank);
        racer = Instantiate(racerPrefab, start.position, start.rotation).GetComponent<Racer>();
        racer.isPlayer = isLocalPlayer;
        racer.SetRefferences();
        RacerController controller;
        if (isLocalPlayer)
        {
            controller = racer.gameObject.AddComponent<RacerControllerUserInput>();
        }
        else if (isOwner)
        {
            RacerControllerAIBase ai = racer.gameObject.AddComponent<RacerControllerAIBase>();
            ai.setRacer(racer);
            ai.setDifficulty(UnityEngine.Random.Range(0f, 1f));
            controller = ai;
        }
        else
        {
            controller = racer.gameObject.AddComponent<RacerControllerClientCopy>();
        }
        racer.SetController(controller);
        racer.Init(visualSetup, this);
        // The track's camera fly-in (which also hides the loading screen) ends the setup; a racer
        // without a camera is done at once.
        racer.RotateCameraForStart(ReportSetupGameround);
    }

    protected override void CleanupGameround()
    {
        if (racer != null)
        {
            Destroy(racer.gameObject);
        }
        racer = null;
    }

    /// <summary>
    /// Reaches every peer once: the finish is entered on the track, and when every player of this
    /// device is through the race ends here.
    /// </summary>
    public void FinishRace(float time)
    {
        if (racer == null || racer.finishedRace)
        {
            return;
        }
        raceTime = time;
        TrackManager.instance.RacerFinishedRace(racer, time);
        racer.FinishRace();
        if (isLocalPlayer && TrackManager.instance.HasEveryLocalPlayerFinished())
        {
            RaceManager.instance.FinishedRace();
        }
    }

    /// <summary>
    /// The final place, given on every peer as finishers come in.
    /// </summary>
    public void UpdateRank(int rank)
    {
        this.rank = rank;
        if (racer != null)
        {
            racer.UpdatePosition(rank);
        }
    }

    /// <summary>
    /// The server draws the item, weighted by the racer's place and gaps (ItemPropabilityManager),
    /// and hands it to the racer.
    /// </summary>
    public void AskForItem()
    {
        TrackManager track = TrackManager.instance;
        int position = track.GetRacerPos(racer);
        float toFirst = track.GetDistanceToFirstRacer(racer);
        float toNext = track.GetDistanceToNextRacer(racer);
        float toPrevious = track.GetDistanceToPreviousRacer(racer);
        ItemType[] types = (ItemType[])Enum.GetValues(typeof(ItemType));
        float[] weights = new float[types.Length];
        float sum = 0f;
        for (int i = 0; i < types.Length; i++)
        {
            if (types[i] != ItemType.random)
            {
                weights[i] = ItemPropabilityManager.GetItemPropability(types[i], position, toFirst, toNext, toPrevious, !isPlayerControlled);
                sum += weights[i];
            }
        }
        float pick = UnityEngine.Random.Range(0f, sum);
        for (int i = 0; i < types.Length; i++)
        {
            pick -= weights[i];
            if (weights[i] > 0f && pick < 0f)
            {
                racer.RequestSpecificItem(ItemFactory.GetInventoryItem(types[i], racer));
                return;
            }
        }
    }

    /// <summary>
    /// The held item is used on every peer (each counts down its loads).
    /// </summary>
    public void AskForItemUse(bool forward)
    {
        if (racer != null && racer.item != null)
        {
            racer.item.UseItem(racer, forward);
        }
    }

    /// <summary>
    /// The owner has already scattered its coins; the other peers scatter the same ones.
    /// </summary>
    public void SpawnLostCoins(Vector3 origin, int[] directions)
    {
        if (racer != null)
        {
            racer.SpawnLostCoinsSync(origin, directions);
        }
    }

    /// <summary>
    /// A hit found by the item owner's device, carried out by the server.
    /// </summary>
    public void HitRacerWithAuthority(Racer target, Vector3 hitPosition)
    {
        ActionHandler.instance.HitCar(target, hitPosition);
    }

    public void ChangeState(int state, bool withAuthority)
    {
        ChangeState(state, 0f, Vector3.zero, string.Empty, 0, withAuthority);
    }

    public void ChangeState(int state, float value, bool withAuthority)
    {
        ChangeState(state, value, Vector3.zero, string.Empty, 0, withAuthority);
    }

    public void ChangeState(int state, float value, Vector3 vector, bool withAuthority)
    {
        ChangeState(state, value, vector, string.Empty, 0, withAuthority);
    }

    public void ChangeState(int state, Vector3 vector, bool withAuthority)
    {
        ChangeState(state, 0f, vector, string.Empty, 0, withAuthority);
    }

    public void ChangeState(int state, string text, bool withAuthority)
    {
        ChangeState(state, 0f, Vector3.zero, text, 0, withAuthority);
    }

    public void ChangeState(int state, int number, bool withAuthority)
    {
        ChangeState(state, 0f, Vector3.zero, string.Empty, number, withAuthority);
    }

    /// <summary>
    /// Relayed through the server to every peer's racer. With authority the sender carries it out
    /// at once and the relay passes it by; in one process either way is this one call.
    /// </summary>
    void ChangeState(int state, float value, Vector3 vector, string text, int number, bool withAuthority)
    {
        if (racer != null)
        {
            racer.InterpretRPC(state, value, vector, text, number);
        }
    }
}
