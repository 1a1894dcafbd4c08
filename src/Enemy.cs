/*
 * Drives one pooled enemy vehicle that keeps pace with the player's motor, drifts sideways toward
 * it and fires rockets at intervals that shorten with the level index. Start detaches the rocket
 * objects, and OnEnable resets physics and position each time the enemy is reactivated, restarting
 * the Rocket coroutine. Die sets the dead flag, which switches Update and FixedUpdate from chasing
 * to tumbling backward until the object disables itself past z = -25. Camera effects and the kill
 * count go through static fields on CameraScript and CarScript and through PlayerPrefs.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Enemy : MonoBehaviour
{
	public Transform motor;
	
	private float strafeDir;
	
	private int newStrafeDir;
	
	public Transform t;
	
	public Rigidbody rb;
	
	public AudioSource a;
	
	private int index;
	
	private Vector3 rPose;
	
	public Transform[] rockets;
	
	private bool dead;
	
	public Transform target;
	
	public AudioClip[] enemySounds;
	
	public virtual void Start()
	{
		dead = false;
		index = TitleScript.levelIndex;
		for (int i = 0; i < rockets.Length; i++)
		{
			// Rockets become world objects so their flight does not follow the enemy's own
			// movement.
			rockets[i].parent = null;
		}
	}
	
	public virtual void OnEnable()
	{
		dead = false;
		StartCoroutine(Rocket());
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
		rb.useGravity = false;
		t.rotation = Quaternion.identity;
		Vector3 position = t.position;
		// Integer Range excludes the top, so x lands on a whole number from -20 to 19.
		position.x = UnityEngine.Random.Range(-20, 20);
		t.position = position;
		// If the camera is still following this enemy from an earlier death, it is handed back to
		// the player.
		if (CameraScript.target == t)
		{
			CameraScript.target = CameraScript.player;
		}
	}
	
	public virtual IEnumerator Rocket()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.25f, 2.5f));
		if (CameraScript.target == t)
		{
			CameraScript.target = CameraScript.player;
		}
		while (!dead)
		{
			Transform oldMotor = null;
			if (!CarScript.dead && CameraScript.on)
			{
				if (t.position.z > 5)
				{
					if (!(CameraScript.target.tag == "Rocket"))
					{
						for (int i = 0; i < rockets.Length; i++)
						{
							// oldMotor is cleared at the start of each pass and set once a rocket
							// goes out, so at most one inactive rocket launches per pass.
							if (!rockets[i].gameObject.activeInHierarchy && oldMotor != target.transform)
							{
								CameraScript.shakeMgt = 2;
								CameraScript.bc = Color.red;
								rPose = t.position;
								// Rockets start one unit above the enemy.
								rPose.y = rPose.y + 1;
								rockets[i].gameObject.SetActive(true);
								rockets[i].position = rPose;
								rockets[i].rotation = Quaternion.identity;
								oldMotor = target.transform;
								yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 1f));
							}
						}
					}
				}
			}
			// The pause shrinks as the level rises: index 1 waits about 6.93 s, index 3 about 2.33
			// s, and index 0 about 700 s.
			yield return new WaitForSeconds(7 / (index + 0.01f));
		}
		yield break;
	}
	
	public virtual void Die()
	{
		if (!dead)
		{
			dead = true;
			GetComponent<ParticleSystem>().Play();
			rb.useGravity = true;
			rb.freezeRotation = false;
			// The wreck is thrown up and forward with a random roll before FixedUpdate starts
			// pushing it back.
			rb.velocity = new Vector3(0, 5, 80);
			Vector3 angularVelocity = rb.angularVelocity;
			angularVelocity.x = UnityEngine.Random.Range(-180, 180);
			rb.angularVelocity = angularVelocity;
			for (int i = 0; i < rockets.Length; i++)
			{
				rockets[i].gameObject.SetActive(false);
			}
			if (CameraScript.on)
			{
				CameraScript.bc = Color.green;
				CameraScript.shakeMgt = 3;
			}
			a.pitch = UnityEngine.Random.Range(0.5f, 1f);
			a.volume = UnityEngine.Random.Range(0.75f, 1f);
			a.Play();
			// Slow motion and the camera switch happen only when the enemy dies within 25 units of
			// the motor sideways; OnDisable restores normal time.
			if (Mathf.Abs(motor.position.x - t.position.x) < 25)
			{
				CameraScript.target = t;
				Time.timeScale = 0.1f;
			}
			if (!CarScript.dead)
			{
				// Kills are added to the saved total only while the player's car is alive.
				int kills = PlayerPrefs.GetInt("Enemy");
				kills++;
				PlayerPrefs.SetInt("Enemy", kills);
			}
		}
	}
	
	public virtual void OnDisable()
	{
		Time.timeScale = 1;
	}
	
	public virtual void FixedUpdate()
	{
		if (!dead)
		{
			Vector3 velocity = rb.velocity;
			// strafeDir eases toward ±1 in Update, so sideways speed tops out at 150.
			velocity.x = strafeDir * 150;
			rb.velocity = velocity;
			Vector3 velocity2 = rb.velocity;
			velocity2.y = Mathf.Lerp(rb.velocity.y, 0, Time.deltaTime * 10);
			rb.velocity = velocity2;
			rb.angularVelocity = Vector3.Lerp(rb.angularVelocity, Vector3.zero, Time.deltaTime * 10);
		}
		else
		{
			// With a 0.02 s step this takes 10 units/s off the z speed each step, driving the
			// wreck toward z = -25, where Update disables it.
			rb.AddForce(Vector3.back * 500 * Time.deltaTime, ForceMode.VelocityChange);
		}
	}
	
	public virtual void Update()
	{
		if (!dead)
		{
			Vector3 position = t.position;
			position.y = Mathf.Lerp(t.position.y, 1, Time.deltaTime * 5);
			t.position = position;
			Vector3 position2 = t.position;
			position2.z = Mathf.Lerp(t.position.z, motor.position.z, Time.deltaTime * 2.5f);
			t.position = position2;
			Vector3 eulerAngles = t.eulerAngles;
			eulerAngles.z = Mathf.LerpAngle(t.eulerAngles.z, newStrafeDir * 45, Time.deltaTime);
			t.eulerAngles = eulerAngles;
			// Mathf.Sign returns 1 at zero, so an enemy exactly level with the motor steers right;
			// the roll above uses the previous frame's value because this is set after it.
			newStrafeDir = (int)Mathf.Sign(motor.position.x - t.position.x);
			strafeDir = Mathf.Lerp(strafeDir, newStrafeDir, Time.deltaTime * 0.5f);
		}
		else
		{
			if (!(t.position.z >= -25))
			{
				gameObject.SetActive(false);
			}
		}
	}
	
	public virtual void Main()
	{
	}
	
}
