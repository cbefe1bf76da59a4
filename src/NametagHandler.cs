/*
 * Draws floating player names above racers. NametagCanvasHandler lazily creates one world-space
 * canvas and instantiates nametag prefabs under it. Once a NametagHandler is given its racer, it
 * re-applies its font over several frames and, every LateUpdate, sits above that racer aligned
 * with the main camera.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Ralrenix;

public class NametagCanvasHandler : MonoBehaviour
{
    private Canvas canvas;

    private static NametagCanvasHandler _i;
    public static NametagCanvasHandler instance {
        get
        {
            // The canvas is created on first access, so it takes whichever camera is Camera.main
            // at that moment.
            if(_i == null)
            {
                var go = new GameObject("Nametag Canvas");
                _i = go.AddComponent<NametagCanvasHandler>();
                _i.canvas = go.AddComponent<Canvas>();
                _i.canvas.worldCamera = Camera.main;
                _i.canvas.renderMode = RenderMode.WorldSpace;
            }

            return _i;
        }
    }

    public void CreateNametag(Racer targetRacer, GameObject prefab)
    {
        var nametag = Instantiate(prefab);
        // Passing true keeps the prefab's world position, rotation and scale while it is
        // reparented under the canvas.
        nametag.transform.SetParent(transform, true);
        nametag.GetComponent<NametagHandler>().SetTargetRacer(targetRacer);
    }
}

public class NametagHandler : MonoBehaviour
{
    [SerializeField]
    Text nameText;

    [SerializeField]
    Transform anchor;

    Racer owner;

    Camera worldCam;
    Transform tr;

    [SerializeField]
    Font font;

    public void SetTargetRacer(Racer racer)
    {
        owner = racer;
        nameText.text = owner.player.PlayerName;

        worldCam = Camera.main;
        tr = transform;

        StartCoroutine(WaitForFont());

        nameText.fontSize = 100;
    }

    IEnumerator WaitForFont()
    {
        yield return null;
        nameText.font = font;

        yield return null;
        nameText.font = font;

        yield return null;
        nameText.font = font;

        yield return null;
        nameText.font = font;

        yield return null;
        nameText.font = font;

        yield return null;
        nameText.font = font;
    }

    Vector3 _zoom;
    float _distance;
    Vector3 _pos;

    void LateUpdate()
    {
        // The tag stays idle until SetTargetRacer has supplied the racer, camera and transform
        // references.
        if (owner == null)
        {
            return;
        }

        // Running in LateUpdate lets the tag use the racer's final position for the frame, 2.7
        // units above it. Copying the camera's forward keeps every tag parallel to the view.
        tr.position = owner.Position + Vector3.up * 2.7f;
        tr.forward = worldCam.transform.forward;
    }
}
