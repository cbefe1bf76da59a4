/*
 * Tracks whether any camera renders this object, calling becameVisible or becameInvisible on each
 * Unity visibility change.
 */
using UnityEngine;

public class IsVisibleByPlayer : MonoBehaviour
{
    private bool _visible;

    public delegate void Trigger();
    
    public Trigger becameVisible;
    public Trigger becameInvisible;
    
    public bool Visible { get { return _visible; } }

    void OnBecameVisible()
    {
        // Callbacks run before _visible changes, so Visible still reports the previous state
        // inside them.
        if (becameVisible != null)
        {
            becameVisible();
        }

        _visible = true;
    }

    void OnBecameInvisible()
    {
        if (becameInvisible != null)
        {
            becameInvisible();
        }

        _visible = false;
    }
}
