/*
 * Moves a held item from the hand to a point ahead of or behind a racer, then plays one of three
 * release animations. Use works out that point, pulls it back off any environment wall in the way,
 * and starts AnimateUse, which unparents the item and runs PutDown, Throw or Use. PutDown and
 * LateUpdate share the t, maxT and start/target fields: PutDown sets them and waits, and
 * LateUpdate advances the blend each frame until PutDown snaps the final pose. The parent captured
 * when the item enters the hand is where the put-down and use blends start.
 */
using UnityEngine;
using System.Collections;

public class IB_MoveToStartPos : ItemBehaviour
{
	static int count = 0;

	public delegate void Callbacks();
	public event Callbacks callback;

	/// <summary>
	/// Parent at the moment the item entered the hand; the put-down and use blends start from its
	/// position, so it must be set before they run.
	/// </summary>
	Transform oldParent;
	/// <summary>
	/// t at or above maxT means no put-down blend is running; 100 and 0 keep LateUpdate idle until
	/// PutDown resets them.
	/// </summary>
	float t = 100;
	float maxT = 0;
	float alpha = 0;

	Quaternion startRot;
	Quaternion targetRotQuat;
	Vector3 targetPosition;

    protected override void Awake()
	{
        base.Awake();
		itemBase.objectPutIntoHand += OnObjectPutIntoHand;
	}

	void OnObjectPutIntoHand()
	{
		oldParent = tr.parent;
	}

	public void Use(Vector3 racerPos, Vector3 racerRotation, Vector3 racerVelocity, bool forwards, RacerAnimationManager.AnimationType type, float lag)
	{
		Vector3 forward = Quaternion.Euler(racerRotation) * Vector3.forward;
		Vector3 targetPos = racerPos + Vector3.up;

		if(forwards)
		{
			// Leads the racer's motion: with lag 0.05 the velocity is scaled by 0.25, then two
			// units forward are added.
			targetPos += racerVelocity * (0.15f + lag * 2) + forward * 2;
		}else{
			targetPos -= forward * 2;
		}

		//check if object needs to be put somewhere else
		float objectDist;
		Vector3 posDiff = targetPos - racerPos;
		objectDist = posDiff.magnitude;

		RaycastHit hit2;
		if(Physics.Raycast(racerPos, posDiff, out hit2, objectDist, Toolbox.BlockerLayer) && hit2.collider.CompareTag("environment"))
		{
			Vector3 shootBackDirection = Vector3.Reflect(posDiff, hit2.normal).normalized;
			shootBackDirection.y = 0;
			// Pushes the point back out along the reflected, flattened ray by the distance the
			// blocked ray still had left, at least 1: target 5 away and wall hit at 3 gives a
			// scale of 2. The direction is normalised before y is zeroed, so the horizontal offset
			// can come out shorter.
			shootBackDirection *= Mathf.Clamp(objectDist - (hit2.point - racerPos).magnitude, 1, objectDist);
			targetPos = hit2.point + shootBackDirection;
		}

		// Unity cannot start a coroutine on an inactive object.
		if(gameObject.activeSelf)
			StartCoroutine(AnimateUse(targetPos, racerRotation, type, lag));
	}

	IEnumerator AnimateUse(Vector3 targetPos, Vector3 targetRot, RacerAnimationManager.AnimationType type, float lag)
	{
		tr.parent = null;

		switch(type)
		{
			case RacerAnimationManager.AnimationType.putDown:
				yield return StartCoroutine(PutDown(targetPos, targetRot, lag));
				break;
			case RacerAnimationManager.AnimationType.throwForward:
				yield return StartCoroutine(Throw ());
				break;
			case RacerAnimationManager.AnimationType.use:
				yield return StartCoroutine(Use());
				break;
		}
		yield return null;
	}

	IEnumerator Throw()
	{
		// The callback fires before the scale-down, so listeners run as soon as the throw starts.
		if(callback != null)
			callback();
		

		float t = 0;
		float maxT = 0.05f;
		float alpha = 0;
		LevelItemBase itemBase = GetComponent<LevelItemBase>();
		while(t < maxT)
		{
			yield return null;
			alpha = t / maxT;
			tr.localScale = Vector3.Lerp(itemBase.handHeldScale, itemBase.baseScale, alpha);
			t += Time.deltaTime;
		}
		tr.localScale = itemBase.baseScale;
	}

	IEnumerator PutDown(Vector3 targetPos, Vector3 targetRot, float lag)
	{
		count++;

		this.t = 0;
		// A lag of 0.1 or more makes maxT zero or negative, so the wait ends at once and the item
		// snaps straight to the target.
		this.maxT = 0.1f - lag;
		alpha = 0;
		startRot = tr.rotation;
		targetRotQuat = Quaternion.Euler(targetRot);
		targetPosition = targetPos;

		LevelItemBase itemBase = GetComponent<LevelItemBase>();

		RaycastHit info;
		// Drops the final position onto the road, one unit up; the LateUpdate blend still heads
		// for the unadjusted targetPosition, and the snap at the end covers the difference.
		if(Physics.Raycast(targetPos + Vector3.up * 3, Vector3.down, out info, 12.0f, Toolbox.RoadLayer))
		{
			targetPos = info.point + Vector3.up;
		}

        // LateUpdate advances t; this loop only waits for it.
        while(t < maxT)
		{
			yield return null;
		}
		tr.rotation = targetRotQuat;
		tr.position = targetPos;
		tr.localScale = itemBase.baseScale;

		if(callback != null)
			callback();
	}

	void LateUpdate()
	{
		if (t >= maxT)
		{
			t = 100;
			return;
		}
		alpha = t / maxT;
		tr.rotation = Quaternion.Slerp(startRot, targetRotQuat, alpha);
		tr.position = Vector3.Lerp(oldParent.position, targetPosition, alpha);
		tr.localScale = Vector3.Lerp(itemBase.handHeldScale, itemBase.baseScale, alpha);
		
		t += Time.deltaTime;
	}

	IEnumerator Use()
	{
		float t = 0;
		float maxT = 0.05f;
		float alpha = 0;
		LevelItemBase itemBase = GetComponent<LevelItemBase>();
		while(t < maxT)
		{
			yield return null;
			alpha = t / maxT;
			// The spin rate rises from 10 to 1440 degrees per second while the item rises one unit
			// above the hand.
			tr.Rotate(Vector3.up, Mathf.Lerp(10, 1440, alpha) * Time.deltaTime);
			tr.position = Vector3.Lerp(oldParent.position, oldParent.position + Vector3.up, alpha);
			// Scale grows to twice the base over the first half, then shrinks to zero: at alpha
			// 0.75, alpha*2-1 is 0.5, which gives exactly the base scale.
			if(alpha < 0.5f)
			{
				tr.localScale = Vector3.Lerp(itemBase.handHeldScale, itemBase.baseScale * 2, alpha * 2);
			}else{
				tr.localScale = Vector3.Lerp(itemBase.baseScale * 2, Vector3.zero, alpha * 2 - 1);
			}
			t += Time.deltaTime;
		}

		if(callback != null)
			callback();
	}
}
