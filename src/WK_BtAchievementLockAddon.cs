/*
 * Button lock overlay keyed by an achievement lock value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[ExecuteInEditMode]
public class WK_BtAchievementLockAddon : WK_BtBasicLockAddon
{
	[SerializeField]
	public AchievmentLock lockKey ;

}
