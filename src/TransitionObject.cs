/*
 * Base for transition screens: Awake runs Initialize once, Enable and Reset are empty hooks, Load
 * yields once, and Transition only sets complete through BaseTransition. Each subclass shown here
 * ends its Transition by running BaseTransition, which is what makes Complete report true.
 */
using System.Collections;
using UnityEngine;

public class TransitionObject : MonoBehaviour
{
	protected bool initialized;
	
	protected Transform cachedTransform;
	protected bool complete;
	
	protected Vector3 targetPosition = Vector3.zero;
	
	public Transform CachedTransform
	{
		get { return cachedTransform; }
	}
	
	public bool Complete
	{
		get { return complete; }
	}
	
	public Vector3 TargetPosition
	{
		get { return targetPosition; }
		set { targetPosition = value; }
	}
	
	void Awake()
	{
		Initialize();
	}
	
	public virtual void Initialize()
	{
		if(!initialized)
		{
			cachedTransform = transform;
			
			initialized = true;
		}
	}
	
	public virtual void Enable()
	{
	}
	
	public virtual IEnumerator Load()
	{
		yield return true;
	}
	
	public IEnumerator BaseTransition()
	{
		complete = true;
		
		yield return true;
	}
	
	public virtual IEnumerator Transition()
	{
		yield return StartCoroutine(BaseTransition());
	}
	
	public void SetPosition(Vector3 position)
	{
		if(cachedTransform != null)
		{
			// Only x is taken from position; y and z keep their current local values.
			position.y = cachedTransform.localPosition.y;
			position.z = cachedTransform.localPosition.z;
			
			cachedTransform.localPosition = position;
		}
	}
	
	public virtual void Reset()
	{
	}
}
