/*
 * Casts a ray straight down, four times its sphere collider's radius long, against the road layer
 * to report whether it touches ground.
 */
using UnityEngine;

public class RacerFakeWheel : MonoBehaviour
{
	private Transform tr;

	private float size;

	private RaycastHit info;

	public bool isGrounded
	{
		get { return Physics.Raycast(tr.position, Vector3.down, out info, size, Toolbox.RoadLayer); }
	}

	void Start ()
	{
		tr = transform;
		size = GetComponent<SphereCollider>().radius * 4f;
	}
}
