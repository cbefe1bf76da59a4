/*
 * Smooths the device gyroscope's gravity vector per axis, exposes it through a static instance,
 * and holds a 0 to 1 strength for each parallax layer, which callers look up by layer.
 */
using UnityEngine;

namespace Ralrenix
{
    public class ParallaxManager : MonoBehaviour
    {
        public enum layers
        {
            Sky,
            Mountain,
            Field,
            House,
            Barn,
            Hills,
            Lake,
            Country,
            HUD,
        };
        Vector3 currentValue;
        public Vector3 CurrentValue { get { return currentValue; } }

        /// <summary>
        /// Per-axis velocity state that `Mathf.SmoothDamp` reads and updates on each call, so it
        /// must survive between frames.
        /// </summary>
        float velocityX, velocityY, velocityZ;
        static ParallaxManager _instance;
        public static ParallaxManager Instance { get { return _instance; } }



        [SerializeField, Range(0f, 1f)] float SkyStrength;
        [SerializeField, Range(0f, 1f)] float MountainStrength;
        [SerializeField, Range(0f, 1f)] float FieldStrength;
        [SerializeField, Range(0f, 1f)] float HouseStrength;
        [SerializeField, Range(0f, 1f)] float BarnStrength;
        [SerializeField, Range(0f, 1f)] float HillsStrength;
        [SerializeField, Range(0f, 1f)] float LakeStrength;
        [SerializeField, Range(0f, 1f)] float CountryStrength;
        [SerializeField, Range(0f, 1f)] float HUDStrength;

        /// <summary>
        /// Roughly how many seconds each axis takes to catch up with a change in gravity.
        /// </summary>
        [SerializeField] float smoothTimeX = 1f;
        [SerializeField] float smoothTimeY = 1f;
        [SerializeField] float smoothTimeZ = 1f;

        /// <summary>
        /// Returns 0 for any value outside the listed layers.
        /// </summary>
        public float GetStrenght(layers layer)
        {
            switch (layer)
            {
                case layers.Sky:
                    return SkyStrength;
                case layers.Mountain:
                    return MountainStrength;
                case layers.Field:
                    return FieldStrength;
                case layers.House:
                    return HouseStrength;
                case layers.Barn:
                    return BarnStrength;
                case layers.Hills:
                    return HillsStrength;
                case layers.Lake:
                    return LakeStrength;
                case layers.Country:
                    return CountryStrength;
                case layers.HUD:
                    return HUDStrength;
                default:
                    break;
            }
            return 0;
        }


        void Awake()
        {
            _instance = this;
            // One smoothing step here already moves `CurrentValue` toward gravity before the first
            // Update runs.
            currentValue.x = Mathf.SmoothDamp(currentValue.x, Input.gyro.gravity.x, ref velocityX, smoothTimeX);
            currentValue.y = Mathf.SmoothDamp(currentValue.y, Input.gyro.gravity.y, ref velocityY, smoothTimeY);
            currentValue.z = Mathf.SmoothDamp(currentValue.z, Input.gyro.gravity.z, ref velocityZ, smoothTimeZ);
        }
        void OnDestroy()
        {
            // The reference is cleared only when it still points to this manager, so a newer
            // manager that took over is left in place.
            if (_instance == this)
            {
                _instance = null;
            }
        }
        void Update()
        {
            currentValue.x = Mathf.SmoothDamp(currentValue.x, Input.gyro.gravity.x, ref velocityX, smoothTimeX);
            currentValue.y = Mathf.SmoothDamp(currentValue.y, Input.gyro.gravity.y, ref velocityY, smoothTimeY);
            currentValue.z = Mathf.SmoothDamp(currentValue.z, Input.gyro.gravity.z, ref velocityZ, smoothTimeZ);
        }
    }
}
