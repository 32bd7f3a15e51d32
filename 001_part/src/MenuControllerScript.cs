/*
 * Runs the main menu scene. It loads saved values from CryptoPlayerPrefs into the HUD, regrows
 * lives on a timer, sells time and bolt boosts for pearls, slides the menu, shop and settings
 * panels in and out, and finally loads the game or tutorial scene. The fields mirror prefs keys
 * such as "lives", "pearls" and "statusLevel", and most changes write both the field and the key
 * and then report the change through an HSController coroutine on the same GameObject. Ads,
 * purchases, Facebook and leaderboard ids are reached through SendMessage, so those method names
 * are strings that must match exactly. CheckTime parses the public date strings lastLifeUsed and
 * currentTime, so both should hold parseable dates before it runs.
 */
using System;
using System.Collections;
using UnityEngine;
using PathologicalGames;

[System.Serializable]
public class MenuControllerScript : MonoBehaviour
{
    public GameObject myProfilePic;
    /// <summary>
    /// Copy of the "statusLevel" key, which defaults to 1. SetGUITexts uses it to derive XPneeded.
    /// </summary>
    public int statusLevel = 1;
    public tk2dTextMesh statusLevelHud;
    public GameObject XPBar;
    /// <summary>
    /// Derived in SetGUITexts as statusLevel * 5 + 100. For example, level 4 needs 120 XP.
    /// </summary>
    public int XPneeded;
    public int actualXP;
    public tk2dTextMesh xpHud;
    /// <summary>
    /// Lives the timer has already granted since lastLifeUsed. CheckTime subtracts it so the same
    /// elapsed time never pays out twice. PlusLives resets it to 0 once lives reach 5.
    /// </summary>
    public int restoredLivesSinceLastPlay;
    /// <summary>
    /// Pearl costs charged by BuyTimeBonus and BuyBoltBonus. A purchase goes through only when
    /// pearls is at least the price.
    /// </summary>
    private int timeBonusPrice = 500;
    private int boltBonusPrice = 750;
    /// <summary>
    /// Boosts the player owns. StartGame spends at most one of each per game and sets the matching
    /// "...Active" key.
    /// </summary>
    public int timeBonusCount;
    public int boltBonusCount;
    public tk2dTextMesh timeBonusLabel;
    public tk2dTextMesh boltBonusLabel;
    /// <summary>
    /// 0 to 5 is the range the timer refills. Only IncentivizedLives and PurchasedLives can push it
    /// above 5, and InitLivesHud then shows the surplus as extra.
    /// </summary>
    public int lives = 5;
    /// <summary>
    /// Both icon arrays need at least five entries. Index i stands for life i + 1, and InitLivesHud
    /// and LaunchShine index them directly.
    /// </summary>
    public GameObject[] livesIcons;
    public GameObject[] livesIconsEmpty;
    /// <summary>
    /// Seconds per regenerated life. With 600, one life comes back every 10 minutes.
    /// </summary>
    public int timeTillNewLife = 600;
    public tk2dTextMesh livesText;
    /// <summary>
    /// Date strings that CheckTime parses with DateTime.TryParse. An empty lastLifeUsed is treated
    /// as the current UTC time.
    /// </summary>
    public string lastLifeUsed = "";
    public string currentTime = "";
    public GameObject shineGO;
    public GameObject expl;
    public MenuSoundControllerScript soundController;
    public GameObject wifi_ok;
    public GameObject wifi_fail;
    public GameObject wifi_loading;
    public tk2dTextMesh highScoreLabel;
    public tk2dTextMesh pearlCount;
    public int pearls;
    /// <summary>
    /// True while the boost screen (powerupsBG) is showing after the first play press.
    /// ShowLivesShop and BackFromLivesShop use it to pick which background to swap with.
    /// </summary>
    public bool firstPlayBtnPressed;
    /// <summary>
    /// Blocks a second launch in StartGame while the one-second delay before the scene load is
    /// running.
    /// </summary>
    public bool playBtnPressed;
    public bool otherSyncRunning;
    public GameObject powerupsBG;
    public GameObject menuBG;
    public GameObject pearlsHud;
    public GameObject levelHud;
    public GameObject settingsBtn;
    public GameObject friendsBtn;
    public GameObject[] friendScoreEntries;
    public tk2dUIScrollableArea scrollableArea;
    public GameObject facebookBtn;
    public GameObject wifiIcon;
    public GameObject blackWall;
    /// <summary>
    /// Each entry must carry a SmallHudItemScript, whose Go coroutine Start runs.
    /// </summary>
    public GameObject[] animatedObjects;
    public GameObject playBtn;
    public GameObject pearlShop;
    public GameObject livesShop;
    public GameObject levelBoostShop;
    public GameObject settingsScreen;
    /// <summary>
    /// Set when StartCountDown begins. Within this class only PurchasedLives clears it.
    /// </summary>
    public bool countDownRunning;
    /// <summary>
    /// True while a shop or the settings panel is up. ShowPearlShop, ShowLevelBoostShop and
    /// ShowLivesShop do nothing while it is set.
    /// </summary>
    private bool showingShop;
    private bool paused;
    public GameObject pauseScreen;
    public GameObject admobGO;
    public GameObject timePopUp;
    public GameObject boltPopUp;
    /// <summary>
    /// Set by Exit so that OnApplicationPause quits when the app returns from the interstitial.
    /// </summary>
    private bool exitApp;
    /// <summary>
    /// iOS purchase lock. It is cleared when a store request is sent and set again by
    /// WaitAndMakePurchaseable three seconds later.
    /// </summary>
    public bool canBuySth = true;
    public void Update()
    {
        // Only the Android back key (reported as Escape) toggles the pause screen; other platforms
        // ignore the key here.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
            Pause();
    }

