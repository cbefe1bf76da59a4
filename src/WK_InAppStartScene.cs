/*
 * Starts the Soomla store with WK_InAppManager as its catalogue unless it is already running,
 * after subscribing an empty handler to the initialized event.
 */
using UnityEngine;
using Soomla.Store;

public class WK_InAppStartScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
		
		// The || short-circuits, so Initialize is called only when the store is not yet
		// initialized; the log runs if either side is true.
		if (SoomlaStore.Initialized || SoomlaStore.Initialize(new WK_InAppManager()))
		{
		   Debug.Log("SoomlaStore has been initialized");
		}
	}
	
	private void OnSoomlaStoreInitialized()
	{
	}
}
