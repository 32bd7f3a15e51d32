/*
 * Returns each spawned effect to MainPool one second after it is spawned.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

[System.Serializable]
public class DespawnParticleScript : MonoBehaviour {
	
	public IEnumerator OnSpawned()
	{
		yield return new WaitForSeconds(1);
		
		PoolManager.Pools["MainPool"].Despawn(transform);
	}
	
}
