/*
 * On click, increments counter1, counter2 or counter3 on the parent's TestFreeInApp, testing the
 * object's name for those digits in that order.
 */
using UnityEngine;

public class FreeInAppTouchHandler : MonoBehaviour
{
	TestFreeInApp inApp;

	void Awake ()
	{
		inApp = transform.parent.GetComponent<TestFreeInApp> ();
	}

	public void WasClicked ()
	{
		if (name.Contains ("1")) {
			inApp.counter1 ++;
		} else if (name.Contains ("2")) {
			inApp.counter2 ++;
		} else if (name.Contains ("3")) {
			inApp.counter3 ++;
		}
	}
}
