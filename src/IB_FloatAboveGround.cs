/*
 * Holds the active item floatHeight above the road below it. With no road in reach it falls, each
 * step dropping airTime squared times fallSpeed. The ray lengthens by that same amount, so a fast
 * fall can still find the road.
 */
using UnityEngine;


public class IB_FloatAboveGround : ItemBehaviour {
    public float floatHeight = 1;
    public float fallSpeed = 8;
    RaycastHit hit;
    float airTime;

    protected override void objectActivated() {
        base.objectActivated();
        airTime = 0;
    }

    void FixedUpdate() {
        if(!isActive) {
            return;
        }
        if (Physics.Raycast(tr.position + Vector3.up * 2, Vector3.down, out hit, (floatHeight + 3 + airTime * airTime * fallSpeed), Toolbox.RoadLayer)) {
            tr.position = hit.point + Vector3.up * floatHeight;
            airTime = 0;
        } else {
            airTime += Time.deltaTime;
            tr.position = tr.position + Vector3.down * airTime * airTime * fallSpeed;
        }
    }
}
