/*
 * Destroy spawns the explosion prefab from "MainPool" at this object's position, then only
 * deactivates the object.
 */
using UnityEngine;
using PathologicalGames;

[System.Serializable]
public class TutorialTargetScript : MonoBehaviour {

	public Ray ray;

	public GameObject explosionGO;

	public void Main () {
	
	}
	
	public void Destroy () {
		PoolManager.Pools["MainPool"].Spawn (explosionGO.transform, transform.position, Quaternion.identity);
		gameObject.SetActive (false);
	}
	
	public void OnTriggerEnter () {
		 
	}

}