    /// <summary>
    /// Toggles the pause state. Entering shows the pause screen and a banner; leaving hides both.
    /// Every call plays the click sound, including the call that unpauses.
    /// </summary>
    public void Pause()
    {
        soundController.PopSound();
        if (!paused)
        {
            admobGO.SendMessage("CreateBanner");
            pauseScreen.SetActive(true);
            paused = true;
            // A time scale of 0 freezes every WaitForSeconds here, so the life countdown, the
            // leaderboard refresh and the purchase lock all halt until unpause.
            Time.timeScale = 0;
        }
        else
        {
            admobGO.SendMessage("DestroyBanner");
            pauseScreen.SetActive(false);
            paused = false;
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Quits at once when the "noads" key is nonzero. Otherwise it shows the interstitial and waits
    /// one scaled second before quitting.
    /// </summary>
    public IEnumerator Exit()
    {
        if (CryptoPlayerPrefs.GetInt("noads", 0) != 0)
            Application.Quit();
        else
        {
            // If the ad sends the app to the background first, OnApplicationPause sees this flag
            // on resume and quits.
            exitApp = true;
            admobGO.SendMessage("ShowInterstitial");
            yield return new WaitForSeconds(1);
            Application.Quit();
        }
    }

    /// <summary>
    /// Startup order: the ad, video, Facebook and HSController setup is sent first, then the
    /// leaderboard is rebuilt and its refresh loop started, and only after three frames is the
    /// black cover lifted and the HUD animations started.
    /// </summary>
    public IEnumerator Start()
    {
        admobGO.SendMessage("Init");
        SendMessage("InitVungle");
        SendMessage("CallFBInit");
        GetComponent<HSController>().StartHSController();
        // With a stored Facebook user id, CheckFacebookBTN shows the connection icon instead of
        // the login button.
        if (CryptoPlayerPrefs.GetString("fbuserid", "") != "")
            CheckFacebookBTN();
        else
            facebookBtn.SetActive(true);
        // Rebuilding first writes the current local highscore into the stored leaderboard string,
        // so the first SetLeaderboard pass shows it.
        RebuildLeaderboard();
        StartCoroutine(SetLeaderBoardCoroutine());
        // The black cover stays up for three frames after the leaderboard work begins.
        yield return null;
        yield return null;
        yield return null;
        blackWall.SetActive(false);
        for (int i = 0; i < animatedObjects.Length; i++)
        {
            StartCoroutine(animatedObjects[i].GetComponent<SmallHudItemScript>().Go());
        }

        // The rate prompt appears only while the "ratePopup" key is empty and the saved level is
        // at least 3.
        if (CryptoPlayerPrefs.GetString("ratePopup", "") == "" && CryptoPlayerPrefs.GetInt("statusLevel", 1) >= 3)
            SendMessage("ShowRatePopup");

        admobGO.SendMessage("RequestInterstitial");
        GameObject.FindGameObjectWithTag("Analytics").SendMessage("ScreenHit", "MenuScene");
    }

    /// <summary>
    /// Refreshes the leaderboard every 5 scaled seconds with no exit condition. It ends only when
    /// the coroutine is stopped or the object is disabled or destroyed.
    /// </summary>
    public IEnumerator SetLeaderBoardCoroutine()
    {
        while (true)
        {
            SetLeaderboard();
            yield return new WaitForSeconds(5);
        }
    }

    /// <summary>
    /// Reloads pearls, level, XP, lives, restored-life count and boost counts from prefs into the
    /// fields and the HUD, then saves. Pearl purchases and level boosts call it to redraw after
    /// writing prefs.
    /// </summary>
    public void SetGUITexts()
    {
        pearls = CryptoPlayerPrefs.GetInt("pearls", 0);
        // The highscore label is written only when there is no leaderboard string.
        if (CryptoPlayerPrefs.GetString("leaderBoardString", "") == "")
        {
            highScoreLabel.text = CryptoPlayerPrefs.GetInt("highscore", 0).ToString();
        }
        pearlCount.text = pearls.ToString();
        statusLevel = CryptoPlayerPrefs.GetInt("statusLevel", 1);
        statusLevelHud.text = statusLevel.ToString();
        actualXP = CryptoPlayerPrefs.GetInt("actualXP", 0);
        XPneeded = statusLevel * 5 + 100;
        // Maps XP progress onto the bar's local x position, not its scale. With 0 XP the bar sits
        // at -147 and with full XP at 4. For example, 60 of 120 XP gives -151 * 0.5 + 4 = -71.5.
        float val = (-151 * (1 - ((1.0f * actualXP) / XPneeded))) + 4;
        Vector3 newScale = XPBar.transform.localPosition;
        newScale.x = val;
        XPBar.transform.localPosition = newScale;
        // The percentage is truncated, so 59 of 120 XP (49.16%) shows 49.
        xpHud.text = ((int)(100 * (1.0f * actualXP / XPneeded))).ToString();

        // A missing "lives" key counts as a full set of 5.
        lives = CryptoPlayerPrefs.GetInt("lives", 5);
        InitLivesHud(lives);
        restoredLivesSinceLastPlay = CryptoPlayerPrefs.GetInt("restoredLivesSinceLastPlay", 0);

        timeBonusCount = CryptoPlayerPrefs.GetInt("timeBonusCount", 0);
        boltBonusCount = CryptoPlayerPrefs.GetInt("boltBonusCount", 0);

        timeBonusLabel.text = "x " + timeBonusCount;
        boltBonusLabel.text = "x " + boltBonusCount;

        CryptoPlayerPrefs.Save();
    }

    /// <summary>
    /// Clearing "sawTutorial" makes the next StartGame load tutorialScene instead of gameScene.
    /// </summary>
    public void ResetTutorial()
    {
        soundController.PopSound();
        CryptoPlayerPrefs.SetInt("sawTutorial", 0);
    }

    /// <summary>
    /// Plays the click sound and passes a fixed link to the system browser via Application.OpenURL.
    /// </summary>
    public void OpenFacebookPage()
    {
        soundController.PopSound();
        Application.OpenURL("https://www.facebook.com/dallelix");
    }

    /// <summary>
    /// Stops HSController's time fetching while the app is in the background and restarts it on
    /// resume. Each resume also requests a fresh interstitial.
    /// </summary>
    public void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            gameObject.transform.GetComponent<HSController>().StopGetTime();
        }
        else
        {
            // This is the second half of Exit: coming back from the exit interstitial ends the
            // app.
            if (exitApp)
                Application.Quit();
            gameObject.transform.GetComponent<HSController>().StartGetTime();
            admobGO.SendMessage("RequestInterstitial");
        }
    }

