/*
 * Keeps this object at a fixed height near the scene object named Motor and, at random intervals
 * of 0.1 to 1 s, jumps its x to one of several offsets from it. Start places it at z = 20 and
 * unparents it.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MotorEnemy : MonoBehaviour
{
	public float offsetX;
	
	private float newX;
	
	public GameObject bolide;
	
	public float z;
	
	private float randomX;
	
	public Rigidbody bol;

	public float motorZ;

	public float motorY;

	public float minRandomX;

	public float maxRandomX;
	
	public MotorEnemy()
	{
		offsetX = 8;
		motorZ = 30;
		minRandomX = 2;
		maxRandomX = 4;
	}
	
	public virtual void Start()
	{
		Vector3 position = transform.position;
		position.z = 20;
		transform.position = position;
		bolide = GameObject.Find("Motor");
		transform.parent = null;
		StartCoroutine(MotorRandomX());
	}
	
	public virtual IEnumerator MotorRandomX()
	{
		while (true)
		{
			// Integer Range(-1, 1) yields only -1 or 0, so this differs from the Motor's x about
			// half the time, and only then does a jump happen.
			newX = bolide.transform.position.x + UnityEngine.Random.Range(-1, 1) * 5;
			if (newX != bolide.transform.position.x)
			{
				Vector3 position = transform.position;
				// Range(-2, 2) yields -2 to 1, giving offsets of -20, -10, 0 or 10 units.
				position.x = bolide.transform.position.x + UnityEngine.Random.Range(-2, 2) * 10;
				transform.position = position;
			}
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 1f));
		}
	}
	
	public virtual void Update()
	{
		Vector3 position = transform.position;
		// Height is pinned every frame to motorY.
		position.y = motorY;
		transform.position = position;
	}
	
	public virtual void FixedUpdate()
	{
		Vector3 eulerAngles = transform.eulerAngles;
		eulerAngles.z = 0;
		transform.eulerAngles = eulerAngles;
	}
	
	public virtual void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(transform.position, Vector3.one);
	}
	
	public virtual void Main()
	{
	}
	
}
