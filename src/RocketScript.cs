/*
 * Flies one of the player's rockets. After a frame's delay it is kicked upward with random spin,
 * then it either ends at once if its target is inactive or homes on the target's live position.
 * Each flight ends in RocketDeath, which triggers the shared explosion and disables the object for
 * reuse, after a timeout, when the target reaches z = 5, or on a collision. Hitting anything whose
 * root is tagged Enemy also sends that root Die.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class RocketScript : MonoBehaviour
{
	public Transform target;
	
	public float damping;
	
	public int speed;
	
	public AudioClip[] rocketSounds;
	
	public Transform explode;
	
	public Transform t;
	
	public Rigidbody rb;
	
	public TrailRenderer tr;
	
	private bool follow;
	
	private float timer;
	
	public virtual void OnEnable()
	{
		follow = false;
		tr.time = 0;
		tr.endWidth = UnityEngine.Random.Range(2.5f, 5f);
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
		timer = 0;
		// Integer ranges exclude the top: damping starts at 1 to 9 and speed at 40 to 49.
		damping = UnityEngine.Random.Range(1, 10);
		speed = UnityEngine.Random.Range(40, 50);
		StartCoroutine(Activate());
	}
	
	public virtual IEnumerator Activate()
	{
		yield return null;
		PlaySound(0);
		rb.AddForce(new Vector3(UnityEngine.Random.Range(-10, 10), 7.5f, UnityEngine.Random.Range(1f, 2.5f)), ForceMode.Impulse);
		rb.AddTorque(Vector3.one * UnityEngine.Random.Range(-360, 360), ForceMode.VelocityChange);
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.75f, 1f));
		if (!target.gameObject.activeInHierarchy)
		{
			RocketDeath();
		}
		else
		{
			tr.time = 1;
			follow = true;
			PlaySound(1);
			GetComponent<ParticleSystem>().Play();
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
		}
	}
	
	public virtual void Update()
	{
		if (follow)
		{
			timer += Time.deltaTime;
			// The turn tightens by 10 per second while homing.
			damping += Time.deltaTime * 10;
			t.Translate(Vector3.forward * Time.deltaTime * speed);
			if (target != null)
			{
				Quaternion to = Quaternion.LookRotation(target.position - t.position);
				t.rotation = Quaternion.Slerp(t.rotation, to, Time.deltaTime * damping);
			}
		}
		// The 2.5 s limit counts only homing time, since timer advances only while following, but
		// the z check runs from the moment the rocket is enabled.
		if (timer > 2.5f)
		{
			RocketDeath();
		}
		else
		{
			if (target.position.z >= 5)
			{
				RocketDeath();
			}
		}
	}
	
	public virtual void PlaySound(int i)
	{
		GetComponent<AudioSource>().clip = rocketSounds[i];
		GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.75f, 1.1f);
		GetComponent<AudioSource>().Play();
	}
	
	public virtual void OnCollisionEnter(Collision c)
	{
		// Tags are read from the collider's root, so any child part of an enemy counts as the
		// enemy.
		if (c.transform.root.tag == "Enemy")
		{
			c.transform.root.SendMessage("Die");
			RocketDeath();
		}
		else
		{
			if (c.transform.root.tag == "Rock")
			{
				RocketDeath();
			}
		}
	}
	
	public virtual void RocketDeath()
	{
		explode.position = new Vector3(t.position.x, 1, t.position.z);
		explode.SendMessage("Boom");
		follow = false;
		timer = 0;
		gameObject.SetActive(false);
	}
	
	public virtual void Main()
	{
	}
	
}