    /// <summary>
    /// Works out how many lives the elapsed time has earned and starts the countdown to the next
    /// one. For example, with lastLifeUsed 10:00:00, currentTime 10:25:00 and 600-second lives,
    /// 1500 s gives 2 lives. One already restored leaves 1 to add, and the countdown starts at 600
    /// - 1500 % 600 = 300 s.
    /// </summary>
    public void CheckTime()
    {
        #region lives/bonus stuff
        string lastLifeString = lastLifeUsed;
        if (lastLifeString == "")
            lastLifeString = DateTime.UtcNow.ToString();
        DateTime lastLifeDate = new DateTime();
        // If parsing fails, the out value is DateTime.MinValue.
        DateTime.TryParse(lastLifeString, out lastLifeDate);

        DateTime currentDate = new DateTime();
        DateTime.TryParse(currentTime, out currentDate);
        int secondsNow = (int)(currentDate - lastLifeDate).TotalSeconds;

        // Integer division, so only whole intervals count. 599 s gives 0 lives and 600 s gives 1.
        int livesToAdd = secondsNow / timeTillNewLife;

        // Only lives not yet granted are added, and only while below the cap. PlusLives clamps the
        // result to 5.
        if (livesToAdd - restoredLivesSinceLastPlay > 0 && lives < 5)
            PlusLives(livesToAdd - restoredLivesSinceLastPlay);

        if (lives < 5)
        {
            // Coroutines started by name can be stopped by name. Stopping first keeps a single
            // countdown running, now restarted from the part of the interval that is left.
            StopCoroutine("StartCountDown");
            StartCoroutine("StartCountDown", (timeTillNewLife - (secondsNow % timeTillNewLife)));
        }
        InitLivesHud(lives);
        #endregion
    }

    /// <summary>
    /// Adds lives with no cap, so the total can pass 5. It does not touch
    /// restoredLivesSinceLastPlay.
    /// </summary>
    public void IncentivizedLives(int number)
    {
        lives += number;
        CryptoPlayerPrefs.SetInt("lives", lives);
        StartCoroutine(gameObject.transform.GetComponent<HSController>().UpdateLives(SystemInfo.deviceUniqueIdentifier));

        if (lives < 5)
        {
            StopCoroutine("StartCountDown");
            // A fresh interval minus one second. For example, with 600 the display starts at 9:59.
            StartCoroutine("StartCountDown", (timeTillNewLife - 1));
        }
        if (lives >= 5)
            StopCoroutine("StartCountDown");
        InitLivesHud(lives);
    }

    /// <summary>
    /// Adds timer lives capped at 5. With 3 lives, adding 4 gives 5 and resets the restored counter
    /// to 0. With 2 lives, adding 1 gives 3 and raises the counter by 1. The capping branch also
    /// applies when lives are already above 5, bringing them to exactly 5.
    /// </summary>
    public void PlusLives(int number)
    {
        if (number + lives >= 5)
        {
            lives = 5;
            CryptoPlayerPrefs.SetInt("lives", lives);
            restoredLivesSinceLastPlay = 0;
            CryptoPlayerPrefs.SetInt("restoredLivesSinceLastPlay", restoredLivesSinceLastPlay);
            StartCoroutine(gameObject.transform.GetComponent<HSController>().UpdateLives(SystemInfo.deviceUniqueIdentifier));
        }
        else
        {
            lives += number;
            CryptoPlayerPrefs.SetInt("lives", lives);
            restoredLivesSinceLastPlay += number;
            CryptoPlayerPrefs.SetInt("restoredLivesSinceLastPlay", restoredLivesSinceLastPlay);
            StartCoroutine(gameObject.transform.GetComponent<HSController>().UpdateLives(SystemInfo.deviceUniqueIdentifier));
        }

        // Below the cap a fresh countdown begins. At or above it the countdown stops, so
        // InitLivesHud's label remains.
        if (lives < 5)
        {
            StopCoroutine("StartCountDown");
            StartCoroutine("StartCountDown", (timeTillNewLife - 1));
        }
        if (lives >= 5)
            StopCoroutine("StartCountDown");
        InitLivesHud(lives);
    }

    /// <summary>
    /// Never goes below zero. The new count is saved right away, not at the next Save elsewhere,
    /// and reported through HSController.UpdateBoni with the value 1.
    /// </summary>
    public void MinusOneLife()
    {
        if (lives > 0)
        {
            lives--;
            CryptoPlayerPrefs.SetInt("lives", lives);
            CryptoPlayerPrefs.Save();
            StartCoroutine(gameObject.transform.GetComponent<HSController>().UpdateBoni(SystemInfo.deviceUniqueIdentifier, 1));
        }
    }

    public void StartLivesRegeneration()
    {
        Debug.Log(DateTime.Now.ToBinary());
    }

    /// <summary>
    /// Sends the play, settings and friends buttons down. ShowBottomBtns brings all three back,
    /// while ShowPlayBtn brings back only the play button, which suits the boost screen where
    /// settings and friends stay hidden.
    /// </summary>
    public void HideBottomBtns()
    {
        playBtn.animation.Play("mainMenuBottomDownAnim");
        settingsBtn.animation.Play("mainMenuBottomDownAnim");
        friendsBtn.animation.Play("mainMenuBottomDownAnim");
    }

    public void ShowBottomBtns()
    {
        playBtn.animation.Play("mainMenuBottomUpAnim");
        settingsBtn.animation.Play("mainMenuBottomUpAnim");
        friendsBtn.animation.Play("mainMenuBottomUpAnim");
    }

    public void ShowPlayBtn()
    {
        playBtn.animation.Play("mainMenuBottomUpAnim");
    }

    /// <summary>
    /// Slides the boost screen out, so it belongs to the boost screen flow. BuyTimeBonus and
    /// BuyBoltBonus also open it when pearls run short.
    /// </summary>
    public void ShowPearlShop()
    {
        soundController.PopSound();
        if (!showingShop)
        {
            powerupsBG.animation.Play("menuBGfadeOut_right");
            pearlShop.animation.Play("menuBGfadeIn_left");
            showingShop = true;
            HideBottomBtns();
        }
    }

