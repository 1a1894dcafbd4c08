/*
 * Flies one enemy rocket in two stages: a physics launch, then a kinematic homing run toward where
 * the target stood one second after launch. Activate fixes targetPos with z = -1 and shows a
 * ground marker under it. Update steers toward that point, and once the rocket crosses z = 0,
 * Death decides between a near miss, which tilts the camera, and a hit, which sends Death to the
 * player. The shared explode object's Boom shows the blast.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class EnemyRocket : MonoBehaviour
{
	public Transform target;
	
	public Transform t;
	
	public Rigidbody rb;
	
	public TrailRenderer tr;
	
	private float damping;
	
	public float speed;
	
	public AudioClip[] rocketSounds;
	
	public Transform explode;
	
	public Transform mark;
	
	private Vector3 targetPos;
	
	private bool follow;
	
	private float timer;
	
	private bool dead;
	
	public EnemyRocket()
	{
		speed = 5;
	}
	
	public virtual void Start()
	{
		// Rocket and marker are unparented so each stays where it is placed.
		t.parent = null;
		mark.parent = null;
	}
	
	public virtual void OnEnable()
	{
		tr.time = 0;
		rb.isKinematic = false;
		rb.useGravity = true;
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
		damping = UnityEngine.Random.Range(8f, 12f);
		dead = false;
		follow = false;
		timer = 0;
		speed = UnityEngine.Random.Range(75, 100);
		StartCoroutine(Activate());
	}
	
	public virtual IEnumerator Activate()
	{
		rb.AddForce(new Vector3(0, UnityEngine.Random.Range(0.75f, 1.25f), UnityEngine.Random.Range(0.5f, 1f)) * 15, ForceMode.Impulse);
		rb.AddTorque(Vector3.left * UnityEngine.Random.Range(250, 500));
		yield return new WaitForSeconds(1);
		transform.rotation = Quaternion.identity;
		tr.time = 1;
		rb.useGravity = false;
		rb.isKinematic = true;
		// The aim point is taken once here, so later target movement does not change where the
		// rocket heads.
		targetPos = target.position;
		targetPos.z = -1;
		mark.position = new Vector3(targetPos.x, -1, 1);
		mark.gameObject.SetActive(true);
		mark.GetComponent<Animation>().Play();
		GetComponent<ParticleSystem>().Play();
		tr.time = 2;
		follow = true;
	}
	
	public virtual void Update()
	{
		if (follow)
		{
			if (!dead)
			{
				if (!(t.position.z >= 0))
				{
					Death();
				}
			}
			// Turning rate grows by 2.5 per second, so the turn tightens the longer the rocket
			// flies.
			damping += Time.deltaTime * 2.5f;
			t.Translate(Vector3.forward * Time.deltaTime * speed);
			Quaternion to = Quaternion.LookRotation(targetPos - t.position);
			t.rotation = Quaternion.Slerp(t.rotation, to, Time.deltaTime * damping);
		}
	}
	
	public virtual void PlaySound(int i)
	{
		GetComponent<AudioSource>().clip = rocketSounds[i];
		GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.8f, 1.2f);
		GetComponent<AudioSource>().Play();
	}
	
	public virtual void Death()
	{
		CameraScript.shakeMgt = 2;
		// The cast truncates toward zero: an x gap of 0.9 counts as 0 and can still be a hit,
		// while -1.5 gives -1 and tilts the camera the negative way.
		int miss = (int)(target.position.x - targetPos.x);
		if (Mathf.Abs(miss) > 0)
		{
			CameraScript.zAngle += UnityEngine.Random.Range(25, 75) * Mathf.Sign(miss);
		}
		if (miss == 0)
		{
			// A zero miss also needs the rocket within 5 units of the target to kill the player.
			if (Vector3.Distance(t.position, target.position) < 5)
			{
				CameraScript.player.gameObject.SendMessage("Death");
			}
		}
		dead = true;
		follow = false;
		explode.position = new Vector3(t.position.x, 0, t.position.z);
		explode.SendMessage("Boom");
		mark.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}
	
	public virtual void OnDisable()
	{
		if (mark && mark.gameObject.activeInHierarchy)
		{
			mark.gameObject.SetActive(false);
		}
	}
	
	public virtual void Main()
	{
	}
	
}
