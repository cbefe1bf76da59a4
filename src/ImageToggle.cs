/*
 * Swaps the sprite on this GameObject's Image between two sprites set in the Inspector, on
 * SwitchOn or SwitchOff.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageToggle : MonoBehaviour {
    [SerializeField] Sprite onSprite, offSprite;
    Image image;

    void Awake() {
        // RequireComponent ensures an Image exists, so this reference is set before either switch
        // method runs.
        image = GetComponent<Image>();
    }

    public void SwitchOn() {
        image.sprite = onSprite;
    }

    public void SwitchOff() {
        image.sprite = offSprite;
    }
}
