/*
 * Shows at most one randomly chosen child of the first child on each Randomize call, with
 * probability showChance, at a randomly varied scale.
 */
using UnityEngine;

public class RandomizeVegetation : MonoBehaviour
{
    [SerializeField]
    private float scaleDifference;
    [Range(0f, 1f)]
    [SerializeField]
    private float showChance = 0.5f;
    private Vector3 inititalScale;
    private Transform[] vegetations;

    private GameObject current;

    private void Awake()
    {
        inititalScale = transform.localScale;
        Transform tr = GetComponent<Transform>();

        vegetations = transform.GetChild(0).gameObject.GetComponentsInChildrenOnly<Transform>(true);
        // Every collected child is hidden, so nothing shows until Randomize picks one.
        foreach (Transform childTransform in vegetations)
        {
            childTransform.gameObject.SetActive(false);
        }
    }

    public void Randomize()
    {
        if(current != null)
        {
            current.SetActive(false);
        }

        // The previous pick has already been hidden, so a failed roll leaves nothing visible.
        if(UnityEngine.Random.Range(0f, 1f) > showChance)
        {
            return;
        }
        current = vegetations[UnityEngine.Random.Range(0, vegetations.Length)].gameObject;
        current.SetActive(true);
        // One random offset is added to every axis of this object's initial scale.
        current.transform.localScale = inititalScale + (Vector3.one * UnityEngine.Random.Range(-scaleDifference, scaleDifference));
    }
}
