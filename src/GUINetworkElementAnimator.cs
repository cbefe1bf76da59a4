/*
 * Limits an animated element to the server, the client or both. Before each fade it activates or
 * deactivates the GameObject from WK_NetworkInfo.isServer and showWhen, and it only animates when
 * the element is shown.
 */
using UnityEngine;

public class GUINetworkElementAnimator : GUIElementAnimator {

	public ShowWhen showWhen;

	public enum ShowWhen{
		always,
		onlyOnServer,
		onlyOnClient
	}
    
    public override float FadeIn () {
		// A hidden element is deactivated and reports zero animation time.
		gameObject.SetActive(ShowButton());
		if(!ShowButton()){
			return 0;
		}
		return base.FadeIn();
	}

	public override float FadeOut () {
		gameObject.SetActive(ShowButton());
		if(!ShowButton()){
			return 0;
		}
		return base.FadeOut();
	}

	private bool ShowButton(){
		if(WK_NetworkInfo.isServer && showWhen == ShowWhen.onlyOnClient){
			return false;
		}
		if(!WK_NetworkInfo.isServer && showWhen == ShowWhen.onlyOnServer){
			return false;
		}

		return true;
	}
}
