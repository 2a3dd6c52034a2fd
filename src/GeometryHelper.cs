/*
 * Extension helpers for 2D geometry on Unity vectors: recentering point lists, shoelace polygon
 * centroid, triangle incenter, and point-to-line distance and side tests. Only x and y are read.
 * MoveToIncenter relies on ComputeTriangleIncenter, so it needs exactly three points.
 */
using System.Collections.Generic;
using UnityEngine;
public static class GeometryHelper
{
	/// <summary>
	/// Shifts points so their bounding box is centred at the origin. An empty list does nothing.
	/// </summary>
	public static void OptimizeCenter(this List<Vector3> vectors)
	{
		float right = float.MinValue;
		float left = float.MaxValue;
		float top = float.MinValue;
		float down = float.MaxValue;

		for (int i = 0; i < vectors.Count; i++) 
		{
			right = Mathf.Max (vectors [i].x, right);
			left = Mathf.Min (vectors [i].x, left);
			top = Mathf.Max (vectors [i].y, top);
			down = Mathf.Min (vectors [i].y, down);
		}
		// Bounding-box midpoint with z = 0, so z values are left as they are; x in [2, 6] and y in
		// [-1, 3] gives (4, 1).
		Vector3 position = new Vector3 ((left + right) * .5f, (top + down) * .5f);

		for (int i = 0; i < vectors.Count; i++) 
		{
			vectors [i] -= position;
		}
	}
	public static void MoveToIncenter(this List<Vector3> vectors)
	{
		// A list that is not three points logs an error and gets a zero offset, so it stays
		// unchanged.
		Vector3 incenter = vectors.ComputeTriangleIncenter();
		for (int i = 0; i < vectors.Count; i++) {
			vectors [i] = vectors [i] - incenter;
		}
	}

	public static Vector2 Compute2DPolygonCentroid(this  List<Vector3> vertices)
	{
		Vector2 centroid = Vector2.zero;
		float signedArea = 0.0f;
		float x0 = 0.0f; // Current vertex X
		float y0 = 0.0f; // Current vertex Y
		float x1 = 0.0f; // Next vertex X
		float y1 = 0.0f; // Next vertex Y
		float a = 0.0f;  // Partial signed area
		
		// For all vertices except last

		int i = 0;
		// After the loop i is Count - 1, so the closing edge below joins the last vertex to the
		// first.
		for (i = 0; i < vertices.Count - 1; i++)
		{
			x0 = vertices[i].x;
			y0 = vertices[i].y;
			x1 = vertices[i+1].x;
			y1 = vertices[i+1].y;
			a = x0*y1 - x1*y0;
			signedArea += a;
			centroid.x += (x0 + x1)*a;
			centroid.y += (y0 + y1)*a;
		}
		
		// Do last vertex
		x0 = vertices[i].x;
		y0 = vertices[i].y;
		x1 = vertices[0].x;
		y1 = vertices[0].y;
		a = x0*y1 - x1*y0;
		signedArea += a;
		centroid.x += (x0 + x1)*a;
		centroid.y += (y0 + y1)*a;
		
		// For the unit square (0,0),(1,0),(1,1),(0,1) the sums are 2 and 3, giving area 1 and
		// centroid (0.5, 0.5).
		signedArea *= 0.5f;
		centroid.x /= (6.0f*signedArea);
		centroid.y /= (6.0f*signedArea);
		
		return centroid;
	}
	public static Vector2 ComputeTriangleIncenter(this List<Vector3> vertices)
	{
		if (vertices.Count != 3) {
			Debug.LogError("Trying to find incenter if non triangle polygon!");
			return Vector2.zero;
		}
		Vector2 A = vertices [0];  
		Vector2 B = vertices [1];
		Vector2 C = vertices [2];
		float a = Vector2.Distance (B, C);
		float b = Vector2.Distance (A, C);
		float c = Vector2.Distance (A, B);
		float Perimetr = a + b + c;
		Vector2 incenter = Vector2.zero;
		// Each vertex is weighted by the length of its opposite side; A=(0,0), B=(4,0), C=(0,3)
		// gives a=5, b=3, c=4 and incenter (1, 1).
		incenter.x = (a * A.x + b * B.x + c * C.x) / Perimetr;
		incenter.y = (a * A.y + b * B.y + c * C.y) / Perimetr;
		return incenter;
	}

	public static float GetDistance(this Vector2 p, Vector2 a, Vector2 b)
	{
		// Perpendicular distance from p to the infinite line through a and b: the 2D cross product
		// magnitude divided by the length of b - a.
		return Mathf.Abs ((b.x - a.x) * (a.y - p.y) - (a.x - p.x) * (b.y - a.y)) / 
			Mathf.Sqrt (Mathf.Pow (b.x - a.x, 2f) + Mathf.Pow (b.y - a.y, 2f));  
	}
	public static float GetDistance(this Vector3 p, Vector3 a, Vector3 b)
	{
		return Mathf.Abs ((b.x - a.x) * (a.y - p.y) - (a.x - p.x) * (b.y - a.y)) / 
			Mathf.Sqrt (Mathf.Pow (b.x - a.x, 2f) + Mathf.Pow (b.y - a.y, 2f));  
	}

	public static float GetSide(this Vector3 p, Vector3 a, Vector3 b)
	{
		// The sign shows which side of the line from a to b p lies on, and zero means collinear;
		// p=(0,1), a=(0,0), b=(1,0) gives -1.
		return (p.x - a.x) * (b.y - a.y) - (p.y - a.y) * (b.x - a.x);
	}
	
	public static float GetSide(this Vector2 p, Vector2 a, Vector2 b)
	{
		return (p.x - a.x) * (b.y - a.y) - (p.y - a.y) * (b.x - a.x);
	}
}
