/*
 * A countdown bar: Update adds frame time to timePassed until gameOver, while DecreaseTime polls
 * every 0.05 s to move the fill, show the remaining whole seconds and start game over once
 * timePassed exceeds timeLimit.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TimeBarScript : MonoBehaviour {

	private GameControllerScript gameController;

	public GameObject timeBarFill;

	public float timeLimit		=	60;

	public float timePassed;
	public float lastTime;

	public tk2dTextMesh timeText;

	public bool gameOver;

	private int lastSecsSaved;

	public void Start () {
		gameController = (GameControllerScript) GameObject.FindGameObjectWithTag ("gameController").GetComponent (typeof(GameControllerScript));
	}


	public void Update () {
		if (!gameOver)
			timePassed += Time.deltaTime;
	}

	public IEnumerator DecreaseTime () { 

		while (!gameOver) {
			
			if (timePassed <= timeLimit) {
				
				if (timePassed >= 0) {

					// This simplifies to x = -331.5 * timePassed / timeLimit: 0 when full, -165.75
					// at 30 of 60 seconds, -331.5 at the limit.
					timeBarFill.transform.localPosition = new Vector3(-1 * (1-timePassed/timeLimit) * -331.5f - 331.5f, timeBarFill.transform.localPosition.y, timeBarFill.transform.localPosition.z);
					
				} else {
					
						// timePassed goes negative when time bonuses subtract more than has
						// passed; the bar then stays full.
						timeBarFill.transform.localPosition = new Vector3(0, timeBarFill.transform.localPosition.y, timeBarFill.transform.localPosition.z);

				}

				

				// lastSecsSaved starts at 0, so the text is first written once timePassed reaches
				// a whole second other than 0.
				if (Mathf.FloorToInt (timePassed) != lastSecsSaved) { //if the whole second changed
				
				int newTime = Mathf.FloorToInt (timeLimit) - Mathf.FloorToInt (timePassed);
				
				timeText.text = "" + newTime;
				
				lastSecsSaved = Mathf.FloorToInt(timePassed);
				
				// With a 60-second limit, timePassed 54.2 gives 60 - 54 = 6, so ticks sound for 6
				// down to 1 remaining seconds.
				if (newTime <= 6 && newTime > 0)
					((SoundControllerScript)GameObject.FindGameObjectWithTag("soundController").GetComponent (typeof(SoundControllerScript))).TickTock (newTime);
				}
			
			} else {
				timeText.text = "0";
				StartCoroutine(gameController.GameOver());
				// Setting gameOver ends this loop and stops Update from adding time.
				gameOver = true;
			}
			
			yield return new WaitForSeconds(0.05f);
			
		}
		

	}

	public void StartDecreaseTime () {
		// Started by name, so StopCoroutine with the same string can stop it.
		StartCoroutine ("DecreaseTime");
	}

	public void Main () {
	
	}
	
}
