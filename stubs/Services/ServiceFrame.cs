// Stands in for the native side of the service plug-ins (billing, ads): their answers reach the game on a later frame, as from a device.
using System;
using System.Collections;
using UnityEngine;

public class ServiceFrame : MonoBehaviour
{
	private static ServiceFrame instance;

	/// <summary>Runs the answer on the next frame, or after some seconds.</summary>
	public static void Later(Action answer, float seconds = 0f)
	{
		if (instance == null)
			instance = new GameObject("ServiceFrame").AddComponent<ServiceFrame>();
		instance.StartCoroutine(Answer(answer, seconds));
	}

	private static IEnumerator Answer(Action answer, float seconds)
	{
		yield return seconds > 0f ? new WaitForSeconds(seconds) : null;
		answer();
	}
}
