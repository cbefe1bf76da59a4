/*
 * Flies the item along an arc to a fixed point or a moving transform, then hides its first child,
 * levels it and raises callback.
 */
using UnityEngine;
using System.Collections;

public class IB_ThrowToPosition : ItemBehaviour
{
	public delegate void FinishedThrow();
	public event FinishedThrow callback;

	Vector3 targetPos;
	Transform targetTr;
	public float throwDuration = 0.2f;
	public float archHight = 2;
	Vector3 pos;
	
	public void StartThrow(Vector3 targetPos, float throwTimeOffset = 0)
	{
		this.targetPos = targetPos;
		StartCoroutine(StartFlightCo(false, throwTimeOffset));
	}

	/// <summary>
	/// The target is read every frame, so a moving transform is still met at the end of the flight.
	/// </summary>
	public void StartThrow(Transform targetTr, float throwTimeOffset = 0)
	{
		this.targetTr = targetTr;
		StartCoroutine(StartFlightCo(true, throwTimeOffset));
	}

	IEnumerator StartFlightCo(bool useTr, float throwTimeOffset)
	{
		// The offset shortens the flight; if it reaches zero the loop is skipped and the item
		// lands at once.
		float duration = throwDuration - throwTimeOffset;
		if(duration < 0)
			duration = 0;
		float time = 0;
		Vector3 startPos = tr.position;
		if(targetTr == null)
			useTr = false;
		while(time < duration)
		{
			pos = Vector3.Lerp(startPos, useTr ? targetTr.position : targetPos, time / duration);
			// Tent-shaped lift, 0 at both ends and archHight halfway: at a quarter of the flight,
			// abs(abs(-0.5)-1) is 0.5, giving half the height.
			pos.y += Mathf.Lerp(0, archHight, Mathf.Abs(Mathf.Abs((time / duration - 0.5f) * 2) - 1));
			tr.position = pos;
			yield return null;
			time += Time.deltaTime;
		}

		tr.position = (useTr && targetTr != null) ? targetTr.position : targetPos;
		tr.GetChild(0).gameObject.SetActive(false);
		tr.up = Vector3.up;

		if(callback != null)
			callback();
	}
}
