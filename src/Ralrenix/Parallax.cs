/*
 * Offsets a UI or world object from its starting position by a value read each frame from the
 * shared ParallaxManager, scaled by the strength of the object's layer. Start caches the manager,
 * the layer strength and the start position, and switches the component off when there is no
 * manager. Update maps the manager's three-component value onto the object's x and y through
 * per-axis flags. It rebuilds the position from the start position every frame, so offsets never
 * accumulate.
 */
using System;
using UnityEngine;

namespace Ralrenix
{
	public class Parallax : MonoBehaviour
	{
        /// <summary>
        /// These flags choose which manager components feed a screen axis, and when several are
        /// chosen the larger value wins.
        /// </summary>
        [Flags]
        private enum ParallaxAxis
        {
            NoAxis    = 0,
            xAxis     = 1 << 0,
            yAxis     = 1 << 1,
            zAxis     = 1 << 2,

            xyAxis    = xAxis | yAxis,
            xzAxis    = xAxis | zAxis,
            xyzAxis   = xAxis | yAxis | zAxis,
        }

        /// <summary>
        /// Hides the inherited transform property and is assigned in Start.
        /// </summary>
        private Transform transform;
        private RectTransform rectTransform;
        private bool useRectTransform;
        private Vector3 startPosition;
        private Vector3 tempPosition;

        private float currentValue;
        private float velocity;

        [SerializeField]
        private ParallaxManager.layers layer;
        private ParallaxManager parallax;
        /// <summary>
        /// Layer strength cached in Start, used by Update while initialStrength is set; otherwise
        /// Update reads it again from the manager each frame.
        /// </summary>
        private float parallaxStrenght = 0.5f;

        [SerializeField]
        private bool initialStrength = true;

        [SerializeField]
        private ParallaxAxis axisForXAxis = ParallaxAxis.xAxis;

        [SerializeField]
        private ParallaxAxis axisForYAxis = ParallaxAxis.yAxis;

        [SerializeField, Range(0f, 1f)]
        private float yAxisDamper = 0.5f;
        
        void Start ()
        {
            transform = GetComponent<Transform>();
            rectTransform = transform as RectTransform;

            if (rectTransform != null)
            {
                useRectTransform = true;
            }
            
            parallax = ParallaxManager.Instance;

            if (parallax == null)
            {
                // Disabling the component here keeps Update from running with a null manager.
                enabled = false;
                return;
            }

            parallaxStrenght = parallax.GetStrenght(layer);

            Input.gyro.enabled = true;

            if (useRectTransform)
            {
                startPosition = rectTransform.anchoredPosition3D;
            }
            else
            {
                startPosition = transform.position;
            }
        }

        void Update()
        {
            tempPosition = startPosition;

            Vector3 accel = parallax.CurrentValue;
            Vector2 MetaAccel = Vector3.zero;

            if ((axisForXAxis & ParallaxAxis.xAxis) != 0) MetaAccel.x = accel.x;
            // Channels start at zero and each further flag merges by Mathf.Max, so with only the y
            // or z flag set, the x channel never goes below zero.
            if ((axisForXAxis & ParallaxAxis.yAxis) != 0) MetaAccel.x = Mathf.Max(MetaAccel.x, parallax.CurrentValue.y);
            if ((axisForXAxis & ParallaxAxis.zAxis) != 0) MetaAccel.x = Mathf.Max(MetaAccel.x, parallax.CurrentValue.z);

            if ((axisForYAxis & ParallaxAxis.xAxis) != 0) MetaAccel.y = accel.x;
            // When the x flag is absent, the y value is taken as it is, so negative values are
            // kept.
            if ((axisForYAxis & ParallaxAxis.yAxis) != 0) MetaAccel.y = (axisForYAxis & ParallaxAxis.xAxis) != 0 ? Mathf.Max(MetaAccel.y, parallax.CurrentValue.y) : parallax.CurrentValue.y;
            if ((axisForYAxis & ParallaxAxis.zAxis) != 0) MetaAccel.y = Mathf.Max(MetaAccel.y, parallax.CurrentValue.z);

            // Example for a RectTransform: a value of 0.2 and a strength of 0.5 move x by 0.2 ×
            // 0.5 × 100 = 10 units toward negative x; y is also scaled by yAxisDamper, giving 5 at
            // the default 0.5.
            tempPosition.x = tempPosition.x - MetaAccel.x * (initialStrength ? parallaxStrenght : parallax.GetStrenght(layer)) * (useRectTransform ? 100 : 1);
            tempPosition.y = tempPosition.y - MetaAccel.y * (initialStrength ? parallaxStrenght : parallax.GetStrenght(layer)) * yAxisDamper * (useRectTransform ? 100 : 1);

            if (useRectTransform)
            {
                rectTransform.anchoredPosition3D = tempPosition;
            }
            else
            {
                // World start position written back as a world position.
                transform.position = tempPosition;
            }
        }
    }
}
