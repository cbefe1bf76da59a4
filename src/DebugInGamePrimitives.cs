using UnityEngine;

public static class DebugInGamePrimitives
{
	static Material mat;

	public static void DrawLine(Vector3 start, Vector3 end, Color color)
	{
		// The material is created once and cached for all later lines.
		if (mat == null)
		{
			CreateMaterial();
		}

		// Unity's bool check on the material rejects one whose shader failed to load.
		if (!mat)
		{
			Debug.LogError("Shader Unlit Transparent Vertex Colored cannot be found");
			return;
		}

		GL.PushMatrix();

		// Draw lines
		mat.SetPass(0);
		// Orthographic loading means start and end are read in 0..1 viewport space, not world
		// space.
		GL.LoadOrtho();
		GL.Begin(GL.LINES);
		GL.Color(color);
		GL.Vertex(start);
		GL.Vertex(end);
		GL.End();
		GL.PopMatrix();
	}

	static void CreateMaterial()
	{
		// Unity has a built-in shader that is useful for drawing
		// simple colored things.
		Shader shader = Shader.Find("Unlit Transparent Vertex Colored");
		mat = new Material(shader);
	}
}
