/*
 * Each time the object is enabled, plays its AudioSource at a random pitch (0.5–1) and volume
 * (0.8–1).
 */
using System;
using UnityEngine;

[Serializable]
public class AudioScript : MonoBehaviour
{
	public virtual void OnEnable()
	{
		this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.5f, 1f);
		this.GetComponent<AudioSource>().volume = UnityEngine.Random.Range(0.8f, 1f);
		this.GetComponent<AudioSource>().Play();
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
