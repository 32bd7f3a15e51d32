/*
 * Drives a scripted tutorial of six pearls and a diamond: each Destroy method spawns an explosion
 * from "MainPool" at an object and hides it, pearls 1 to 3 with explosion1, pearls 4 to 6 with
 * explosion2 and the diamond with explosion3. The diamond steps pass a shine along: destroying the
 * diamond shows its background and makes pearls 1 to 3 shine, destroying those moves the shine to
 * pearls 4 to 6, and destroying those ends it. The SetBackActive methods restore objects for
 * replaying a step, and nextSlide steps through the slide array until the main game loads.
 */
using UnityEngine;
using PathologicalGames;

[System.Serializable]
public class TutorialScript : MonoBehaviour {

	public GameObject pearl1;
	public GameObject pearl2;
	public GameObject pearl3;
	
	public GameObject explosion1;
	
	public GameObject pearl4;
	public GameObject pearl5;
	public GameObject pearl6;	

	public GameObject diamond;
	
	public GameObject explosion2;
	
	public GameObject explosion3;

	public GameObject diamondBG;
	
	public GameObject[] slides;
	
	public int activeSlide;

	public void DestroyPearl1 () {
		PoolManager.Pools ["MainPool"].Spawn (explosion1.transform, pearl1.transform.position, Quaternion.identity);
		pearl1.SetActive (false);
	}
	
	public void DestroyPearl2 () {
		PoolManager.Pools ["MainPool"].Spawn (explosion1.transform, pearl2.transform.position, Quaternion.identity);
		pearl2.SetActive (false);
	}
	
	public void DestroyPearl3 () {
		PoolManager.Pools ["MainPool"].Spawn (explosion1.transform, pearl3.transform.position, Quaternion.identity);
		pearl3.SetActive (false);
	}
	
	public void DestroyPearl4 () {
		PoolManager.Pools ["MainPool"].Spawn (explosion2.transform, pearl4.transform.position, Quaternion.identity);
		pearl4.SetActive (false);
	}
	
	public void DestroyPearl5 () {
		PoolManager.Pools ["MainPool"].Spawn (explosion2.transform, pearl5.transform.position, Quaternion.identity);
		pearl5.SetActive (false);
	}
	
	public void DestroyPearl6 () {
		PoolManager.Pools ["MainPool"].Spawn (explosion2.transform, pearl6.transform.position, Quaternion.identity);
		pearl6.SetActive (false);
	}
	
	/// <summary>
	/// The explosion is spawned before the diamond is hidden, while its position is still the one
	/// to use.
	/// </summary>
	public void DestroyDiamond () {
		PoolManager.Pools ["MainPool"].Spawn (explosion3.transform, diamond.transform.position, Quaternion.identity);
		
		diamondBG.SetActive (true);
		
		DiamondAction (pearl1);
		DiamondAction (pearl2);
		DiamondAction (pearl3);
		
		diamond.SetActive (false);
	}
	
	/// <summary>
	/// Shine is cleared from pearls 1 to 3 before they are hidden, so they show their normal face
	/// when reactivated.
	/// </summary>
	public void DestroyDiamondPearls1 () {
		PoolManager.Pools["MainPool"].Spawn (explosion1.transform, pearl1.transform.position, Quaternion.identity);
		PoolManager.Pools["MainPool"].Spawn (explosion1.transform, pearl2.transform.position, Quaternion.identity);
		PoolManager.Pools["MainPool"].Spawn (explosion1.transform, pearl3.transform.position, Quaternion.identity);

		DiamondActionOver (pearl1);
		DiamondActionOver (pearl2);
		DiamondActionOver (pearl3);

		DiamondAction (pearl4);
		DiamondAction (pearl5);
		DiamondAction (pearl6);
		
		pearl1.SetActive (false);
		pearl2.SetActive (false);
		pearl3.SetActive (false);
		
	}
	
	public void DestroyDiamondPearls2 () {
		PoolManager.Pools ["MainPool"].Spawn (explosion2.transform, pearl4.transform.position, Quaternion.identity);
		PoolManager.Pools ["MainPool"].Spawn (explosion2.transform, pearl5.transform.position, Quaternion.identity);
		PoolManager.Pools ["MainPool"].Spawn (explosion2.transform, pearl6.transform.position, Quaternion.identity);

		DiamondActionOver (pearl4);
		DiamondActionOver (pearl5);
		DiamondActionOver (pearl6);
		
		pearl4.SetActive (false);
		pearl5.SetActive (false);
		pearl6.SetActive (false);
	}
	
	
	public void SetBackActive1 () {
		pearl1.SetActive (true);
		pearl2.SetActive (true);
		pearl3.SetActive (true);
	}
	
	public void SetBackActive2 () {
		pearl1.SetActive (true);
		pearl2.SetActive (true);
		pearl3.SetActive (true);
		
		pearl4.SetActive (true);
		pearl5.SetActive (true);
		pearl6.SetActive (true);
	}
	
	
	public void SetBackActive3 () {
		diamondBG.SetActive (false);
		
		pearl1.SetActive (true);
		pearl2.SetActive (true);
		pearl3.SetActive (true);
		
		pearl4.SetActive (true);
		pearl5.SetActive (true);
		pearl6.SetActive (true);
		
		diamond.SetActive (true);
	}
		


	/// <summary>
	/// GetComponent is called on the pearl itself, so each pearl object must carry a TargetScript
	/// directly.
	/// </summary>
	public void DiamondAction(GameObject pearl) {
		((TargetScript)pearl.GetComponent(typeof(TargetScript))).ActivateParticles ();
	}
	
	public void DiamondActionOver(GameObject pearl) {
		 ((TargetScript) pearl.GetComponent (typeof(TargetScript))).DeactivateParticles ();
	}
	
	
	public void nextSlide () {
		
		slides [activeSlide].SetActive (false);
		
		activeSlide++;
		
		// Slides 0 to 5 are shown; from activeSlide 5 the increment gives 6, so the game scene
		// loads instead of showing a seventh slide, and the array needs at least six entries.
		if (activeSlide > 5) {
			Application.LoadLevel ("gameScene");
			// Records with CryptoPlayerPrefs that the tutorial has been seen.
			CryptoPlayerPrefs.SetInt ("sawTutorial", 1);
		} else
			
			slides [activeSlide].SetActive (true);
		
		
		
		
	}

	public void Main () {
		
	}

}
