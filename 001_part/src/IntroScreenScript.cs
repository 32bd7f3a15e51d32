using UnityEngine;
using System.Collections;

/// <summary>
/// The intro screen of the game scene; at game over it slides in over the board.
/// </summary>
[System.Serializable]
public class IntroScreenScript : MonoBehaviour {
	
	public void SlideInOut()
	{
		gameObject.animation.Play();
	}
}
