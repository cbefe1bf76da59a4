/*
 * Holds a menu's name and its top and bottom blocker transforms, and fetches the attached
 * GUILayout component anew on each access.
 */
using UnityEngine;

public class MenuContainer : MonoBehaviour {

	public Transform topBlocker;
	public Transform botBlocker;
	public string menuName;

	#region Accessors

	public GUILayout layout
	{
		get{ return GetComponent<GUILayout>();}
	}

	#endregion
}
