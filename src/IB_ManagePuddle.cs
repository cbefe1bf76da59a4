/*
 * Places a puddle on the road and animates it in and out. FadeIn enables the sphere trigger at
 * half of puddleSize, then FadeInPuddle snaps to the road within 20 units below, builds the plane
 * mesh and records the final position and scale. It then starts the puddle sunk half a unit and
 * flat, and runs the rise and the wobble coroutines side by side. It returns false when no road is
 * found, and nothing is animated then. FadeOut sinks and flattens the puddle over 0.3 seconds,
 * then destroys its mesh.
 */
using System.Collections;
using UnityEngine;

public class IB_ManagePuddle : MonoBehaviour
{

    public float puddleSize;
    public float puddleHeight;

    [SerializeField]
    private float wobbleSpeedScale = 1;

    Vector3 finalPos;
    Vector3 finalScale;

    public bool FadeIn()
    {
        SphereCollider col = GetComponent<SphereCollider>();
        col.enabled = true;
        col.radius = puddleSize / 2;
        // For example, puddleSize 4 gives a trigger radius of 2 and passes 4.8 as the plane size.
        return FadeInPuddle(puddleSize * 1.2f, puddleHeight);
    }

    public void FadeOut()
    {
        FadeOutPuddle();
    }

    public bool FadeInPuddle(float size, float height)
    {
        if(Physics.Raycast(transform.position + Vector3.up, Vector3.down, out RaycastHit hit, 20, Toolbox.RoadLayer))
        {
            transform.position = hit.point;
        } else
        {
            return false;
        }

        GroundTextureCreater.CreatePlane(size, size, -0.6f, height, gameObject);
        // FadeOutCo animates back from these recorded values, so it needs a successful
        // FadeInPuddle first.
        finalPos = transform.position;
        finalScale = transform.localScale;
        transform.position = finalPos - Vector3.up * 0.5f;
        transform.localScale = new Vector3(finalScale.x, 0, finalScale.z);
        StartCoroutine(FadeInPuddle());
        StartCoroutine(WobblePuddle());
        return true;
    }

    IEnumerator FadeInPuddle()
    {
        float duration = 0.3f;
        float time = 0;
        while (time < duration)
        {
            transform.position = Vector3.Lerp(finalPos - Vector3.up * 0.5f, finalPos, time / duration);
            yield return null;
            time += Time.deltaTime;

        }
        transform.position = finalPos;
    }

    IEnumerator WobblePuddle()
    {
        // The height scale goes 0, 1.3, 0.7, 1.2 and 1 as absolute values, over 0.3, 0.2, 0.1 and
        // 0.05 seconds times wobbleSpeedScale. Each stage waits for the previous one.
        Vector3 from = finalScale;
        Vector3 to = finalScale;
        from.y = 0;
        to.y = 1.3f;
        yield return StartCoroutine(WobbleOnce(from, to, 0.3f * wobbleSpeedScale));
        from.y = 1.3f;
        to.y = 0.7f;
        yield return StartCoroutine(WobbleOnce(from, to, 0.2f * wobbleSpeedScale));
        from.y = 0.7f;
        to.y = 1.2f;
        yield return StartCoroutine(WobbleOnce(from, to, 0.1f * wobbleSpeedScale));
        from.y = 1.2f;
        to.y = 1;
        yield return StartCoroutine(WobbleOnce(from, to, 0.05f * wobbleSpeedScale));
    }

    IEnumerator WobbleOnce(Vector3 from, Vector3 to, float duration)
    {
        float time = 0;
        while (time < duration)
        {
            transform.localScale = Vector3.Lerp(from, to, time / duration);
            yield return null;
            time += Time.deltaTime;

        }
        transform.localScale = to;
    }

    public void FadeOutPuddle()
    {
        StartCoroutine(FadeOutCo());
    }

    IEnumerator FadeOutCo()
    {
        float duration = 0.3f;
        float time = 0;
        while (time < duration)
        {
            transform.position = Vector3.Lerp(finalPos, finalPos - Vector3.up * 0.5f, time / duration);
            transform.localScale = Vector3.Lerp(finalScale, new Vector3(finalScale.x, 0, finalScale.z), time / duration);
            yield return null;
            time += Time.deltaTime;

        }
        // Only the mesh instance is destroyed; the game object and its collider remain.
        Destroy(GetComponent<MeshFilter>().mesh);
    }
}
