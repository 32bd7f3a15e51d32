/*
 * Spins its object about the z axis at 50 degrees per second.
 */
using UnityEngine;

[System.Serializable]
public class colorDiamondShineScript : MonoBehaviour {
	
	public void Update () {
		transform.Rotate (new Vector3 (0, 0, 50 * Time.deltaTime));
	}
	
	public void Main () {
	
	}

}
