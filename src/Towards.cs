/*
 * Moves an obstacle along negative z at a rate scaled by MotorScript.speed, and regrows its height
 * from zero each time it is enabled. The first time it passes z = -5, its x offset from the player
 * decides between killing the player, camera feedback, blocking the motor or breaking a trap. Side
 * barriers and traps carry a detached marker that the camera follows until then.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Towards : MonoBehaviour
{
	public Transform player;
	private bool zero;
	private float dist;
	public bool sideBarrier;
	public bool trap;
	public Transform trapBroke;
	private int left;
	public Transform mark;
	public Transform t;
	public GameObject motor;
	
	public virtual void  Start (){
		t.localScale = new Vector3 (left, 0f, 1f);
		if (sideBarrier || trap) {
			// Unparenting keeps the marker from scrolling with the obstacle, so it is placed in
			// world space instead.
			mark = t.Find ("Choice");
			mark.parent = null;
			var markPos = mark.position;
			markPos.y = 1f;
			mark.position = markPos;
			mark.localScale = new Vector3 (left, 1f, 1f);
		}
	}
	
	public virtual  void  OnEnable (){
		StartCoroutine (CheckZ ());
		zero = false;
		// The int overload yields -2 to 1, and Mathf.Sign treats 0 as positive. So -2 and -1 give
		// -1, while 0 and 1 give 1, an even left/right split.
		left = (int)Mathf.Sign(Random.Range(-2, 2));
		t.localScale = new Vector3 (left, 0f, 1f);
		var new_scale = new Vector3 (left, Random.Range(1f, 3f), 1f);
		if(gameObject.activeInHierarchy ) StartCoroutine (Scaled (new_scale));
		if (sideBarrier || trap) {
			mark.gameObject.SetActive (true);
			var markPos = mark.position;
			markPos.z = 5f;
			mark.position = markPos;
			markPos = mark.position;
			markPos.x = t.position.x;
			mark.position = markPos;
			mark.localScale = new Vector3 (left, 1f, 1f);
			mark.GetComponent<AudioSource>().pitch = Random.Range(.45f, 1f);
			CameraScript.target = mark;
		}
	}
	
	public virtual  IEnumerator  Scaled ( Vector3 new_scale  ){
		// MoveTowards lands exactly on the target, so the equality test ends the loop. At 5 per
		// second, growing from 0 to a height of 3 takes 0.6 s.
		while (t.localScale.y != new_scale.y) {
			var new_y = Mathf.MoveTowards (t.localScale.y, new_scale.y, Time.deltaTime * 5);
			var scale = t.localScale;
			scale.y = new_y;
			t.localScale = scale;
			yield return null;
		}
	}
	
	public virtual  void  OnDisable (){
		StopAllCoroutines ();
		if (mark)
			if (sideBarrier || trap)
				mark.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Checked once per second rather than every frame. Deactivating runs OnDisable, which stops
	/// this loop.
	/// </summary>
	public virtual  IEnumerator  CheckZ (){
		while (true) {
			if (t.position.z < -25)
				gameObject.SetActive (false);
			yield return new WaitForSeconds(1f);
		}
	}
	
	public virtual  void  Update (){
		t.Translate (- Vector3.forward * Time.deltaTime * MotorScript.speed * 12);
		// zero makes the pass check run once per activation, and OnEnable clears it.
		if (!zero) if (t.position.z < -5) {
				zero = true;
				if (sideBarrier || trap) {
					mark.gameObject.SetActive (false);
					if (CameraScript.target == mark)
						CameraScript.target = CameraScript.player;
				}
				if (!CarScript.dead) {
					dist = player.position.x - t.position.x;
					if (!trap) {
						if (Mathf.Abs (dist) < 5) {
							player.SendMessage ("Death");
							gameObject.SetActive (false);
						} else if (Mathf.Abs (dist) < 10.5f) {
							if (Time.timeScale == 1) CameraScript.bc = Color.blue;
							CameraScript.shakeMgt = Random.Range (1f, 2f);
							CameraScript.zAngle = Random.Range (60, 90) * Mathf.Sign (dist);
							BarrierScript.playSound = true;
						}
						if (sideBarrier) {
							// dist is the player's x minus the obstacle's x. With left = 1, a
							// player anywhere left of the obstacle or up to 5 units right of it is
							// blocked.
							if (!MotorScript.blocked && ((left == 1 && dist < 5) || (left == -1 && dist > -5))) {
									motor.SendMessage ("Blocked");
									CameraScript.bc = Color.red;
									CameraScript.zAngle = (90 * Mathf.Sign (dist));
								} else {
									if (Time.timeScale == 1) CameraScript.bc = Color.blue;
									CameraScript.bc = Color.blue;
									CameraScript.tc = Color.blue;
									CameraScript.shakeMgt = Random.Range(1.5f, 1.75f);
									CameraScript.zAngle = 135 * Mathf.Sign (dist);
									BarrierScript.playSound = true;
								}
						}
					} else if (Mathf.Abs (dist) < 7.5f) {
						BarrierScript.playSound = true;
						player.GetComponent<ParticleSystem>().Play ();
						Camera.main.fieldOfView = 140f;
						CameraScript.bc = Color.blue;
						CameraScript.tc = Color.green / Random.Range (1.5f, 2f);
						trapBroke.transform.position = new Vector3(t.position.x, 1f, 0f);
						trapBroke.SendMessage ("Boom");
						CameraScript.shakeMgt = 3;
						CameraScript.zAngle = Random.Range (-90, 90);
					} else if (!MotorScript.blocked) {
						motor.SendMessage ("Blocked");
						CameraScript.bc = Color.red;
					}
				} else if(mark) mark.gameObject.SetActive (false);
		}
	}
}
