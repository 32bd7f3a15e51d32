/*
 * A short-lived pooled time bonus: once spawned it plays its size animation, queues idle and
 * despawns itself after a random 0 to 0.5 s plus one second unless Blast runs first. Blast resets
 * the game controller's chain timer, plays an explosion sound, spawns an explosion and a pearl
 * shine, and gives the time bar three seconds back.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

[System.Serializable]
public class TimeBonusScript : MonoBehaviour {

	public GameObject 				target;
	public ActiveTargetArrayScript 	activeTargetArray;
	public SoundControllerScript	soundController;
	public GameControllerScript 	gameController;
	public TimeBarScript			timeBar;	
	
	public GameObject				explosion;
	
	bool							spawned;
	public GameObject pearlShine;

	public void Awake () {
		timeBar = (TimeBarScript) GameObject.FindGameObjectWithTag ("timeBar").GetComponent (typeof(TimeBarScript));
		activeTargetArray = (ActiveTargetArrayScript) GameObject.FindGameObjectWithTag ("activeTargetArray").GetComponent (typeof(ActiveTargetArrayScript));
		soundController = (SoundControllerScript) GameObject.FindGameObjectWithTag ("soundController").GetComponent (typeof(SoundControllerScript));
		gameController = (GameControllerScript) GameObject.FindGameObjectWithTag ("gameController").GetComponent (typeof(GameControllerScript));
	}


	public IEnumerator OnSpawned () {
		
		spawned = true;

		target.animation.Play ("targetAnimSize");

		
		yield return new WaitForSeconds (Random.Range (0f, 0.5f));
		
		target.animation.PlayQueued ("targetAnimIdle");
		

		// The spawned check after this wait skips the despawn when Blast has already returned this
		// instance to the pool.
		yield return new WaitForSeconds (1);

		if (spawned)
			PoolManager.Pools["MainPool"].Despawn (transform);
	}
	
	
	public void OnDespawned () {
		spawned = false;
	}


	public void Blast () {

		// Sets the game controller's chainTimer field to -1.
		gameController.chainTimer = -1;
		soundController.ExplosionSound();	
		
		PoolManager.Pools["MainPool"].Spawn (explosion.transform, new Vector3 (transform.position.x, transform.position.y, 50), Quaternion.identity);
		PoolManager.Pools["MainPool"].Spawn (pearlShine.transform, new Vector3 (transform.position.x, transform.position.y, 444), Quaternion.identity);
		// Subtracting from timePassed can make it negative; the time bar then keeps the fill at
		// full.
		timeBar.timePassed = timeBar.timePassed - 3;

		if (spawned)
			PoolManager.Pools ["MainPool"].Despawn (transform);
	}
	

	public void Main () {
	
	}

}
