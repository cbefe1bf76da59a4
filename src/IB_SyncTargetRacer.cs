/*
 * Stores the racer an item targets and passes the new target straight to syncCallback listeners.
 */
using UnityEngine;
using UnityEngine.Networking;

public class IB_SyncTargetRacer : ItemBehaviour {

    public delegate void TargetSynced(Racer target);
    public event TargetSynced syncCallback;

	public Racer target;

	public void SyncTargetRacer(Racer target)
	{
		this.target = target;
		
		if(syncCallback != null)
			syncCallback(this.target);

		if(!WK_NetworkInfo.isNetworkGame)
			return;
	}

    void SyncTargetRacerViewID()
    {

    }
}
