using UnityEngine;
using System.Collections;

/// <summary>
/// One entry of the friends leaderboard: name, score and the cube that shows the friend's picture.
/// </summary>
[System.Serializable]
public class MenuFriendScoreScript : MonoBehaviour {
	
	public tk2dTextMesh nameText;
	public tk2dTextMesh scoreText;
	public GameObject pictureCube;
	
	public void SetInfos(string name, string score)
	{
		nameText.text = name;
		scoreText.text = score;
	}
}
