/*
 * Turns a target around z in fixed steps of rotationStep degrees every frameTime seconds; the
 * defaults give a full turn in eight steps, about 2.4 s.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{
	[SerializeField]
	private Transform objectToRotate = null;
	
	[SerializeField]
	private int rotationStep = 45;
	
	[SerializeField]
	private float frameTime = 0.3f;
	
	float initTime = 0;
	float elapsed = 0;
	
	Vector3 eularAngles;
	
	private void Awake()
	{
		// Built once here, so later changes to rotationStep have no effect.
		eularAngles = new Vector3(0, 0, rotationStep);
	}
	
	private void OnEnable()
	{
		initTime = Time.time;
	}
	
	void Update ()
	{
		elapsed = Time.time - initTime;
		if(elapsed > frameTime)
		{
			objectToRotate.eulerAngles += eularAngles;
			elapsed = 0;
			initTime = Time.time;
		}
	}
}
