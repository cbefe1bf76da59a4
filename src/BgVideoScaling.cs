/*
 * Stretches the object to the screen's pixel width and height once, then shows its mesh renderer.
 */
using UnityEngine;

public class BgVideoScaling : MonoBehaviour
{
    private void Awake()
    {
        transform.localScale = new Vector3(Screen.width, Screen.height, transform.localScale.z);
        GetComponent<MeshRenderer>().enabled = true;
    }
}
