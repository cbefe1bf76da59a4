/*
 * Caches the parent's BoxingGloves component the first time Trigger is called.
 */
using UnityEngine;

public class IB_SendTriggerForGlovesUp : MonoBehaviour
{

	BoxingGloves gloves;

	public void Trigger()
	{
		if(gloves == null)
		{
			gloves = transform.parent.GetComponent<BoxingGloves>();
		}
	}
}
