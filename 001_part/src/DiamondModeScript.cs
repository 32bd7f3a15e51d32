/*
 * Swaps backgrounds for diamond mode: DiamondActive shows the diamond background and shine and
 * hides the normal plane, and DiamondOver reverses this.
 */
using UnityEngine;

[System.Serializable]
public class DiamondModeScript : MonoBehaviour {
	
	public GameObject bgPlane;
	public GameObject spinningShine;
	
	public GameObject diamondBG;
	
	public void DiamondActive()
	{
		diamondBG.SetActive(true);
		spinningShine.SetActive(true);
		bgPlane.SetActive(false);
	}
	
	public void DiamondOver()
	{
		bgPlane.SetActive(true);
		spinningShine.SetActive(false);	
		diamondBG.SetActive(false);
	}
}
