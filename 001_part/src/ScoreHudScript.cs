/*
 * Adds points to a running score and shows the new total in its text.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScoreHudScript : MonoBehaviour {
	
	public int score;
	public tk2dTextMesh scoreText;
	
	public void newScore(int points)
	{
		score += points;
		scoreText.text = score.ToString();
	}
}
