/*
 * On the first load in a run, flips the logo letters face-up one by one, plays a particle system,
 * flips them back and broadcasts Sign_In. On later loads it goes straight to S01 when a level
 * index is set, or to Title when it is -1. Logo_End loads Title asynchronously.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class BridgeScript : MonoBehaviour
{
	private int index;

	[NonSerialized]
	public static bool once;

	public GameObject[] letters;

	private int i;

	public Transform p;

	public virtual IEnumerator Logo()
	{
		i = 0;
		while (i < letters.Length)
		{
			letters[i].transform.eulerAngles = Vector3.zero;
			yield return new WaitForSeconds(0.02f);
			i++;
		}
		p.GetComponent<ParticleSystem>().Play();
		yield return new WaitForSeconds(2f);
		i = 0;
		while (i < letters.Length)
		{
			// 180 degrees on X turns each letter over again, staggered 0.04 s apart.
			letters[i].transform.eulerAngles = new Vector3(180f, 0f, 0f);
			yield return new WaitForSeconds(0.04f);
			i++;
		}
		yield return new WaitForSeconds(0.25f);
		BroadcastMessage("Sign_In");
	}

	public virtual IEnumerator Logo_End()
	{
		AsyncOperation async = Application.LoadLevelAsync("Title");
		yield return async;
	}

	public virtual void Start()
	{
		// once is static and survives scene loads, so the logo plays once per run. Later visits go
		// straight on.
		if (!BridgeScript.once)
		{
			index = -1;
			BridgeScript.once = true;
			StartCoroutine_Auto(Logo());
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

	public virtual void Main()
	{
	}
}
