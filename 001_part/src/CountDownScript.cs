/*
 * Runs a four-step start countdown, then unpauses the board, starts the time bar and destroys
 * itself. Start caches the sound controller, target list, time bar and sprite component, then
 * launches StartCountDown.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

[System.Serializable]
public class CountDownScript : MonoBehaviour {
	
	SoundControllerScript soundController;
	ActiveTargetArrayScript activeArray;
	TimeBarScript timeBar;
	
	public GameObject sprite;
	tk2dSprite spriteScript;
	
	public string[] spriteNames;
	
	public void Start () {
		soundController=(GameObject.FindGameObjectWithTag("soundController").GetComponent(typeof(SoundControllerScript)) as SoundControllerScript);
		activeArray=(GameObject.FindGameObjectWithTag("activeTargetArray").GetComponent(typeof(ActiveTargetArrayScript)) as ActiveTargetArrayScript);
		timeBar=(GameObject.FindGameObjectWithTag("timeBar").GetComponent(typeof(TimeBarScript)) as TimeBarScript);
		spriteScript=(sprite.GetComponent(typeof(tk2dSprite)) as tk2dSprite);
		StartCoroutine(StartCountDown());
	}
	
	public IEnumerator StartCountDown()
	{
		sprite.SetActive(true);
		
		// Shows spriteNames 0 to 3 with sounds 0 to 3, 0.6 s apart, so spriteNames needs at least
		// four entries and the countdown lasts 2.4 s.
		for(int i = 0; i < 4; i++)
		{
			spriteScript.spriteId = spriteScript.GetSpriteIdByName(spriteNames[i]);
			soundController.PlayCountDown(i);
			sprite.animation.Play();
			
			yield return new WaitForSeconds(0.6f);
		}
		
		// Clearing paused lets ActiveTargetArrayScript.LateUpdate request the first targets.
		activeArray.paused=false;
		timeBar.gameOver=false;
		timeBar.StartDecreaseTime();
		
		
		sprite.SetActive(false);
		
		// Destroying the object means each countdown instance runs only once.
		Destroy(gameObject);
	}
	
}
