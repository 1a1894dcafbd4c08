/*
 * Jitters every vertex height of the attached mesh each physics step, adding extra lift scaled by
 * CameraScript.shakeMgt.
 */
using System;
using UnityEngine;

[Serializable]
public class Horz : MonoBehaviour
{
	public Mesh mesh;
	
	public Vector3[] vertices;
	
	public virtual void Start()
	{
		mesh = GetComponent<MeshFilter>().mesh;
		vertices = mesh.vertices;
	}
	
	public virtual void FixedUpdate()
	{
		for (int i = 0; i < vertices.Length; i++)
		{
			// With shakeMgt 2, a vertex lands between -2 and 22.
			vertices[i].y = UnityEngine.Random.Range(-2f, 2f) + UnityEngine.Random.Range(0f, CameraScript.shakeMgt * 10);
		}
		mesh.vertices = vertices;
		mesh.RecalculateBounds();
	}
	
	public virtual void Main()
	{
	}
	
}
