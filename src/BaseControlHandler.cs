using UnityEngine;

public abstract class BaseControlHandler : MonoBehaviour
{
    /// <summary>
    /// -1 drifts left, 1 drifts right, 0 does not drift.
    /// </summary>
    protected int driftDir;
    /// <summary>
    /// -1 (left) to 1 (right).
    /// </summary>
    protected float steeringDir;
    protected bool leftButton;
    protected bool rightButton;

    public abstract float SteeringDir { get; }

    public abstract int DriftDirection { get; }

    public abstract void LeftButtonDown();

    public abstract void LeftButtonUp();

    public abstract void RightButtonDown();

    public abstract void RightButtonUp();

    protected virtual void Update()
    {
    }
}
