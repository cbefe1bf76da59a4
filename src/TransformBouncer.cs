using System;
using UnityEngine;

/// <summary>
/// <para>A class which smoothly scales a Transform up and back down, e.g. to make it bounce, and can move it while zooming.</para>
/// </summary>
public class TransformBouncer : MonoBehaviour
{
	#region Public Members

	[SerializeField]
	private float upScaleTime = 1;

	[SerializeField]
	private float downScaleTime = 1;

	[SerializeField]
	private float targetScale = 1.5f;

	[SerializeField]
	private float zoomTargetScale = 3f;

	/// <summary>
	/// <para>The time in seconds that the current scaling needs.</para>
	/// </summary>
	public float FadeTime
	{
		get
		{
			return upScaleTime;
		}
		
		set
		{
			upScaleTime = value;
		}
	}
	
	#endregion
	
	#region Private Variables
	
	/// <summary>
	/// <para>A float containing the original current scale of the object this class controls.</para>
	/// </summary>
	float initialScale;
	
	/// <summary>
	/// <para>A float containing the current scale of the object this class controls.</para>
	/// </summary>
	float currentScale;
	
	/// <summary>
	/// <para>A float which tells how much time is passed for the current scaling.</para>
	/// </summary>
	float currentTime;
	
	/// <summary>
	/// <para>A float which saves the value which was set in the inspector.</para>
	/// </summary>
	float originalTime;
	
	/// <summary>
	/// <para>The Transform which gets scaled.</para>
	/// </summary>
	Transform bouncer;
	
	/// <summary>
	/// <para>A float containing the target scale of the current scaling.</para>
	/// </summary>
	float endValue;
	
	/// <summary>
	/// <para>A float containing the scale the current scaling started from.</para>
	/// </summary>
	float startValue;
	
	/// <summary>
	/// <para>An action that will get called each time a scaling process is finished.</para>
	/// </summary>
	Action doneFading = null;
	
	Coroutine bounceCoroutine = null;
	
	Vector3 targetPosition;
	
	Coroutine moveAndZoomCouroutine = null;
	
	#endregion
	
	#region Initialization
	
	/// <summary>Awake this instance.</summary>
	void Awake()
	{
		originalTime = upScaleTime;
		
		bouncer = GetComponent<Transform>();
		
		if (bouncer == null)
		{
			Debug.LogWarning("No Transform was found");
			enabled = false;
			return;
		}
		
		currentScale = bouncer.localScale.x;
		initialScale = currentScale;
		
		endValue = currentScale = initialScale;
		
		SetScale(currentScale);
		
		// Update runs only while a scale is in progress; StartScale turns it back on.
		enabled = false;
	}
	
	#endregion
	
	#region Fading Update
	
	/// <summary>Update this instance.</summary>
	void Update()
	{
		// upScaleTime is the length of every scale step, down steps too; Bounce swaps it between
		// phases.
		currentTime += Time.deltaTime / upScaleTime;
		
		currentScale = Mathf.SmoothStep(startValue, endValue, currentTime);
		
		SetScale(currentScale);
		
		// Exact equality works only because SmoothStep gives endValue once currentTime reaches 1.
		if (currentScale == endValue)
		{
			enabled = false;
			
			if (doneFading != null)
			{
				// Cleared before the call, so a callback fires once and a new one set inside it is
				// kept.
				Action finished = doneFading;
				
				doneFading = null;
				finished();
			}
		}
	}
	
	/// <summary>Sets the current scale.</summary>
	/// <param name='scale'>Scale.</param>
	void SetScale(float scale)
	{
		if (bouncer != null)
		{
			bouncer.localScale = Vector3.one * scale;
		}
	}

	#endregion
	
	#region Activation / Deactivation
	
	/// <summary>Scales In.</summary>
	public void ScaleIn()
	{
		StartScale(initialScale);
	}
	
	/// <summary>Scales Out.</summary>
	public void ScaleOut()
	{
		StartScale(targetScale);
	}

	/// <summary>Scales In.</summary>
	/// <param name='finished'>Finished.</param>
	public void ScaleIn(Action finished)
	{
		doneFading = finished;
		ScaleIn();
		FinishIfAtRest();
	}
	
	/// <summary>Scales Out.</summary>
	/// <param name='finished'>Finished.</param>
	public void ScaleOut(Action finished)
	{
		doneFading = finished;
		ScaleOut();
		FinishIfAtRest();
	}

	/// <summary>A scaling that did not start, as the scale is already there, finishes at once.</summary>
	void FinishIfAtRest()
	{
		if (!enabled && doneFading != null)
		{
			Action finished = doneFading;
			doneFading = null;
			finished();
		}
	}

	#endregion
	
	#region Coroutines
	
