/*
 * Spins the object about its local Y axis, setting its whole local rotation to -speed degrees per
 * elapsed second.
 */
using UnityEngine;

public class BasicRotation : MonoBehaviour
{
    Transform tr;

    [SerializeField] float speed;
    float time;

    void Start()
    {
        tr = transform;
    }

    void Update()
    {
        time += Time.deltaTime;
        tr.localRotation = Quaternion.Euler(new Vector3(0, time * -speed, 0));
    }
}
