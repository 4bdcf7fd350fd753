/*
 * Calls Update on every registered Timer once per frame, while AddTimer and RemoveTimer manage the
 * list.
 */
using UnityEngine;

using System.Collections.Generic;

public class TimerSystem : MonoBehaviour
{
	public List<Timer> timers = new List<Timer>();
	
	private int iter = 0;
	
	void Update()
	{
		iter = 0;
		while (iter < timers.Count)
		{
			timers[iter].Update();
			iter++;
		}
	}

	public void AddTimer(Timer t)
	{
		timers.Add(t);
	}

	public void RemoveTimer(Timer t)
	{
		timers.Remove(t);
	}
}
