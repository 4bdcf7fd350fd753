/*
 * While pulsing, eases this object's scale back and forth between 1/scaleFactor and scaleFactor
 * times unit scale; StopPulsing snaps it back to unit scale.
 */
using UnityEngine;

public class PulseObject : MonoBehaviour 
{
	private Transform 	cachedTransform;

	private Vector3 	originalScale;

	[SerializeField]
	private float 		scaleFactor = 1.25f;
	[SerializeField]
	private float 		lerpSpeed = 3.0f;

	private float 		pingPong = 0.0f;

	private bool 		pulsing = false;

	void Awake()
	{
		// Setup
		cachedTransform = transform;
		originalScale = Vector3.one;
	}

	public void StartPulsing()
	{
		pulsing = true;
	}

	void Update () 
	{
		if(pulsing)
		{
			pingPong = Mathf.PingPong(Time.time * 2.0f, 1.0f);
			// PingPong gives a 0-1-0 cycle each second, p*p*(3-2p) smooths it, and the outer lerp
			// eases toward that value; at 1.25 the range is 0.8 to 1.25.
			cachedTransform.localScale = Vector3.Lerp(cachedTransform.localScale, Vector3.Lerp(originalScale / scaleFactor, originalScale * scaleFactor, pingPong * pingPong * (3.0f - 2.0f * pingPong)), Time.deltaTime * lerpSpeed);
		}
	}

	public void StopPulsing()
	{
		// Restore original scale
		cachedTransform.localScale = originalScale;

		// Clear flags
		pulsing = false;
	}
}
