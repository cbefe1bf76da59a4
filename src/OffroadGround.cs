using UnityEngine;

public class OffroadGround : MonoBehaviour
{
    public OffroadTypes type;
    /// <summary>
    /// The ground only changes sounds and animations, not speed or steering.
    /// </summary>
    public bool onlyVFX;
}
