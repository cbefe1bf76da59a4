/*
 * Runs a step-by-step in-race tutorial. The private state holds the current step, and race and
 * main-racer events start coroutines. Each coroutine shows its tutorial screen through
 * WK_TutorialMenu only when state equals its own step, and otherwise exits at once.
 * FinishedCurrentScreen unpauses the game and moves state to the next enum value, so
 * TutorialStates must be declared in play order. Coins tagged coinItem are hidden at start and
 * revealed during the energyball pickup step.
 */
using UnityEngine;
using System.Collections;

public class LevelTutorialManager : MonoBehaviour {
    
    /// <summary>
    /// Starts at the enum's zero value until FinishedCurrentScreen advances it.
    /// </summary>
    private TutorialStates state;
    public static LevelTutorialManager instance;
    private GameObject TutorialMenuPrefab;
    private RaceManager eventInstance;

    private GameObject[] coins;
    private bool driftUseWasShown = false;
    private int collectedEnergyBalls;
    private bool allreadyStartedEnergyballTut;

	void Awake () {
        instance = this;
	}

    void OnDestroy()
    {
        if (eventInstance != null)
        {
            eventInstance.onStartRace -= OnRaceStarted;
        }
    }

    void Start()
    {
        // The found coins are kept in an array so the same objects can be reactivated later in
        // EnergyPickupCo.
        coins = GameObject.FindGameObjectsWithTag("coinItem");
        foreach (var item in coins)
        {
            item.SetActive(false);
        }
        TutorialMenuPrefab = Resources.Load<GameObject>("TutorialMenu");
        WK_HUDScreenManager.instance.AddNewMenu(TutorialMenuPrefab);
        eventInstance = RaceManager.instance;
        eventInstance.onStartRace += OnRaceStarted;
    }

    public void OnRaceStarted()
    {
        
        // Hooks the main racer's events. Each handler only starts a coroutine that checks the
        // current step.
        Racer.mainRacer.onBoostFinished += OnBoostEnded;
        Racer.mainRacer.onCoinCollected += OnEnergyballCollected;
        Racer.mainRacer.onItemUsed += OnItemUsed;
        Racer.mainRacer.onGotItem += OnItemCollected;
        Racer.mainRacer.onRoundFinished += OnRoundFinished;
        Racer.mainRacer.onRaceFinished += OnRaceFinished;
        StartCoroutine(BaseControllsCo());
    }

    public void OnBoostFilled()
    {
        StartCoroutine(BoostUseCo());
    }

    public void OnItemCollected()
    {
        StartCoroutine(ItemUseCo());
    }

    public void OnItemUsed()
    {
        StartCoroutine(EnergyPickupCo());
    }

    public void OnRoundFinished()
    {
        // While driftUseWasShown is false, the round end only tries the drift screen; the flag
        // turns true only if state was driftUse. After that, each round end finishes the race with
        // the current race time.
        if (!driftUseWasShown)
        {
            StartCoroutine(DriftUseCo());
        }
        else
        {
            Racer.mainRacer.player.FinishRace(RaceManager.instance.RaceTime);
        }
    }

    public void OnEnergyballCollected()
    {
        // Counted before the check, so the third collected ball (count 3) is the first one to pass
        // BoostUseCo.
        collectedEnergyBalls++;
        StartCoroutine(BoostUseCo());
    }

    public void OnBoostEnded()
    {
    }

    public void OnRaceFinished()
    {
        StartCoroutine(FinishedCo());
    }
    
    IEnumerator BaseControllsCo()
    {
        if (state != TutorialStates.baseControlls)
        {
            yield break;
        }
		WK_TutorialMenu.instance.ShowTutorialState (state);
        yield return null;
    }

    IEnumerator ItemUseCo()
    {
        if (state != TutorialStates.itemUse)
        {
            yield break;
        }
		WK_TutorialMenu.instance.ShowTutorialState (state);
        yield return null;
    }

    IEnumerator EnergyPickupCo()
    {
        if (state != TutorialStates.energyballPickup)
        {
            yield break;
        }
        // This flag is never reset, so only the first item use in this step starts the delayed
        // coin reveal.
        if (allreadyStartedEnergyballTut)
        {
            yield break;
        }
        allreadyStartedEnergyballTut = true;
        // After the 4-second wait, state is checked again because FinishedCurrentScreen may have
        // advanced it meanwhile.
        yield return new WaitForSeconds(4);
        if (state == TutorialStates.energyballPickup)
        {
            foreach (var item in coins)
            {
                item.SetActive(true);
            }
        }
		WK_TutorialMenu.instance.ShowTutorialState (state);
        yield return null;
    }

    IEnumerator BoostUseCo()
    {
        if (state != TutorialStates.boostUse)
        {
            yield break;
        }
        if (collectedEnergyBalls < 3)
        {
            yield break;
        }
		WK_TutorialMenu.instance.ShowTutorialState (state);
        yield return null;
    }

    IEnumerator DriftUseCo()
    {
        if (state != TutorialStates.driftUse)
        {
            yield break;
        }
		WK_TutorialMenu.instance.ShowTutorialState (state);
        driftUseWasShown = true;
        yield return null;
    }

    IEnumerator FinishedCo()
    {
        if (state != TutorialStates.finished)
        {
            yield break;
        }
		WK_TutorialMenu.instance.ShowTutorialState (state);

        yield return null;
    }

    public void FinishedCurrentScreen()
    {
        IngameHUDHandler.UnpauseGame(false, true, false);
        // Advances to the next declared value by integer arithmetic, for example from 2 to 3.
        state = (TutorialStates)((int)(state) + 1);
    }

}
