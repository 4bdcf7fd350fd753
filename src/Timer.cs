using UnityEngine;

/// <summary>
/// Counts up to a limit while started; TimerSystem ticks it once it is initialized. A scaled timer
/// counts game time, an unscaled one real time.
/// </summary>
public class Timer
{
	private float limit;
	private float currentTime;
	private bool scaled;
	private bool started;
	private bool initialized;
	private float lastRealTime;

	public Timer(float _limit, bool _scaled)
	{
		limit = _limit;
		scaled = _scaled;
	}

	public float Limit { get { return limit; } set { limit = value; } }
	public float CurrentTime { get { return currentTime; } set { currentTime = value; } }
	public bool Started { get { return started; } }
	public bool Initialized { get { return initialized; } }

	/// <summary>
	/// The part of the limit reached, 0 to 1; a zero limit counts as reached.
	/// </summary>
	public float TimePercentage
	{
		get { return limit > 0f ? Mathf.Clamp01(currentTime / limit) : 1f; }
	}

	/// <summary>
	/// Registers the timer with the TimerSystem (once) and starts it unless told not to.
	/// </summary>
	public void Initialize(bool start = true)
	{
		if (!initialized)
		{
			GameManager.Instance.TimerSystem.AddTimer(this);
			initialized = true;
		}

		if (start)
			Start();
	}

	/// <summary>
	/// Starts or resumes counting from the current time.
	/// </summary>
	public void Start()
	{
		started = true;
		lastRealTime = Time.realtimeSinceStartup;
	}

	public void Stop(bool reset = false)
	{
		started = false;

		if (reset)
			Reset();
	}

	public void Reset()
	{
		currentTime = 0f;
	}

	/// <summary>
	/// True once the current time has reached the limit; restarting sets it back to zero so the
	/// timer completes again one limit later.
	/// </summary>
	public bool Complete(bool restart = true)
	{
		if (currentTime < limit)
			return false;

		if (restart)
			Reset();

		return true;
	}

	public void Update()
	{
		if (!started)
			return;

		if (scaled)
		{
			currentTime += Time.deltaTime;
		}
		else
		{
			currentTime += Time.realtimeSinceStartup - lastRealTime;
			lastRealTime = Time.realtimeSinceStartup;
		}
	}
}
