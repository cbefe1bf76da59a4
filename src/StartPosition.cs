/*
 * Start slot marker holding its slot index that snaps itself to the floor on Start.
 */
using UnityEngine;

public class StartPosition : MonoBehaviour
{
    public int startPosValue;

    void Start()
    {
        Toolbox.SnapToFloor(transform, 0f);
    }
}
