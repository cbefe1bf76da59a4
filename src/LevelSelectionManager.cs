/*
 * Only holds a reference to the transform of the track buttons.
 */
using UnityEngine;

public class LevelSelectionManager : MonoBehaviour
{
    public Transform trackButtons;
}
