/*
 * Plays the game's sound effects as one-shot clips on the AudioSource of its own object, at volume
 * 0.5, or 0.3 for the gun and target-lift clips. Chain sounds are passed on to ChainSoundScript,
 * and outroSound is a separate source. Each one-shot method fetches that AudioSource with
 * GetComponent on every call, so one must sit on the same object; GameScene.Build adds it before
 * this script.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SoundControllerScript : MonoBehaviour {
	
	public AudioClip diamondActionOverSound;
	public AudioClip explosionSound;
	public AudioClip electricSound;
	public AudioClip[] countDownSounds;
	public AudioClip gunSound;
	public AudioClip timeBonusSound;
	public AudioClip targetLiftSound;
	public AudioClip wrongSound;
	public AudioClip diamondUsedSound;
	public AudioClip diamondActiveSound;
	public AudioClip tickTockSound;
	
	public AudioSource outroSound;
	
	// Plays on its own audio source, so its rising pitch leaves the other sounds alone.
	public ChainSoundScript chainSound;
	
	public void ChainSound(int number)
	{
		chainSound.ChainSound(number);
	}
	
	public void DiamondActionOver()
	{
		GetComponent<AudioSource>().PlayOneShot(diamondActionOverSound, 0.5f);
	}
	
	public void ExplosionSound()
	{
		GetComponent<AudioSource>().PlayOneShot(explosionSound, 0.5f);
	}
	
	public void ElectricSound()
	{
		GetComponent<AudioSource>().PlayOneShot(electricSound, 0.5f);
	}
	
	// Steps 0 to 3 of the start countdown; countDownSounds needs four clips.
	public void PlayCountDown(int step)
	{
		// GameScene.Build fills the array in play order, so step 0 plays countDown3 and step 3
		// plays countDownGo.
		GetComponent<AudioSource>().PlayOneShot(countDownSounds[step], 0.5f);
	}
	
	public void PlayGunSound()
	{
		GetComponent<AudioSource>().PlayOneShot(gunSound, 0.3f);
	}
	
	public void TimeBonusSound()
	{
		GetComponent<AudioSource>().PlayOneShot(timeBonusSound, 0.5f);
	}
	
	public void TargetLiftSound()
	{
		GetComponent<AudioSource>().PlayOneShot(targetLiftSound, 0.3f);
	}
	
	public void Wrong()
	{
		GetComponent<AudioSource>().PlayOneShot(wrongSound, 0.5f);
	}
	
	public void DiamondUsed()
	{
		GetComponent<AudioSource>().PlayOneShot(diamondUsedSound, 0.5f);
	}
	
	public void DiamondActiveSound()
	{
		GetComponent<AudioSource>().PlayOneShot(diamondActiveSound, 0.5f);
	}
	
	// Called for each of the last six seconds.
	public void TickTock(int secondsLeft)
	{
		GetComponent<AudioSource>().PlayOneShot(tickTockSound, 0.5f);
	}
}
