/*
 * Holds one racer type, set in the inspector, for other code to read.
 */
using UnityEngine;

public class RacerTypeDropdown : MonoBehaviour
{
    public RacerTypes type;
}
