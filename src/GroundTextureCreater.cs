/*
 * Replaces an object's mesh with a 13 by 13 vertex grid that follows the road surface below it and
 * is raised by a bulge blending from minBobble at the edges to maxBobble in the middle; vertices,
 * UVs and triangles all use the row-major index columns * x + z.
 */
using UnityEngine;

public class GroundTextureCreater
{   
    private static int rows = 13;
    private static int columns = 13;
    
	public static void CreatePlane(float width, float height, float minBobble, float maxBobble, GameObject obj){
        
		Mesh objMesh = obj.GetComponent<MeshFilter>().mesh;
		if (objMesh != null) {
			GameObject.Destroy(objMesh);
		}

		Mesh mesh = new Mesh();
		obj.GetComponent<MeshFilter> ().mesh = mesh;
  
		// With width 12 and 13 columns, dx is 1, which places the vertices from -6 to +6 around
		// the object.
		float dx = width / (columns - 1);
		float dy = height / (rows - 1);

        Vector3 oldPos = obj.transform.position;

		int totalVerts = rows * columns;
		Vector3[] vertices = new Vector3[totalVerts];

		for (int x = 0; x < rows; x++) {
            float persentHeight = CalcHeight(x, rows);
            
			for (int z = 0; z < columns; z++) {
                
                Vector3 p = new Vector3(z * dx - (width / 2), 6, x * dy - (height / 2));
                RaycastHit hit;
                // Casts down from 6 units above each vertex, up to 50 units, against the road
                // layer only; a miss gives the vertex height 0.
                if (Physics.Raycast(p+oldPos, Vector3.down, out hit, 50, (int)Toolbox.RoadLayer))
                {
                    
                    // The hit height is stored relative to the object's position.
                    p.y = hit.point.y - oldPos.y;
                    
                }
                else
                {
                    p.y = 0;
                }
                float persentWidth = CalcHeight(z, columns);
                p.y += Mathf.Lerp(minBobble, maxBobble, (persentWidth * persentHeight));
				vertices[columns * x + z] = p;
             }
		}

		int numberOfTriangleSides = (rows - 1) * (columns - 1) * 2;
		int[] triangles = new int[numberOfTriangleSides * 3];

		for (int x = 0; x < rows - 1; x++) {
			for (int z = 0; z < columns - 1; z++) {

				// Each grid cell takes six consecutive indices, which form its two triangles.
				int sqNum = (x * (columns - 1) + z) * 6;

				int currVert = z + x * columns;
				int rightVert = z + 1 + x * columns;
				int downVert = z + (x + 1) * columns;
				int downRightVert = z + 1 + (x + 1) * columns;

				triangles [sqNum + 0] = currVert;
				triangles [sqNum + 1] = downVert;
				triangles [sqNum + 2] = rightVert; 
				triangles [sqNum + 3] = downVert;
				triangles [sqNum + 4] = downRightVert;
				triangles [sqNum + 5] = rightVert ;
			}
		}

		Vector3[] normals = new Vector3[totalVerts];
		for (int i = 0; i < totalVerts; i++) {
			normals [i] = Vector3.up;
		}

		Vector2[] uv = new Vector2[totalVerts];
		for (int x = 0; x < rows; x++) {
			for (int z = 0; z < columns; z++) {
				uv [columns * x + z] = new Vector2 ((x * dy) / width, (z * dx) / height);
			}
		}

		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.normals = normals;
		mesh.uv = uv;



	}
    private static float CalcHeight(float i, float row)
    {
        // Returns 1 - (2i/row - 1)^2; for row 13, i = 0 gives 0, i = 6 gives about 0.99 and i = 12
        // gives about 0.28.
        float height = i / row - 0.5f;
        height *= 2;
        height *= height;
        height = 1 - height;
        return height;
    }
}
