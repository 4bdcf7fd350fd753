/*
 * Times one round against the real-time clock: Start records the start, Update is polled to
 * refresh elapsed time and end the round, and Reset prepares for the next round.
 */
using UnityEngine;

public class Round
{
	private bool started = false;
	public bool Started{get{return started;}}
	
	private bool complete = false;
	public bool Complete{get{return complete;}}
	
	private float startTime;
	
	private int duration = Constants.ROUND_TIME;
	public int Duration{get{return duration;} set{duration = value;}}
	
	private float elapsed;
	public float Elapsed{get{return elapsed;}}
	
	private int seconds;
	private int minutes;
	public string ElapsedFormatted
	{
		get
		{
			if (complete)
			{
				return string.Empty;
			}
			
			// Shows remaining time: duration 120 and elapsed 75.4 give 45 seconds, formatted as 0
			// minutes 45.
			seconds = duration - Mathf.FloorToInt(elapsed);
			minutes = Mathf.FloorToInt(seconds / 60f);
			seconds = seconds - (minutes*60);
			return FormatString.FormatRoundTime(minutes, seconds);
		}
	}
	
	public void Start()
	{
		if (Constants.VERSION_TYPE == Constants.VersionType.PAID)
		{
			duration = Constants.ROUND_TIME_PREMIUM;
		}
		startTime = Time.realtimeSinceStartup;
		started = true;
	}
	
	public void Update()
	{
		elapsed = (started) ? Time.realtimeSinceStartup - startTime : 0;
		
		// Ending only past duration plus one second keeps 0:00 on screen for about a second before
		// elapsed is clamped.
		if (elapsed > duration + 1)
		{
			elapsed = duration;
			End();
		}
	}
	
	public void End()
	{
		started = false;
		complete = true;
	}
	
	public void Reset()
	{
		complete = false;
		duration = Constants.ROUND_TIME;
	}
}
