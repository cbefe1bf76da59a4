/*
 * Faces the main camera on start, then destroys itself after half a second.
 */
using UnityEngine;

public class Debug_FakeParticle : MonoBehaviour
{
	void Start ()
	{
		transform.LookAt (Camera.main.transform);
		Destroy (gameObject, 0.5f);
	}	
}
