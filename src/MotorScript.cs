/*
 * Handles the player's lane changes and forward speed. Start captures the vehicle root before
 * unparenting tr. Each Update then computes the shared static speed from level, elapsed level time
 * and engine, and moves tr one 10-unit step left or right from the arrow keys or, on tablets, from
 * a touch on either half of the screen. engine counts recent steps and blocks another while its
 * size is 0.5 or more, and h drives the sideways tilt. Blocked freezes steering until Fire2 or X
 * is pressed.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public class MotorScript : MonoBehaviour
{
	private int sWidth;
	
	private int sHeight;

	private int startSpeed;
	
	[NonSerialized]
	public static float speed;
	
	private Transform player;
	
	public Transform cam_box;
	
	public Transform tr;
	
	public AudioSource a;
	
	public TimerScript ts;
	
	private int level_index;
	
	public float newSmooth;
	
	public int newH;
	
	private bool canMove;
	
	[NonSerialized]
	public static float engine;
	
	[NonSerialized]
	public static bool blocked;
	
	public AudioClip[] sSounds;
	
	private float wait_timer;
	
	public Touch t;
	
	[NonSerialized]
	public static float h;
	
	public MotorScript()
	{
		startSpeed = 68;
		newSmooth = 15;
	}
	
	public virtual void Start()
	{
		player = tr.root;
		tr.parent = null;
		level_index = TitleScript.levelIndex;
		newH = 0;
		h = 0;
		// Each level adds 5 to the base speed, so level 2 starts at 78.
		startSpeed += level_index * 5;
		speed = startSpeed;
		engine = 0;
		blocked = false;
		sWidth = Screen.width;
		sHeight = Screen.height;
	}
	
	public virtual void Blocked()
	{
		if (!CarScript.dead)
		{
			if (CameraScript.on)
			{
				blocked = true;
				Vector3 position = Camera.main.transform.root.position;
				// Pulls the camera rig 10 units back while blocked; release in Update moves
				// cam_box back another 20.
				position.z -= 10;
				Camera.main.transform.root.position = position;
				StartCoroutine(ts.Info_Tut("left + right"));
				a.pitch = 1;
				a.clip = sSounds[0];
				a.loop = true;
				a.Play();
				CameraScript.shakeMgt = 3;
				CameraScript.bColor = Color.blue;
			}
		}
	}
	
	public virtual void Touch_Control()
	{
		if (Input.touchCount == 1)
		{
			Touch touch = Input.GetTouch(0);
			if (!CarScript.dead)
			{
				if (!blocked)
				{
					// Touches over UI elements are ignored, so pressing a button does not also
					// steer.
					if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId))
					{
						if (touch.phase == TouchPhase.Began)
						{
							if (canMove)
							{
								if (!blocked)
								{
									if (!(Mathf.Abs(engine) >= 0.5f))
									{
										// Integer halving: on a 1081-wide screen, a touch with x
										// above 540 counts as the right half.
										if (touch.position.x > sWidth / 2)
										{
											tr.Translate(Vector3.right * 10, Space.World);
											CameraScript.zAngle = 90;
											h = 1;
											if (!(engine >= 0))
											{
												// Stepping against the current engine direction
												// eases the shake, though never while it is at 1 or
												// below.
												if (!(CameraScript.shakeMgt <= 1))
												{
													CameraScript.shakeMgt -= 0.75f;
												}
											}
											engine += 1;
										}
										else
										{
											tr.Translate(-Vector3.right * 10, Space.World);
											CameraScript.zAngle = -90;
											h = -1;
											if (!(engine <= 0))
											{
												if (!(CameraScript.shakeMgt <= 1))
												{
													CameraScript.shakeMgt -= 0.75f;
												}
											}
											engine += -1;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		else
		{
			newH = 0;
		}
	}
	
	public virtual void Update()
	{
		if (level_index < 6)
		{
			// Example: level 2 (base 78), 47 s into the level, with engine 0.5, gives 78 + 3*5 +
			// 15 = 108; from level 6 on, the time term grows by 2.5 per 15 s instead.
			speed = startSpeed + Mathf.FloorToInt(TimerScript.lvlTimer / 15) * 5 + Mathf.Abs(engine) * 30;
		}
		else
		{
			speed = startSpeed + Mathf.FloorToInt(TimerScript.lvlTimer / 15) * 2.5f + Mathf.Abs(engine) * 30;
		}
		if (!blocked)
		{
			if (a.loop)
			{
				a.Stop();
			}
		}
		if (Input.GetButtonDown("Fire2") || Input.GetKeyDown(KeyCode.X))
		{
			if (blocked)
			{
				blocked = false;
				Vector3 position = cam_box.position;
				position.z -= 20;
				cam_box.position = position;
				CameraScript.bc = Color.blue;
				CameraScript.tc = Color.blue;
				CameraScript.shakeMgt = 2;
				ts.StopInfo();
				a.loop = false;
				a.clip = sSounds[1];
				a.pitch = UnityEngine.Random.Range(0.75f, 1f);
				a.Play();
			}
		}
		if (blocked)
		{
			if (CarScript.dead)
			{
				blocked = false;
			}
		}
		// Steering is allowed only while tr sits within 5 units of the vehicle root sideways, so a
		// new step waits for the vehicle to catch up.
		if (!(Mathf.Abs(tr.position.x - player.position.x) >= 5))
		{
			canMove = true;
		}
		else
		{
			canMove = false;
		}
		// Mathf.Sign(0) is 1, so when engine and h disagree in sign, engine is zeroed at once;
		// otherwise it decays toward zero.
		if (Mathf.Sign(engine) != Mathf.Sign(h))
		{
			if (engine != 0)
			{
				engine = 0;
			}
		}
		else
		{
			engine = Mathf.Lerp(engine, 0, Time.deltaTime * 5);
		}
		Vector3 eulerAngles = tr.eulerAngles;
		// Tilt follows h, which eases back toward newH.
		eulerAngles.z = h * 90;
		tr.eulerAngles = eulerAngles;
		h = Mathf.Lerp(h, newH, Time.deltaTime * 5);
		if (CarScript.tablet)
		{
			Touch_Control();
		}
		else
		{
			if (!(canMove))
			{
				return;
			}
			if (!(blocked))
			{
				if (!(Mathf.Abs(engine) >= 0.5f))
				{
					if (Input.GetKeyDown(KeyCode.LeftArrow))
					{
						h += -1;
						if (!(engine <= 0))
						{
							if (!(CameraScript.shakeMgt <= 1))
							{
								CameraScript.shakeMgt -= 0.25f;
							}
						}
						engine += -1;
						CameraScript.zAngle = 45;
						tr.Translate(Vector3.left * 10, Space.World);
					}
					if (Input.GetKeyDown(KeyCode.RightArrow))
					{
						h += 1;
						if (!(engine >= 0))
						{
							if (!(CameraScript.shakeMgt <= 1))
							{
								CameraScript.shakeMgt -= 0.25f;
							}
						}
						engine += 1;
						CameraScript.zAngle = -45;
						tr.Translate(-Vector3.left * 10, Space.World);
					}
				}
			}
		}
	}
	
	public virtual void Main()
	{
	}
	
}
