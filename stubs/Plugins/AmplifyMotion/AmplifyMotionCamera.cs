// Stand-in for the Amplify Motion asset: the per-camera motion-blur component, which renders nothing.
using UnityEngine;

public class AmplifyMotionCamera : MonoBehaviour
{
}
