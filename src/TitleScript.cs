/*
 * Runs a title screen where a row of letter objects stands for levels, and tapping them picks and
 * starts a level. Start sets up the camera and text, builds a background gradient drawn by a
 * second camera, then plays the Intro coroutine. Update shakes and zooms the camera every frame,
 * and while the shared wait flag is false it turns taps into raycasts. A tap that hits a letter
 * runs SelectLevel, and a tap that misses runs Refresh. PlayerPrefs records decide each letter's
 * colour and lock state. Choosing a focused or green letter stores levelIndex and loads the
 * "Bridge" scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[System.Serializable]
public class TitleScript : MonoBehaviour {
	[System.NonSerialized]
	public static bool on;

	/// <summary>
	/// Index of the letter tapped most recently. Leaderboard passes it on, and SelectLevel uses it
	/// to decide when input reopens.
	/// </summary>
	int current;
	bool started;

	public Transform barriers;

	/// <summary>
	/// a plays short one-shot effects through PlaySound, and a_music is the looping track whose
	/// pitch and volume Update eases.
	/// </summary>
	public AudioSource a_music, a;

	public AudioSource a_sparks;
	public ParticleSystem p_sparks;
	public AudioClip[] sounds;

	public Transform[] letters;
	/// <summary>
	/// Parallel to letters. Material 0's colour carries the state: black is hidden, green is
	/// unplayed or focused, cyan has a record, yellow has a record of 60 or more, and gray is a
	/// focused locked letter. Material 1 is lit white or dimmed.
	/// </summary>
	Renderer[] rend;

	/// <summary>
	/// While true, Update ignores input and shows glitch text. Intro, Side_Menu and SelectLevel
	/// clear it when their animation ends.
	/// </summary>
	bool wait = true;

	Transform t;
	Camera c;

	/// <summary>
	/// Base orthographic size, which shrinks on wide screens. For 16:9 the ratio is 1.778, and
	/// (1.778 - 1.3) / 4 ≈ 0.12 gives ar ≈ 1.08. At a ratio of 1.3 or less, ar stays 1.2.
	/// </summary>
	float ar;

	public void Leaderboard () {
		// Sends the focused letter's index to every component on this object and its children.
		BroadcastMessage ("Show_Leaderboard", current);
	}

	public CanvasGroup side_menu;

	int index;

	int i;

	public GameObject sparks;

	/// <summary>
	/// Needs at least four clips. Clips 0 and 1 are the random letter clicks, since an integer
	/// Random.Range(0, 2) gives 0 or 1. Clip 2 is the selection sound and clip 3 is the intro
	/// reveal.
	/// </summary>
	public void PlaySound (int index) {
		a.clip = sounds [index];
		a.volume = Random.Range (0.25f, 0.5f);
		a.pitch = Random.Range (0.85f, 1f);
		a.Play ();
	}

	public void Start () {
		t = transform;
		c = GetComponent<Camera> ();

		ar = 1.2f - Mathf.Clamp01 (Screen.width * 1f / Screen.height - 1.3f) / 4f;

		// Start must run before GradientStart and Intro, because both use c, rend and text.
		BroadcastMessage ("Check_All");

		rend = new Renderer[letters.Length];
		for (int i = 0; i < letters.Length; i++)
			rend [i] = letters [i].GetComponent<Renderer>();

		material.SetColor("_TintColor", Color.black);
		sc = Color.black;

		off = false;

		Time.timeScale = 1f;

		Color textColor = text.color;
		textColor.a = 0f;
		text.color = textColor;
		// The camera starts almost fully zoomed in, and Update eases orthographicSize toward
		// newFOV to give the zoom-out.
		c.orthographicSize = 0.1f;
		newFOV = ar - 0.2f;

		blinked = -1;

		progressInt = PlayerPrefs.GetInt ("Progress Int");

		if (progressInt == 0)
			newText = "tap the first letter";
		else
			newText = "super fast avoid-‘em-up";

		text.text = newText;

		wait = true;

		TimerScript.oldM = 0;

		GradientStart ();
	}

	/// <summary>
	/// Slides the camera viewport to x = -0.1 (open) or 0 (closed) at one unit per second, then
	/// fades the menu at 7.5 alpha per second. MoveTowards lands exactly on its target, so both
	/// loops end.
	/// </summary>
	public IEnumerator Side_Menu (bool on) {
		wait = true;
		float new_x = 0f;
		int new_a = 0;
		if (!on) {
			new_x = 0f;
			new_a = 0;

			side_menu.interactable = false;
			side_menu.blocksRaycasts = false;
		} else {
			BroadcastMessage ("Update_Icons");

			new_x = -0.1f;
			new_a = 1;

			side_menu.interactable = true;
			side_menu.blocksRaycasts = true;
		}

		while (c.rect.x != new_x) {
			c.rect = new Rect (Mathf.MoveTowards (c.rect.x, new_x, Time.deltaTime), c.rect.y, c.rect.width, c.rect.height);

			yield return null;
		}

		while (side_menu.alpha != new_a) {
			side_menu.alpha = Mathf.MoveTowards (side_menu.alpha, new_a, Time.deltaTime * 7.5f);
			yield return null;
		}

		// Once a level has been chosen (off), input stays locked while the scene loads.
		if (!off)
			wait = false;
	}

	public TextMesh text;

	/// <summary>
	/// Runs from FixedUpdate. Each step it moves the top, middle and bottom row colours 2·dt of the
	/// way toward sc, so with a 0.02 s step that is 4% of the gap. It also rolls the gradient
	/// camera by five times the focus offset.
	/// </summary>
	public void GradientUpdate () {
		tc = Color.Lerp (tc, sc, Time.deltaTime * 2f);
		cc = Color.Lerp (cc, sc, Time.deltaTime * 2f);
		bc = Color.Lerp (bc, sc, Time.deltaTime * 2f);

		mesh.colors = new Color[] {
			tc,	tc,
			cc,	cc,
			bc,	bc
		};

		gradientCam.transform.eulerAngles = new Vector3 (gradientCam.transform.eulerAngles.x, gradientCam.transform.eulerAngles.y, x * 5);
	}

	/// <summary>
	/// The background mesh lives alone on this layer. The clamp keeps 1 &lt;&lt; gradientLayer
	/// inside the 32-bit mask.
	/// </summary>
	int gradientLayer = 7;

	Camera gradientCam;
	Mesh mesh;

	Material mat;
	GameObject gradientPlane;

	public Material gradient_material;

	Transform timer;

	/// <summary>
	/// sc is the colour the rows fade back to. tc, cc and bc are the current top, middle and bottom
	/// vertex colours.
	/// </summary>
	Color sc, tc, cc, bc;

	public void GradientStart () {
		gradientLayer = Mathf.Clamp (gradientLayer, 0, 31);

		// The main camera clears depth only, and gradientCam draws two depth units earlier, so the
		// gradient shows behind everything else.
		c.clearFlags = CameraClearFlags.Depth;
		c.cullingMask &= ~(1 << gradientLayer);

		gradientCam = new GameObject ("GradientCam", typeof(Camera)).GetComponent<Camera> ();
		gradientCam.depth = c.depth - 2;
		gradientCam.farClipPlane = 2f;
		gradientCam.orthographic = true;
		gradientCam.orthographicSize = 2.5f;
		gradientCam.cullingMask = 1 << gradientLayer;
 		gradientCam.backgroundColor = Color.black;

		mesh = new Mesh ();
		// Three rows of two vertices at y = 4, 0 and -4 form two stacked quads. Colours set per
		// row give a three-stop vertical gradient.
		mesh.vertices = new Vector3[] {
			new Vector3 (-10, 4, 1),
			new Vector3 (10, 4, 1),

			new Vector3 (-10, 0, 1),
			new Vector3 (10, 0, 1),

			new Vector3 (-10, -4, 1),
			new Vector3 (10, -4, 1)
		};

		mesh.triangles = new int[] {
			0, 1, 2,	1, 3, 2, 
			2, 3, 4,	3, 5, 4
		};

		mat = gradient_material;
			
		gradientPlane = new GameObject ("Gradient", typeof(MeshFilter), typeof(MeshRenderer));
		gradientPlane.GetComponent<MeshFilter> ().mesh = mesh;
		
		gradientPlane.GetComponent<Renderer> ().material = mat;

		gradientPlane.layer = gradientLayer;

		mesh.colors = new Color[] {
			sc, sc,	sc, sc,	sc, sc
		};

		StartCoroutine (Intro ());
	}

	float newFOV;

	[System.NonSerialized]
	public static int progressInt;

	int newLevel;
	bool loading;

	public IEnumerator Intro () {
		newFOV = ar - 0.1f;

		progressInt = PlayerPrefs.GetInt ("Progress Int");

		t = transform;
		t.position = new Vector3 (t.position.x, 1f, t.position.z);

		shakeMgt = 1f;

		yield return new WaitForSeconds (0.25f);

		// Walks from the last letter to the first, raising each one and turning it dark, 0.05 s
		// apart.
		for (int i = letters.Length - 1; i > -1; i--) {
			PlaySound (Random.Range (0, 2));

			letters [i].localPosition = new Vector3 (letters [i].localPosition.x, 0.5f, letters [i].localPosition.z);

			yield return new WaitForSeconds (0.05f);

			rend [i].materials [1].color = new Color (0.1f, 0.1f, 0.1f);
			rend [i].materials [0].color = Color.black;
		}

		yield return new WaitForSeconds (0.25f);

		// An integer Random.Range(-1, 1) returns -1 or 0, and Mathf.Sign(0) is 1, so the sign is
		// ±1. For example, -1 × 15 gives an xOffset of -15, with magnitudes 10–19 for x and 10–14
		// for y.
		xOffset = Mathf.Sign (Random.Range (-1, 1)) * Random.Range (10, 20);
		yOffset = Mathf.Sign (Random.Range (-1, 1)) * Random.Range (10, 15);

		offset = new Vector3 (xOffset, yOffset);

		for (int i = 0; i < letters.Length; i++) {
			rend [i].materials [1].color = Color.white;

			yield return new WaitForSeconds (0.05f);

			PlaySound (Random.Range (0, 2));

			rend [i].materials [1].color = new Color (0.1f, 0.1f, 0.1f);
		}

		yield return new WaitForSeconds (0.5f);

		PlaySound (3);

		text.color = Color.white;
		c.orthographicSize = 0.1f;

		for (int i = letters.Length - 1; i > -1; i -= 1) {
			letters [i].eulerAngles = new Vector3 (0f, 180f, 0f) + offset;
			rend [i].materials [1].color = Color.white;

			// Only letters up to progressInt are unlocked. A letter with no record is green and
			// becomes the blinking one.
			if (i <= progressInt) {
				float record = PlayerPrefs.GetFloat ("NewRecord" + i);

				if (record >= 60)
					rend [i].materials [0].color = Color.yellow;
				else if (record != 0)
					rend [i].materials [0].color = Color.cyan;
				else {
					rend [i].materials [0].color = Color.green;
					blinked = i;
				}
			} else
				rend [i].materials [0].color = Color.black;
		}

		shakeMgt = 0.75f;
		a_music.Play ();
		p_sparks.Emit (50);
		a_sparks.pitch = Random.Range (0.75f, 1.25f);
		a_sparks.Play ();

		newFOV = ar;

		tc = Color.green;
		cc = new Color (0f, 0f, Random.Range (1f, 0.75f));
		bc = Color.black;

		material.SetColor("_TintColor", new Color(1f, 0.2f, 0f));

		t.position = new Vector3 (t.position.x, 0.9f, t.position.z);

		a_music.pitch = 1f;

		wait = false;

		// Shaking starts only after wait is cleared, so the first tap comes while the camera is
		// still settling.
		shakeMgt = 2f;

		barriers.position = new Vector3 (0f, barriers.position.y, barriers.position.z);
	}

	/// <summary>
	/// Does nothing while wait is set, so a call during an animation leaves the colours and shake
	/// untouched.
	/// </summary>
	public void Shake () {
		if (!wait) {
			p_sparks.Emit (5);
			cc = new Color (Random.Range (0f, 0.25f), 0f, Random.Range (0.75f, 0.5f));
			bc = new Color (Random.Range (1f, 0.75f), 0f, Random.Range (0f, 0.125f));

			shakeMgt = Random.Range (0.5f, 1.25f);
		}
	}

	/// <summary>
	/// Clears focus by setting x to 0, re-deals the tilt offset and recolours every letter from
	/// PlayerPrefs. The last line closes the side menu, and that clears wait again.
	/// </summary>
	public IEnumerator Refresh () {
		wait = true;

		text.text = string.Empty;
		x = 0;

		t.position -= new Vector3 (Random.Range (0f, 0.25f), 0f, 0f);

		a_music.pitch = 0.5f;

		p_sparks.Emit (25);
		a_sparks.pitch = Random.Range (0.5f, 1.25f);
		a_sparks.Play ();

		cc = new Color (Random.Range (0f, 0.5f), 0f, Random.Range (1f, 0.75f));
		tc = new Color (Random.Range (1f, 0.75f), 0f, Random.Range (0f, 0.25f));
		bc = Color.black;

		newFOV = ar;

		shakeMgt = Random.Range (1.25f, 1.75f);

		xOffset = Mathf.Sign (Random.Range (-1, 1)) * Random.Range (10, 20);
		yOffset = Mathf.Sign (Random.Range (-1, 1)) * Random.Range (10, 15);

		offset = new Vector3 (xOffset, yOffset);

		for (int i = letters.Length - 1; i > -1; i--) {
			PlaySound (Random.Range (0, 2));

			letters [i].eulerAngles = new Vector3 (0f, 180f, 0f);
			rend [i].materials [1].color = Color.black;

			yield return new WaitForSeconds (0.05f);

			letters [i].eulerAngles = new Vector3 (0f, 180f, 0f) + offset;
			rend [i].materials [1].color = Color.white;

			if (i <= progressInt) {
				float record = PlayerPrefs.GetFloat ("NewRecord" + i);

				// A record above 30 unlocks the next letter. Progress only rises: it is written
				// only when i + 1 is above the stored value.
				if (record > 30 && PlayerPrefs.GetInt ("Progress Int") < i + 1) {
					PlayerPrefs.SetInt ("Progress Int", i + 1);
					progressInt = i + 1;
				}

				if (record >= 60)
					rend [i].materials [0].color = Color.yellow;
				else if (record != 0) {
					rend [i].materials [0].color = Color.cyan;
				} else {
					rend [i].materials [0].color = Color.green;

					// The letter of the level just played does not blink, even when it still has
					// no record.
					if (i != levelIndex)
						blinked = i;
				}
			} else
				rend [i].materials [0].color = Color.black;
		}

		newText = "super fast avoid-‘em-up";

		StartCoroutine (Side_Menu (false));
	}

	public IEnumerator SelectLevel () {
		wait = true;

		text.text = string.Empty;

		p_sparks.Emit (15);

		if (x == 0)
			a_music.pitch = 0.5f;

		text.lineSpacing = 0f;

		// hit was filled by the raycast in Update just before this coroutine started.
		Transform hit_obj = hit.transform;

		shakeMgt += Random.Range (0f, 0.5f);

		// Gray marks a locked letter that is already focused, so tapping it again only resets the
		// view.
		if (hit_obj.GetComponent<Renderer> ().materials [0].color == Color.gray) {	
			StartCoroutine (Refresh ());

			yield break;
		}

		// Green marks either a letter focused by an earlier tap (set below) or an unlocked letter
		// with no record, so either one starts the level at once.
		if (hit_obj.GetComponent<Renderer> ().materials [0].color == Color.green) {
			off = true;

			StartCoroutine (Side_Menu (false));

			barriers.position = new Vector3 (-500f, barriers.position.y, barriers.position.z);

			PlaySound (1);

			bc = Color.black;
			cc = Color.black;
			tc = Color.black;

			material.SetColor ("_TintColor", Color.black);

			// levelIndex is static, so the chosen index outlives the scene load.
			for (int i = 0; i < letters.Length; i++)
				if (hit_obj == letters [i]) {
					levelIndex = i;

					blinked = i;
				}

			newFOV = ar - 0.5f;

			Color textColor = text.color;
			textColor.a = 0f;
			text.color = textColor;

			shakeMgt = 0.5f;

			for (int i = letters.Length - 1; i > -1; i--) {
				PlaySound (Random.Range (0, 2));

				if (letters [i] != hit_obj) {
					letters [i].localPosition = new Vector3 (letters [i].localPosition.x, 0.4f, letters [i].localPosition.z);

					yield return new WaitForSeconds (0.05f);

					rend [i].materials [1].color = new Color (0.1f, 0.1f, 0.1f);
					rend [i].materials [0].color = Color.black;

				letters [i].localEulerAngles = new Vector3 (0f, 180f, 0f);
				}

				yield return new WaitForSeconds (0.01f);
			}

			yield return new WaitForSeconds (1f);

			// Clears blinked before hiding that letter, so Update does not recolour it after it is
			// made clear.
			for (int i = letters.Length - 1; i > -1; i--) {
				PlaySound (Random.Range (0, 2));

				if (i == blinked)
					blinked = -1;

				rend [i].materials [0].color = Color.clear;
				rend [i].materials [1].color = Color.clear;

				yield return new WaitForSeconds (0.05f);
			}

			Application.LoadLevel ("Bridge");

			yield break;
		}

		// Recolours every letter from its record, then treats the tapped one specially.
		for (int i = 0; i < letters.Length; i++) {
			if (rend [i].materials [0].color != new Color (0f, 0.9f, 0f) || rend [i].materials [0].color != Color.gray) {
				letters [i].localEulerAngles = new Vector3 (0f, 180f, 0f) + offset;
				rend [i].materials [1].color = Color.white;

				if (i <= progressInt) {
					float record = PlayerPrefs.GetFloat ("NewRecord" + i);

					if (record >= 60)
						rend [i].materials [0].color = Color.yellow;
					else if (record != 0) {
						rend [i].materials [0].color = Color.cyan;						
					} else {
						rend [i].materials [0].color = Color.green;
						blinked = i;
					}
				} else
					rend [i].materials [0].color = Color.black;
			}

			if (hit_obj == letters [i]) {				
				current = i;

				PlaySound (2);

				// Tilts the tapped letter and sets x to its position. Update then slides the
				// camera, text and tilt toward it.
				letters [i].eulerAngles = new Vector3 (10f, 180f, 0f);
				rend [i].materials [1].color = Color.white;
				x = letters [i].position.x;
				newFOV = ar - 0.25f;

				index = i;

				// Unlocked letters show their best time, or a prompt when there is none. Locked
				// ones turn gray with grayed-out gradient rows.
				if (i <= progressInt) {
					bc = Color.green;

					rend [i].materials [0].color = Color.green;

					string recordName = "NewRecord" + i;
					float record = PlayerPrefs.GetFloat (recordName);

					// The record is shown as whole seconds and hundredths, e.g. 1.07 gives seconds 1
					// and hundredths 7, shown as "1:07".
					float seconds = Mathf.Floor (record);
					float hundredths = Mathf.Floor (record * 100f) - seconds * 100f;

					string pad = null;
					if (hundredths >= 10)
						pad = null;
					else
						pad = "0";

					if (record != 0)
						newText = "^\nbest " + seconds + ":" + pad + hundredths;
					else {
						if (progressInt == 0)
							newText = "^\nand again";
						else
							newText = "^\nnew";
					}
				} else {
					bc = Color.gray;
					cc = Color.black;
					tc = Color.black;

					newText = "^\nlocked";
					rend [i].materials [0].color = Color.gray;
				}

				StartCoroutine (Side_Menu (true));

				continue;
			}
			// Only a tap on no letter takes input again here; once the tapped letter is reached,
			// current names it and Side_Menu keeps wait true until the menu is open.
			else if (hit_obj != letters [current])
				wait = false;
		}
	}

	bool off;
	public Material material;

	/// <summary>
	/// The gradient fade runs on the fixed timestep, so its speed does not depend on frame rate.
	/// </summary>
	public void FixedUpdate () {
		GradientUpdate ();
	}

	/// <summary>
	/// Index of the letter whose fill flickers each frame, or -1 for none.
	/// </summary>
	int blinked;

	/// <summary>
	/// Camera jitter amplitude in degrees. Update lowers it by 2.5 per second down to 0.15, so a
	/// value of 2 settles in (2 - 0.15) / 2.5 ≈ 0.74 s.
	/// </summary>
	public float shakeMgt = 0f;
	Vector3 shakeV;

	int y;
	RaycastHit hit;

	[System.NonSerialized]
	public static int levelIndex;

	float xOffset, yOffset;
	Vector3 offset;

	float g_float;
	string persents;

	/// <summary>
	/// X position of the focused letter, or 0 when nothing is focused. It drives text size, camera
	/// pan, tilt and roll.
	/// </summary>
	float x;

	string newText;

	public void Update () {
		if (x == 0)
			text.characterSize = 0.02f;
		else 
			text.characterSize = 0.015f;

		text.lineSpacing = Mathf.Lerp (text.lineSpacing, 0.5f, Time.deltaTime * 7.5f);

		a_music.pitch = Mathf.Lerp (a_music.pitch, 1f, Time.deltaTime * 5);

		// When idle, the music volume follows the zoom. With ar = 1.2, no focus gives 1.1, which
		// an AudioSource caps at 1, and a focused letter gives 1.2 - 0.25 - 0.1 = 0.85.
		a_music.volume = !wait ? newFOV - 0.1f : 0.5f;

		c.orthographicSize = Mathf.Lerp (c.orthographicSize, newFOV, Time.deltaTime * 15);

		if (shakeMgt > 0.15f)
			shakeMgt -= Time.deltaTime * 2.5f;
		else
			shakeMgt = 0.15f;

		// Pitch follows |x|, yaw stays near 180 and roll is 10·x, each with its own random jitter
		// of ±shakeMgt.
		shakeV = new Vector3 (Mathf.Abs (x) + Random.Range (-shakeMgt, shakeMgt), 180 + Random.Range (-shakeMgt, shakeMgt), x * 10 + Random.Range (-shakeMgt, shakeMgt));
		t.eulerAngles = shakeV;

		text.transform.position = new Vector3 (x, text.transform.position.y, text.transform.position.z);

		// Pans the camera halfway toward the focused letter and eases its depth to 2, closing 5·dt
		// of the gap each frame.
		t.position = new Vector3 (Mathf.Lerp (t.position.x, x / 2, Time.deltaTime * 5), t.position.y, t.position.z);
		t.position = new Vector3 (t.position.x, t.position.y, Mathf.Lerp (t.position.z, 2, Time.deltaTime * 5));

 		// Integer Random.Range(0, 2) makes red and blue each 0 or 1, so the blinking letter
 		// flickers among black, red, blue and magenta. Blinking is paused while the text is a
 		// "new" or "and again" prompt, unless a level was chosen.
 		if ((newText != "^\nnew" && newText != "^\nand again") || off)
			if (blinked > -1)
				letters [blinked].GetComponent<Renderer> ().materials [0].color = new Color (Random.Range (0, 2), 0, Random.Range (0, 2));

		if (wait)
			TextGlitch ();

		if (!wait) {
			if (text.text != newText)
				text.text = newText;

			if (Input.touchCount > 0) {
				Touch touch = Input.GetTouch (0);
				if (touch.phase == TouchPhase.Began) {
					// Taps on UI elements are skipped, so side-menu buttons don't also select
					// letters.
					if (!EventSystem.current.IsPointerOverGameObject (touch.fingerId))
						if (Physics.Raycast (c.ScreenToWorldPoint (touch.position), -Vector3.forward, out hit, 10))
							StartCoroutine (SelectLevel ());
						else {
							StartCoroutine (Refresh ());
						}
				}
			} else 
				if (Input.GetButtonUp ("Fire1")) {	
					if (!EventSystem.current.IsPointerOverGameObject ()) {
						// Rays start at the touch point in world space and run up to 10 units
						// along -Z toward the letters.
						if (Physics.Raycast (c.ScreenToWorldPoint (Input.mousePosition), -Vector3.forward, out hit, 10))
							StartCoroutine (SelectLevel ());
						else if (x != 0) {
							StartCoroutine (Refresh ());
						}
					}
				}

		}
	}

	/// <summary>
	/// g_float grows by 20 per second and is rounded. Once it passes 0.1 the text becomes a random
	/// percentage and the counter resets.
	/// </summary>
	public void TextGlitch () {
		g_float += Time.deltaTime * 20;

		if (Mathf.RoundToInt (g_float) > 0.1f) {
			persents = "%" + Random.Range (0f, 100f);

			this.text.text = persents;

			g_float = 0;
		}
	}

	public void Main () {
		return;
	}
}