    /// <summary>
    /// Brings back only the play button, to match the boost screen that fades back in.
    /// </summary>
    public void BackFromPearlShop()
    {
        soundController.PopSound();
        pearlShop.animation.Play("menuBGfadeOut");
        powerupsBG.animation.Play("menuBGfadeIn");
        showingShop = false;
        ShowPlayBtn();
    }

    /// <summary>
    /// Unlike the shops, this does not check showingShop. It sets the flag, though, so no shop can
    /// open over settings.
    /// </summary>
    public void ShowSettings()
    {
        soundController.PopSound();
        settingsScreen.animation.Play("menuBGfadeIn_left");
        menuBG.animation.Play("menuBGfadeOut_right");
        showingShop = true;
        HideBottomBtns();
    }

    public void BackFromSettings()
    {
        soundController.PopSound();
        settingsScreen.animation.Play("menuBGfadeOut");
        menuBG.animation.Play("menuBGfadeIn");
        showingShop = false;
        ShowBottomBtns();
    }

    /// <summary>
    /// Swaps with the main menu background (menuBG), not the boost screen.
    /// </summary>
    public void ShowLevelBoostShop()
    {
        soundController.PopSound();
        if (!showingShop)
        {
            menuBG.animation.Play("menuBGfadeOut_right");
            levelBoostShop.animation.Play("menuBGfadeIn_left");
            showingShop = true;
            HideBottomBtns();
        }
    }

    public void BackFromLevelBoostShop()
    {
        soundController.PopSound();
        levelBoostShop.animation.Play("menuBGfadeOut");
        menuBG.animation.Play("menuBGfadeIn");
        showingShop = false;
        ShowBottomBtns();
    }

    /// <summary>
    /// From the boost screen (firstPlayBtnPressed) the shop replaces powerupsBG; otherwise it
    /// replaces the main menu. BackFromLivesShop reverses whichever swap was made.
    /// </summary>
    public void ShowLivesShop()
    {
        soundController.PopSound();
        if (!showingShop)
        {
            if (firstPlayBtnPressed)
            {
                powerupsBG.animation.Play("menuBGfadeOut_right");
                livesShop.animation.Play("menuBGfadeIn_left");
            }
            else
            {
                menuBG.animation.Play("menuBGfadeOut_right");
                livesShop.animation.Play("menuBGfadeIn_left");
            }
            showingShop = true;
            HideBottomBtns();
        }
    }

    public void BackFromLivesShop()
    {
        soundController.PopSound();
        if (firstPlayBtnPressed)
        {
            ShowPlayBtn();
            powerupsBG.animation.Play("menuBGfadeIn");
            livesShop.animation.Play("menuBGfadeOut");
        }
        else
        {
            ShowBottomBtns();
            menuBG.animation.Play("menuBGfadeIn");
            livesShop.animation.Play("menuBGfadeOut");
        }
        showingShop = false;
    }

    /// <summary>
    /// Undoes the first stage of StartGame. Clearing firstPlayBtnPressed makes the next play press
    /// show the boost screen again, and that stage resets playBtnPressed to false. The play button
    /// is not animated because it never left.
    /// </summary>
    public void BackToMainMenu()
    {
        soundController.PopSound();
        playBtnPressed = true;
        firstPlayBtnPressed = false;
        menuBG.animation.Play("menuBGfadeIn_left");
        powerupsBG.animation.Play("menuBGfadeOut_right");
        pearlsHud.animation.Play("smallHudItemAnimOut");
        levelHud.animation.Play("smallHudItemAnim");
        settingsBtn.animation.Play("mainMenuBottomUpAnim");
        friendsBtn.animation.Play("mainMenuBottomUpAnim");
    }

    /// <summary>
    /// The play button works in two stages. The first press swaps the menu for the boost screen.
    /// The second press uses the boosts and loads the game, or opens the lives shop when no life
    /// is left. playBtnPressed blocks a second launch while the load is pending.
    /// </summary>
    public IEnumerator StartGame()
    {
        // First stage: swap the main menu for the boost screen and hide settings and friends,
        // leaving the play button up.
        if (!firstPlayBtnPressed)
        {
            soundController.PopSound();
            menuBG.animation.Play("menuBGfadeOut");
            powerupsBG.animation.Play("menuBGfadeIn");
            pearlsHud.animation.Play("smallHudItemAnim");
            levelHud.animation.Play("smallHudItemAnimOut");
            settingsBtn.animation.Play("mainMenuBottomDownAnim");
            friendsBtn.animation.Play("mainMenuBottomDownAnim");
            playBtnPressed = false;
            firstPlayBtnPressed = true;
        }
        else if (lives <= 0)
            ShowLivesShop();
        else if (!playBtnPressed)
        {
            // Set before the yield, so presses during the one-second wait fall through every
            // branch.
            playBtnPressed = true;
            // Flashes the icon for the current count. For example, 3 lives targets livesIcons[2].
            LaunchShine(lives);
            StartCoroutine(gameObject.transform.GetComponent<HSController>().UpdateBoni(SystemInfo.deviceUniqueIdentifier, 1));
            //setze pre booni auf aktiv, falls vorhanden
            if (timeBonusCount > 0)
            {
                // Uses one stored boost. Writing 0 to the Active key in the else branch stops a
                // flag left from an earlier game from carrying over.
                timeBonusCount--;
                CryptoPlayerPrefs.SetInt("timeBonusCount", timeBonusCount);
                timeBonusLabel.text = "x " + timeBonusCount;
                CryptoPlayerPrefs.SetInt("timeBonusActive", 1);
                CryptoPlayerPrefs.Save();
            }
            else
            {
                CryptoPlayerPrefs.SetInt("timeBonusActive", 0);
                CryptoPlayerPrefs.Save();
            }
            if (boltBonusCount > 0)
            {
                boltBonusCount--;
                CryptoPlayerPrefs.SetInt("boltBonusCount", boltBonusCount);
                boltBonusLabel.text = "x " + boltBonusCount;
                CryptoPlayerPrefs.SetInt("boltBonusActive", 1);
                CryptoPlayerPrefs.Save();
            }
            else
            {
                CryptoPlayerPrefs.SetInt("boltBonusActive", 0);
                CryptoPlayerPrefs.Save();
            }

            // One scaled second for the shine and explosion to play before the scene changes.
            yield return new WaitForSeconds(1);

            // The black cover hides the menu while the new scene loads.
            blackWall.SetActive(true);
            if (CryptoPlayerPrefs.GetInt("sawTutorial", 0) == 0)
                Application.LoadLevel("tutorialScene");
            else
                Application.LoadLevel("gameScene");
        }
    }

