// Stands in for the native side of the service plug-ins (billing, ads): their answers reach the game on a later frame, as from a device.
using System;
using System.Collections;
using UnityEngine;

public class ServiceFrame : MonoBehaviour
{
	private static ServiceFrame instance;

	/// <summary>Runs the answer on the next frame.</summary>
	public static void Later(Action answer)
	{
		if (instance == null)
			instance = new GameObject("ServiceFrame").AddComponent<ServiceFrame>();
		instance.StartCoroutine(Answer(answer));
	}

	private static IEnumerator Answer(Action answer)
	{
		yield return null;
		answer();
	}
}
