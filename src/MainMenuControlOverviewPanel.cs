/*
 * Swaps the control-help panel between tilt and touch content. updatePanel picks one
 * ControlOverviewPanelSprites collection, and replaceImages pushes it into six UiImageAnimation
 * slots. For each slot the sprite array is assigned first, then the localized upper-case
 * description, and only then updateSprite, so every slot updates with the new collection already
 * in place.
 */
using UnityEngine;

public class MainMenuControlOverviewPanel : MonoBehaviour {
    [SerializeField]
    private ControlOverviewPanelSprites TiltControlSprites;
    [SerializeField]
    private ControlOverviewPanelSprites TouchControlSprites;

    [SerializeField]
    private UiImageAnimation steerImage;
    [SerializeField]
    private UiImageAnimation driftImage;
    [SerializeField]
    private UiImageAnimation counterSteerImage;
    [SerializeField]
    private UiImageAnimation useImage;
    [SerializeField]
    private UiImageAnimation useBoostImage;
    [SerializeField]
    private UiImageAnimation BackwardsImage;
    [SerializeField]
    private GameObject panel;

    private void OnEnable() {

    }

    private void OnDisable() {

    }

    /// <summary>
    /// true selects TiltControlSprites and false selects TouchControlSprites; nothing else is read,
    /// so the panel shows whichever set was last requested.
    /// </summary>
    public void updatePanel(bool tilt) {
        if (tilt) {
            replaceImages(TiltControlSprites);
        }
        else {
            replaceImages(TouchControlSprites);
        }
    }

    private void replaceImages(ControlOverviewPanelSprites spriteCollection) {

        steerImage.sprites = spriteCollection.SteerSprites;
        driftImage.sprites = spriteCollection.DriftSprites;
        counterSteerImage.sprites = spriteCollection.CounterSteerSprites;
        useImage.sprites = spriteCollection.UseSprites;
        useBoostImage.sprites = spriteCollection.UseBoostSprites;
        BackwardsImage.sprites = spriteCollection.BackwardsSprites;

        // Each explanation field is used as a key for TextLocalization.GetText, and the returned
        // text is upper-cased before display.
        steerImage.setDescription(TextLocalization.GetText(spriteCollection.SteerExplanation).ToUpper());
        driftImage.setDescription(TextLocalization.GetText(spriteCollection.DriftExplanation).ToUpper());
        counterSteerImage.setDescription(TextLocalization.GetText(spriteCollection.CounterSteerExplanation).ToUpper());
        useImage.setDescription(TextLocalization.GetText(spriteCollection.UseExplanation).ToUpper());
        useBoostImage.setDescription(TextLocalization.GetText(spriteCollection.UseBoostExplanation).ToUpper());
        BackwardsImage.setDescription(TextLocalization.GetText(spriteCollection.BackwardsExplanation).ToUpper());

        // Runs after both assignment passes, so each animation refreshes with the new sprites and
        // text rather than the previous collection's.
        steerImage.updateSprite();
        driftImage.updateSprite();
        counterSteerImage.updateSprite();
        useImage.updateSprite();
        useBoostImage.updateSprite();
        BackwardsImage.updateSprite();
    }
}
