/*
 * Exposes four Inspector-assigned Selectables as the up, down, left and right navigation targets
 * of INavigatable; each property returns its field as is, including null.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlMenuNavigationOverride : MonoBehaviour, INavigatable
{
    [SerializeField] Selectable navigateOnUp;
    [SerializeField] Selectable navigateOnDown;
    [SerializeField] Selectable navigateOnLeft;
    [SerializeField] Selectable navigateOnRight;
    public Selectable NavigationUp { get { return navigateOnUp; } }
    public Selectable NavigationDown { get { return navigateOnDown; } }
    public Selectable NavigationLeft { get { return navigateOnLeft; } }
    public Selectable NavigationRight { get { return navigateOnRight; } }
}