    #region popups
    /// <summary>
    /// Each of these four methods only shows or hides its popup object.
    /// </summary>
    public void EnableTimePopUp()
    {
        timePopUp.SetActive(true);
    }

    public void EnableBoltPopUp()
    {
        boltPopUp.SetActive(true);
    }

    public void DisableTimePopUp()
    {
        timePopUp.SetActive(false);
    }

    public void DisableBoltPopUp()
    {
        boltPopUp.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Expects number &gt;= 1, because number - 1 is used as an index. 1 to 5 target that life's
    /// icon, and anything above 5 targets the fifth icon (index 4). The pooled explosion spawns 100
    /// units lower on z than the icon.
    /// </summary>
    public void LaunchShine(int number)
    {
        soundController.LifeUsedSound();
        if (number <= 5)
        {
            shineGO.SetActive(true);
            shineGO.transform.position = livesIcons[number - 1].transform.position;
            PoolManager.Pools["MenuPool"].Spawn(expl.transform, new Vector3(livesIcons[number - 1].transform.position.x, livesIcons[number - 1].transform.position.y, livesIcons[number - 1].transform.position.z - 100), Quaternion.identity);
        }
        else
        {
            shineGO.SetActive(true);
            shineGO.transform.position = livesIcons[4].transform.position;
            PoolManager.Pools["MenuPool"].Spawn(expl.transform, new Vector3(livesIcons[4].transform.position.x, livesIcons[4].transform.position.y, livesIcons[4].transform.position.z - 100), Quaternion.identity);
        }
    }

    public void ShowNoLivesPopup()
    {
        Debug.Log("NO LIVES");
    }

    /// <summary>
    /// Spends pearls from the field that SetGUITexts loaded. For example, 600 pearls drop to 100
    /// and the count rises by 1. The server gets the negative price through
    /// HSController.UpdatePearls. Without enough pearls the pearl shop opens.
    /// </summary>
    public void BuyTimeBonus()
    {
        if (pearls >= timeBonusPrice)
        {
            soundController.SuccessSound();
            StartCoroutine(gameObject.transform.GetComponent<HSController>().UpdatePearls(SystemInfo.deviceUniqueIdentifier, -timeBonusPrice));
            pearls -= timeBonusPrice;
            CryptoPlayerPrefs.SetInt("pearls", pearls);
            pearlCount.text = pearls.ToString();

            timeBonusCount++;
            CryptoPlayerPrefs.SetInt("timeBonusCount", timeBonusCount);
            timeBonusLabel.text = "x " + timeBonusCount;
            CryptoPlayerPrefs.Save();
        }
        else
            ShowPearlShop();
    }

    /// <summary>
    /// Same flow as BuyTimeBonus at 750 pearls. With 700 pearls the pearl shop opens.
    /// </summary>
    public void BuyBoltBonus()
    {
        if (pearls >= boltBonusPrice)
        {
            soundController.SuccessSound();
            StartCoroutine(gameObject.transform.GetComponent<HSController>().UpdatePearls(SystemInfo.deviceUniqueIdentifier, -boltBonusPrice));
            pearls -= boltBonusPrice;
            CryptoPlayerPrefs.SetInt("pearls", pearls);
            pearlCount.text = pearls.ToString();

            boltBonusCount++;
            CryptoPlayerPrefs.SetInt("boltBonusCount", boltBonusCount);
            boltBonusLabel.text = "x " + boltBonusCount;
            CryptoPlayerPrefs.Save();
        }
        else
            ShowPearlShop();
    }

    /// <summary>
    /// Counts down from time to 0 inclusive at one scaled second per step, so it lasts time + 1
    /// seconds. Then PlusLives(1) runs, which starts the next countdown by name while lives are
    /// still below 5.
    /// </summary>
    public IEnumerator StartCountDown(int time)
    {
        countDownRunning = true;
        int minutes = 0;
        int seconds = 0;

        while (time >= 0)
        {
            // For example, 299 gives minutes 4 and seconds 59, shown as "4:59". The {1:00} format
            // pads seconds, so 65 shows "1:05".
            minutes = Mathf.FloorToInt(time / 60f);
            seconds = Mathf.FloorToInt(time - minutes * 60);
            string niceTime = string.Format("{0:0}:{1:00}", minutes, seconds);
            // This shares livesText with InitLivesHud, which writes it only for 5 or more lives.
            livesText.text = "new:\n" + niceTime;
            time--;
            yield return new WaitForSeconds(1);
        }
        PlusLives(1);
    }

    /// <summary>
    /// Changes the icons only when HSController has a Facebook user id. State 1 shows loading, 2
    /// shows failure and 3 shows success. Any other value leaves the icons as they are.
    /// </summary>
    public void LoadingWifi(int state)
    {
        if (GetComponent<HSController>().fbUserId != "")
        {
            switch (state)
            {
                case 1:
                    wifi_fail.SetActive(false);
                    wifi_ok.SetActive(false);
                    wifi_loading.SetActive(true);
                    break;
                case 2:
                    wifi_fail.SetActive(true);
                    wifi_ok.SetActive(false);
                    wifi_loading.SetActive(false);
                    break;
                case 3:
                    wifi_fail.SetActive(false);
                    wifi_ok.SetActive(true);
                    wifi_loading.SetActive(false);
                    break;
            }
        }
    }

    /// <summary>
    /// Turns on full icons for the first n lives and empty icons for the rest. 5 lives shows
    /// "infinite\nlives!" and more than 5 shows the surplus; 7 lives shows "+extra\n2". From 0 to 4
    /// lives the label is left to the countdown. A negative value matches no branch and changes
    /// nothing.
    /// </summary>
    public void InitLivesHud(int lives)
    {
        if (lives == 0)
        {
            //inits the hud: full leives are active and the empty are not
            livesIcons[0].SetActive(false);
            livesIcons[1].SetActive(false);
            livesIcons[2].SetActive(false);
            livesIcons[3].SetActive(false);
            livesIcons[4].SetActive(false);
            livesIconsEmpty[0].SetActive(true);
            livesIconsEmpty[1].SetActive(true);
            livesIconsEmpty[2].SetActive(true);
            livesIconsEmpty[3].SetActive(true);
            livesIconsEmpty[4].SetActive(true);
        }
        else if (lives == 1)
        {
            //inits the hud: full leives are active and the empty are not
            livesIcons[0].SetActive(true);
            livesIcons[1].SetActive(false);
            livesIcons[2].SetActive(false);
            livesIcons[3].SetActive(false);
            livesIcons[4].SetActive(false);
            livesIconsEmpty[0].SetActive(false);
            livesIconsEmpty[1].SetActive(true);
            livesIconsEmpty[2].SetActive(true);
            livesIconsEmpty[3].SetActive(true);
            livesIconsEmpty[4].SetActive(true);
        }
        else if (lives == 2)
        {
            //inits the hud: full leives are active and the empty are not
            livesIcons[0].SetActive(true);
            livesIcons[1].SetActive(true);
            livesIcons[2].SetActive(false);
            livesIcons[3].SetActive(false);
            livesIcons[4].SetActive(false);
            livesIconsEmpty[0].SetActive(false);
            livesIconsEmpty[1].SetActive(false);
            livesIconsEmpty[2].SetActive(true);
            livesIconsEmpty[3].SetActive(true);
            livesIconsEmpty[4].SetActive(true);
        }
        else if (lives == 3)
        {
            //inits the hud: full leives are active and the empty are not
            livesIcons[0].SetActive(true);
            livesIcons[1].SetActive(true);
            livesIcons[2].SetActive(true);
            livesIcons[3].SetActive(false);
            livesIcons[4].SetActive(false);
            livesIconsEmpty[0].SetActive(false);
            livesIconsEmpty[1].SetActive(false);
            livesIconsEmpty[2].SetActive(false);
            livesIconsEmpty[3].SetActive(true);
            livesIconsEmpty[4].SetActive(true);
        }
        else if (lives == 4)
        {
            //inits the hud: full leives are active and the empty are not
            livesIcons[0].SetActive(true);
            livesIcons[1].SetActive(true);
            livesIcons[2].SetActive(true);
            livesIcons[3].SetActive(true);
            livesIcons[4].SetActive(false);
            livesIconsEmpty[0].SetActive(false);
            livesIconsEmpty[1].SetActive(false);
            livesIconsEmpty[2].SetActive(false);
            livesIconsEmpty[3].SetActive(false);
            livesIconsEmpty[4].SetActive(true);
        }
        else if (lives == 5)
        {
            //inits the hud: full leives are active and the empty are not
            livesIcons[0].SetActive(true);
            livesIcons[1].SetActive(true);
            livesIcons[2].SetActive(true);
            livesIcons[3].SetActive(true);
            livesIcons[4].SetActive(true);
            livesIconsEmpty[0].SetActive(false);
            livesIconsEmpty[1].SetActive(false);
            livesIconsEmpty[2].SetActive(false);
            livesIconsEmpty[3].SetActive(false);
            livesIconsEmpty[4].SetActive(false);
            livesText.text = "infinite\nlives!";
        }
        else if (lives > 5)
        {
            livesIcons[0].SetActive(true);
            livesIcons[1].SetActive(true);
            livesIcons[2].SetActive(true);
            livesIcons[3].SetActive(true);
            livesIcons[4].SetActive(true);
            livesIconsEmpty[0].SetActive(false);
            livesIconsEmpty[1].SetActive(false);
            livesIconsEmpty[2].SetActive(false);
            livesIconsEmpty[3].SetActive(false);
            livesIconsEmpty[4].SetActive(false);
            livesText.text = "+extra\n" + (lives - 5);
        }
    }

    /// <summary>
    /// Puts the local highscore into the stored comma list. Each token that equals the user's id
    /// has the token two places later replaced. With highscore 90 and user id2,
    /// "2,id1,a,50,id2,b,70," becomes "2,id1,a,50,id2,b,90,". The list ends in a comma, so the last
    /// split token is empty; the loop skips it and adds a comma after each kept token, keeping the
    /// same shape.
    /// </summary>
    public void RebuildLeaderboard()
    {
        //baue leaderboard und scoreliste mit dem score des users
        string scoreString = CryptoPlayerPrefs.GetString("leaderBoardString", "");
        int highscore = CryptoPlayerPrefs.GetInt("highscore", 0);
        string val = "";
        if (scoreString != "")
        {
            string[] splitArray = scoreString.Split(char.Parse(","));
            for (int i = 0; i < splitArray.Length - 1; i++)
            {
                if (splitArray[i] == CryptoPlayerPrefs.GetString("fbuserid", ""))
                    splitArray[i + 2] = highscore.ToString();
                val += splitArray[i] + ",";
            }
            CryptoPlayerPrefs.SetString("leaderBoardString", val);
        }
    }

    /// <summary>
    /// Reads the list as a count followed by groups of three tokens. Entry k has its id at 1 + 3k
    /// and passes the next two tokens to SetInfos. Up to 10 entries are filled. Entry 0 is not
    /// activated here, and entries beyond the count are left as they were. A first token that is
    /// not a number makes int.Parse throw. An empty list only redraws the HUD through SetGUITexts.
    /// </summary>
    public void SetLeaderboard()
    {
        string scoreListString = CryptoPlayerPrefs.GetString("leaderBoardString", "");
        string excludeIds = "";
        if (scoreListString != "")
        {
            string[] splitArray = scoreListString.Split(char.Parse(","));

            if (int.Parse(splitArray[0]) >= 1)
            {
                friendScoreEntries[0].GetComponent<MenuFriendScoreScript>().SetInfos(splitArray[2], splitArray[3]);
                try
                {
                    // The picture is <id>.png in persistentDataPath. If the read fails, the empty
                    // catch skips this entry, and its id is not added to excludeIds because that
                    // line comes after the read.
                    byte[] filebytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/" + splitArray[1] + ".png");
                    excludeIds += splitArray[1];
                    Texture2D friendPicture = new Texture2D(80, 80);
                    friendPicture.LoadImage(filebytes);
                    // Destroying the old texture before assigning the new one keeps the 5-second
                    // refresh from piling up textures.
                    Destroy(friendScoreEntries[0].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture);
                    friendScoreEntries[0].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture = friendPicture;
                }
                catch (Exception e)
                {

                }
            }
            if (int.Parse(splitArray[0]) >= 2)
            {
                // Entries after the first are switched on only when the count reaches them.
                friendScoreEntries[1].SetActive(true);
                friendScoreEntries[1].GetComponent<MenuFriendScoreScript>().SetInfos(splitArray[5], splitArray[6]);
                try
                {
                    byte[] filebytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/" + splitArray[4] + ".png");
                    // Ids after the first get a leading comma. If entry 0 has no picture, the list
                    // therefore starts with a comma.
                    excludeIds += "," + splitArray[4];
                    Texture2D friendPicture = new Texture2D(80, 80);
                    friendPicture.LoadImage(filebytes);
                    Destroy(friendScoreEntries[1].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture);
                    friendScoreEntries[1].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture = friendPicture;
                }
                catch (Exception e)
                {

                }
            }
            if (int.Parse(splitArray[0]) >= 3)
            {
                friendScoreEntries[2].SetActive(true);
                friendScoreEntries[2].GetComponent<MenuFriendScoreScript>().SetInfos(splitArray[8], splitArray[9]);
                try
                {
                    byte[] filebytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/" + splitArray[7] + ".png");
                    excludeIds += "," + splitArray[7];
                    Texture2D friendPicture = new Texture2D(80, 80);
                    friendPicture.LoadImage(filebytes);
                    Destroy(friendScoreEntries[2].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture);
                    friendScoreEntries[2].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture = friendPicture;
                }
                catch (Exception e)
                {

                }
            }
            if (int.Parse(splitArray[0]) >= 4)
            {
                friendScoreEntries[3].SetActive(true);
                friendScoreEntries[3].GetComponent<MenuFriendScoreScript>().SetInfos(splitArray[11], splitArray[12]);
                try
                {
                    byte[] filebytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/" + splitArray[10] + ".png");
                    excludeIds += "," + splitArray[10];
                    Texture2D friendPicture = new Texture2D(80, 80);
                    friendPicture.LoadImage(filebytes);
                    Destroy(friendScoreEntries[3].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture);
                    friendScoreEntries[3].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture = friendPicture;
                }
                catch (Exception e)
                {

                }
            }
            if (int.Parse(splitArray[0]) >= 5)
            {
                friendScoreEntries[4].SetActive(true);
                friendScoreEntries[4].GetComponent<MenuFriendScoreScript>().SetInfos(splitArray[14], splitArray[15]);
                try
                {
                    byte[] filebytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/" + splitArray[13] + ".png");
                    excludeIds += "," + splitArray[13];
                    Texture2D friendPicture = new Texture2D(80, 80);
                    friendPicture.LoadImage(filebytes);
                    Destroy(friendScoreEntries[4].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture);
                    friendScoreEntries[4].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture = friendPicture;
                }
                catch (Exception e)
                {

                }
            }
            if (int.Parse(splitArray[0]) >= 6)
            {
                friendScoreEntries[5].SetActive(true);
                friendScoreEntries[5].GetComponent<MenuFriendScoreScript>().SetInfos(splitArray[17], splitArray[18]);
                try
                {
                    byte[] filebytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/" + splitArray[16] + ".png");
                    excludeIds += "," + splitArray[16];
                    Texture2D friendPicture = new Texture2D(80, 80);
                    friendPicture.LoadImage(filebytes);
                    Destroy(friendScoreEntries[5].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture);
                    friendScoreEntries[5].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture = friendPicture;
                }
                catch (Exception e)
                {

                }
            }
            if (int.Parse(splitArray[0]) >= 7)
            {
                friendScoreEntries[6].SetActive(true);
                friendScoreEntries[6].GetComponent<MenuFriendScoreScript>().SetInfos(splitArray[20], splitArray[21]);
                try
                {
                    byte[] filebytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/" + splitArray[19] + ".png");
                    excludeIds += "," + splitArray[19];
                    Texture2D friendPicture = new Texture2D(80, 80);
                    friendPicture.LoadImage(filebytes);
                    Destroy(friendScoreEntries[6].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture);
                    friendScoreEntries[6].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture = friendPicture;
                }
                catch (Exception e)
                {

                }
            }
            if (int.Parse(splitArray[0]) >= 8)
            {
                friendScoreEntries[7].SetActive(true);
                friendScoreEntries[7].GetComponent<MenuFriendScoreScript>().SetInfos(splitArray[23], splitArray[24]);
                try
                {
                    byte[] filebytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/" + splitArray[22] + ".png");
                    excludeIds += "," + splitArray[22];
                    Texture2D friendPicture = new Texture2D(80, 80);
                    friendPicture.LoadImage(filebytes);
                    Destroy(friendScoreEntries[7].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture);
                    friendScoreEntries[7].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture = friendPicture;
                }
                catch (Exception e)
                {

                }
            }
            if (int.Parse(splitArray[0]) >= 9)
            {
                friendScoreEntries[8].SetActive(true);
                friendScoreEntries[8].GetComponent<MenuFriendScoreScript>().SetInfos(splitArray[26], splitArray[27]);
                try
                {
                    byte[] filebytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/" + splitArray[25] + ".png");
                    excludeIds += "," + splitArray[25];
                    Texture2D friendPicture = new Texture2D(80, 80);
                    friendPicture.LoadImage(filebytes);
                    Destroy(friendScoreEntries[8].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture);
                    friendScoreEntries[8].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture = friendPicture;
                }
                catch (Exception e)
                {

                }
            }
            if (int.Parse(splitArray[0]) >= 10)
            {
                friendScoreEntries[9].SetActive(true);
                friendScoreEntries[9].GetComponent<MenuFriendScoreScript>().SetInfos(splitArray[29], splitArray[30]);
                try
                {
                    byte[] filebytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/" + splitArray[28] + ".png");
                    excludeIds += "," + splitArray[28];
                    Texture2D friendPicture = new Texture2D(80, 80);
                    friendPicture.LoadImage(filebytes);
                    Destroy(friendScoreEntries[9].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture);
                    friendScoreEntries[9].GetComponent<MenuFriendScoreScript>().pictureCube.renderer.material.mainTexture = friendPicture;
                }
                catch (Exception e)
                {

                }
            }
            // excludeIds holds every id whose picture loaded from disk. The content length is
            // recalculated so the scroll range fits the entries now active.
            SendMessage("SetExcludeIds", excludeIds);
            scrollableArea.CalculateContentLength();
        }
        else
            SetGUITexts();
    }

    /// <summary>
    /// Swaps the Facebook login button for the connection icon that LoadingWifi updates.
    /// </summary>
    public void CheckFacebookBTN()
    {
        wifiIcon.SetActive(true);
        facebookBtn.SetActive(false);
    }

    /// <summary>
    /// Android forwards every press straight to the store handler. On iOS a request goes out only
    /// while canBuySth is set, and the lock lasts three seconds. Other platforms do nothing beyond
    /// the click sound. The next five purchase methods follow the same pattern with their own
    /// message names.
    /// </summary>
    public void PlatformPurchasePearls1()
    {
        soundController.PopSound();
        if (Application.platform == RuntimePlatform.Android)
            SendMessage("PurchasePearls1");
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(canBuySth)
			{
	            SendMessage("PurchasePearlsiOS1");
				canBuySth = false;
				StartCoroutine(WaitAndMakePurchaseable()); 
			}
		}
    }

