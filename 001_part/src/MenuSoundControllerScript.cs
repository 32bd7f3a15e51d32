/*
 * Plays menu sound effects through this object's AudioSource, layering fixed-volume clips with
 * PlayOneShot and picking pop clips at random.
 */
using UnityEngine;

[System.Serializable]
public class MenuSoundControllerScript : MonoBehaviour
{
	public AudioClip[] popSounds;
	public AudioClip magicSound;
	public AudioClip successSound;

	public virtual void LifeUsedSound()
	{
		GetComponent<AudioSource>().PlayOneShot(magicSound, 0.4f);
		// Integer Random.Range excludes its upper bound, so only indexes 0 to 4 are picked and
		// popSounds needs at least five clips.
		GetComponent<AudioSource>().PlayOneShot(popSounds[UnityEngine.Random.Range(0, 5)], 0.3f);
	}

	public virtual void PopSound()
	{
		GetComponent<AudioSource>().PlayOneShot(popSounds[UnityEngine.Random.Range(0, 5)], 0.5f);
	}

	public virtual void SuccessSound()
	{
		GetComponent<AudioSource>().PlayOneShot(successSound, 0.2f);
	}
	public virtual void Main() {}
}
