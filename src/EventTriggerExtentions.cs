/*
 * Declares a component whose Start and Update are empty.
 */
using UnityEngine;

public class EventTriggerExtentions : MonoBehaviour
{
	void Start ()
	{
		
	}

	void Update ()
	{
		
	}
}
