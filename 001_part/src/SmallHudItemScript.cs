using UnityEngine;
using System.Collections;

/// <summary>
/// A HUD item of the menu that animates in once the black wall is gone.
/// </summary>
[System.Serializable]
public class SmallHudItemScript : MonoBehaviour {
	
	public IEnumerator Go()
	{
		gameObject.animation.Play("smallHudItemAnim");
		yield break;
	}
}
