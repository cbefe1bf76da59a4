// The project's fixed menu navigation: the neighbours to move to in each direction.
using UnityEngine.UI;

public interface INavigatable
{
    Selectable NavigationUp { get; }
    Selectable NavigationDown { get; }
    Selectable NavigationLeft { get; }
    Selectable NavigationRight { get; }
}
