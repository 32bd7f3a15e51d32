/*
 * Shows an Android rate-us popup and, when it closes, saves the player's choice under the
 * "ratePopup" key through CryptoPlayerPrefs.
 */
using UnityEngine;

public class AndroidPopUpExamples : MonoBehaviour 
{
	string rateText = "If you enjoy playing Aqua Pearl Blast, please take a moment to rate it. It helps me a lot! Thanks for your support!";
	string rateUrl= "https://play.google.com/store/apps/details?id=com.tallera.aqua_pearl_blast";
	
	void ShowRatePopup()
	{	
		// On any other platform no popup is created and no listener is attached.
		if(Application.platform == RuntimePlatform.Android) 
		{
			AndroidRateUsPopUp popUp = AndroidRateUsPopUp.Create("Rate Us", rateText, rateUrl);
			popUp.addEventListener("complete", OnRatePopUpClose);
		}
	}
	
	/// <summary>
	/// Detaches itself from the popup before reading the result.
	/// </summary>
	private void OnRatePopUpClose(CEvent e)
	{	
		(e.dispatcher as AndroidRateUsPopUp).removeEventListener("complete", OnRatePopUpClose);
		
		// Only DECLINED or RATED is saved; any other result leaves the stored value unchanged.
		string clickedButton = e.data.ToString();
		if(clickedButton == "DECLINED")
		{
			CryptoPlayerPrefs.SetString("ratePopup", clickedButton);
		}
		
		else if(clickedButton == "RATED")
		{
			CryptoPlayerPrefs.SetString("ratePopup", clickedButton);
		}
	}
}
