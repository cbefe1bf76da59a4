/*
 * While the left mouse button is held, moves this object to the cursor just beyond the camera's
 * near plane and turns on emission for every listed trail; otherwise turns emission off.
 */
using System.Collections.Generic;
using PigeonCoopToolkit.Effects.Trails;
using UnityEngine;

public class MouseFollower : MonoBehaviour
{
	public List<TrailRenderer_Base> Trails;
	
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetMouseButton (0)) {
			Trails.ForEach(a => a.Emit = true);
			transform.position = (Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane + 0.01f)));

		} else {
			Trails.ForEach (a => a.Emit = false);	
		}
	}
}
