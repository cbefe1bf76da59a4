/*
 * Keeps the most recently awakened instance, with its transform and Camera, in a static field that
 * OnDestroy clears.
 */
using UnityEngine;

public class MainMenuOrthoCam : MonoBehaviour
{
	public static MainMenuOrthoCam instance;

	public Transform tr;

	public Camera cam;

	private void Awake()
	{
		instance = this;
		tr = base.transform;
		cam = GetComponent<Camera>();
	}

	private void OnDestroy()
	{
		instance = null;
	}
}
