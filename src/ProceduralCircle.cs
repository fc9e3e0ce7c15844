/*
 * Builds a flat ring mesh with a set number of points. Each point has an outer vertex at radius
 * and an inner vertex at radius * innerRadius, and the points are joined into a triangle strip.
 * CreateCircle allocates arrays and hands them by ref to CreateRing, which replaces them with
 * double-sized ones before the mesh is assembled.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class ProceduralCircle : MonoBehaviour {
	/// <summary>
	/// innerRadius is a 0–1 fraction of radius, and fill is the 0–1 fraction of a full turn that
	/// the ring covers.
	/// </summary>
	[Range(0,10)]
	public float radius = 1f;
	
	[Range(0,1)]
	public float innerRadius = .5f;
	
	[Range(0,1)]
	public float fill = 1f;
	
	[Range(4,100)]
	public int verts = 40;
	
	private const string STORAGE_PATH = "Assets/Meshes/";
	
	public Mesh tempMesh { get; set; }
	
	private Mesh CreateCircle(float radius, int numVerts, float fill, float innerRadius) {
		Mesh ringMesh = new Mesh();
		Vector3[] verts = new Vector3[numVerts];
		Vector2[] uvs = new Vector2[numVerts];
		int[] tris = new int[numVerts * 3];
		
		// CreateRing swaps in new arrays through the refs, so the arrays sized numVerts above are
		// thrown away.
		CreateRing( ref verts, ref uvs, ref tris, ref numVerts, ref radius, ref fill, ref innerRadius);
		
		ringMesh.vertices = verts;
		ringMesh.triangles = tris;
		ringMesh.uv = uvs;
		ringMesh.RecalculateNormals();
		return ringMesh;
	}
	
	private void CreateRing( ref Vector3[] verts, ref Vector2[] uvs, ref int[] tris, ref int numVerts, ref float radius, ref float fill, ref float innerRadius) {
		int ringCount = numVerts;
		// Dividing by numVerts - 1 puts the first point at 0 degrees and the last at exactly 360 *
		// fill. Example: 40 points with fill 1 gives a step of about 9.23 degrees, closing the
		// ring.
		float curAngle=(360f*fill)/(numVerts-1);
		
		// Each point yields two vertices, so 40 points give 80 vertices. tris is sized 240, but
		// the loop below fills only 78 triangles (234 entries), leaving the rest as 0.
		numVerts *= 2;
		verts = new Vector3[numVerts];
		uvs = new Vector2[numVerts];
		tris = new int[numVerts*3];
		
		int count=0;
		for (int i=0;i<ringCount;i++){
			verts[count]=Quaternion.AngleAxis(curAngle*i,Vector3.back)* Vector3.up*(radius);
			// U runs along the arc as angle / 360. V is 1 on the outer edge and 0 on the inner
			// edge.
			uvs[count] = new Vector2((curAngle*i)/(360),1);
			count++;
			verts[count]=Quaternion.AngleAxis(curAngle*i,Vector3.back)* Vector3.up*(radius*innerRadius);
			uvs[count] = new Vector2((curAngle*i)/(360),0);
			count++;
		}

		for (int i=0; i+2<numVerts; i++){
			int ti = i * 3;
			// Outer and inner vertices alternate, so the order flips on odd i to keep the winding
			// the same. i = 0 gives (outer0, outer1, inner0), and i = 1 gives (inner0, outer1,
			// inner1).
			if (i%2==0)
			{
				tris[ti] = i;
				tris[ti+1] = i + 2;
				tris[ti+2] = i + 1;
			}
			else
			{
				tris[ti] = i;
				tris[ti+1] = i + 1;
				tris[ti+2] = i + 2;
			}
		}
	}
}
