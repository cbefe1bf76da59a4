/*
 * Draws editor gizmos along this object's child transforms and, when generatePath is ticked,
 * replaces those children with fifty points sampled along a spline in the scene.
 */
using UnityEngine;

public class AIPathScript : MonoBehaviour
{

	public bool generatePath;

	public bool showLines = true;
	public bool showSpheres = true;
	public Color lineColor = Color.white;

	void OnDrawGizmos()
	{
		Gizmos.color = lineColor;
		Transform[] pathTransforms = GetComponentsInChildren<Transform>();
		// Index 0 is this object itself, since GetComponentsInChildren includes it, so drawing
		// skips it and lines join only consecutive children.
		for (int i = 1; i < pathTransforms.Length; ++i)
		{
			if (showLines && i > 1)
			{
				Transform previousTransform = pathTransforms[i - 1];
				Gizmos.DrawLine(previousTransform.position, pathTransforms[i].position);
			}

			if (showSpheres)
			{
				Gizmos.DrawWireSphere(pathTransforms[i].position, 1);
			}
		}

		if (generatePath)
		{
			generatePath = false;
			GeneratePath();
		}
	}

	void GeneratePath()
	{
		for (int i = transform.childCount - 1; i >= 0; --i)
		{
			DestroyImmediate(transform.GetChild(i).gameObject);
		}
		MegaShape path = GameObject.Find("Path").GetComponent<MegaShape>();
		MegaSpline s = path.splines[1];
		int seg = 0;
		for (int i = 0; i < 50; ++i)
		{
			// t runs 0, 0.02, ... 0.98, so no point lands exactly on the spline end.
			Vector3 p = path.transform.TransformPoint(s.Interpolate(i / (float)50, true, ref seg));
			Gizmos.DrawWireSphere(p, 1);

			if (Application.isEditor) Debug.LogWarning(p);
			GameObject go = new GameObject("knot [" + i + "]");
			go.transform.parent = transform;
			go.transform.position = p;
		}
	}
}
