// The project's racer choice holder: the racer type a character button selects.
using UnityEngine;

public class RacerTypeDropdown : MonoBehaviour
{
    public RacerTypes type;
}
