/*
 * Bounces an active item horizontally off environment surfaces, on the owning peer only. Start
 * waits for a Rigidbody before reading the SphereCollider radius. FixedUpdate then casts ahead
 * along the velocity. On hitting something tagged environment, it reflects the velocity in the
 * horizontal plane, plays the bounce sound and raises onBounce.
 */
using System.Collections;
using UnityEngine;

public class IB_BounceFromObjects : ItemBehaviour {
    public delegate void Trigger();
    public event Trigger onBounce;

    [SerializeField]
    private SoundEffect bounceSound;


    public bool bounceFromWalls;
    public float reflectionMultiplyer = 1;
    private RaycastHit hit;
    private Vector3 reflection;
    /// <summary>
    /// Stays zero until Start has found the Rigidbody, so early casts reach only one step of
    /// travel.
    /// </summary>
    private float colliderRadius;

    IEnumerator Start() {
        while(GetComponent<Rigidbody>() == null) {
            yield return null;
        }
        colliderRadius = GetComponent<SphereCollider>().radius;
    }

    void FixedUpdate() {
        if(!this.isOwner) {
            return;
        }
        if (!isActive) {
            return;
        }
        if (rb == null) {
            return;
        }
        // The ray covers one physics step of travel plus the collider radius. For example, speed
        // 20, multiplier 1 and deltaTime 0.02 give 0.4 plus the radius.
        if(Physics.Raycast(transform.position, rb.velocity, out hit, (rb.velocity.magnitude * reflectionMultiplyer * Time.deltaTime + colliderRadius), Toolbox.BlockerLayer)) {
            if(hit.collider.CompareTag("environment")) {
                Vector3 normal = hit.normal;
                // Flattening keeps the bounce horizontal. A floor or ceiling hit flattens to zero,
                // so the reversed velocity serves as the normal instead.
                normal.y = 0;
                normal = normal.normalized;
                if (normal == Vector3.zero) {
                    normal = -rb.velocity;
                }

                reflection = Vector3.Reflect(rb.velocity, normal);
                reflection.y = 0;
                // The right-hand side reads the old speed, including any vertical part. With
                // multiplier 1 the speed is kept and only the direction changes.
                rb.velocity = reflection.normalized * reflectionMultiplyer * rb.velocity.magnitude;

                itemBase.PlaySoundeffect(bounceSound, false);
                if (onBounce != null) {
                    onBounce();
                }
            }
           
        }
    }

}
