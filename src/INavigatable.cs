/*
 * Lets a component name the selectable reached in each of four directions.
 */
using UnityEngine.UI;

public interface INavigatable
{
    Selectable NavigationUp { get; }
    Selectable NavigationDown { get; }
    Selectable NavigationLeft { get; }
    Selectable NavigationRight { get; }
}
