/*
 * Spawns obstacles and an enemy around the motor during a level. Start reads the level index and
 * picks the enemy delay; Update, once TimerScript.lvlTimer passes 0.5 s and that delay, launches
 * two endless coroutines: BarrierSpawn places pooled barriers near the motor, and EnemySpawn
 * re-places the single enemy. bStart and eStart keep each coroutine to one instance; Restart and
 * Stop_All clear them so Update or Start_All can relaunch. EnemySpawn raises the static playSound
 * flag, which Update consumes.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class BarrierScript : MonoBehaviour
{
	[NonSerialized]
	public static int enemyInt;

	private float x;

	/// <summary>
	/// X of the last barrier placed, truncated to int; a new barrier on that x is nudged one
	/// 10-unit lane.
	/// </summary>
	private int oldX;

	/// <summary>
	/// Index picked last tick; picking it again triggers one reroll.
	/// </summary>
	private int oldFirst;

	[NonSerialized]
	public static bool playSound;

	private float z;

	private bool bStart;

	private bool eStart;

	private int enemyRate;

	private int index;

	private int eDelay;

	public Transform motor;

	public Transform enemy;

	public AudioSource a;

	public Transform[] barriers;

	public TimerScript ts;

	public virtual void Start()
	{
		index = TitleScript.levelIndex;
		// Enemy spawns begin after 1 s of level time for index above 2, otherwise after 61 s.
		if (index > 2)
		{
			eDelay = 1;
		}
		else
		{
			eDelay = 61;
		}
		enemyRate = 10;
		bStart = false;
		eStart = false;
		BarrierScript.enemyInt = 0;
	}

	public virtual IEnumerator EnemySpawn()
	{
		StartCoroutine_Auto(ts.Info_Tut("be ready!"));
		for (; ; )
		{
			if (!CarScript.dead && CameraScript.on && !enemy.gameObject.activeInHierarchy)
			{
				BarrierScript.playSound = true;
				enemy.gameObject.SetActive(true);
				CameraScript.target = enemy;
				// Range(-2, 2) yields -2 to 1, so each side is equally likely; the enemy lands 10
				// to 19 units from the motor.
				enemy.position = new Vector3(motor.position.x + Mathf.Sign(UnityEngine.Random.Range(-2, 2)) * UnityEngine.Random.Range(10, 20), 0f, -5f);
				enemy.rotation = Quaternion.identity;
			}
			yield return new WaitForSeconds(UnityEngine.Random.Range(2.5f, 10f));
		}
	}

	public virtual IEnumerator BlockedTip()
	{
		motor.SendMessage("Blocked", true);
		yield return new WaitForSeconds(0.25f);
		PlayerPrefs.SetInt("BlockedTip", 0);
		// Clearing the pref keeps the tip from firing again.
		Time.timeScale = 0.1f;
	}

	public virtual IEnumerator BarrierSpawn()
	{
		if (index == 0 && CameraScript.on)
		{
			StartCoroutine_Auto(ts.Info_Tut("<size=75>tap</size> left <size=75>or</size> right"));
			yield return new WaitForSeconds(1f);
		}
		for (; ; )
		{
			if (!CarScript.dead)
			{
				z = transform.position.z;
				// Engine below 0.2 puts the barrier at the motor's x. Above 0.2 it shifts 0, 10 or
				// 20 units (plus 10 above 0.5) toward MotorScript.h and ten times that back in z:
				// engine 0.6, roll 1 gives x + 20, z - 200.
				if (!(Mathf.Abs(MotorScript.engine) >= 0.2f))
				{
					x = motor.transform.position.x;
				}
				else if (Mathf.Abs(MotorScript.engine) > 0.2f)
				{
					int newX = UnityEngine.Random.Range(0, 3) * 10;
					if (Mathf.Abs(MotorScript.engine) > 0.5f)
					{
						newX += 10;
					}
					x = motor.transform.position.x + newX * Mathf.Sign(MotorScript.h);
					z -= newX * 10f;
				}
				else
				{
					x = motor.transform.position.x + UnityEngine.Random.Range(-3, 3) * 10;
				}
				if (index == 0 && PlayerPrefs.GetInt("BlockedTip") > 0 && !(TimerScript.lvlTimer <= 5f))
				{
					StartCoroutine_Auto(BlockedTip());
				}
				int first;
				// Levels 0 and 3 pick from 0 to Length - 3; 2, 5 and 6 from any index, swapping
				// the last for 0 while blocked; others from 0 to Length - 2, or 0 while blocked.
				if (index != 0 && index != 3)
				{
					if (index == 2 || index == 5 || index == 6)
					{
						first = UnityEngine.Random.Range(0, barriers.Length);
						if (MotorScript.blocked && first == barriers.Length - 1)
						{
							first = 0;
						}
					}
					else if (!MotorScript.blocked)
					{
						first = UnityEngine.Random.Range(0, barriers.Length - 1);
					}
					else
					{
						first = 0;
					}
					if (oldFirst == first)
					{
						first = UnityEngine.Random.Range(0, barriers.Length - 2);
					}
				}
				else
				{
					first = UnityEngine.Random.Range(0, barriers.Length - 2);
				}
				oldFirst = first;
				// Indexes 4 and 5 never show together; if the other is active, the pick falls back
				// to 3.
				if (first > 3)
				{
					if (first == 4 && barriers[5].gameObject.activeInHierarchy)
					{
						first = 3;
					}
					if (first == 5 && barriers[4].gameObject.activeInHierarchy)
					{
						first = 3;
					}
					if (!barriers[first].gameObject.activeInHierarchy)
					{
						if (motor.position.x != oldX)
						{
							if (first == 4)
							{
								barriers[first].position = new Vector3(motor.position.x, -1f, z);
							}
							else if (first == 5)
							{
								// One lane beside the motor; if that equals oldX it steps back:
								// motor 30, x 40, oldX 40 gives 30.
								x = motor.position.x + Mathf.Sign(UnityEngine.Random.Range(-1f, 1f)) * 10;
								if (x == oldX)
								{
									x += Mathf.Sign(motor.position.x - x) * 10;
								}
								barriers[first].position = new Vector3(x, -1f, z);
							}
							barriers[first].rotation = Quaternion.identity;
							barriers[first].gameObject.SetActive(true);
							oldX = (int)barriers[first].position.x;
						}
					}
				}
				else
				{
					// Places the first inactive barrier below Length - 2, one per tick.
					for (int i = 0; i < barriers.Length - 2; i++)
					{
						if (!barriers[i].gameObject.activeInHierarchy)
						{
							if (x == oldX)
							{
								x += Mathf.Sign(UnityEngine.Random.Range(-1f, 1f)) * 10;
							}
							barriers[i].position = new Vector3(x, -1f, z);
							barriers[i].gameObject.SetActive(true);
							oldX = (int)barriers[i].position.x;
							break;
						}
					}
				}
			}
			// Interval 0.8 s at speed 0, 0.6 s at speed 45.
			yield return new WaitForSeconds(0.8f - 0.2f * MotorScript.speed / 45f);
		}
	}

	public virtual void Restart()
	{
		StopAllCoroutines();
		for (int b = 0; b < barriers.Length; b++)
		{
			barriers[b].gameObject.SetActive(false);
		}
		bStart = false;
		eStart = false;
	}

	public virtual void Stop_All()
	{
		StopAllCoroutines();
		eStart = false;
		bStart = false;
		for (int b = 0; b < barriers.Length; b++)
		{
			barriers[b].gameObject.SetActive(false);
		}
		// Unlike Restart, also kills a live enemy.
		if (enemy.gameObject.activeInHierarchy)
		{
			enemy.SendMessage("Die");
		}
	}

	public virtual IEnumerator Start_All()
	{
		// Does nothing if either coroutine runs; otherwise starts both after 1 s.
		if (!eStart && !bStart)
		{
			yield return new WaitForSeconds(1f);
			eStart = true;
			bStart = true;
			StartCoroutine_Auto(BarrierSpawn());
			StartCoroutine_Auto(EnemySpawn());
		}
	}

	public virtual void Update()
	{
		// On level index 6, launches stop once lvlTimer reaches 30.
		if (index != 6 || TimerScript.lvlTimer < 30f)
		{
			if (!bStart && !(TimerScript.lvlTimer <= 0.5f))
			{
				bStart = true;
				StartCoroutine_Auto(BarrierSpawn());
			}
			if (!eStart && !(TimerScript.lvlTimer <= eDelay))
			{
				eStart = true;
				StartCoroutine_Auto(EnemySpawn());
			}
		}
		if (playSound)
		{
			playSound = false;
			a.volume = UnityEngine.Random.Range(0.25f, 0.75f);
			a.pitch = UnityEngine.Random.Range(0.5f, 1f);
			a.Play();
		}
	}

	public virtual void Main()
	{
	}
}
