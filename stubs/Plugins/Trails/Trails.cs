// Stand-in for the PigeonCoopToolkit trail renderers: plain components that draw nothing.
using System;
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public class TrailRenderer_Base : MonoBehaviour
    {
        /// <summary>Whether new trail points are being laid down.</summary>
        public bool Emit = true;

        /// <summary>Shifts the laid-down points; none are kept, so nothing moves.</summary>
        public void Translate(Vector3 t)
        {
        }
    }

    public class Trail : TrailRenderer_Base
    {
    }
}

namespace PigeonCoopToolkit.Utillities
{
    /// <summary>A serializable min..max pair (not an attribute).</summary>
    [Serializable]
    public class Range
    {
        public float Min;
        public float Max;
    }
}
