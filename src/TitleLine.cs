/*
 * Keeps a mesh flickering by resetting every vertex height at random, once per physics step.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class TitleLine : MonoBehaviour
{
	public MeshFilter mf;
	Mesh mesh;
	Vector3[] vertices;
	public void Start()
	{
		StartCoroutine(New());
	}

	public IEnumerator New()
	{
		while(true)
		{
			mesh = mf.mesh;
			vertices = mesh.vertices;
			
			for(int i = 0; i < vertices.Length; i++)
			{
				// Heights fall between -0.25 and 0.25, more often near 0.
				vertices[i].y = UnityEngine.Random.Range(0, UnityEngine.Random.Range(-0.25f , 0.25f));
				
			}
			
			mesh.vertices = vertices;
			mesh.RecalculateBounds();
			
			yield return new WaitForFixedUpdate();
		}
	}
}
