/*
 * Animates a UI element in and out through any mix of sliding in from off-canvas, scaling up from
 * zero and fading alpha. Awake caches the Images with their starting colors and the Texts. Start
 * records the resting position and scale and computes the off-screen position. FadeIn and FadeOut
 * run the Fade coroutine between those two states on unscaled time, after an optional delay.
 * InstantShow and InstantHide jump straight to the end states.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class GUIElementAnimator : MonoBehaviour {
	private Canvas canvas;
	private RectTransform canvasRectTransform;

	[SerializeField]
	private bool moveIn;
	[SerializeField]
	private bool zoomIn;
	[SerializeField]
	private bool fadeIn;

	[SerializeField]
	private Vector2 moveInDirecion = new Vector2(-1,0);
	[SerializeField]
	private float animationLength = .2f;
	[SerializeField]
	private float animationInLength = .2f;
	[SerializeField]
	private float animationOutLength = .2f;
	[SerializeField]
	private float timeOffset = 0f;

	[SerializeField]
	private bool fadeCurrentColor = false;

	private RectTransform tr;

	private Color[] allColors;
	private Image[] renderers;
	private Text[] texts;

	private Vector3 outsidePos;
	private Vector3 insidePos;
	private Vector3 finalScale;


	void Awake(){
		tr = GetComponent<RectTransform>();


		if(zoomIn || fadeIn){
			Image mainImage = GetComponent<Image>();
			Image[] arrI = gameObject.GetComponentsInChildren<Image>();
			// When the element has its own Image, one extra last slot is reserved for it.
			allColors = new Color[arrI.Length + (mainImage == null? 0 : 1)];
			renderers = new Image[arrI.Length + (mainImage == null? 0 : 1)];
			for (int i = 0; i < arrI.Length; i++) {
				allColors[i] = arrI[i].color;
				renderers[i] = arrI[i];
			}
			texts = gameObject.GetComponentsInChildren<Text>();
			if(mainImage != null){
				allColors[allColors.Length-1] = mainImage.color;
				renderers[renderers.Length-1] = mainImage;
			}
		}
	}

	void Start(){
		canvas = GetComponentInParent<Canvas>();
		canvasRectTransform = canvas.GetComponent<RectTransform>();

		// The resting position is wherever the element is anchored at Start.
		insidePos = tr.anchoredPosition;

		float width = Mathf.Abs(tr.rect.width);
		float height = Mathf.Abs(tr.rect.height);

		float sign = Mathf.Sign(moveInDirecion.x);
		// A zero axis keeps the current coordinate; otherwise the element sits half the canvas
		// plus half itself away in that sign's direction, e.g. canvas 800 wide, element 200, x -1
		// gives -500.
		outsidePos.x = moveInDirecion.x == 0f ? tr.anchoredPosition.x : sign * (canvasRectTransform.rect.width/2 + width/2);
		sign = Mathf.Sign(moveInDirecion.y);
		outsidePos.y = moveInDirecion.y == 0f ? tr.anchoredPosition.y : sign * (canvasRectTransform.rect.height/2 + height/2);
	
		finalScale = tr.localScale;
	}

	public virtual float FadeIn(){
		// An inactive element starts nothing and reports zero time.
		if(!isActiveAndEnabled) return 0;

		StartCoroutine(Fade(outsidePos, insidePos, 0f, 1f, Vector3.zero, finalScale, animationInLength));
		// Callers can wait this long (delay plus length) for the animation.
		return timeOffset+animationLength;
	}

	public virtual float FadeOut(){
		if(!isActiveAndEnabled) return 0;

		StartCoroutine(Fade(insidePos, outsidePos, 1f, 0f, finalScale, Vector3.zero, animationOutLength));
		return timeOffset+animationLength;
	}

	public void InstantHide(){
		if(zoomIn) tr.localScale = Vector3.zero;
		if(moveIn) tr.anchoredPosition = outsidePos;
		if(fadeIn) SetAlpha(0f,0f);
	}

	public void InstantShow(){
		if(zoomIn) tr.localScale = finalScale;
		if(moveIn) tr.anchoredPosition = insidePos;
		if(fadeIn) SetAlpha(1f,0f);
	}

	/// <summary>
	/// The animationLength parameter hides the field of the same name inside the coroutine.
	/// </summary>
	IEnumerator Fade(Vector3 startPos, Vector3 endPos, float startAlpha, float endAlpha, Vector3 startScale, Vector3 endScale, float animationLength){
		if(zoomIn){
			tr.localScale = startScale;
		}
		if(moveIn){
			Debug.Log(name+" is moving from "+startPos+" to "+endPos);
			tr.anchoredPosition = startPos;
		}
		if(fadeIn){
			SetAlpha(startAlpha, 0f);
		}

		float time = 0f;

		// The delay counts unscaled time, so it still runs while Time.timeScale is 0.
		while(time < timeOffset)
		{
			time += Time.unscaledDeltaTime;
			yield return null;
		}
	
		time = 0f;
		while(time < animationLength)
		{
			// Yields before the first step so the start state is shown for a frame; t can pass 1
			// on the last step, but Lerp clamps it.
			yield return null;
			time+=Time.unscaledDeltaTime;
			float t = time/animationLength;
			
			if(zoomIn){
				tr.localScale = Vector3.Lerp(startScale, endScale,t);
			}
			if(moveIn){
				tr.anchoredPosition = Vector3.Lerp(startPos, endPos,t);
			}
			if(fadeIn){
				SetAlpha(Mathf.Lerp(startAlpha, endAlpha, t), t);
			}
		}
		
		// Snaps to the exact end state whatever the last t was.
		if(zoomIn)
		{
			tr.localScale = endScale;
		}
		if(moveIn)
		{
			tr.anchoredPosition = endPos;
		}
		if(fadeIn)
		{
			SetAlpha(endAlpha, 0f);
		}
	}

	void SetAlpha(float alpha, float duration){ 
		for (int i = 0; i < allColors.Length; i++) {
			// With fadeCurrentColor, the live color is used and alpha may reach 1; otherwise the
			// cached color caps alpha at its original value, so an image starting at 0.5 never
			// goes above 0.5.
			Color c = fadeCurrentColor? renderers[i].color : allColors[i];
			c.a = Mathf.Clamp(alpha,0.0f, fadeCurrentColor? 1.0f : allColors[i].a);
			renderers[i].color = c;
		}
		foreach(Text t in texts)
		{
			// Texts take the raw alpha with no cap.
			t.color = new Color(t.color.r, t.color.g, t.color.b, alpha);
		}
	}
	
}
