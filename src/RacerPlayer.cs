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
    /// Seconds a message takes between the player's device and the server: half the round trip of
    /// its connection. The server's own players (the host's, the AI) have none.
    /// </summary>
    public float ConnectionLag
    {
        get
        {
            if (!isServer)
            {
                return WK_NetworkInfo.Client.GetRTT() / 2000f;
            }
            if (connection == null || connection.hostId < 0)
            {
                return 0f;
            }
            byte error;
            return NetworkTransport.GetCurrentRTT(connection.hostId, connection.connectionId, out error) / 2000f;
        }
    }

    public float NetworkboostFillState
    {
        get { return boostFillState; }
        set { SetSyncVar(value, ref boostFillState, 4u); }
    }

    public string NetworkplayerName
    {
        get { return playerName; }
        set { SetSyncVar(value, ref playerName, 8u); }
    }

    public RacerVisualSetup NetworkvisualSetup
    {
        get { return visualSetup; }
        set { SetSyncVar(value, ref visualSetup, 16u); }
    }

    /// <summary>
    /// A human names itself on its own device: the profile's name for the first player there.
    /// </summary>
    protected override void OnInit()
    {
        if (isLocalPlayer)
        {
            Cmd_SetPlayerName(localPlayerID == 0 && Profile.IsProfileLoaded ? Profile.LoadedProfile.PlayerName : "Player " + (localPlayerID + 1));
        }
    }

    [Command]
    void Cmd_SetPlayerName(string name)
    {
        NetworkplayerName = name;
    }

    /// <summary>
    /// The server takes a copy in the racer type's colour, so later changes to the caller's setup
    /// stay there.
    /// </summary>
    public void ChangeVisualSetup(RacerVisualSetup setup)
    {
        Cmd_ChangeVisualSetup(setup.racerType, setup.kartType);
    }

    [Command]
    void Cmd_ChangeVisualSetup(RacerTypes racerType, KartTypes kartType)
    {
        RacerVisualSetup copy = new RacerVisualSetup();
        copy.racerType = racerType;
        copy.kartType = kartType;
        copy.racerColor = RacerVisualSetup.RacerColor(racerType);
        NetworkvisualSetup = copy;
    }

    /// <summary>
    /// The server sets the player up before a round: an AI takes its racer's name, and every peer
    /// takes the start position, fresh health and time, and the last round's result added to the
    /// totals.
    /// </summary>
    public void SetupPlayer(int startRank)
    {
        NetworkboostFillState = 0f;
        if (!isPlayerControlled)
        {
            NetworkplayerName = RacerFactory.TypeToRacerName(visualSetup.racerType);
        }
        StartRoundSteps();
        Rpc_SetupPlayer(startRank);
    }

    [ClientRpc]
    void Rpc_SetupPlayer(int startRank)
    {
        this.startRank = startRank;
        starsBeforeRound = RacerStars;
        pointsBeforeRound = RacerPlacingPoints;
        rank = 0;
        health = 1f;
        raceTime = 0f;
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
    /// The server or the player's own device sends the finish; it reaches every peer once.
    /// </summary>
    public void FinishRace(float time)
    {
        if (isServer || hasAuthority)
        {
            Cmd_FinishRace(time);
        }
    }

    [Command]
    void Cmd_FinishRace(float time)
    {
        Rpc_FinishRace(time);
    }

    /// <summary>
    /// The finish is entered on the track, and when every player of this device is through the
    /// race ends here.
    /// </summary>
    [ClientRpc]
    void Rpc_FinishRace(float time)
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
    /// The final place, given by each peer's track as the finishes come in (Rpc_FinishRace).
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
    /// and hands it to the racer, whose item then comes into its hand on every peer.
    /// </summary>
    public void AskForItem()
    {
        Cmd_AskForItem();
    }

    [Command]
    void Cmd_AskForItem()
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

    public void AskForItemUse(bool forward)
    {
        Cmd_AskForItemUse(forward);
    }

    [Command]
    void Cmd_AskForItemUse(bool forward)
    {
        Rpc_UseItem(forward);
    }

    /// <summary>
    /// The held item is used on every peer (each counts down its loads).
    /// </summary>
    [ClientRpc]
    void Rpc_UseItem(bool forward)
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
        Cmd_SpawnLostCoins(origin, directions);
    }

    [Command]
    void Cmd_SpawnLostCoins(Vector3 origin, int[] directions)
    {
        Rpc_SpawnLostCoins(origin, directions);
    }

    [ClientRpc]
    void Rpc_SpawnLostCoins(Vector3 origin, int[] directions)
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
        Cmd_HitRacer(target.player.netId, hitPosition);
    }

    [Command]
    void Cmd_HitRacer(NetworkInstanceId target, Vector3 hitPosition)
    {
        RacerPlayer player = (RacerPlayer)GetPlayerByNetID(target);
        if (player != null && player.racer != null)
        {
            ActionHandler.instance.HitCar(player.racer, hitPosition);
        }
    }

    // Items this device's racers hit, despawn or set off while the server holds authority over
    // them (Racer_ItemCallHandler): the server carries it out.

    [Command]
    public void Cmd_HitItem(NetworkInstanceId item, NetworkInstanceId other)
    {
        LevelItemBase self = Racer_ItemCallHandler.Find(item);
        LevelItemBase hit = Racer_ItemCallHandler.Find(other);
        if (self != null && hit != null)
        {
            self.GetHitByOtherItem(hit);
        }
    }

    [Command]
    public void Cmd_DespawnItem(NetworkInstanceId item)
    {
        LevelItemBase found = Racer_ItemCallHandler.Find(item);
        if (found != null)
        {
            found.CallRpc_SetInactive();
        }
    }

    /// <summary>
    /// Every peer learns that the mine went off; only the bomb owner's peer applies the blast.
    /// </summary>
    [Command]
    public void Cmd_TriggerMine(NetworkInstanceId bomb)
    {
        if (Racer_ItemCallHandler.Find(bomb) is Waterbomb)
        {
            Rpc_MineTriggered(bomb);
        }
    }

    [ClientRpc]
    void Rpc_MineTriggered(NetworkInstanceId bomb)
    {
        Waterbomb found = Racer_ItemCallHandler.Find(bomb) as Waterbomb;
        if (found != null)
        {
            found.WasTriggered();
        }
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
    /// at once and names its own player, so the relay passes by that device.
    /// </summary>
    void ChangeState(int state, float value, Vector3 vector, string text, int number, bool withAuthority)
    {
        NetworkInstanceId ranBy = NetworkInstanceId.Invalid;
        if (withAuthority)
        {
            if (racer != null)
            {
                racer.InterpretRPC(state, value, vector, text, number);
            }
            WK_NetworkPlayer local = primaryLocalPlayer;
            ranBy = local != null ? local.netId : ranBy;
        }
        if (isServer)
        {
            Rpc_ChangeState(state, value, vector, text, number, ranBy);
        }
        else
        {
            Cmd_ChangeState(state, value, vector, text, number, ranBy);
        }
    }

    [Command]
    void Cmd_ChangeState(int state, float value, Vector3 vector, string text, int number, NetworkInstanceId ranBy)
    {
        Rpc_ChangeState(state, value, vector, text, number, ranBy);
    }

    [ClientRpc]
    void Rpc_ChangeState(int state, float value, Vector3 vector, string text, int number, NetworkInstanceId ranBy)
    {
        WK_NetworkPlayer sender = GetPlayerByNetID(ranBy);
        if (racer != null && (sender == null || !sender.isLocalPlayer))
        {
            racer.InterpretRPC(state, value, vector, text, number);
        }
    }
}
