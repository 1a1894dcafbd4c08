/*
 * Runs a level's clock, music, hint text and stage changes. Start reads the level index, then
 * either starts music and play through Go when a stored record above 1 exists, or runs the
 * tutorial until Go is called, for example by Escape in Update. While the car is alive, Update
 * advances lvlTimer outside the tutorial, formats it through Text, and calls Next at each new
 * 15-second stage or while slowDown is set. Next drops the time scale and music pitch, and Update
 * eases both back. The static fields and the CameraScript statics are shared with other scripts.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

[Serializable]
public class TimerScript : MonoBehaviour
{
    public GameObject UnityAnalytics_obj;
    /// <summary>
    /// Seconds of play in the current level, reset in Start and read by Next for unlocking and
    /// pitch.
    /// </summary>
    [NonSerialized] public static float lvlTimer;

	public string[] track_name;
	public AudioClip[] sounds;

	public Transform motor;
	Transform t;

	public LineRenderer line;
	public TextMesh tMesh;
	public TextMesh info_tm;
	public Transform info_t;
	/// <summary>
	/// Set while the time scale is at or below 0.75, so the shake on recovery fires once per
	/// slowdown.
	/// </summary>
	bool timeWarp;


	public LensFlare lens;
	public Transform lens_t;

	bool on;
	// Counts the hints started, so that only the latest one clears on.
	int hints;

	int fSize;

	bool openNewLevel;

	int index;
	float newRecord;

	int stageInt;

	/// <summary>
	/// Index of the last track played; being static, it outlives the scene, so Music avoids
	/// repeating it after a reload.
	/// </summary>
	[NonSerialized] public static int oldM;

	[NonSerialized] public static bool slowDown;

	int seconds;
	int hundredths;
	string h;
	string s;
	string text;

	Vector3 screenPos;

	public AudioSource a;
	public AudioSource a_tut;
	public AudioSource a_15;
	
	public BarrierScript barrier_Script;
	
	public Camera cam;
	public Transform cam_box;

	public float time;

	bool tutorial;

	public Text tut;

	public string[] creText;

	public GameObject enemy;
	public GameObject player;

	/// <summary>
	/// Stage number seen on the previous frame, used to detect a new 15-second stage.
	/// </summary>
	int times;

	public Transform explode;


	float blockedTimer;

	public string[] one;

	public string[] two;

	public string[] three;

	public string[] four;

	string[] temp;

	public Image fire_button;

    public Text music_text;
    public Image music_bar;


    public void Music()
    {
        int index = 0;

        index = UnityEngine.Random.Range(0, sounds.Length);

        // A repeat of the last track moves to the next one and wraps, e.g. with 3 clips and oldM
        // 2, a roll of 2 becomes 0.
        if (index == oldM)
        {

            if (index + 1 == sounds.Length)
            {
                index = 0;
            }
            else index += 1;
        }

        a.clip = sounds[index];

		// Track 1 always starts 15 seconds in.
		if (index == 1)
		{
			a.time = 15;
		}

        a.Play();

        music_text.text = track_name[index];

        oldM = index;
    }


    public void Music_Next()
    {
        int index;

        for (index = 0; index < sounds.Length; index++)
        {
            if (a.clip == sounds[index])
            {
                break;
            }
        }

        // A clip not found leaves index at sounds.Length, so it also wraps to 0.
        index += 1;

        if (index >= sounds.Length)
        {
            index = 0;
        }

        a.clip = sounds[index];

        if (index == 1)
        {
            a.time = 15;
        }
        else a.time = 0;

        // Update then eases the pitch back toward 1 or 0.5.
        a.pitch = 2;

        a.Play();

        music_text.text = track_name[index];

        oldM = index;
    }

    /// <summary>
    /// Only the latest hint clears the on flag when its wait ends, so an older one still waiting
    /// does not hide it early. Update does the fade-in while on is true.
    /// </summary>
    public IEnumerator Info_Tut(string new_text)
    {
        info_tm.text = new_text;

        float alpha = 0;

        Color new_color = info_tm.color;

        new_color.a = alpha;

        info_tm.color = new_color;

        on = true;

        int hint = ++hints;

        // WaitForSeconds runs on scaled time, so after Next sets the scale to 0.05 this wait lasts
        // longer in real time.
        yield return new WaitForSeconds(2.5f);

        if (hint == hints) on = false;

        yield break;
    }


    public void StopInfo()
    {
        StopCoroutine("Info_Tut");

        info_tm.text = string.Empty;

        float alpha = 0;

        Color new_color = info_tm.color;

        new_color.a = alpha;

        info_tm.color = new_color;

        on = false;

        // Also cancels any slowdown left from Next.
        Time.timeScale = 1;
    }

	void Start()
	{
		t = transform;

		index = TitleScript.levelIndex;

        UnityAnalytics_obj.SendMessage("Level_Unlocked", index);

        a.volume = 0;

		lvlTimer = 0;

		openNewLevel = false;

		times = 0;

        StopInfo();

        float newRecord = PlayerPrefs.GetFloat("NewRecord" + index);

				if (newRecord > 1)
				{
					Music();

					Go();
				}
		        else StartCoroutine(New_Tutorial());
	}

	public void Next()
	{
		slowDown = false;

		StopInfo();

		StartCoroutine(Info_Tut("speed up!"));

		cam.fieldOfView = 160;

		Vector3 boxPos = cam_box.position;
		boxPos.z = 2;
		cam_box.position = boxPos;

		// Update raises the scale back to 1, slowly at first because it adds the scaled deltaTime.
		Time.timeScale = 0.05f;


		// Unlocks the next level once per run, after 30 seconds, and only while the stored
		// progress is below both index + 1 and 7. Passing level 6 starts the credits.
		if (lvlTimer >= 30 && !openNewLevel)
		{
			openNewLevel = true;

			if (PlayerPrefs.GetInt("Progress Int") < index + 1 && PlayerPrefs.GetInt("Progress Int") < 7)
			{
				PlayerPrefs.SetInt("Progress Int", index + 1);

				if (index == 6)
				{
					StartCoroutine(New_Credits());
				}
			}
		}

		// Pitch rises by 0.1 per stage, e.g. lvlTimer 45 gives stage 3 and pitch 0.8.
		a_15.pitch = 0.5f + (0.1f * Mathf.FloorToInt(lvlTimer / 15));

		a_15.Play();

		a.pitch = 0.25f;

		CameraScript.tc = new Color(0 ,0.25f ,1);

		CameraScript.bc = Color.black;

        CameraScript.shakeMgt = 2.25f;
	}

	public IEnumerator New_Tutorial()
	{
		tutorial = true;

		CameraScript.on = false;

		yield return new WaitForSeconds(0.5f);
		StartCoroutine(Info_Tut("press here\nto fire!"));

		slowDown = true;
	}

	public IEnumerator New_Credits()
	{
		for (int i = 0; i < creText.Length; i++)
		{
			// Progress is set to 10 and upward as each credit line shows, 3 seconds apart.
			PlayerPrefs.SetInt(("Progress Int"), i+10);

			StopInfo();

			StartCoroutine(Info_Tut(creText[i]));

			yield return new WaitForSeconds(3);
		}
	}

	public void Go()
	{
		StopInfo();

		tut.gameObject.SetActive(false);

		Shake();

		tutorial = false;

		CameraScript.on = true;
		CameraScript.tc = Color.green;
		CameraScript.bc = Color.green / 2;

		// Random.Range on ints gives -2 to 1, and Mathf.Sign(0) is 1, so -2 and -1 give -90 and 0
		// and 1 give 90, each at even odds.
		CameraScript.zAngle = 90 * Mathf.Sign(UnityEngine.Random.Range(-2, 2));

		CameraScript.shakeMgt = 2;

		cam.fieldOfView = 160;

		Vector3 boxPos = cam_box.position;
		boxPos.z = 10;
		cam_box.position = boxPos;
	}

	public void Text()
	{
		// Whole seconds, then hundredths, each padded to two digits, e.g. 12.345 s shows as
		// "12:34".
		seconds = Mathf.FloorToInt(lvlTimer);
		hundredths = Mathf.FloorToInt(lvlTimer * 100) - seconds * 100;

		if (hundredths < 10) h = "0"; else h = null;
		if (seconds < 10) s = "0"; else s = null;

		text = s + seconds + ":" + h + hundredths;
	}

	public void Shake()
	{
		explode.position = motor.position;

		explode.SendMessage("Boom");

		CameraScript.shakeMgt = 2;

		CameraScript.bc = Color.blue;
	}

	void Update()
	{
        if (!CameraScript.on)
        {
            // Keeps x plus half the text width 16 short of 800, e.g. a width of 200 gives x = 684.
            float x = 800 - (music_text.rectTransform.sizeDelta.x / 2) - 16;

            Vector2 pos = music_text.rectTransform.anchoredPosition;
            pos.x = x;

            music_text.rectTransform.anchoredPosition = pos;

            music_bar.fillAmount = Mathf.Clamp01(a.time / a.clip.length);
        }

        {
            // Unscaled time keeps the hint fading during slowdowns, going from 0 to full in 0.2
            // seconds.
            float fadeIfOn = Mathf.MoveTowards(info_tm.color.a, !on ? 0 : 1, Time.unscaledDeltaTime * 5);

            Color c = info_tm.color;

            c.a = fadeIfOn;

            info_tm.color = c;

            float yPos = Mathf.Lerp(info_t.localPosition.y, !on ? 0 : -1.5f, Time.unscaledDeltaTime * 2.5f);

            Vector3 pos = info_t.localPosition;
            pos.y = yPos;

            info_t.localPosition = pos;
        }


        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (tutorial)
            {
                // Escape in the tutorial cancels its coroutines and starts play. Otherwise it
                // kills the living player.
                StopAllCoroutines();
                Go();
            }
            else if (!CarScript.dead) player.SendMessage("Death");
        }

        if (!CarScript.dead)
            {
				// Scaled time, so the clock also slows during a time warp.
				if (!tutorial)lvlTimer += Time.deltaTime;
				Text();

				if (MotorScript.blocked || CarScript.dead || !CameraScript.on)a.pitch = Mathf.Lerp(a.pitch, 0.5f, Time.unscaledDeltaTime * 5);
				else a.pitch = Mathf.Lerp(a.pitch, 1, Time.unscaledDeltaTime * 5);

				if (CameraScript.on)
				{
					if (!MotorScript.blocked)
					{
						if (blockedTimer != 0)blockedTimer = 0;

						tMesh.text = text;
					}
					else tMesh.text = "blocked"; 
				} else tMesh.text = string.Empty;


				// E.g. 14.9 seconds is stage 0 and 15.0 is stage 1. Stage 0 never triggers Next,
				// and slowDown triggers it every frame until Next clears it.
				stageInt = Mathf.FloorToInt(lvlTimer / 15);

				if ((stageInt != 0 && times != stageInt) || slowDown)
				{
					Next();
				}

				times = stageInt;

			line.SetPosition(0, t.position);
			line.SetPosition(1, lens_t.position);

			// The beam from this object to the flare shows only while the camera is off.
			line.SetWidth(10, !CameraScript.on ? 10 : 0);

			t.position = new Vector3(Mathf.Lerp( t.position.x,motor.position.x, Time.unscaledDeltaTime * 5), t.position.y, t.position.z);

			if (Time.timeScale <= 0.75f)
			    {
			        // Recovering past 0.75 adds shake and a blue flash once.
			        if (!timeWarp)
			        {
			            timeWarp = true;
			        }
			    }
			    else
			    {
			        if (timeWarp)
			        {
			            timeWarp = false;
			            CameraScript.shakeMgt += 1.5f;
			            CameraScript.bc = Color.blue;
			        }
			    }
        }
		else
		{
			if (times != 0)times = 0;

			tMesh.text = string.Empty;

			a.pitch = 0.5f;

			line.SetWidth(0, 0);
		}


		// E.g. at 60 fps and scale 0.05, deltaTime is about 0.0008, so the scale grows by about
		// 0.0017 in that frame.
		if (Time.timeScale < 1) Time.timeScale += Time.deltaTime * 2; else Time.timeScale = 1;



		a.volume = !CarScript.dead ? Mathf.Lerp(a.volume, 1, Time.deltaTime * 10) : 0.5f;


		// The flare is hidden while the camera is off, and otherwise brightens toward 0.75.
		lens.brightness = !CameraScript.on ? 0 : Mathf.Lerp(lens.brightness, 0.75f, Time.deltaTime);

        if (Time.frameCount % 30 == 0)
        {
            System.GC.Collect();
        }
	}
}
