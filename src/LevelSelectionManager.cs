// The project's level selection screen: holds the parent of its track buttons.
using UnityEngine;

public class LevelSelectionManager : MonoBehaviour
{
    public Transform trackButtons;
}
