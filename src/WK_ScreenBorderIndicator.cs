/*
 * Places an image at a fixed height on a canvas and slides it sideways to show where an object
 * lies relative to a reference camera. Init must run first: it wires up the transforms and canvas,
 * overrides the defaults only with positive values, and reparents the image under the canvas. Each
 * frame the image fades with the object's distance from a center point.
 */
using UnityEngine;
using UnityEngine.UI;

public class WK_ScreenBorderIndicator : MonoBehaviour 
{
	[SerializeField]
	private float MaxDistance = 50, screenOffset = 108; //empircally determined

	private Image img;
	private Canvas canvas;
	private Transform refCamTr, centerTr, objTr;

	private RectTransform ownRect;
	private float width;

	private bool init = false;

	public void Init(Transform centerTr, Transform objTr, Camera refCam, Canvas targetCanvas, float maxDist = -1, float screenOffset = -1)
	{
		img = GetComponentInChildren<Image>();
		
		canvas = targetCanvas;
		width = targetCanvas.pixelRect.width;
		
		refCamTr = refCam.transform;
		this.centerTr = centerTr;
		this.objTr = objTr;
		canvas = targetCanvas;

		if (maxDist > 0)
		{
			MaxDistance = maxDist;
		}

		if (screenOffset > 0)
		{
			this.screenOffset = screenOffset;
		}

		ownRect = GetComponent<RectTransform>();
		ownRect.SetParent(canvas.GetComponent<RectTransform>(), false);

		init = true;
	}
	
	void Update () 
	{
		if (!init) return;
		if (objTr == null) return;
		float newX = 0;
		Color col = Color.white;

		
		Vector3 dirToCenter = centerTr.position - objTr.position;

		// looking at the same side?
		if(Vector3.Angle(refCamTr.forward, dirToCenter) < 65)
		{
			Vector3 posInRefCam = refCamTr.InverseTransformPoint(objTr.position);
			// Alpha falls linearly with squared distance: with MaxDistance 50, a distance of 25
			// gives 1 − 625/2500 = 0.75, and 50 or more gives 0.
			col.a = Mathf.Clamp01(1 - dirToCenter.sqrMagnitude / (MaxDistance*MaxDistance));

			// Example: canvas width 1920 and local x 2.5 give 960 × 0.5 = 480 pixels right of the
			// anchor.
			newX = width/2 * posInRefCam.x/5;

		}
		else
		{
			col.a = 0;
		}
		
		
		ownRect.anchoredPosition = new Vector2(newX ,screenOffset);
		img.color = col;


	}

	public void ToggleVisibility(bool enable)
	{
		this.img.gameObject.SetActive(enable);
	}
}
