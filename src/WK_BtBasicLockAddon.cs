/*
 * Button add-on that shows or hides a lock image and tints it every frame, even in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class WK_BtBasicLockAddon : MonoBehaviour 
{
	public bool IsPreventAlertView()
	{
		return this.preventAlertView;
	}

	public void setPreventAlertView(bool value)
	{
		this.preventAlertView = value;
	}

	[SerializeField]
	private bool preventAlertView;

	[SerializeField] 
	private Color color;

	[SerializeField] 
	public GameObject lockImage;

	private Color _tempColor;

	private void Update()
	{
		if (lockImage != null)
		{
			// Alpha becomes the lower of the two, so it only falls or holds: color.a 0.5 and image
			// alpha 1 give 0.5, and this code never raises it again.
			_tempColor = new Color(color.r, color.g, color.b, Mathf.Min(lockImage.GetComponent<Image>().color.a, color.a));
			lockImage.GetComponent<Image>().color = _tempColor;
		}
	}

	public void Unlock()
	{
		if (lockImage != null)
		{
			lockImage.SetActive(false);
		}
	}

	public void Lock()
	{
		if (lockImage != null)
		{
			lockImage.SetActive(true);
		}
	}
}
