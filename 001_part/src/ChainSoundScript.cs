/*
 * Plays the chain clip at volume scale 1.5, raising pitch 0.05 per chain step above 1: chain 4
 * plays at pitch 1.2.
 */
using UnityEngine;

[System.Serializable]
public class ChainSoundScript : MonoBehaviour {
		
	public AudioClip chainSound;

	public void ChainSound(int number)
	{
		if(number>1)
		{
			audio.pitch=(1+0.05f*number);
		}
		else
		{
			audio.pitch=1;
		}
		
		audio.PlayOneShot(chainSound,1.5f);
	

	}

}