    /// <summary>
    /// Same pattern, second pearl pack.
    /// </summary>
    public void PlatformPurchasePearls2()
    {
        soundController.PopSound();
        if (Application.platform == RuntimePlatform.Android)
            SendMessage("PurchasePearls2");
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(canBuySth)
			{
	            SendMessage("PurchasePearlsiOS2");
				canBuySth = false;
				StartCoroutine(WaitAndMakePurchaseable()); 
			}
		}
    }

    /// <summary>
    /// Same pattern, third pearl pack.
    /// </summary>
    public void PlatformPurchasePearls3()
    {
        soundController.PopSound();
        if (Application.platform == RuntimePlatform.Android)
            SendMessage("PurchasePearls3");
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(canBuySth)
			{
	            SendMessage("PurchasePearlsiOS3");
				canBuySth = false;
				StartCoroutine(WaitAndMakePurchaseable()); 
			}
		}
    }

    /// <summary>
    /// Same pattern, fourth pearl pack.
    /// </summary>
    public void PlatformPurchasePearls4()
    {
        soundController.PopSound();
        if (Application.platform == RuntimePlatform.Android)
            SendMessage("PurchasePearls4");
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(canBuySth)
			{
	            SendMessage("PurchasePearlsiOS4");
				canBuySth = false;
				StartCoroutine(WaitAndMakePurchaseable()); 
			}
		}
    }

    /// <summary>
    /// Same pattern. The iOS message name does not follow the Purchase... form of the Android one.
    /// </summary>
    public void PlatformPurchaseLevelBoost()
    {
        soundController.PopSound();
        if (Application.platform == RuntimePlatform.Android)
            SendMessage("PurchaseLevelBoost");
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(canBuySth)
			{
	            SendMessage("LevelBoostiOS");
				canBuySth = false;
				StartCoroutine(WaitAndMakePurchaseable()); 
			}
		}
    }

    /// <summary>
    /// Same pattern. The iOS message is LivesPurchaseiOS.
    /// </summary>
    public void PlatformPurchaseLives()
    {
        soundController.PopSound();
        if (Application.platform == RuntimePlatform.Android)
            SendMessage("PurchaseLives");
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(canBuySth)
			{
	            SendMessage("LivesPurchaseiOS");
				canBuySth = false;
				StartCoroutine(WaitAndMakePurchaseable()); 
			}
		}
    }
	
	/// <summary>
	/// The wait uses scaled time, so while paused (time scale 0) the lock stays until the game
	/// resumes.
	/// </summary>
	public IEnumerator WaitAndMakePurchaseable()
	{
		yield return new WaitForSeconds(3);
		canBuySth = true;
	}
	

    /// <summary>
    /// Writes the new total to prefs before SetGUITexts, which reads pearls back from prefs and
    /// saves. The server call sends a delta of 0, unlike the negative price sent by BuyTimeBonus
    /// and BuyBoltBonus.
    /// </summary>
    public void PurchasedPearls(int amount)
    {
        pearls += amount;
        CryptoPlayerPrefs.SetInt("pearls", pearls);
        StartCoroutine(gameObject.transform.GetComponent<HSController>().UpdatePearls(SystemInfo.deviceUniqueIdentifier, 0));
        soundController.SuccessSound();
        SetGUITexts();
    }

    /// <summary>
    /// Starts from the stored level, not the field. SetGUITexts then redraws the XP bar, and each
    /// added level raises XPneeded by 5.
    /// </summary>
    public void PurchasedLevelBoost(int amount)
    {
        statusLevel = CryptoPlayerPrefs.GetInt("statusLevel", 1);
        statusLevel += amount;
        CryptoPlayerPrefs.SetInt("statusLevel", statusLevel);
        soundController.SuccessSound();
        SetGUITexts();
    }

    /// <summary>
    /// Acts only while "pendingPurchaseLives" is 1; this method never clears that key. Lives come
    /// from the stored value plus amount with no cap at 5, and the restored counter is reset. The
    /// countdown is stopped and not restarted here.
    /// </summary>
    public void PurchasedLives(int amount)
    {
        if (CryptoPlayerPrefs.GetInt("pendingPurchaseLives", 0) == 1)
        {
            if (countDownRunning)
            {
                StopCoroutine("StartCountDown");
                countDownRunning = false;
            }
            lives = CryptoPlayerPrefs.GetInt("lives", 5);
            lives += amount;
            CryptoPlayerPrefs.SetInt("lives", lives);
            CryptoPlayerPrefs.SetInt("restoredLivesSinceLastPlay", 0);
            StartCoroutine(GetComponent<HSController>().PurchaseLivesServer(SystemInfo.deviceUniqueIdentifier, amount));
            soundController.SuccessSound();
            InitLivesHud(lives);
        }
    }
}
