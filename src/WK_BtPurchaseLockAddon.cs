/*
 * Button lock overlay keyed by a purchase lock value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[ExecuteInEditMode]
public class WK_BtPurchaseLockAddon : WK_BtBasicLockAddon
{
	[SerializeField]
	public PurchaseLock lockKey;
	
}
