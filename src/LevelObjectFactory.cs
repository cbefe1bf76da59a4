using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawned per track by RaceManager. Collected lost coins go inactive and are reused.
/// </summary>
public class LevelObjectFactory : MonoBehaviour
{
    public static LevelObjectFactory instance;

    public GameObject coinPrefab;

    private List<Coin> lostCoins = new List<Coin>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A coin that hops from origin to target and can be collected once it lands there.
    /// </summary>
    public Coin spawnCoin(Vector3 origin, Vector3 target)
    {
        Coin coin = lostCoins.Find(c => !c.gameObject.activeSelf);
        if (coin == null)
        {
            coin = Instantiate(coinPrefab).GetComponent<Coin>();
            coin.respawns = false;
            lostCoins.Add(coin);
        }
        coin.gameObject.SetActive(true);
        coin.FlyTo(origin, target);
        return coin;
    }
}
