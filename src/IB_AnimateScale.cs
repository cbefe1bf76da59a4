/*
 * Scales a child visuals transform over time. Awake takes the first child when no visuals are
 * assigned and records its scale as the base. ZoomToAlphaCo scales relative to that base, while
 * ZoomToScaleCo and ZoomToScale animate linearly from whatever scale the visuals have now.
 * Deactivation puts the base scale back.
 */
using System.Collections;
using UnityEngine;


public class IB_AnimateScale : ItemBehaviour {
    public Transform visuals;
    private Vector3 baseZoom;

    protected override void Awake() {
        base.Awake();
        if(visuals == null) {
            visuals = tr.GetChild(0);
        }
        baseZoom = visuals.localScale;
    }

    public IEnumerator ZoomToAlphaCo(float alpha, float duration) {
        // The target depends only on the base: a base of (2,2,2) with alpha 0.5 gives (1,1,1),
        // whatever the current scale is.
        Vector3 targetSize = baseZoom * alpha;
        yield return StartCoroutine(ZoomToScaleCo(targetSize, duration, true));
    }

    public void ZoomToScale(Vector3 targetSize, float duration) {
        StartCoroutine(ZoomToScaleCo(targetSize, duration, false));
    }

    public IEnumerator ZoomToScaleCo(Vector3 to, float duration, bool callRPC = true) {
        Vector3 from = visuals.localScale;
        transform.GetChild(0).localScale = from;
        float time = 0;
        while(time < duration) {
            visuals.localScale = Vector3.Lerp(from, to, time / duration);
            yield return null;
            time += Time.deltaTime;
        }
        // The lerp fraction runs from 0 toward 1, so this assignment lands exactly on the target.
        // A duration of zero or less skips the loop and snaps straight to it.
        visuals.localScale = to;
    }    

    protected override void objectDeactivated() {
        base.objectDeactivated();
        visuals.localScale = baseZoom;
    }
}
