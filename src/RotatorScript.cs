using UnityEngine;

public class RotatorScript : MonoBehaviour
{
    /// <summary>
    /// Degrees per second about axis (local space).
    /// </summary>
    public float angularVelocity = 30f;
    public Vector3 axis = Vector3.up;

    public void UpdateAngularVelocity(float velocity)
    {
        angularVelocity = velocity;
    }

    void Update()
    {
        transform.Rotate(axis, angularVelocity * Time.deltaTime);
    }
}
