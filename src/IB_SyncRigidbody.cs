/*
 * Lets the item's NetworkTransform sync only while the item is active: it is switched off in Awake
 * before the base hooks are set up, switched on at activation and off again at deactivation.
 */
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(NetworkTransform))]
public class IB_SyncRigidbody : ItemBehaviour
{

    protected override void Awake()
    {
        gameObject.GetComponent<NetworkTransform>().enabled = false;
        base.Awake();
    }

    protected override void objectActivated()
    {
        gameObject.GetComponent<NetworkTransform>().enabled = true;
        base.objectActivated();
    }

    protected override void objectDeactivated()
	{
        gameObject.GetComponent<NetworkTransform>().enabled = false;
        base.objectDeactivated();
	}
}
