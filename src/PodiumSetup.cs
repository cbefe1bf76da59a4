/*
 * Fills up to six podium label sets and, for the top three places, puts a racer model on a
 * matching socket. Awake packs the six serialized label references into an array so
 * SetPodiumPosition can address them by a zero-based index; indices 0 to 2 also get a model from
 * RacerFactory, which is reparented, posed and set to its victory animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class PodiumSetup : MonoBehaviour
{
    /// <summary>
    /// A half turn about the vertical axis.
    /// </summary>
    private static Quaternion towardsCamera = Quaternion.Euler(0, 180, 0);

    [SerializeField]
    private Transform[] descendingPodiumSockets;

    [SerializeField]
    private PodiumLabels first;
    [SerializeField]
    private PodiumLabels second;
    [SerializeField]
    private PodiumLabels third;
    [SerializeField]
    private PodiumLabels fourth;
    [SerializeField]
    private PodiumLabels fifth;
    [SerializeField]
    private PodiumLabels sixth;

    private PodiumLabels[] orderedLabels;

    private void Awake()
    {
        orderedLabels = new PodiumLabels[6];
        orderedLabels[0] = first;
        orderedLabels[1] = second;
        orderedLabels[2] = third;
        orderedLabels[3] = fourth;
        orderedLabels[4] = fifth;
        orderedLabels[5] = sixth;
    }

    public void SetPodiumPosition(string playerName, int starsCount, int points , int index , RacerTypes characterModel)
    {
        orderedLabels[index].SetLabels(playerName, starsCount, points);
        // Only indices 0, 1 and 2 get a model, so descendingPodiumSockets needs at least three
        // entries in that order.
        if(index < 3 )
        { 
            PlaceCharacterModel(characterModel, index);
        }    
    }

    public void PlaceCharacterModel(RacerTypes type , int index )
    {
        if(type  == RacerTypes.testCharacter ) return;
        GameObject go = RacerFactory.instance.GetRacerVisuals(type);

        int layer = LayerMask.NameToLayer("Interface");
        // Iterating a Transform visits only its direct children, so deeper objects keep their
        // layer.
        foreach (Transform child in go.transform)
        {
            child.gameObject.layer = layer;
        }
        go.transform.parent = descendingPodiumSockets[index];
        go.transform.localPosition = Vector3.zero;
        go.transform.GetChild(0).localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one * 50;
        go.transform.localRotation = towardsCamera;

        RacerAnimationManager_Character racerAnimationManagerCHARACTER = go.GetComponent<RacerAnimationManager_Character>();
        racerAnimationManagerCHARACTER.Init();
        racerAnimationManagerCHARACTER.cupVictoryCelebration();


    }
}
