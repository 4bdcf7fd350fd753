/*
 * Runs Process on a background thread started in Start, and Update drops the thread and disables
 * the component once the thread is no longer alive.
 */
using System.Threading;
using UnityEngine;

public class WordDictionaryThreader : MonoBehaviour
{
	private Thread thread;

	private void Start()
	{
		thread = new Thread(Process);
		thread.Start();
	}

	private void Process()
	{
	}

	private void Update()
	{
		if (!thread.IsAlive)
		{
			thread = null;
			enabled = false;
		}
	}
}
