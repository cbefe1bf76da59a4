// Stand-in for the Unity engine: cameras, renderers, materials, meshes, textures and the immediate-mode drawing calls (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool useOcclusionCulling = true;
        public Matrix4x4 projectionMatrix = Matrix4x4.identity;

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera cam in FindObjectsOfType<Camera>())
                {
                    if (cam.isActiveAndEnabled && cam.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
        public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        // Half the view's height at distance z in front of the camera.
        float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeight(local.z);
            return new Vector3(0.5f + local.x / (2f * halfHeight * aspect), 0.5f + local.y / (2f * halfHeight), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfHeight * aspect, (position.y - 0.5f) * 2f * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3((position.x - rect.x * Screen.width) / pixelWidth, (position.y - rect.y * Screen.height) / pixelHeight, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(rect.x * Screen.width + v.x * pixelWidth, rect.y * Screen.height + v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        // Every name is found; the same name gives the same shader.
        public static Shader Find(string name)
        {
            // Unlike Unity, whose Shader.Find gives null for a shader it cannot locate, this stub
            // never fails a lookup.
            Shader shader;
            if (!found.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader { name = name };
                found[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;
        public int renderQueue = 2000;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            renderQueue = source.renderQueue;
        }

        /// <summary>
        /// Always reports success without setting up any rendering state, which Unity's SetPass
        /// does before GL drawing.
        /// </summary>
        public bool SetPass(int pass) { return true; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        // Whether material/materials already handed out this renderer's own copies.
        bool instanced;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; instanced = false; }
        }

        public Material material
        {
            get { return materials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterial = value; instanced = true; }
        }

        // Like the engine, the first use copies the shared materials for this renderer alone.
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < sharedMaterials.Length && !instanced; i++)
                {
                    if (sharedMaterials[i] != null)
                    {
                        sharedMaterials[i] = new Material(sharedMaterials[i]) { name = sharedMaterials[i].name + " (Instance)" };
                    }
                }
                instanced = true;
                return (Material[])sharedMaterials.Clone();
            }
            set { sharedMaterials = value; instanced = true; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];

        /// <summary>
        /// A fixed count of one in this stub, and GetTriangles ignores its submesh argument, while
        /// a Unity mesh can hold several submeshes.
        /// </summary>
        public int subMeshCount { get { return 1; } }

        public int[] GetTriangles(int submesh) { return triangles; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        /// <summary>
        /// Reads and writes sharedMesh directly; in Unity the mesh getter first copies the shared
        /// mesh for this filter alone.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    public class Font : Object
    {
    }

    public static class GL
    {
        public const int LINES = 1;
        public const int QUADS = 7;

        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex(Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void LoadOrtho() { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class GUI
    {
        /// <summary>
        /// Always false here; in Unity the call draws a button and returns true on the frame it is
        /// clicked.
        /// </summary>
        public static bool Button(Rect position, string text) { return false; }
    }

    // src/ only asks a GameObject for one (GetComponent<GUILayout>()).
    public class GUILayout
    {
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
