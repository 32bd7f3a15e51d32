/*
 * Bomb pickup with a short pooled lifetime that, when blasted, clears targets in a cross around
 * itself. OnSpawned plays the grow and idle animations and despawns the bomb after 1.5 to 2 s
 * unless it has already left the pool. Blast plays sounds, scores, resets the chain timer, raises
 * the level, spawns an explosion and casts four rays whose hits DestroyAllHitTargets blasts.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using Holoville.HOTween;

[System.Serializable]
public class BombBonusScript : MonoBehaviour {
	
	public GameObject target;
	public ActiveTargetArrayScript activeTargetArray;
	public SoundControllerScript soundController;
	public GameControllerScript gameController;
	
	public RaycastHit[] hits;
	
	public GameObject explosion;
	
	/// <summary>
	/// Guards both despawn paths so a bomb already returned to the pool is not despawned again.
	/// </summary>
	bool spawned=false;

	public void Awake () {
		activeTargetArray=GameObject.FindGameObjectWithTag("activeTargetArray").GetComponent(typeof(ActiveTargetArrayScript)) as ActiveTargetArrayScript;
		soundController=GameObject.FindGameObjectWithTag("soundController").GetComponent(typeof(SoundControllerScript)) as SoundControllerScript;
		gameController=GameObject.FindGameObjectWithTag("gameController").GetComponent(typeof(GameControllerScript)) as GameControllerScript;
	}
	
	public IEnumerator OnSpawned()
	{
		spawned=true;
		target.animation.Play("targetAnimSize");
		// The idle animation is queued after a random 0 to 0.5 s, so the total lifetime ranges
		// from 1.5 to 2 s.
		yield return new WaitForSeconds(UnityEngine.Random.Range(0,0.5f));
		target.animation.PlayQueued("targetAnimIdle");
		yield return new WaitForSeconds(1.5f);
		
		if(spawned){PoolManager.Pools["MainPool"].Despawn(transform);}
	}
	
	public void OnDespawned () {
		spawned=false;
	}
	
	public void Blast()
	{
		soundController.ExplosionSound();
		soundController.ElectricSound();
		
		gameController.BombScore();
		
		//throw off time party time
		gameController.chainTimer=-1;
		
		// Caps the level at 11: level 10 becomes 11, and 11 stays 11.
		if(gameController.level<11)
		{
			gameController.level+=1;
		}
			
		// The explosion uses the bomb's x and y but a fixed depth of 50.
		PoolManager.Pools["MainPool"].Spawn(explosion.transform,new Vector3(transform.position.x, transform.position.y, 50),Quaternion.identity);
	
		//casting 4 rays up, down,left and right
		hits=Physics.RaycastAll(transform.position,new Vector3(1,0,0),400);
		
		// Runs after each cast because the next cast overwrites hits.
		DestroyAllHitTargets();
			
		// Each ray reaches 400 units from the bomb's center along one axis direction.
		hits=Physics.RaycastAll(transform.position,new Vector3(-1,0,0),400);
		
		DestroyAllHitTargets();

		hits=Physics.RaycastAll(transform.position,new Vector3(0,1,0),400);

		DestroyAllHitTargets();

		hits=Physics.RaycastAll(transform.position,new Vector3(0,-1,0),400);

		DestroyAllHitTargets();

		
		//hideing object to makeroom for respawn
		if(spawned){PoolManager.Pools["MainPool"].Despawn(transform);}
	}
		
	public void DestroyAllHitTargets()
	{
		for(int i = 0; i < hits.Length; i++) {	
			RaycastHit hit = hits[i];
			
			if(hit.transform.tag=="target")
			{
				TargetScript script=hit.transform.GetComponent(typeof(TargetScript)) as TargetScript;
				// Targets hit this way are blasted without raising the chain counter.
				script.BlastWithoutCounterIncrease();
			}
		}
	}
}
