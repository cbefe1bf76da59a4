/*
 * Calls a set of callbacks with false when the app loses focus and with true when it regains it,
 * then destroys its own object after that first regain.
 */
using UnityEngine;
using System;

public class WK_ApplicationFocusToggle : MonoBehaviour
{
    private System.Action<bool>[] functions;
    /// <summary>
    /// Creates a helper object holding the callbacks and returns a delegate that ends the watch
    /// early by running them with true. A null array returns null and creates nothing.
    /// </summary>
    public static System.Action CreateInstance(params System.Action<bool>[] toggleFunctions)
    {
        if (toggleFunctions == null)
            return null;

        GameObject obj = new GameObject("GCOverlayToggle");
        var component = obj.AddComponent<WK_ApplicationFocusToggle>();
        component.functions = toggleFunctions;
        return component.CancelActions;
    }

    void OnApplicationFocus(bool hasFocus)
    {
        ToggleFunctions(hasFocus);

        if (!hasFocus) return;
        else
        {
            functions = null;
            Destroy(gameObject);
        }
    }

    void ToggleFunctions(bool state)
    {
        if (functions == null)
            return;

        for (int i = 0; i < functions.Length; i++)
        {
            functions[i](state);
        }
    }

    /// <summary>
    /// Unity's overloaded == makes this null once the object is destroyed, so a cancel after focus
    /// has returned does nothing.
    /// </summary>
    private void CancelActions()
    {
        if (this == null)
            return;

        Debug.Log("Canceling Actions");
        OnApplicationFocus(true);
    }
}
