using UnityEngine;
using GlobalVars;
using UnityEngine.EventSystems;

/// <summary>
/// Empty component; its imports are not used.
/// </summary>
public class SetupFSPSettings : MonoBehaviour
{
}
