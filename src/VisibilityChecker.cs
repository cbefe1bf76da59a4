using UnityEngine;

public class VisibilityChecker : MonoBehaviour
{
    // Is the racer that is wearing this script currently visble in the camera
    [HideInInspector]
    public bool isVisible;

    void OnBecameVisible()
    {
        // Yes
        isVisible = true;
    }
    void OnBecameInvisible()
    {
        // No
        isVisible = false;
    }
}
