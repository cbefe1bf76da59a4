/*
 * Adds extraGravity as a downward acceleration, independent of mass, on every physics step while
 * the item is active.
 */
using UnityEngine;


public class IB_ExtraGravity : ItemBehaviour {
    public float extraGravity;

    private void FixedUpdate() {
        if(!isActive) {
            return;
        }
        rb.AddForce(Vector3.down * extraGravity, ForceMode.Acceleration);
    }
}
