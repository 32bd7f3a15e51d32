/*
 * On StartUp, additively loads nextSceneName and, on Android only, fetches a dash-separated name
 * and id from url, then shows a dialog: a general store search when the id matches thisBundleID,
 * otherwise an announcement that opens that id's store page on YES.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;


public class initScene : MonoBehaviour {

	public string url = "http://tallera.com/php/latestgame.php";
	public string nextSceneName = "";
	public string thisBundleID = "";
	private string appID = "";
	private string appName = "";
	
	void StartUp() 
	{
		Application.LoadLevelAdditive(nextSceneName);

		if (Application.platform == RuntimePlatform.Android) 
		{
			StartCoroutine(GetNewestGameID());
		}
	}

	IEnumerator GetNewestGameID()
	{
		WWW www = new WWW(url);
		yield return www;
		
		// On a download error nothing is parsed and no dialog appears.
		if (string.IsNullOrEmpty(www.error))
		{
			// Example: text "Foo-com.x.foo" gives appName "Foo" and appID "com.x.foo".
			string[] infos = www.text.Split('-');
			appID = infos[1];
			appName = infos[0];
			// A match with thisBundleID picks the generic dialog instead of the announcement.
			if (appID == thisBundleID) {
				CreateTalleraDialog();
			} else {
				CreateDialog();
			}
			
		}
	}
	
	void CreateTalleraDialog() {
		AndroidDialog dialog = AndroidDialog.Create("More tallera games!", "Do you want to check out other tallera games?");
		dialog.addEventListener ("complete", OnTalleraDialogClose); 
	}
	
	
	void CreateDialog() {
		AndroidDialog dialog = AndroidDialog.Create(appName + " out now!", "I just released my newest game, " + appName + "! Wanna check it out?");
		dialog.addEventListener ("complete", OnDialogClose); 
	}
	
	void OnTalleraDialogClose(CEvent e) {
		
		AndroidDialog dispatcher = e.dispatcher as AndroidDialog;
		// Removing the listener on first completion keeps each dialog's handler from running
		// again.
		dispatcher.removeEventListener ("complete", OnTalleraDialogClose);
		
		AndroidDialogResult res = (AndroidDialogResult) ((int)e.data);
		switch (res) {
		case AndroidDialogResult.YES:
			Application.OpenURL ("market://search?q=pub%3A%22mauigo%22&c=apps");
			break;
			
		case AndroidDialogResult.NO:
			break;
		}
	}
	
	void OnDialogClose(CEvent e) {
		
		AndroidDialog dispatcher = e.dispatcher as AndroidDialog;
		dispatcher.removeEventListener ("complete", OnDialogClose);
		
		AndroidDialogResult res = (AndroidDialogResult) ((int)e.data);
		switch (res) {
		case AndroidDialogResult.YES:
			// appID here is the value GetNewestGameID parsed before creating this dialog.
			Application.OpenURL ("market://details?id=" + appID);
			break;
			
		case AndroidDialogResult.NO:
			break;
		}
	}
}
