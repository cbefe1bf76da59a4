// Stand-in for the Fast Shadow Projector asset: a projector component and the manager, which draw nothing.
using UnityEngine;

public class ShadowProjector : MonoBehaviour
{
}

public class GlobalProjectorManager
{
    static GlobalProjectorManager instance;

    public static GlobalProjectorManager Get()
    {
        return instance ?? (instance = new GlobalProjectorManager());
    }

    /// <summary>Rebuilds the projection state; there is none to rebuild.</summary>
    public void Reset()
    {
    }
}
