using UnityEngine;

/// <summary>
/// Both callbacks are empty, so this component adds no behaviour.
/// </summary>
[System.Serializable]
public class DiamondModeBGScript : MonoBehaviour {

	// Use this for initialization
	public void Start () {
	
	}
	
	// Update is called once per frame
	public void Update () {
		
	}
}
