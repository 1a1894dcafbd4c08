/*
 * Caps the frame rate, then either plays an intro or, like BridgeScript, forwards to S01 or Title.
 * Intro sets the camera background, fades two logo sprites in and out in turn, then on a first
 * play shows each entry of texts and stores AD_int as 9, otherwise stores 4, and finally
 * broadcasts Sign_In. Image_Blink and Text_Blink share one pattern: fade alpha up to 1, hold, fade
 * to 0, one step per frame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class BridgeScriptNew : MonoBehaviour
{
	[NonSerialized]
	public static bool once;

	private int index;

	public Camera c;

	public Image img;

	public Text txt;

	public Sprite fenvalia_logo;

	public Color fenvalia_color;

	public Sprite jalrilia_logo;

	public string[] texts;

	public virtual void Start()
	{
		// With vsync off, targetFrameRate governs the frame rate.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 60;
		// once is static and outlives scene loads, so the intro plays on the first visit only, and
		// only when no level is selected.
		if (!once && TitleScript.levelIndex <= 0)
		{
			once = true;
			index = -1;
			StartCoroutine_Auto(Intro());
		}
		else
		{
			index = TitleScript.levelIndex;
			if (index != -1)
			{
				Application.LoadLevelAsync("S01");
			}
			else
			{
				Application.LoadLevelAsync("Title");
			}
		}
	}

	public virtual IEnumerator Intro()
	{
		c.backgroundColor = fenvalia_color;
		yield return StartCoroutine_Auto(Image_Blink(fenvalia_logo));
		c.backgroundColor = Color.black;
		yield return StartCoroutine_Auto(Image_Blink(jalrilia_logo));
		// GetFloat returns 0 for a missing key, so an absent NewRecord0 also takes this branch.
		if (PlayerPrefs.GetFloat("NewRecord0") == 0)
		{
			PlayerPrefs.SetInt("AD_int", 9);
			if (texts.Length > 0)
			{
				int i = 0;
				while (i < texts.Length)
				{
					yield return StartCoroutine_Auto(Text_Blink(texts[i]));
					i++;
				}
			}
		}
		else
		{
			PlayerPrefs.SetInt("AD_int", 4);
		}
		BroadcastMessage("Sign_In");
	}

	public virtual IEnumerator Image_Blink(Sprite new_sprite)
	{
		img.sprite = new_sprite;
		// At 2.5 alpha per second a fade from 0 takes 0.4 s; MoveTowards lands exactly on the
		// target, so the inequality loop ends.
		while (img.color.a != 1f)
		{
			float a = Mathf.MoveTowards(img.color.a, 1f, Time.deltaTime * 2.5f);
			Color b = img.color;
			b.a = a;
			img.color = b;
			yield return null;
		}
		yield return new WaitForSeconds(1.5f);
		while (img.color.a != 0f)
		{
			float y = Mathf.MoveTowards(img.color.a, 0f, Time.deltaTime * 2.5f);
			Color z = img.color;
			z.a = y;
			img.color = z;
			yield return null;
		}
	}

	public virtual IEnumerator Text_Blink(string new_text)
	{
		txt.text = new_text;
		while (txt.color.a != 1f)
		{
			float a = Mathf.MoveTowards(txt.color.a, 1f, Time.deltaTime * 2.5f);
			Color b = txt.color;
			b.a = a;
			txt.color = b;
			yield return null;
		}
		// Text holds 2.5 s, images 1.5 s.
		yield return new WaitForSeconds(2.5f);
		while (txt.color.a != 0f)
		{
			float y = Mathf.MoveTowards(txt.color.a, 0f, Time.deltaTime * 2.5f);
			Color z = txt.color;
			z.a = y;
			txt.color = z;
			yield return null;
		}
	}

	public virtual IEnumerator Logo_End()
	{
		AsyncOperation async = Application.LoadLevelAsync("Title");
		yield return async;
	}

	public virtual void Main()
	{
	}
}
