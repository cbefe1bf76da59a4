/*
 * Shifts the object sideways by TranslateDistance on an A or D key press and, if enabled, shifts
 * its child trails by the same offset.
 */
using UnityEngine;
using PigeonCoopToolkit.Effects.Trails;

public class TankTranslator : MonoBehaviour
{

    public float TranslateDistance;
    public bool TrailTranslationEnabled;

    void Update()
    {
        Vector3 d = Vector3.zero;
        // A wins when both keys go down in the same frame; with neither, d stays zero and nothing
        // moves.
        if (Input.GetKeyDown (KeyCode.A))
        {
            d = transform.right*TranslateDistance;
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
            d = -transform.right * TranslateDistance;
        }


        if (d != Vector3.zero)
        {
            transform.Translate(d);

            if (TrailTranslationEnabled)
            {
                var tr = GetComponentsInChildren<TrailRenderer_Base>();
                foreach (var mTrailRendererBase in tr)
                {
                    mTrailRendererBase.Translate(d);
                }
            }

        }
    }
}
