/*
 * Tracks one finger across frames. InitTouchData records the finger id, start position and start
 * time when the touch begins. UpdateTouchData moves the end position as the finger moves. Setting
 * TouchEnded to true stamps how long the touch lasted. Positions are screen coordinates widened to
 * Vector3, with z set to 0.
 */
using UnityEngine;

public class TouchData {
	private int id;
	public int ID {
		get { return id; }
	}
	private Touch touch;
	private Vector3 startPosition = Vector3.zero;
	private Vector3 endPosition = Vector3.zero;
	public Vector3 StartPosition {
		get { return startPosition; }
	}
	public Vector3 EndPosition {
		get { return endPosition; }
	}

	/// <summary>
	/// Reflects the phase of the last Touch passed in, not the live touch.
	/// </summary>
	public bool TouchBegan {
		get { return touch.phase == TouchPhase.Began; }
	}

	private bool touchEnded = false;
	public bool TouchEnded {
		get { return touchEnded; }
		// Each true assignment recomputes the elapsed time from the current time; false leaves the
		// previous value in place.
		set { 
			touchEnded = value;
			if(touchEnded) {
				timeElapsed = Time.time-beginTime;
			}
		}
	}
	private float beginTime;
	private float timeElapsed;
	public float TimeElapsed {
		get { return timeElapsed; }
	}


	public void InitTouchData(Touch _touch) {
		touch = _touch;
		startPosition = endPosition = touch.position;
		id = touch.fingerId;

		beginTime = Time.time;
		timeElapsed = 0;
		touchEnded = false;
	}

	public void UpdateTouchData(Touch _touch) {
		touch = _touch;
		endPosition = touch.position;
	}
}
