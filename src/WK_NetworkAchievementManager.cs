using UnityEngine;

/// <summary>
/// Spawned when LAN play starts; it survives scene loads and goes when the network shuts down.
/// </summary>
public class WK_NetworkAchievementManager : MonoBehaviour
{
    static WK_NetworkAchievementManager instance;

    public static void Spawn()
    {
        if (instance != null)
        {
            return;
        }
        GameObject go = new GameObject("NetworkAchievementManager");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<WK_NetworkAchievementManager>();
    }

    void Awake()
    {
        WK_NetworkManager.onNetworkShutdown += OnShutdown;
    }

    void OnDestroy()
    {
        WK_NetworkManager.onNetworkShutdown -= OnShutdown;
    }

    void OnShutdown()
    {
        Destroy(gameObject);
    }
}
