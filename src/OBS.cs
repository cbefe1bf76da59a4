/*
 * Provides two rendering helpers. OBS_RenderOnTop moves its object under an overlay canvas while
 * it or its container is enabled, and back to its original parent otherwise. ParticleCamera lazily
 * builds one shared camera far from the scene that clears only depth.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class OBS_RenderOnTop : MonoBehaviour
{
    public Canvas onTopCanvas;
    public RenderOnTopContainer container;
    Transform standardParent;

    private void Awake()
    {
        // Captured before any reparenting, so the disable handlers have a parent to return the
        // object to.
        standardParent = transform.parent;
        container.onEnableEvent += OnContainerEnable;
        container.onDisableEvent += OnContainerDisable;
    }

    private void OnEnable()
    {
        transform.SetParent(onTopCanvas.transform);
    }

    private void OnDisable()
    {
        transform.SetParent(standardParent);
    }

    void OnContainerEnable()
    {
        transform.SetParent(onTopCanvas.transform);
    }

    void OnContainerDisable()
    {
        transform.SetParent(standardParent);
    }

    void OnDestroy()
    {
        // The container may already be destroyed during teardown, so handlers are removed only
        // while it still exists.
        if(container != null)
        {
            container.onEnableEvent -= OnContainerEnable;
            container.onDisableEvent -= OnContainerDisable;
        }
    }
}

public class ParticleCamera : MonoBehaviour
{
    static GameObject _gO = null;
    static Camera _cam;

    public static GameObject gameObj
    {
        get
        {
            if (_gO == null)
            {
                Init();
            }

            return _gO;
        }
    }

    public static Camera camera
    {
        get
        {
            if (_cam == null)
            {
                Init();
            }

            return _cam;
        }
    }

    static void Init()
    {
        _gO = new GameObject("ParticleCamera");
        _gO.transform.position = Vector3.one * 1000;
        _cam = _gO.AddComponent<Camera>();
        _cam.useOcclusionCulling = false;
        _cam.clearFlags = CameraClearFlags.Depth;
        // int.MinValue has only bit 31 set, so this camera renders layer 31 alone.
        _cam.cullingMask = int.MinValue;
        _cam.depth = 17;
    }
}
