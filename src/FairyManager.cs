using System.Collections;
using UnityEngine;

public class FairyManager : Singleton<FairyManager> 
{    
	public float FairySpawnInterval = 360f;     

	public void Init()
	{
		// Start our coroutine
		StartCoroutine(SpawnFairyCoroutine());
	}

	// This coroutine spawns a fairy every time our timer elapses
	private IEnumerator SpawnFairyCoroutine()
	{
		// The interval is read once when the coroutine starts, so changing FairySpawnInterval
		// later has no effect until Init runs again.
		WaitForSeconds wait = new WaitForSeconds(FairySpawnInterval);

		while(true)
		{
			// Loop and wait for our interval
			yield return wait;
			// Spawn the fairy
			SpawnFairy();
		}        
	}  
	
	// This function spawns a fairy
	public void SpawnFairy()
	{
	}
}
