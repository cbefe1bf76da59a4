/*
 * Flies forward at Speed units per second and destroys its own object after Lifetime seconds,
 * scheduled once at start.
 */
using UnityEngine;

public class TankProjectile : MonoBehaviour
{

    public float Speed;
    public float Lifetime;

    void Start()
    {
        Invoke("DestroySelf", Lifetime);
    }

    private void DestroySelf()
    {
        Destroy(gameObject);
    }

    void Update()
    {
        transform.position = transform.position + (transform.forward*Speed*Time.deltaTime);
    }
}
