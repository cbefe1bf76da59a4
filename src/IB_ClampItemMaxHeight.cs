/*
 * While the item is rising, removes its upward velocity once it is more than maxHeight plus the
 * collider radius above whatever a downward ray meets within 300 units.
 */
using UnityEngine;


public class IB_ClampItemMaxHeight : ItemBehaviour
{
    public float maxHeight = 3;

    SphereCollider sphereCol;
    public float colHeight;
    RaycastHit info;
    Vector3 newVelocity;

    protected override void Awake() {
        base.Awake();
        sphereCol = (SphereCollider)col;
        if(sphereCol != null) {
            colHeight = sphereCol.radius;
        }
    }
 

    private void FixedUpdate() {
        if(!isActive) {
            return;
        }
        if(rb.velocity.y > 0) {
            if(Physics.Raycast(tr.position, Vector3.down, out info, 300)) {
                // A radius of 0.5 with maxHeight 3 stops the rise above 3.5 units. Falling or
                // level motion is never changed.
                if (tr.position.y - info.point.y > colHeight + maxHeight) {
                    newVelocity = rb.velocity;
                    newVelocity.y = 0;
                    rb.velocity = newVelocity;
                }
            }
                    
        }
    }
}
