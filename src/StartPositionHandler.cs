/*
 * Gathers the StartPosition children into an array indexed by each one's startPosValue. It hands
 * out start transforms by 1-based position and fades out the marker sprites on request. Setup must
 * run before FadeOutPositions or GetPosition, because both read the array it fills. In
 * single-racer mode only slot index 1 is used.
 */
using UnityEngine;
using System.Collections;

public class StartPositionHandler : MonoBehaviour
{
    [SerializeField] private Sprite number1Sprite;
    public static StartPositionHandler instance;

    private StartPosition[] startPositions;
    private bool singleRacer;

    void Awake()
    {
        instance = this;
    }

    public void Setup(bool singleRacer)
    {
        this.singleRacer = singleRacer;

        // The array length equals the child count, so each startPosValue must lie between 0 and
        // childCount−1. A repeated value overwrites the earlier marker and leaves another slot
        // null.
        startPositions = new StartPosition[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            var pos = transform.GetChild(i).GetComponent<StartPosition>();
            if (pos != null)
            {
                startPositions[pos.startPosValue] = pos;
            }
        }

        if (singleRacer)
        {         
            for (int i = 0; i < startPositions.Length; i++)
            {
                if (startPositions[i] != null)
                {
                    if (i == 1)
                    {
                        // Slot 1 stays as the lone start and shows number1Sprite; every other
                        // marker is hidden.
                        startPositions[i].gameObject.GetComponentInChildren<SpriteRenderer>().sprite = number1Sprite;
                    }
                    else
                    {
                        startPositions[i].gameObject.SetActive(false);
                    }                   
                }
            }
        }
    }

    public void FadeOutPositions()
    {
        StartCoroutine(FadeOutCo());
    }

    IEnumerator FadeOutCo()
    {
        SpriteRenderer[] sprites; 
        if (singleRacer)
        {
            sprites = new SpriteRenderer[1];
            sprites[0] = startPositions[1].gameObject.GetComponentInChildren<SpriteRenderer>();
        }
        else
        {
            sprites = new SpriteRenderer[startPositions.Length];
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i] = startPositions[i].GetComponentInChildren<SpriteRenderer>();
            }
        }
        float t = 0;
        float dur = 1f;
        // All sprites take the first sprite's colour, and alpha falls linearly. For example, at t
        // = 0.5 of the 1-second duration, alpha is 0.5.
        Color targetColor = sprites[0].color;
        while (t < dur)
        {
            yield return null;
            targetColor.a = 1f - (t / dur);
            foreach (var s in sprites)
            {
                s.color = targetColor;
            }
            t += Time.deltaTime;
        }
        foreach (var s in startPositions)
        {
            s.gameObject.SetActive(false);
        }
    }

    public Transform GetPosition(int posID)
    {
        if (singleRacer)
        {
            return startPositions[1].transform;
        }
        // posID is 1-based: posID 1 maps to index 0. In single-racer mode every ID returns slot 1.
        return startPositions[posID - 1].transform;
    }
}
