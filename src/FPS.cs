using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// FPS readout averaged over updateInterval seconds of unscaled time.
/// </summary>
[Serializable]
public class FPS : MonoBehaviour
{
	public float updateInterval;
	
	private float accum;
	
	private int frames;
	
	private float timeleft;
	
	public Text text;
	
	public FPS()
	{
		updateInterval = 0.5f;
	}
	
	public virtual void Start()
	{
		timeleft = updateInterval;
	}
	
	public virtual void Update()
	{
		// Unscaled time counts real time, so slow motion does not stretch the interval and a
		// paused game (time scale zero) still updates the readout.
		timeleft -= Time.unscaledDeltaTime;
		// Each frame's rate in real time, before it is averaged.
		accum += 1 / Time.unscaledDeltaTime;
		frames++;
		if (!(timeleft > 0))
		{
			text.text = (accum / frames).ToString("f2");
			timeleft = updateInterval;
			accum = 0;
			frames = 0;
		}
	}
	
	public virtual void Main()
	{
	}
	
}
