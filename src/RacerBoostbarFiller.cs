using UnityEngine;

public class RacerBoostbarFiller : MonoBehaviour
{
	[SerializeField] private float distanceToBorder;
	
	private Material fillMat;
	private Transform tr;
	private GameObject fillGo;
	private float currentFillAlpha;
	private float wantedFillAlpha;
	
	private void Awake()
	{
		tr = transform;
		// Render queue 4000 draws the fill after the regular geometry.
		fillMat = GetComponentInChildren<Renderer>().material;
		fillMat.renderQueue = 4000;
		fillGo = transform.GetChild(0).gameObject;
	}
	
	// after a lot of problems this is a suasicl way to ensure, that every delta step is visible using muplitial, easing and cunstomed ease out
	public void SetFilling(float alpha)
	{
		alpha = Mathf.Clamp01(alpha);
		// Empty and full hit the ends exactly; values between are kept distanceToBorder from both
		// ends, e.g. 0.1 and 0.5 gives 0.5, and 0.1 and 0.01 gives 0.108.
		if(alpha==0)
			wantedFillAlpha = 0f;
		else if(alpha == 1)
			wantedFillAlpha = 1f;
		else
			wantedFillAlpha = Mathf.Lerp(distanceToBorder, 1f - distanceToBorder, alpha);
	}

	// Update is called once per frame
	private void Update()
	{
		currentFillAlpha = Mathf.Lerp(currentFillAlpha, wantedFillAlpha, Time.deltaTime * 10);
		// Eased each frame toward the wanted value; width and texture scale move together so the
		// texture is not stretched.
		tr.localScale = new Vector3(currentFillAlpha, 1f, 1f);
		fillMat.mainTextureScale = new Vector2(currentFillAlpha, 0.5f);
	}
	
	public void ChangeColor(Color color)
	{
		fillMat.color = color;
	}
	
	public void ToggleActive(bool enable)
	{
		fillGo.SetActive(enable);
	}
}
