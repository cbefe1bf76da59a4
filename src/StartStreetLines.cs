/*
 * Staggers each child Animator's StreetLines state so that they start at evenly spaced normalized
 * times.
 */
using UnityEngine;

public class StartStreetLines : MonoBehaviour {

    private void Start()
    {
        Animator[] animators = gameObject.GetComponentsInChildrenOnly<Animator>(false);

        Debug.Log(animators.Length);

        // With 4 animators the start offsets are 0, 0.25, 0.5 and 0.75.
        float portion = 1f / animators.Length;

        for (int i = 0; i < animators.Length; i++)
        {
            animators[i].Play("StreetLines", -1, portion * i);
            
        }
    }
}
