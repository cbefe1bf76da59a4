/*
 * Each frame, also in edit mode, replaces the main camera's projection with an off-center
 * perspective matrix built from the top and bottom fields and the camera's clip planes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraObliqueness : MonoBehaviour
{
	public float left = -0.2f;
	public float right = 0.2f;
	public float top = 0.2f;
	public float bottom = -0.2f;
	private void LateUpdate()
	{
		Camera cam = Camera.main;
		// Height 0.4 and aspect 1.5 give right 0.3; left and right are overwritten every frame, so
		// only top and bottom set the frustum.
		right = (top - bottom) * (Camera.main.aspect*.5f);
		left = -right;
		Matrix4x4 m = PerspectiveOffCenter(left, right, bottom, top, cam.nearClipPlane, cam.farClipPlane);
		cam.projectionMatrix = m;
	}

	static Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far)
	{
		float x = 2.0F * near / (right - left);
		float y = 2.0F * near / (top - bottom);
		float a = (right + left) / (right - left);
		float b = (top + bottom) / (top - bottom);
		float c = -(far + near) / (far - near);
		float d = -(2.0F * far * near) / (far - near);
		float e = -1.0F;
		Matrix4x4 m = new Matrix4x4();
		m[0, 0] = x;
		m[0, 1] = 0;
		m[0, 2] = a;
		m[0, 3] = 0;
		m[1, 0] = 0;
		m[1, 1] = y;
		m[1, 2] = b;
		m[1, 3] = 0;
		m[2, 0] = 0;
		m[2, 1] = 0;
		m[2, 2] = c;
		m[2, 3] = d;
		m[3, 0] = 0;
		m[3, 1] = 0;
		m[3, 2] = e;
		m[3, 3] = 0;
		return m;
	}
}
