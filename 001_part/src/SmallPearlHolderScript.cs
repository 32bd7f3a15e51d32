using UnityEngine;
using System.Collections;

/// <summary>
/// Shows how far the current triple has come: one small pearl per tap in the tapped color, or the
/// small diamond while a diamond is used. A pearl's sprite id is its color number.
/// </summary>
[System.Serializable]
public class SmallPearlHolderScript : MonoBehaviour {
	
	public tk2dSprite[] smallPearls;
	public GameObject smallDiamond;
	
	public void ShowSmallPearl(int count, int color)
	{
		smallDiamond.SetActive(false);
		
		for(int i = 0; i < smallPearls.Length; i++)
		{
			smallPearls[i].gameObject.SetActive(i < count);
			
			if(i < count)
			{
				smallPearls[i].spriteId = color;
			}
		}
	}
	
	public void ResetSmallPearl()
	{
		ShowSmallPearl(0, 0);
	}
	
	public void ShowSmallDiamond()
	{
		ShowSmallPearl(0, 0);
		smallDiamond.SetActive(true);
	}
}
