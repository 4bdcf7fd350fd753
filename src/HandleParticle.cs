/*
 * Lets other code start, clear or stop the particle system on the assigned GameObject.
 */
using UnityEngine;

public class HandleParticle : MonoBehaviour 
{
	[SerializeField]
	private GameObject		particle = null;
	
	//--------------------------------------------------
	// Public methods
	//--------------------------------------------------	
	
	public void Emit()
	{
		particle.particleSystem.Play();
	}
	
	public void Clear()
	{
		particle.particleSystem.Clear();
	}
	
	public void Stop()
	{
		particle.particleSystem.Stop();
	}
}
