/*
 * Detaches from its root at start, then copies the root's x each physics step, and destroys itself
 * once the root is gone.
 */
using System;
using UnityEngine;

[Serializable]
public class Scroll : MonoBehaviour
{
	private Transform t;
	
	private Transform root;
	
	public virtual void Start()
	{
		t = transform;
		root = t.root;
		t.parent = null;
	}
	
	public virtual void FixedUpdate()
	{
		// Unity reports a destroyed object as null here.
		if (root != null)
		{
			Vector3 position = t.position;
			position.x = root.position.x;
			t.position = position;
		}
		else
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}
	
	public virtual void Main()
	{
	}
	
}
