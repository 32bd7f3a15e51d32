/*
 * Pooled diamond target that hands off to the game controller's diamond handling when blasted.
 * OnSpawned resets the per-spawn flags and plays the grow and idle animations; unlike the bomb, it
 * never despawns itself on a timer. Blast sets didBlast, raises the level up to 11, starts
 * gameController.UsedDiamond, spawns an explosion and returns itself to the pool.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

[System.Serializable]
public class ColorDiamondScript : MonoBehaviour {
	
	public GameObject target;
	public ActiveTargetArrayScript activeTargetArray;
	public SoundControllerScript soundController;
	public GameControllerScript gameController;
	
	public bool isGameTarget=false;
	
	public bool didBlast=false;
	
	public GameObject explosion;
	
	bool spawned=false;
	
	public bool chainStarter=false;
	
	public void Awake () {
		activeTargetArray=GameObject.FindGameObjectWithTag("activeTargetArray").GetComponent(typeof(ActiveTargetArrayScript)) as ActiveTargetArrayScript;
		soundController=GameObject.FindGameObjectWithTag("soundController").GetComponent(typeof(SoundControllerScript)) as SoundControllerScript;
		gameController=GameObject.FindGameObjectWithTag("gameController").GetComponent(typeof(GameControllerScript)) as GameControllerScript;
	}
	
	public IEnumerator OnSpawned()
	{
		spawned=true;
		// Reset on every spawn because a pooled instance keeps field values from its previous use.
		didBlast=false;
		
		if(chainStarter)
		{
			chainStarter=false;
		}
		
		target.animation.Play("targetAnimSize");
		yield return new WaitForSeconds(UnityEngine.Random.Range(0,0.5f));
		target.animation.PlayQueued("targetAnimIdle");
	}
	
	public void OnDespawned () {
		spawned=false;
	}
	
	public void Blast()
	{
		soundController.ExplosionSound();
		
		didBlast=true;
		
		// Same cap as the bomb: the level stops at 11.
		if(gameController.level<11)
		{
			gameController.level+=1;
		}
		
		StartCoroutine(gameController.UsedDiamond());
			
		PoolManager.Pools["MainPool"].Spawn(explosion.transform,new Vector3(transform.position.x, transform.position.y, 50),Quaternion.identity);
		
		//hideing object to makeroom for respawn
		if(spawned){PoolManager.Pools["MainPool"].Despawn(transform);}
	}
	

}
