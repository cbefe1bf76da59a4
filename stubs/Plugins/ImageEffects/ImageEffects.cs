// Stand-in for the Unity standard-assets image effects: plain camera components that render nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
        public float blurSize;
    }

    public class CameraMotionBlur : MonoBehaviour
    {
    }

    public class DepthOfFieldDeprecated : MonoBehaviour
    {
    }

    public class VignetteAndChromaticAberration : MonoBehaviour
    {
    }

    public class Antialiasing : MonoBehaviour
    {
    }
}
