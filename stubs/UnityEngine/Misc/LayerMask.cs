// Stand-in for the Unity engine: LayerMask and the project's layer table.
namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's builtin layers, then the layers src/ names (8 upward).
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "road", "environment", "racer", "racer_sight", "item_trigger", "Interface", "HUDControllerLayer",
        };

        [SerializeField] int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static int NameToLayer(string layerName)
        {
            return layerName == null ? -1 : System.Array.IndexOf(names, layerName);
        }
    }
}
