/*
 * Raises onEnableEvent or onDisableEvent each time this component is enabled or disabled, so
 * listeners can react to it.
 */
using System;
using UnityEngine;

public class RenderOnTopContainer : MonoBehaviour
{
    public event Action onEnableEvent;
    public event Action onDisableEvent;

    void OnEnable()
    {
        if (onEnableEvent != null)
        {
            onEnableEvent();
        }
    }

    void OnDisable()
    {
        if (onDisableEvent != null)
        {
            onDisableEvent();
        }
    }
}
