/*
 * Shows four attribute ratings and a description for the racer picked in the editor. Each racer
 * type has an inspector-filled RacerVisualizerVO. ShowNewAttribute maps the type to one of them,
 * and UpdateValues passes its values to the four star lines and its text key to the label.
 * OnEnable separately fits the layout to the screen's aspect ratio.
 */
using UnityEngine;

public class Menu_CharEdit_AttributeVisualizer : MonoBehaviour {
    [SerializeField]
    private RacerVisualizerVO girl;
    [SerializeField]
    private RacerVisualizerVO boy;
    [SerializeField]
    private RacerVisualizerVO panda;
    [SerializeField]
    private RacerVisualizerVO princess;
    [SerializeField]
    private RacerVisualizerVO robot;
    [SerializeField]
    private RacerVisualizerVO migo;

    [SerializeField]
    private Menu_CharEdit_AttributeLine acceleration;
    [SerializeField]
    private Menu_CharEdit_AttributeLine handling;
    [SerializeField]
    private Menu_CharEdit_AttributeLine speed;
    [SerializeField]
    private Menu_CharEdit_AttributeLine drift;

    [SerializeField]
    private TextLabelLocalization textField;
    [SerializeField]
    private Transform lineScaler;

    [SerializeField]
    private GameObject arrowSmall;
    [SerializeField]
    private GameObject arrowBig;


    private void OnEnable() {
        // A width-to-height ratio below 5/3 counts as narrow. For 1024x768 the ratio is 1.33, so
        // the lines scale to 0.75 and the small arrow shows; for 1920x1080 it is 1.78, giving full
        // scale and the big arrow. This is checked only on enable.
        bool smallAspectRatio = ((float)Screen.width / (float)Screen.height) < (5f / 3f);
        lineScaler.localScale = Vector3.one * (smallAspectRatio ? 0.75f : 1f);
        arrowSmall.SetActive(smallAspectRatio);
        arrowBig.SetActive(!smallAspectRatio);
    }

    public void ShowNewAttribute(RacerTypes type) {
        switch (type) {
            case RacerTypes.girl:
                UpdateValues(girl);
                break;
            case RacerTypes.boy:
                UpdateValues(boy);
                break;
            case RacerTypes.panda:
                UpdateValues(panda);
                break;
            case RacerTypes.princess:
                UpdateValues(princess);
                break;
            case RacerTypes.robot:
                UpdateValues(robot);
                break;
            case RacerTypes.migo:
                UpdateValues(migo);
                break;
            // Unlisted types leave the previous values on screen.
            default:
                break;
        }
    }

    private void UpdateValues(RacerVisualizerVO racer) {
        acceleration.UpdateStars(racer.acceleration);
        handling.UpdateStars(racer.handling);
        speed.UpdateStars(racer.speed);
        drift.UpdateStars(racer.drift);
        // textField is optional; without it only the stars change.
        if (textField != null) {
            textField.ChangeText(racer.textRefference);
        }
    }

    [System.Serializable]
    private class RacerVisualizerVO {
        public float acceleration;
        public float handling;
        public float speed;
        public float drift;
        public string textRefference = string.Empty;
    }
}
