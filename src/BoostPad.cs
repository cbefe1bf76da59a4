using UnityEngine;

public class BoostPad : MonoBehaviour
{
    public float boostTime = 1f;

    public Transform tr { get { return transform; } }

    /// <summary>
    /// Only the racer's own collider counts, so its child triggers do not boost it twice.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        Racer racer = other.GetComponent<Racer>();
        if (racer != null && racer.isOwner)
            racer.ChangeState(Racer.States.startBoost, boostTime, true);
    }
}
