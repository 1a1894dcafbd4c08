using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class Crashed : MonoBehaviour
{
	public Transform[] letters; // Transform de chaque avatar de lettres
	public Renderer[] rend; // Renderer des cubes
	public TextMesh textMesh; // TextMesh qui va contenir le texte des ecriture des scores...
	public Transform textMesh_t;
	public Transform t; // Transform Caméra
	public Camera c; // Camera : Normal
	public AudioSource a; // AudioSource qui joue les sounds[] effects (button, crcrr, plefff, ...)
	public AudioSource a_sparks;
	public AudioSource music; // AudioSource qui joue la bgMusic
	private float s_height;
	private float ar; // Aspect Ratio

	public UnityEngine.UI.Button noads_button;

	public AudioClip[] sounds; // Taballe de sons d'effets 0+1(rand).wav crr / 2.wav, ~(Button).wav, plef.wav = 4 sounds
	public bool music_ui;
	public CanvasGroup music_cg;
	private float old_time; // Record precedent
	private float new_time;
	public int selected; // Level selectionne en indice sur les lettres
	private int current; // Level en cours
	private bool newRec; // Nouveau record ?
	public TimerScript ts; // TimerScript de la boite du timer afin qu'elle *count*
	private int i; // indice i
	private Vector3 shakeV; // Vector3 permettant de shake les rotations des letters
	private float shakeMgt; // shake magnitude
	private int y;
	public Transform sparks; // Particule de sparks
	string recordName;
	public Color redColor; // Couleur du crado
	int blinked; // La lettre qui clignote...
	RaycastHit hit; // Infos du hit
	private bool wait;
	private bool off;
	private Vector3 offset;
	private float xOffset;
	private float yOffset;
	private bool with_intro;
	public Transform timer;

	private float x;
	private float newFOV;
	string newText;
	int newZ;
	public float zRandom;
	private float g_float;
	public Transform t_ac;

	public CanvasGroup cg; // CanvasGroup des boutons top
	public CanvasGroup cg_side;
	public TextMesh tm;
	public ParticleSystem ps;
	public UnityEngine.UI.Image[] top_icons; // Image blanc>noire suivant s'il est jouable pas jouable + interactable = false
	public UnityEngine.UI.Text[] top_labels; // Pas blanc>noire suivant s'il est jouable pas jouable + interactable = false
	public int top_alpha;
	public int side_alpha;
	public float rect_x;

	public void Start()
	{
		s_height = Screen.height;
		current = TitleScript.levelIndex;
		Refresh_Top_Menu();
	}

	public void NO_ADS()
	{
		// Desactive les AD
		PlayerPrefs.SetInt("AD_int", -99);

		// Met a jour les boutons en fonction de l'etat de l'AD
		Refresh_Top_Menu();
	}

	public void Music()
	{
		// The first tap only reveals the music panel and renames the label. Later taps change the
		// track and fade the panel in again.
		if (!music_ui)
		{
			top_labels[3].text = "next";
			music_ui = true;
			StartCoroutine(Music_Alpha());
		}
		else
		{
			ts.Music_Next();
			music_cg.alpha = 0;
			StartCoroutine(Music_Alpha());
		}
	}

	public IEnumerator Music_Alpha()
	{
		// MoveTowards lands exactly on 1, so the loop ends.
		while (music_cg.alpha != 1)
		{
			music_cg.alpha = Mathf.MoveTowards(music_cg.alpha, 1, Time.deltaTime * 5);
			yield return null;
		}
	}

	// Met à jour les infos du menu suivant s'il peut etre jouable ou non.
	public void Refresh_Top_Menu() // Actualisation du top menu + think
	{
		var count = PlayerPrefs.GetInt("AD_int");

		// Intro
		if (current > 3)
		{
			// Dims the intro entry for levels above 3, matching the current < 4 guard in Intro.
			top_icons[1].color = Color.gray / 2;
			top_labels[1].color = Color.gray / 2;
		}
		else
		{
			top_icons[1].color = Color.gray;
			top_labels[1].color = Color.gray;
		}

		// A dimmed ads entry shows that ads are already off.
		if (count != -99)
		{
			top_icons[2].color = Color.gray;
			top_labels[2].color = Color.gray;
		}
		else
		{
			top_icons[2].color = Color.gray / 2;
			top_labels[2].color = Color.gray / 2;
		}
	}

	public void PlaySound(int index)
	{
		a.clip = sounds[index];
		// Random volume and pitch keep repeated effects from sounding identical.
		a.volume = UnityEngine.Random.Range(0.75f, 1);
		a.pitch = UnityEngine.Random.Range(0.85f, 1);
		a.Play();
	}

	public void Leaderboard()
	{
		BroadcastMessage("Show_Leaderboard", selected);
	}

	public void OnEnable()
	{
		t = this.transform;
		c = this.GetComponent<Camera>();

		// Corrige le ratio pour les écrans larges (tablettes)
		ar = 1.2f - Mathf.Clamp01((Screen.width * 1f / Screen.height) - 1.3f) / 2;

		// Recupere le level en cours
		current = TitleScript.levelIndex;

		// Le record est en cours + stockage meilleur temps.
		recordName = "NewRecord" + current;
		old_time = PlayerPrefs.GetFloat(recordName);
		new_time = TimerScript.lvlTimer;
		// A run is saved whenever the stored time is not greater, so a tie overwrites it. A
		// missing key reads as 0, so the first run of a level always stores. Higher times are
		// better.
		if (!(old_time > new_time)) PlayerPrefs.SetFloat(recordName, new_time);
		BroadcastMessage("Check_All");

		// Init
		blinked = -1;
		PlaySound(0);
		zRandom = UnityEngine.Random.Range(-5f, 5f);

		// Transparance et rotation X 180
		for (i = 0; i < letters.Length; i++)
		{
			letters[i].eulerAngles = new Vector3(0, 180, 0);

			var colorBlc = rend[i].materials[1].color;
			colorBlc.a = 1;
			rend[i].materials[1].color = colorBlc;

			var colorBlc2 = rend[i].materials[0].color;
			colorBlc2.a = 1;
			rend[i].materials[0].color = colorBlc2;
		}
		Crash();
	}

	public void OnDisable()
	{
		// Resetting the size lets the next OnEnable zoom out from 0.1 again.
		c.orthographicSize = 0.1f;
		StopAllCoroutines();
	}

	// Fonction primordiale de Crashed.cs permettant la derniere coroutine, Refresh().

	public void Crash()
	{
		// wait blocks input and Escape until Refresh finishes.
		wait = true;

		// MUSIC_UI
		top_labels[3].text = "music";
		music_ui = false;
		music_cg.alpha = 0;

		// Nouveau record ?
		newRec = false;

		// Affiche les scores en [RAM] sous forme de texte
		PlayerScore();

		// Init timeScale
		Time.timeScale = 1;

		// Init FOV
		newFOV = 0.1f;

		// Init alpha
		var colorBlcT = textMesh.color;
		colorBlcT.a = 1;
		textMesh.color = colorBlcT;

		// Init Caméra
		c.orthographicSize = 0.1f;
		// Init "Niveaux" debloqués
		TitleScript.progressInt = PlayerPrefs.GetInt("Progress Int");
		shakeMgt = 1.5f; // Initie le shake magnitude

		// newRec was just set false, so every letter starts white here.
		i = 0; while (i < letters.Length) { rend[i].materials[1].color = Color.clear; rend[i].materials[0].color = newRec == true ? Color.green : Color.white; i++; } // Init colors

		// Cubes en cloud to letters en fonction du progressInt
		i = 0; while (i < letters.Length) { PlaySound(UnityEngine.Random.Range(0, 2)); xOffset = UnityEngine.Random.Range(-5, 5); yOffset = UnityEngine.Random.Range(-5, 5); offset = new Vector3(xOffset, yOffset, 0); letters[i].eulerAngles = new Vector3(0, 180, 0) + offset; Vector3 temp = letters[i].localPosition; temp.y = UnityEngine.Random.Range(0.5f, 0.55f); letters[i].localPosition = temp; i++; }

		// UI off
		off = false;

		// Diffère le shake en cloud to letters
		StartCoroutine(Refresh());
	}

	public IEnumerator Refresh()
	{
		wait = true;
		Side_Menu(false);

		textMesh.text = string.Empty;
		// The camera zooms back out to the resting size.
		newFOV = ar;
		newRec = false;
		PlayerScore();

		a_sparks.pitch = UnityEngine.Random.Range(0.75f, 1.25f);
		a_sparks.Play();
		sparks.GetComponent<ParticleSystem>().Play();

		x = 0;
		shakeMgt = UnityEngine.Random.Range(0.75f, 1.25f);

		// Off random colors... le crado ... the best ... for the menu!!!
		float randColor = UnityEngine.Random.Range(0.25f, 0.75f);
		CameraScript.bc = new Color(randColor, randColor, randColor);
		zRandom = UnityEngine.Random.Range(-5f, 5f);

		// Brrrrrr, brrrr, brrrrrrrrr, R.Everyday for the play...
		i = 0; while (i < letters.Length)
		{
			PlaySound(UnityEngine.Random.Range(0, 2));

			// The int Random.Range(-1, 1) yields -1 or 0, and Sign(0) is 1, so each axis tilts by
			// ±10 to 19 degrees.
			xOffset = Mathf.Sign(UnityEngine.Random.Range(-1, 1)) * UnityEngine.Random.Range(10, 20);
			yOffset = Mathf.Sign(UnityEngine.Random.Range(-1, 1)) * UnityEngine.Random.Range(10, 20);
			offset = new Vector3(xOffset, yOffset, 0);
			rend[i].materials[1].color = Color.white;
			if (newRec == true) rend[i].materials[0].color = Color.green; else letters[i].eulerAngles = new Vector3(0, 180, 0);
			Vector3 temp = letters[i].localPosition; temp.y = UnityEngine.Random.Range(0.5f, 0.55f); letters[i].localPosition = temp;
			// Reveals one letter every 0.05 s, so the menu only takes input after the last letter.
			yield return new WaitForSeconds(0.05f);
			letters[i].eulerAngles = new Vector3(0, 180, 0) + offset;
			rend[i].materials[1].color = Color.white;

			// Progress
			if (i <= TitleScript.progressInt)
			{
				var best = PlayerPrefs.GetFloat("NewRecord" + i);

				// Debloque les niveaux > 30s, ne s'enregistre en PlayerPrefs que si nouveau niveau débloqué.
				if (best > 30 && PlayerPrefs.GetInt("Progress Int") < i + 1)
				{
					PlayerPrefs.SetInt("Progress Int", i + 1);
					TitleScript.progressInt = i + 1;
				}

				if (best >= 60) rend[i].materials[0].color = Color.yellow;
				else
				{
					if (best != 0)
					{
						rend[i].materials[0].color = Color.cyan;
					}
					else
					{
						// Il est donc déblocable
						rend[i].materials[0].color = Color.cyan;
						// An open level with no time that is not the current one becomes the
						// blinking letter. Only the last such letter in the loop is kept.
						if (i != TitleScript.levelIndex) blinked = i; // Si pas déjà joué...
					}
				}
			}
			else
			{
				rend[i].materials[0].color = Color.black;
			}
			i++;
		}
		wait = false;
	}

	// Affiche le record du level en cours
	public void PlayerScore()
	{
		// sec is the whole seconds and hund the hundredths, each padded to two digits. For
		// example 7.05 gives sec 7, hund 5, shown as "07:05".
		var sec = Mathf.Floor(old_time);
		var hund = Mathf.Floor(old_time * 100) - (sec * 100); string diz_hund = null; if (hund >= 10) diz_hund = ""; else diz_hund = "0"; string diz_sec = null; if (sec >= 10) diz_sec = ""; else diz_sec = "0";
		var new_sec = Mathf.Floor(new_time);
		var new_hund = Mathf.Floor(new_time * 100) - (new_sec * 100); string new_diz_hund = null; if (new_hund >= 10) new_diz_hund = ""; else new_diz_hund = "0"; string new_diz_sec = null; if (new_sec >= 10) new_diz_sec = ""; else new_diz_sec = "0";

		// Premier niveau non fini si pas 7.50sc
		if (TitleScript.levelIndex == 0 && new_time < 7.5f)
		{
			newText = "tap on black";
		}
		else
		{
			// Nouveau record
			if (!(old_time > new_time))
			{
				newText = "new record " + new_diz_sec + new_sec + ":" + new_diz_hund + new_hund;
				newRec = true;
			}
			// Ancien record
			else
			{
				newText = "time " + new_diz_sec + new_sec + ":" + new_diz_hund + new_hund + "<color=cyan>/" + diz_sec + sec + ":" + diz_hund + hund + "</color>"; // Nouvelle m/s
			}
		}
	}

	// Fonction GROSSE appelé lorsque l'on clique sur une des lettres
	public void SelectLevel()
	{
		wait = true;

		// Initialisation compteur de secondes avant affichage du leaderboard
		textMesh.text = string.Empty;
		textMesh.lineSpacing = 0;
		CameraScript.tc = Color.gray;
		shakeMgt += UnityEngine.Random.Range(0, 0.25f);

		Transform hit_obj = hit.transform;
		// Green marks the letter already selected, so a second tap on it plays. Another level
		// quits to that level, and the current level goes through AD and replays.
		if (hit_obj.GetComponent<Renderer>().materials[0].color == Color.green)
		{
			PlaySound(1);
			for (y = 0; y < letters.Length; y++)
			{
				if (hit_obj == letters[y])
				{
					if (y != current)
					{
						TitleScript.levelIndex = y;
						UnityEngine.Camera.main.SendMessage("Ending");
						StartCoroutine(Quit());
					}
					else
					{
						AD();
					}
					return;
				}
			}
		}

		// Gray marks a selected locked letter. Tapping it again only replays the reveal.
		if (hit_obj.GetComponent<Renderer>().materials[0].color == Color.gray)
		{
			StartCoroutine(Refresh());
		}
		else
		{
			// Sinon (On a cliqué en dehors d'une lettre <=> reset)
			for (y = 0; y < letters.Length; y++)
			{
				// Only the previous selection, green or gray, gets its normal colour back before
				// the new one is marked.
				if (rend[y].materials[0].color == Color.green || rend[y].materials[0].color == Color.gray)
				{
					xOffset = Mathf.Sign(UnityEngine.Random.Range(-1, 1)) * UnityEngine.Random.Range(10, 20);
					yOffset = Mathf.Sign(UnityEngine.Random.Range(-1, 1)) * UnityEngine.Random.Range(10, 20);
					offset = new Vector3(xOffset, yOffset, 0);
					letters[y].localEulerAngles = new Vector3(0, 180, 0) + offset;
					rend[y].materials[1].color = Color.white;

					if (y <= TitleScript.progressInt)
					{
						var best = PlayerPrefs.GetFloat("NewRecord" + y);
						if (best >= 60) rend[y].materials[0].color = Color.yellow;
						else
						{
							if (best != 0)
							{
								rend[y].materials[0].color = Color.cyan;
							}
							else
							{
								// Il est donc déblocable
								rend[y].materials[0].color = Color.cyan;
								if (y != TitleScript.levelIndex) blinked = y; // Si pas déjà joué...
							}
						}
					}
					else
					{
						rend[y].materials[0].color = Color.black;
					}
				}

				if (hit_obj == letters[y])
				{
					PlaySound(2);
					Side_Menu(true);
					// Change la lettre en cours de selection
					letters[y].eulerAngles = new Vector3(10, 180, 0);
					rend[y].materials[1].color = Color.white;
					// Camera en avant et orthos
					x = letters[y].position.x;
					// Zooms in past the resting size ar while the camera slides towards the
					// letter's x in Update.
					newFOV = ar - 0.2f;

					// Blink si locked
					if (y <= TitleScript.progressInt)
					{
						selected = y;
						rend[y].materials[0].color = Color.green;
						var recordName = "NewRecord" + y; // Se caler sur le nouveau record plutôt que le leaderboard.
						var best = PlayerPrefs.GetFloat(recordName);
						// A missing record reads as 0, which shows "new".
						if (best > 0)
						{
							if (y == current) newText = "^\ncurrent";
							else
							{
								var sec = Mathf.Floor(best);
								var hund = Mathf.Floor(best * 100) - (sec * 100); string diz_hund = null; if (hund >= 10) diz_hund = ""; else diz_hund = "0"; string diz_sec = null; if (sec >= 10) diz_sec = ""; else diz_sec = "0";
								newText = "^\nbest " + diz_sec + sec + ":" + diz_hund + hund;
							}
						}
						// Sinon
						else newText = "^\nnew";
					}
					else
					{
						rend[y].materials[0].color = Color.gray;
						newText = "^\nlocked";
					}
				}
			}
			wait = false;
		}
	}

	// Function AD
	// Quelques parties puis lance une pub.
	public void AD()
	{
		int count;
		count = PlayerPrefs.GetInt("AD_int");

		// -99 is the ads-off value that NO_ADS writes. Otherwise the counter counts replays down,
		// and at 0 an ad is shown and the counter goes back to 5. A missing key reads 0, so the
		// first replay shows an ad.
		if (count != -99)
		{
			if (count > 0)
			{
				count--;
				StartCoroutine(Restart(with_intro));
			}
			else
			{
				count = 5; // Reinit
				Debug.Log("It's showtime!");
				music.Pause();
				BroadcastMessage("Show_AD");
				// This branch starts no Restart, so the menu takes input again while the ad is
				// shown.
				wait = false;
			}
			PlayerPrefs.SetInt("AD_int", count);
		}
		else
		{
			StartCoroutine(Restart(with_intro));
		}
	}

	public IEnumerator Restart(bool intro)
	{
		wait = true;

		Menu_Off();
		// Quitte le titleScreen
		if (!music.isPlaying) music.Play();
		i = 0;
		while (i < letters.Length)
		{
			PlaySound(UnityEngine.Random.Range(0, 2));
			rend[i].materials[1].color = Color.white;
			rend[i].materials[0].color = Color.white;
			yield return new WaitForSeconds(0.025f);
			rend[i].materials[1].color = Color.clear;
			letters[i].eulerAngles = new Vector3(0, 180, 0);
			i++;
		}

		// Restart la coroutine Timer (Spawn ?)
		if (intro == false)
		{
			yield return new WaitForSeconds(0.025f);
			ps.Emit(5);
			yield return new WaitForSeconds(0.05f);
			CameraScript.player.SendMessage("Restart");

			// Relance le script destiné a lancer le jeu (comme titleScreen Sread#1).
			ts.Go();
		}

		// Attend que les lettres se reset (<0.1f)
		else
		{
			yield return new WaitForSeconds(0.1f);
			timer.SendMessage("New_Tutorial");
			CameraScript.player.SendMessage("Restart");
		}

		// Clears the flag so the next plain replay skips the intro.
		with_intro = false;

		// disac
		gameObject.SetActive(false);
	}

	public IEnumerator Quit()
	{
		wait = true;

		Menu_Off();
		// Couppe la musique
		music.Pause();
		i = 0;
		while (i < letters.Length)
		{
			PlaySound(UnityEngine.Random.Range(0, 2));
			rend[i].materials[1].color = Color.white;
			rend[i].materials[0].color = Color.white;
			yield return new WaitForSeconds(0.025f);
			rend[i].materials[1].color = Color.clear;
			letters[i].eulerAngles = new Vector3(0, 180, 0);
			i++;
		}

		// Désactive la Caméra/le GUI lorsque le menu a fini de se cloturer
		gameObject.SetActive(false);
	}

	public void Intro()
	{
		//                 Any 0, 1, 2 ou 3
		if (!wait && current < 4)
		{
			with_intro = true;
			AD(); // Qd AD termines, on relance le niveau en cours avec l'intro.
		}
	}

	// Lancement du tutoriel..
	public IEnumerator Tutorial()
	{
		wait = true;

		Menu_Off();

		i = 0;
		while (i < letters.Length)
		{
			PlaySound(UnityEngine.Random.Range(0, 2));
			rend[i].materials[1].color = Color.white;
			rend[i].materials[0].color = Color.white;
			yield return new WaitForSeconds(0.025f);
			rend[i].materials[1].color = Color.clear;
			letters[i].eulerAngles = new Vector3(0, 180, 0);
			i++;
		}

		// Attend que les lettres se reset (<0.1f)
		yield return new WaitForSeconds(0.1f);
		timer.SendMessage("New_Tutorial");
		CameraScript.player.SendMessage("Restart");

		// disac
		gameObject.SetActive(false);
	}

	public void Update()
	{
		// Menu_Off sets off, so the side and top menu fades stop fighting the hide.
		if (off == false) Side_Menu_Update();

		// Size up l'écriture du highscore
		if (x == 0) textMesh.characterSize = 0.02f;
		else textMesh.characterSize = 0.015f;

		// Shake en cours avec position x des lettres (applique cont)
		shakeV = new Vector3(UnityEngine.Random.Range(-shakeMgt, shakeMgt), 180 + UnityEngine.Random.Range(-shakeMgt, shakeMgt), zRandom + x * 10 + UnityEngine.Random.Range(-shakeMgt, shakeMgt)); // shakeMgt requis pour crado

		// Caméra permettant de cadrer un frustum sur la lettre cliquée
		c.orthographicSize = Mathf.Lerp(c.orthographicSize, newFOV, Time.deltaTime * 15);

		// Slide LR
		Vector3 temp = t.position; temp.x = Mathf.Lerp(t.position.x, x / 2.5f, Time.deltaTime * 5); t.position = temp;
		t.eulerAngles = shakeV;

		// Decays the shake to a constant minimum jitter of 0.035 and never to zero.
		if (shakeMgt > 0.035f) shakeMgt -= Time.deltaTime * 2.5f;
		else shakeMgt = 0.035f;

		Vector3 temp3 = textMesh_t.position; temp3.x = x; textMesh_t.position = temp3;
		textMesh.lineSpacing = Mathf.Lerp(textMesh.lineSpacing, 0.5f, Time.deltaTime * 7.5f);
		if (wait == false)
		{
			// ECHAP -> Quit + legacy transition
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				TitleScript.levelIndex = -1;
				UnityEngine.Camera.main.SendMessage("Ending");
				StartCoroutine(Quit());
			}

			// Each frame the red and blue channels are 0 or 1 at random, so the letter flickers.
			// This pauses while "new" is the shown text.
			if (newText != "^\nnew" && blinked > -1) letters[blinked].GetComponent<Renderer>().materials[0].color = new Color(UnityEngine.Random.Range(0, 2), 0, UnityEngine.Random.Range(0, 2));
			textMesh.text = newText;

			if (Input.touchCount > 0)
			{
				var touch = Input.GetTouch(0);

				if (touch.phase == TouchPhase.Began)
				{
					// Taps on the top 10% of the screen or on UI are left to the buttons.
					if (touch.position.y < s_height * 0.9f && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId))
					{
						if (Physics.Raycast(c.ScreenToWorldPoint(Input.GetTouch(0).position), -Vector3.forward, out hit, 10f)) SelectLevel();
						// Sinon (On a cliqué en dehors d'une lettre <=> reset)
						else
						{
							// An empty tap replays when nothing is focused and otherwise drops the
							// focus.
							if (x == 0) AD(); else StartCoroutine(Refresh());
						}
					}
				}
			}
			else if (Input.GetMouseButtonDown(0))
			{
				if (Input.mousePosition.y < s_height * 0.9f && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
				{
					if (Physics.Raycast(c.ScreenToWorldPoint(Input.mousePosition), -Vector3.forward, out hit, 10f)) SelectLevel();
					// Sinon (On a cliqué en dehors d'une lettre <=> reset)
					else
					{
						if (x == 0) AD(); else StartCoroutine(Refresh());
					}
				}
			}
		}
		else // Attendre la fin d'action...
		{
			TextGlitch(); // Glitch
		}
	}

	// Once the selected level, it glitches
	public void TextGlitch()
	{
		g_float += Time.deltaTime * 20;

		// RoundToInt gives at least 1 once g_float passes about 0.5, so the text scrambles roughly
		// every 1/40 s while waiting.
		if (Mathf.RoundToInt(g_float) >= 0.5f)
		{
			string text = "%" + UnityEngine.Random.Range(0f, 100f).ToString();
			textMesh.text = text;
			g_float = 0;
		}
	}

	public void Main_Menu()
	{
		TitleScript.levelIndex = -1;
		UnityEngine.Camera.main.SendMessage("Ending");
		StartCoroutine(Quit());
	}

	public void Side_Menu(bool side)
	{
		if (side) BroadcastMessage("Update_Icons");
		// Shifts the camera viewport 0.1 left to make room for the side menu, and swaps which
		// canvas group takes input.
		rect_x = (!side) ? 0 : -0.1f; // CAMERA side
		top_alpha = (side) ? 0 : 1; // TOP alpha
		side_alpha = (!side) ? 0 : 1; // SIDE alpha
		cg.interactable = !side; // TOP INACTIVE
		cg.blocksRaycasts = !side;
		cg_side.interactable = side; // SIDE INACTIVE
		cg_side.blocksRaycasts = side;
	}

	public void Side_Menu_Update()
	{
		// The viewport moves at most 1 unit per second, so the 0.1 shift takes about 0.1 s.
		Rect temp = c.rect; temp.x = Mathf.MoveTowards(c.rect.x, rect_x, Time.deltaTime); c.rect = temp;
		cg.alpha = Mathf.MoveTowards(cg.alpha, top_alpha, Time.deltaTime * 5); // CGC MENU SIDE
		cg_side.alpha = Mathf.MoveTowards(cg_side.alpha, side_alpha, Time.deltaTime * 5);
	}

	public void Menu_Off()
	{
		off = true;
		cg.alpha = 0.0f;
		cg_side.alpha = 0.0f;
		cg.interactable = false;
		cg.blocksRaycasts = false;
		cg_side.interactable = false;
		cg_side.blocksRaycasts = false;
		// Puts the viewport back to its full position at once.
		Rect temp = c.rect; temp.x = 0; c.rect = temp; // Reset
		var colorBlcT = textMesh.color;
		colorBlcT.a = 0;
		textMesh.color = colorBlcT;
		shakeMgt = UnityEngine.Random.Range(0.5f, 0.75f); // On shake pour la lettre selected
	}

	public IEnumerator Top_Menu(bool side)
	{
		wait = true; // Timer pause

		float new_x;
		int top_a;
		int side_a;

		// Reverse Top Menu
		if (!side)
		{
			Debug.Log("SIDE");
			new_x = 0; top_a = 1; side_a = 0;
			cg.interactable = true; cg.blocksRaycasts = true; // TOP ACTIVE
			cg_side.interactable = false; cg_side.blocksRaycasts = false; // SIDE INACTIVE
		}
		else
		{
			Debug.Log("TOP");
			BroadcastMessage("Update_Icons");
			new_x = -0.1f; top_a = 0; side_a = 1;
			cg.interactable = false; cg.blocksRaycasts = false; // TOP INACTIVE
			cg_side.interactable = true; cg_side.blocksRaycasts = true; // SIDE ACTIVE
		}

		// Rotate Camera
		if (side)
		{
			// MoveTowards reaches new_x exactly, so these loops end. The top menu hides first
			// going to the side, and the side menu hides first coming back.
			cg.alpha = top_a; while (c.rect.x != new_x)
			{
				Rect temp = c.rect; temp.x = Mathf.MoveTowards(c.rect.x, new_x, Time.deltaTime); c.rect = temp;
				yield return null;
			}
			while (cg_side.alpha != side_a)
			{
				cg_side.alpha = Mathf.MoveTowards(cg_side.alpha, side_a, Time.deltaTime * 7.5f);
				yield return null;
			}
		}
		else
		{
			cg_side.alpha = side_a; while (c.rect.x != new_x)
			{
				Rect temp = c.rect; temp.x = Mathf.MoveTowards(c.rect.x, new_x, Time.deltaTime); c.rect = temp;
				yield return null;
			}
			while (cg.alpha != top_a)
			{
				cg.alpha = Mathf.MoveTowards(cg.alpha, top_a, Time.deltaTime * 7.5f);
				yield return null;
			}
		}

		wait = false;
	}
}
