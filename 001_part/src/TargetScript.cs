/*
 * A pooled target registers with the active-target list when spawned, grows in from zero scale,
 * then queues its idle and face animations. Blast reports its color to the game controller's
 * chain, spawns an explosion from the "MainPool" pool and despawns itself only while the spawned
 * flag is set, a flag that OnDespawned clears. On power levels a chain starter also blasts every
 * other target of its color and asks the active-target list for a new diamond. ActivateParticles
 * and DeactivateParticles switch between the shining diamond face and the normal face, and
 * OnDespawned resets that state so a reused instance starts plain.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

[System.Serializable]
public class TargetScript : MonoBehaviour {

	public GameObject 				target;
	public ActiveTargetArrayScript 	activeTargetArray;
	public SoundControllerScript	soundController;
	public GameControllerScript 	gameController;

	public int 						color;

	public bool						isGameTarget;
	public bool						didBlast;
	
	public GameObject				explosion;

	bool							spawned;

	public GameObject				face;

	public bool						chainStarter;

	public bool						shining;

	public GameObject particles;
	public GameObject diamondFace;

	public GameObject pearlShine;


	public void Awake () {
		// Each reference is found by tag, so the scene must hold objects tagged
		// "activeTargetArray", "soundController" and "gameController" with those components.
		activeTargetArray = (ActiveTargetArrayScript) GameObject.FindGameObjectWithTag ("activeTargetArray").GetComponent (typeof(ActiveTargetArrayScript));
		soundController = (SoundControllerScript) GameObject.FindGameObjectWithTag ("soundController").GetComponent (typeof(SoundControllerScript));
		gameController = (GameControllerScript) GameObject.FindGameObjectWithTag ("gameController").GetComponent (typeof(GameControllerScript));
	}


	public IEnumerator OnSpawned () {
		
		activeTargetArray.AddTarget (gameObject);  // add blaster to active targets list

		spawned = true;
		didBlast = false;

		StartCoroutine (GetBigger());

		// Random delay between 0.1 and 0.3 seconds; the idle animations are queued behind whatever
		// is already playing.
		yield return new WaitForSeconds (Random.Range (0.1f, 0.3f));

		target.animation.PlayQueued ("targetAnimIdle");
		
		face.animation.PlayQueued ("pearlFaceAnim");

	}


	public void OnDespawned () {
		if (chainStarter)
			chainStarter	=	false;

		if (shining)
			shining	=	false;

		spawned = false;

		particles.SetActive (false);
		activeTargetArray.RemoveTarget (gameObject);  // remove blaster from active targets list

		DeactivateParticles();
	}


	/// <summary>
	/// Unlike Blast, this removes the target from the active list itself and never calls Chain.
	/// </summary>
	public void BlastWithoutCounterIncrease (){
		activeTargetArray.RemoveTarget (gameObject);  // remove blaster from active targets list

		didBlast = true;
		
		PoolManager.Pools["MainPool"].Spawn (explosion.transform, new Vector3 (transform.position.x, transform.position.y, 444), Quaternion.identity);
		
		if (spawned)
			PoolManager.Pools ["MainPool"].Despawn (transform);
	}


	public void Blast () {
		
		didBlast = true;

		gameController.Chain (color);
		
		PoolManager.Pools["MainPool"].Spawn (explosion.transform, new Vector3 (transform.position.x, transform.position.y, 444), Quaternion.identity);

		// Only a chain starter spreads the blast, and the blasted targets are skipped when they
		// are starters, so the recursive Blast calls stop after one level.
		if (gameController.isPowerLevel && chainStarter) {
			
			GameObject[] otherTargets = GameObject.FindGameObjectsWithTag (target.tag);

			for (int i = 0; i < otherTargets.Length; i++) {
				// The tagged objects are children of the targets; the TargetScript sits on their
				// parent, so any tagged object without such a parent would fail here.
				if (!((TargetScript)otherTargets[i].transform.parent.GetComponent (typeof(TargetScript))).chainStarter &&
				    ((TargetScript)otherTargets[i].transform.parent.GetComponent (typeof(TargetScript))).color == color )
					((TargetScript)otherTargets[i].transform.parent.GetComponent (typeof(TargetScript))).Blast();
			}

			soundController.ChainSound(1);
			activeTargetArray.SetNewDiamondActive();
		}

		if (spawned)
			PoolManager.Pools ["MainPool"].Despawn (transform);
		
	}
	

	public void BombBlast () {
		
	}


	public void SetChainStarter () {
		chainStarter = true;
	}

	public IEnumerator GetBigger () {
		
		transform.localScale = new Vector3 (0,0,transform.localScale.z);


		// Scale grows by 7 per second, so from 0 it passes 1 after about 0.14 s, roughly 9 frames
		// at 60 fps, and is then snapped to 1.1; z is never changed.
		while (transform.localScale.x < 1) {

			transform.localScale = new Vector3 (transform.localScale.x + (7 * Time.deltaTime), transform.localScale.y + (7 * Time.deltaTime), transform.localScale.z);

			yield return null;
		}

		transform.localScale = new Vector3 (1.1f,1.1f,transform.localScale.z);
	}





	public void ActivateParticles () {	
		shining = true;
		particles.SetActive (true);
		diamondFace.SetActive (true);
		face.SetActive (false);
	}
	

	public void DeactivateParticles () {
		particles.SetActive (false);
	
		diamondFace.SetActive (false);
		face.SetActive (true);
		shining = false;
	}



	public void Main () {
	
	}

}
