/*
 * Shows and hides modal HUD screens by keeping two lists of requests keyed by screen name. One
 * list turns the blur camera on or off for this instance. The other is static and hides the
 * in-game HUD. ShowScreen adds the screen's name (to the blur list only when the screen asks for
 * blur), activates the screen and records it as current, and HideScreen undoes each step. The
 * manager's own GameObject stays active only while some hide request remains, and Awake starts it
 * inactive.
 */
using UnityEngine;
using System.Collections.Generic;

public class WK_BasicScreenManager : MonoBehaviour
{
	#region properties

	public bool IsScreenActive
	{
		get
		{
			return currentScreen != null;
		}
	}

	public bool isMenuActive { get; private set; }

	public GameObject gO
	{
		get
		{
			if (_gO == null)
			{
				_gO = gameObject;
			}
			return _gO;
		}
	}

	private GameObject _gO;

	public WK_BasicHUDMenu currentScreen;

	[SerializeField]
	private GameObject blurCam;

	private bool blockOverride = false;

	private List<string> blurRequests = new List<string>();
	/// <summary>
	/// Static, so it is shared by every manager instance: a request left by one keeps the HUD
	/// hidden for all of them.
	/// </summary>
	private static List<string> hudHideRequest = new List<string>(); 
	#endregion

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}

	protected virtual void Awake()
	{
		gO.SetActive(false);
	}

	#region global

	public virtual void ShowScreen(WK_BasicHUDMenu _screen, bool _blockOverride = false)
	{
		// After a call with _blockOverride true, every later ShowScreen returns here until some
		// HideScreen clears the flag.
		if (blockOverride) return;
		blockOverride = _blockOverride;

		if (_screen.IsBlurScreen)
		{
			BlurScreen(true, _screen.name);
		}
		HideHud(true, _screen.name);
		_screen.gameObject.SetActive(true);
		currentScreen = _screen;
	}

	public virtual void HideScreen(WK_BasicHUDMenu _screen)
	{
		blockOverride = false;
		if (_screen.IsBlurScreen)
		{
			BlurScreen(false, _screen.name);
		}
		HideHud(false, _screen.name);
		_screen.gameObject.SetActive(false);
		currentScreen = null;
	}

	private void HideHud(bool hide, string requester)
	{
		if (hide)
		{
			if (!hudHideRequest.Contains(requester))
			{
				hudHideRequest.Add(requester);	
			}
		}
		else if (hudHideRequest.Contains(requester))
		{
			hudHideRequest.Remove(requester);
		}
		else
		{
			// Removing a name that was never added leaves the HUD, the GameObject and isMenuActive
			// as they were.
			return; // nothing changed
		}

		if (hudHideRequest.Count > 0)
		{
			IngameHUDHandler.ToggleAllHUDs(false);
			gO.SetActive(true);
		}
		else
		{
			IngameHUDHandler.ToggleAllHUDs(true);
			gO.SetActive(false);
		}

		// This follows the latest call, not the list: with two screens shown, hiding one sets it
		// false while the HUD stays hidden.
		this.isMenuActive = hide;
	}

	public void BlurScreen (bool enable, string requester)
	{
		if (enable)
		{
			if (!blurRequests.Contains(requester))
			{
				blurRequests.Add(requester);
			}
		}
		else
		{
			if (blurRequests.Contains(requester))
			{
				blurRequests.Remove(requester);
			}
		}

		// Requests are recorded before these checks, so the camera only catches up on a later call
		// once blur is allowed and assigned.
		if (!GraphicsSetup.instance.UseBlurscreen) return;
		if (blurCam == null) return;
        
        if (blurRequests.Count > 0)
		{
			blurCam.SetActive(true);
		}
		else
		{
			blurCam.SetActive(false);
		}
	}
}
#endregion
