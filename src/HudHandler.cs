/*
 * Declares an empty HudHandler component with no behaviour of its own.
 */
using UnityEngine;

public class HudHandler : MonoBehaviour {
}
