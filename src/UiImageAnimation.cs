/*
 * Cycles an Image through a sprite array, one frame per frameTime of unscaled time, and can set an
 * optional description text; updateSprite restarts the animation at the first frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiImageAnimation : MonoBehaviour
{
    public Sprite[] sprites;
    public Image image;
    public Text description;
    public float frameTime = 0.5f;

    int frame;
    float timer;

    public void setDescription(string text)
    {
        if (description != null)
        {
            description.text = text;
        }
    }

    /// <summary>
    /// Restarts the animation with the current sprites.
    /// </summary>
    public void updateSprite()
    {
        frame = 0;
        timer = 0f;
        ShowFrame();
    }

    void Update()
    {
        timer += Time.unscaledDeltaTime;
        if (timer >= frameTime && sprites != null && sprites.Length > 0)
        {
            // Subtracting instead of zeroing keeps the leftover time, so frames do not drift; a
            // timer of 0.6 with frameTime 0.5 leaves 0.1.
            timer -= frameTime;
            frame = (frame + 1) % sprites.Length;
            ShowFrame();
        }
    }

    void ShowFrame()
    {
        if (image != null && sprites != null && sprites.Length > 0)
        {
            image.sprite = sprites[frame % sprites.Length];
        }
    }
}
