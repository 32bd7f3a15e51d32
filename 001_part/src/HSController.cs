/*
 * Synchronises the player's locally stored progress with a remote server through HTTP GET
 * requests, each run as a Unity WWW coroutine on the same GameObject as MenuControllerScript.
 * Every request names an action and carries an MD5 hash of its parameter values followed by
 * secretKey, and replies come back as comma-separated fields that are checked with ReplyHasNumbers
 * before they are written into CryptoPlayerPrefs and MenuControllerScript. StartHSController
 * uploads the score first, and that upload, like several update coroutines, ends by calling
 * StartGetTime, which restarts a getTime loop that polls every 60 seconds. LoadingWifi is called
 * with 1 before each request, with 2 on failure and with 3 on success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class HSController : MonoBehaviour 
{
	/// <summary>
	/// Appended last to every hash input and never placed in a query string.
	/// </summary>
	private string secretKey = "YOUR_SECRET_KEY";
	/// <summary>
	/// Ends in "?", so each request appends its parameters directly after it.
	/// </summary>
	public string mainUrl = "http://game.example/php/pearlBlastMain.php?";
	/// <summary>
	/// Set true while setPlayerScore, a getTime pass, UpdateLives, UpdatePearls, LoadLeaderBoard or
	/// PurchaseLivesServer waits on its request, and set false once that request has been handled.
	/// </summary>
	public bool otherSyncRunning = false;
	public string fbUserId = string.Empty;
	public tk2dTextMesh fbStatusText;
	/// <summary>
	/// Set true on every pass of getTime and reset only by StartGetTime, so StopGetTime leaves it
	/// true.
	/// </summary>
	public bool coroutineRunning;
	
	/// <summary>
	/// The device identifier serves as the player name in every request. The stored high score
	/// defaults to 0 and the status level to 1.
	/// </summary>
	public virtual void StartHSController()
	{
		var deviceID = SystemInfo.deviceUniqueIdentifier;	
		var hs = CryptoPlayerPrefs.GetInt("highscore",0);
		var statusLevel = CryptoPlayerPrefs.GetInt("statusLevel",1);
		fbUserId = CryptoPlayerPrefs.GetString("fbuserid",string.Empty);
		
		StartCoroutine(setPlayerScore(deviceID, hs.ToString(), statusLevel.ToString()));
	}
	
	/// <summary>
	/// The ID is kept in prefs so that StartHSController restores it next session; it goes into the
	/// query and hash of each later request.
	/// </summary>
	public virtual void SetFacebookID (string userID)
	{
		fbUserId = userID;
		CryptoPlayerPrefs.SetString("fbuserid", userID);
	}
	
	/// <summary>
	/// getTime is started by name so that the string form of StopCoroutine can stop it. Stopping
	/// first keeps a single poll loop; without it each call would add another 60-second loop.
	/// </summary>
	public virtual void StartGetTime()
	{
		if(coroutineRunning)
		{
			StopCoroutine("getTime");
			coroutineRunning = false;
		}
		StartCoroutine("getTime", SystemInfo.deviceUniqueIdentifier);
	}
	
	public virtual void StopGetTime()
	{
		StopCoroutine("getTime");	
	}
	
	/// <summary>
	/// Sends every local counter and takes back nine numeric fields that update prefs and the menu.
	/// </summary>
	public virtual IEnumerator setPlayerScore(string name, string score, string statusLevel)
	{
		otherSyncRunning = true;
		GetComponent<MenuControllerScript>().LoadingWifi(1);
		
		var action = "addPlayerScore";
		// The text "NULL" is sent, and hashed, when no name is stored.
		var fbUserName =  CryptoPlayerPrefs.GetString("fbusername", "NULL");
		var actualXP = CryptoPlayerPrefs.GetInt("actualXP",0).ToString();
		var pearls = CryptoPlayerPrefs.GetInt("pearls",0).ToString();
		var timeBonusCount = CryptoPlayerPrefs.GetInt("timeBonusCount",0).ToString();
		var boltBonusCount = CryptoPlayerPrefs.GetInt("boltBonusCount", 0).ToString();
		var iap = CryptoPlayerPrefs.GetInt("noads", 0).ToString();
		// Values are hashed unescaped, in the same order as the query parameters, so adding or
		// reordering a parameter must change both lines alike.
		var hash = md5functions.Md5Sum(name+fbUserId+fbUserName+score+statusLevel+actualXP+pearls+timeBonusCount+boltBonusCount+iap+action+secretKey);
		
		string highscore_url = mainUrl + "name="+WWW.EscapeURL(name)+"&fbuserid="+fbUserId+"&fbusername="+WWW.EscapeURL(fbUserName)+"&score="+score+"&statuslevel="+statusLevel+"&actualxp="+actualXP+"&pearls="+pearls+"&timebonuscount="+timeBonusCount+"&boltbonuscount="+boltBonusCount+"&iap="+iap+"&action="+action+"&hash="+hash;
		WWW hs_post = new WWW(highscore_url);

		yield return hs_post;

		// All of fields 0 to 8 must parse, so the int.Parse calls below cannot go past the reply
		// or throw. For example, "1200,3,5,0,40,2,1,350,0" passes.
		if (!string.IsNullOrEmpty(hs_post.error) || !ReplyHasNumbers(hs_post.text, 0, 1, 2, 3, 4, 5, 6, 7, 8))
		{
			GetComponent<MenuControllerScript>().LoadingWifi(2);
		}
		else
		{
			// ","[0] is the char ',', so the reply is split on commas.
			string[] words = hs_post.text.Split(","[0]);
			CryptoPlayerPrefs.SetInt("highscore",int.Parse(words[0]));
			CryptoPlayerPrefs.SetInt("statusLevel",int.Parse(words[1]));
			
			transform.GetComponent<MenuControllerScript>().lives = int.Parse(words[2]);
			CryptoPlayerPrefs.SetInt("lives",int.Parse(words[2]));
			
			CryptoPlayerPrefs.SetInt("restoredLivesSinceLastPlay",int.Parse(words[3]));
			transform.GetComponent<MenuControllerScript>().restoredLivesSinceLastPlay = int.Parse(words[3]);	
			
			// Pearls and both bonus counts are only ever raised: with 50 pearls stored locally and
			// 40 from the server, 50 stays. The other fields overwrite local values.
			if(CryptoPlayerPrefs.GetInt("pearls",0) < int.Parse(words[4]))
			{
				CryptoPlayerPrefs.SetInt("pearls", int.Parse(words[4]));
				transform.GetComponent<MenuControllerScript>().pearls = int.Parse(words[4]);
				CryptoPlayerPrefs.SetInt("pearls", int.Parse(words[4]));
			}
			
			if(CryptoPlayerPrefs.GetInt("timeBonusCount", 0) < int.Parse(words[5]))
			{
				CryptoPlayerPrefs.SetInt("timeBonusCount", int.Parse(words[5]));
			}
			
			if(CryptoPlayerPrefs.GetInt("boltBonusCount", 0) < int.Parse(words[6]))
			{
				CryptoPlayerPrefs.SetInt("boltBonusCount", int.Parse(words[6]));
			}
			
			CryptoPlayerPrefs.SetInt("actualXP",int.Parse(words[7]));
			CryptoPlayerPrefs.SetInt("noads", int.Parse(words[8]));
			
			CryptoPlayerPrefs.Save();
			GetComponent<MenuControllerScript>().LoadingWifi(3);
		}
		
		// Runs on both paths, so the texts show either the old or the updated values before the
		// poll restarts.
		GetComponent<MenuControllerScript>().SetGUITexts();
		otherSyncRunning = false;
		StartGetTime();
    }
	
	/// <summary>
	/// Each pass stops in the yields; the loop ends only when StopCoroutine("getTime") is called.
	/// </summary>
	public virtual IEnumerator getTime(string name)
	{
		while(true)
		{	
			coroutineRunning = true;
			otherSyncRunning = true;
			GetComponent<MenuControllerScript>().LoadingWifi(1);
			
			var action = "getTime";
			var hash = md5functions.Md5Sum(name+fbUserId+action+secretKey);
			
			string getTime_url = mainUrl + "name="+WWW.EscapeURL(name)+"&fbuserid="+fbUserId+"&action="+action+"&hash="+hash;
			WWW hs_get = new WWW(getTime_url);
	
			yield return hs_get;
	
			// Only fields 2 and 3 are checked for numbers; passing also proves that fields 0 and
			// 1, the time strings, exist.
			if (!string.IsNullOrEmpty(hs_get.error) || !ReplyHasNumbers(hs_get.text, 2, 3))
			{
				GetComponent<MenuControllerScript>().LoadingWifi(2);
				// Without a reply, the device clock, the stored last-use time and the stored lives
				// (default 5) stand in.
				transform.GetComponent<MenuControllerScript>().currentTime = System.DateTime.UtcNow.ToString();
				transform.GetComponent<MenuControllerScript>().lastLifeUsed = CryptoPlayerPrefs.GetString("lastLifeUsed", string.Empty);
				transform.GetComponent<MenuControllerScript>().lives = CryptoPlayerPrefs.GetInt("lives", 5);
			}
			else
			{
				GetComponent<MenuControllerScript>().LoadingWifi(3);
				string[] words = hs_get.text.Split(","[0]);
				CryptoPlayerPrefs.SetString("lastLifeUsed", words[0]);
				
				transform.GetComponent<MenuControllerScript>().lastLifeUsed = words[0];
				transform.GetComponent<MenuControllerScript>().currentTime = words[1];
				transform.GetComponent<MenuControllerScript>().lives = int.Parse(words[2]);
				CryptoPlayerPrefs.SetInt("lives",int.Parse(words[2]));
				CryptoPlayerPrefs.SetInt("restoredLivesSinceLastPlay",int.Parse(words[3]));
				transform.GetComponent<MenuControllerScript>().restoredLivesSinceLastPlay = int.Parse(words[3]);
			}
			
			GetComponent<MenuControllerScript>().CheckTime();
			otherSyncRunning = false;
			// In the shown code only a successful PurchaseLivesServer clears this flag, so until
			// then each pass calls PurchasedLives(5) again.
			if(CryptoPlayerPrefs.GetInt("pendingPurchaseLives",0) == 1)GetComponent<MenuControllerScript>().PurchasedLives(5);
			yield return new WaitForSeconds(60);
		}
	}
	
	/// <summary>
	/// Sends the lives count held by the menu at the start and reads back three fields. It does not
	/// touch otherSyncRunning or restart the poll.
	/// </summary>
	public virtual IEnumerator RemoveOneHeart(string name)
	{
		var lives = transform.GetComponent<MenuControllerScript>().lives.ToString();
		
		var action = "removeOneHeart";
		var hash = md5functions.Md5Sum(name+fbUserId+lives+action+secretKey);
		
		string removeHeart_url = mainUrl + "name="+WWW.EscapeURL(name)+"&fbuserid="+fbUserId+"&lives="+WWW.EscapeURL(lives)+"&action="+action+"&hash="+hash;
		WWW hs_get = new WWW(removeHeart_url);

		yield return hs_get;

		if (!string.IsNullOrEmpty(hs_get.error) || !ReplyHasNumbers(hs_get.text, 2))
		{
			GetComponent<MenuControllerScript>().LoadingWifi(2);
			// The device time is stamped as the last life used only when the count read at the
			// start was 4; otherwise the stored stamp is kept.
			if(lives == "4") 
			{
				CryptoPlayerPrefs.SetString("lastLifeUsed", System.DateTime.UtcNow.ToString());
				transform.GetComponent<MenuControllerScript>().lastLifeUsed = System.DateTime.UtcNow.ToString();
			}
		
			transform.GetComponent<MenuControllerScript>().currentTime = System.DateTime.UtcNow.ToString();
			transform.GetComponent<MenuControllerScript>().lives = CryptoPlayerPrefs.GetInt("lives", 5);
		}
		else
		{
			GetComponent<MenuControllerScript>().LoadingWifi(3);
			string[] words = hs_get.text.Split(","[0]);

			CryptoPlayerPrefs.SetString("lastLifeUsed", words[0]);
			transform.GetComponent<MenuControllerScript>().lastLifeUsed = words[0];
			transform.GetComponent<MenuControllerScript>().currentTime = words[1];
			transform.GetComponent<MenuControllerScript>().lives = int.Parse(words[2]);
			CryptoPlayerPrefs.SetInt("lives",int.Parse(words[2]));
		}
		
		transform.GetComponent<MenuControllerScript>().CheckTime();
	}
	
	/// <summary>
	/// Only a transport error is checked; the reply body is not read.
	/// </summary>
	public virtual IEnumerator UpdateLives(string name)
	{
		otherSyncRunning = true;
		GetComponent<MenuControllerScript>().LoadingWifi(1);
		
		var lives = CryptoPlayerPrefs.GetInt("lives", 5).ToString();
		var restoredLives = CryptoPlayerPrefs.GetInt("restoredLivesSinceLastPlay", 0);
		
		var action = "updateLives";
		// restoredLives is an int and joins the hash as its decimal text, matching the query
		// value.
		var hash = md5functions.Md5Sum(name+fbUserId+lives+restoredLives+action+secretKey);
		
		string updateLives_url = mainUrl + "name="+WWW.EscapeURL(name)+"&fbuserid="+fbUserId+"&lives="+WWW.EscapeURL(lives)+"&restoredlives="+restoredLives+"&action="+action+"&hash="+hash;
		WWW hs_get = new WWW(updateLives_url);

		yield return hs_get;

		if (!string.IsNullOrEmpty(hs_get.error))
		{
			GetComponent<MenuControllerScript>().LoadingWifi(2);
		}
		else
		{
			GetComponent<MenuControllerScript>().LoadingWifi(3);
		}
		
		otherSyncRunning = false;
		StartGetTime();
	}
	
	/// <summary>
	/// pearlAmount is sent beside the stored total; a negative amount appears as "-5" in both hash
	/// and query.
	/// </summary>
	public virtual IEnumerator UpdatePearls(string name, int pearlAmount)
	{
		otherSyncRunning = true;
		GetComponent<MenuControllerScript>().LoadingWifi(1);
		
		var pearls = CryptoPlayerPrefs.GetInt("pearls", 0);
		
		var action = "updatePearls";
		var hash = md5functions.Md5Sum(name+fbUserId+pearls+pearlAmount+action+secretKey);
		
		string updatePearls_url = mainUrl + "name="+WWW.EscapeURL(name)+"&fbuserid="+fbUserId+"&pearls="+pearls+"&plusminuspearls="+pearlAmount.ToString()+"&action="+action+"&hash="+hash;
		WWW hs_get = new WWW(updatePearls_url);

		yield return hs_get;

		if (!string.IsNullOrEmpty(hs_get.error))
		{
			GetComponent<MenuControllerScript>().LoadingWifi(2);
		}
		else
		{
			GetComponent<MenuControllerScript>().LoadingWifi(3);
		}
		
		otherSyncRunning = false;
		StartGetTime();
	}
	
	/// <summary>
	/// Unlike the other updates, it leaves otherSyncRunning unchanged.
	/// </summary>
	public virtual IEnumerator UpdateBoni(string name, int minusCount)
	{
		GetComponent<MenuControllerScript>().LoadingWifi(1);
		
		var timeBonusCount = CryptoPlayerPrefs.GetInt("timeBonusCount", 0);
		var boltBonusCount = CryptoPlayerPrefs.GetInt("boltBonusCount", 0);
		
		var action = "updateBoni";
		var hash = md5functions.Md5Sum(name+fbUserId+timeBonusCount+boltBonusCount+minusCount+action+secretKey);
		
		string updatePearls_url = mainUrl + "name="+WWW.EscapeURL(name)+"&fbuserid="+fbUserId+"&timebonuscount="+timeBonusCount+"&boltbonuscount="+boltBonusCount+"&minuscount="+minusCount+"&action="+action+"&hash="+hash;
		WWW hs_get = new WWW(updatePearls_url);

		yield return hs_get;

		if (!string.IsNullOrEmpty(hs_get.error))
		{
			GetComponent<MenuControllerScript>().LoadingWifi(2);
		}
		else
		{
			GetComponent<MenuControllerScript>().LoadingWifi(3);
		}
		
		StartGetTime();
	}
	
	public virtual IEnumerator LoadLeaderBoard(string userIDs)
	{
		otherSyncRunning = true;
		GetComponent<MenuControllerScript>().LoadingWifi(1);
		
		var action = "leaderboard";
		// No player name is sent, so the hash starts with the Facebook ID.
		var hash = md5functions.Md5Sum(fbUserId+userIDs+action+secretKey);
		
		string leaderboard_url = mainUrl + "&fbuserid="+fbUserId+"&userids="+WWW.EscapeURL(userIDs)+"&action="+action+"&hash="+hash;
		WWW hs_get = new WWW(leaderboard_url);

		yield return hs_get;

		// Field 0 counts the entries, three fields each, and up to 10 are shown, so a reply short
		// of them is not kept.
		string[] words = hs_get.text.Split(","[0]);
		// || short-circuits, so int.Parse(words[0]) runs only after field 0 has been proven
		// numeric. With 4 entries the reply needs more than 12 fields; with 15 the count is capped
		// at 10, so it needs more than 30.
		if (!string.IsNullOrEmpty(hs_get.error) || !ReplyHasNumbers(hs_get.text, 0)
			|| words.Length <= 3 * System.Math.Min(int.Parse(words[0]), 10))
		{
			GetComponent<MenuControllerScript>().LoadingWifi(2);
		}
		else
		{
			GetComponent<MenuControllerScript>().LoadingWifi(3);
			// The raw reply is stored, and SetLeaderboard runs on both paths.
			CryptoPlayerPrefs.SetString("leaderBoardString", hs_get.text);
		}
		otherSyncRunning = false;
		GetComponent<MenuControllerScript>().SetGUITexts();
		GetComponent<MenuControllerScript>().SetLeaderboard();
	}
	
	public virtual IEnumerator PurchaseLivesServer(string name, int amount)
	{
		otherSyncRunning = true;
		GetComponent<MenuControllerScript>().LoadingWifi(1);
		
		var restoredLives = CryptoPlayerPrefs.GetInt("restoredLivesSinceLastPlay", 0);
		
		var action = "purchaseLives";
		var hash = md5functions.Md5Sum(name+fbUserId+restoredLives+amount+action+secretKey);
		
		string updateLives_url = mainUrl + "name="+WWW.EscapeURL(name)+"&fbuserid="+fbUserId+"&amount="+amount+"&restoredlives="+restoredLives+"&action="+action+"&hash="+hash;
		WWW hs_get = new WWW(updateLives_url);

		yield return hs_get;

		if (!string.IsNullOrEmpty(hs_get.error))
		{
			GetComponent<MenuControllerScript>().LoadingWifi(2);
		}
		else
		{
			GetComponent<MenuControllerScript>().LoadingWifi(3);
			// Clearing the flag stops getTime from calling PurchasedLives(5) on its later passes.
			CryptoPlayerPrefs.SetInt("pendingPurchaseLives", 0);
		}
		
		otherSyncRunning = false;
		StartGetTime();
	}
	
	// A reply is read only when each field given is a whole number. Any other answer, such as an
	// error text, takes the failed path, as a request that got no answer does.
	bool ReplyHasNumbers(string reply, params int[] fields)
	{
		string[] words = reply.Split(","[0]);
		int number;
		foreach(int field in fields)
		{
			// A field index past the end returns false instead of throwing. An empty fields list
			// returns true, and "a,b,7" passes for field 2 but fails for field 3.
			if(field >= words.Length || !int.TryParse(words[field], out number)) return false;
		}
		return true;
	}
	
}