	/// <summary>Scales in.</summary>
	public System.Collections.IEnumerator ScaleInCoroutine()
	{
		// Ends at once when already at rest scale, since StartScale would not start anything.
		if (currentScale == initialScale) yield break;
		
		ScaleIn();
		
		while (enabled)
		{
			yield return null;
		}
	}
	
	/// <summary>Scales out.</summary>
	public System.Collections.IEnumerator ScaleOutCoroutine()
	{
		if (currentScale == 0) yield break;
		
		ScaleOut();
		
		while (enabled)
		{
			yield return null;
		}
	}
	
	/// <summary>Scales in routine.</summary>
	public System.Collections.IEnumerator ScaleInCoroutine(float time)
	{
		if (currentScale == initialScale) yield break;
		
		originalTime = upScaleTime;
		// Overrides the duration for this run only, then restores it once scaling stops.
		upScaleTime = time;
		
		ScaleIn();
		
		while (enabled)
		{
			yield return null;
		}
		
		upScaleTime = originalTime;
	}
	
	/// <summary>Scales out routine.</summary>
	public System.Collections.IEnumerator ScaleOutCoroutine(float time)
	{
		if (currentScale == 0) yield break;
		
		originalTime = upScaleTime;
		upScaleTime = time;
		
		ScaleOut();
		
		while (enabled)
		{
			yield return null;
		}
		
		upScaleTime = originalTime;
	}
	
	#endregion
	
	#region Private Methods

	void StartScale(float targetValue) {

		// Asking again for the target already in progress is ignored and does not restart it.
		if (targetValue == endValue) return;

		// Scaling to zero counts as ending the bounce; any other target counts as starting it.
		if (targetValue == 0){
			HandleBounceEnd();
		}else{
			HandleBounceBegin();
		}

		endValue = targetValue;
		startValue = currentScale;
		currentScale = currentTime = 0.0f;

		enabled = true;
	}

	public System.Collections.IEnumerator Bounce() {
		yield return bounceCoroutine = StartCoroutine (Bounce(upScaleTime, downScaleTime, targetScale));
		bounceCoroutine = null;
	}
	
	public System.Collections.IEnumerator Bounce(float scaleInTime, float scaleOutTime, float maxScale) {
		float savedTime = upScaleTime;
		ScaleOut();
		// Set after ScaleOut, but Update reads it each frame, so the new length applies from the
		// first step.
		upScaleTime = scaleInTime;
		// Set after ScaleOut so the step heads for maxScale rather than targetScale.
		endValue = maxScale;
		while (enabled){
			yield return null;
		}
		ScaleIn();
		upScaleTime = scaleOutTime;
		while (enabled){
			yield return null;
		}
		upScaleTime = savedTime;
	}

	
	#region Handling

	protected virtual void HandleBounceBegin() {}
	protected virtual void HandleBounceEnd() {}

	#endregion
	#region MoveAndZoom
	public System.Collections.IEnumerator MoveAndZoom(Vector3 targetPosition) {
		this.targetPosition = targetPosition;
		yield return moveAndZoomCouroutine = StartCoroutine (MoveAndZoom(this.targetPosition, upScaleTime, downScaleTime));
		moveAndZoomCouroutine = null;
	}

	public System.Collections.IEnumerator MoveAndZoom(Vector3 targetPosition, float upScaleTime, float downScaleTime) {
		this.targetPosition = targetPosition;
		Vector3 startPosition = transform.position;
		StartCoroutine (Bounce(upScaleTime, downScaleTime, zoomTargetScale));
		float currentTime = 0;
		while (currentTime < 1) {
			// The move spans the up and down scale times together, so it ends as the bounce does.
			currentTime += Time.deltaTime/(upScaleTime+downScaleTime);
			// A destroyed component compares equal to null in Unity, which ends the move.
			if(this == null){
				yield break;
			}
			transform.position = Vector3.Lerp(startPosition, this.targetPosition, Mathf.SmoothStep(0,1,currentTime));
			yield return null;
		}
		Debug.Log("FInished");
	}
	#endregion

	#endregion
	#region finishing up

	public void FinishUp(){
		FinishUp (initialScale);
	}

	public void FinishUp(float targetScale){
		if (bounceCoroutine != null) {
			StopCoroutine(bounceCoroutine);
		}
		bounceCoroutine = null;
		if (moveAndZoomCouroutine != null) {
			StopCoroutine(moveAndZoomCouroutine);
		}
		moveAndZoomCouroutine = null;
		// Stops everything on this component, including coroutines started from the Bounce and
		// MoveAndZoom helpers.
		StopAllCoroutines ();
		enabled = false;
		// Jumps straight to the final scale and makes it the new end value.
		SetScale (currentScale = endValue = targetScale);
	}
	#endregion
}
