/*
 * Drops this object onto the surface below it at Awake when snapOnStart is set.
 */
using UnityEngine;

public class SnapToGround : MonoBehaviour
{
    public bool snapOnStart = true;

    private void Awake()
    {
        if (snapOnStart)
        {
            Snap();
        }
    }

    public void Snap()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up * 50f, Vector3.down * 200f, out hit))
        {
            // Lifts it 0.05 above the hit and faces it along the surface normal.
            transform.position = hit.point + Vector3.up * 0.05f;
            transform.forward = hit.normal;
        }
    }
}
