/*
 * Fades through this object's direct children one at a time, showing each for nextSpriteLimit
 * seconds before wrapping back to the first. Initialize gives every child a FadeObject once,
 * OnEnable shows child 0 at once, and Update advances the index and runs a two-stage fade: the
 * previous child fades out, then the current one fades in. OnDisable hides all children and clears
 * both indices.
 */
using UnityEngine;
using System.Collections.Generic;

public class CycleObjectAnimation : MonoBehaviour 
{
	public enum FadeModes
	{
		IDLE = 0,
		FADE_IN = 1,
		FADE_OUT = 2,
	}

	/// <summary>
	/// At 10, a full fade from 1 to 0 takes about 0.1 s.
	/// </summary>
	[SerializeField]
	private float 				fadeSpeed = 10.0f;
	[SerializeField]
	private float 				nextSpriteLimit = 5.0f;
	
	private FadeModes			fadeMode = FadeModes.IDLE;

	private float 				startTime = 0.0f;
	private float 				elapsed = 0.0f;

	private int 				currentIndex = -1;
	private int 				previousIndex = -1;

	private bool 				animate = true;
	private bool				initialized = false;
	
	private List<FadeObject>	cycleObjects = new List<FadeObject>();

	#region Accessors
	public bool Animate 				{ get { return animate; } set { animate = value; } }
	#endregion

	private void Initialize()
	{
		if(!initialized)
		{
			foreach(Transform child in transform)
			{
				cycleObjects.Add(child.gameObject.AddComponent<FadeObject>());
				cycleObjects[cycleObjects.Count-1].Initialize(fadeSpeed);
			}

			initialized = true;
		}
	}

	void OnEnable()
	{
		Initialize();

		startTime = Time.time;
		SetSprite(0, true);
	}

	void OnDisable()
	{
		foreach (FadeObject child in cycleObjects)
		{
			child.Reset(0.0f);
		}

		currentIndex = -1;
		previousIndex = -1;
	}
	
	void Update () 
	{
		if(animate && gameObject.activeInHierarchy)
		{
			elapsed = Time.time - startTime;
			if(elapsed >= nextSpriteLimit)
			{
				int next = currentIndex+1;
				// With three children, index 2 steps to 3, which equals Count, so it wraps to 0.
				if(next == cycleObjects.Count)
				{
					next = 0;
				}

				SetSprite(next);
				startTime = Time.time;
				elapsed = 0.0f;
			}

			switch(fadeMode)
			{
				case FadeModes.FADE_IN:
				{
					cycleObjects[currentIndex].FadeIn();
					if(cycleObjects[currentIndex].Complete)
					{
						fadeMode = FadeModes.IDLE;
					}
				}
				break;
				
				case FadeModes.FADE_OUT:
				{
					cycleObjects[previousIndex].FadeOut();
					if(cycleObjects[previousIndex].Complete)
					{
						fadeMode = FadeModes.FADE_IN;
						// Dropping the incoming child to alpha 0 makes its fade-in start from
						// invisible.
						cycleObjects[currentIndex].Reset(0.0f);
					}
				}
				break;
			}
		}
	}
	
	public void SetSprite(int index, bool instant = false)
	{
		previousIndex = currentIndex;
		currentIndex = index;
		
		// Any initial call can set the same index
		if(currentIndex == previousIndex)
		{
			// Clearing previousIndex keeps the same child from being faded out or hidden.
			previousIndex = -1;
		}
		
		if(!instant)
		{
			fadeMode = FadeModes.FADE_OUT;
			if(previousIndex != -1)
			{
				cycleObjects[previousIndex].Reset(1.0f);
			}
		}
		else
		{
			fadeMode = FadeModes.IDLE;
			if(previousIndex != -1)
			{
				cycleObjects[previousIndex].FadeComplete(true);
			}
			
			cycleObjects[currentIndex].FadeComplete(false);
		}
	}
}
