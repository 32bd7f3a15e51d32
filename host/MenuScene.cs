/*
 * Builds menuScene in code: camera, MenuPool, prefab folder, and one MenuController object that
 * carries MenuControllerScript, HSController, the pop-up examples and the ad, sign-in and store
 * components. The rest of the method makes the menu's sound clips, four animated HUD items,
 * buttons, shops, screens and a list of ten friend entries, and stores each one in a field of the
 * menu controller. HSController takes its server address from MainUrl at the moment the scene is
 * built.
 */
using UnityEngine;
using static SceneKit;

/// <summary>
/// The menu scene (menuScene). The menu object also carries the video-ad, sign-in and store
/// stand-ins, which receive the messages the menu sends to itself.
/// </summary>
static class MenuScene
{
	/// <summary>
	/// Session sets this before any scene loads; each build copies it into HSController.mainUrl, so
	/// a later change reaches only menus built after it.
	/// </summary>
	public static string MainUrl = "";

	public static void Build()
	{
		Camera();
		Pool("MenuPool");
		Transform prefabs = PrefabFolder();

		GameObject menu = Obj("MenuController");
		MenuControllerScript mc = menu.AddComponent<MenuControllerScript>();
		HSController hs = menu.AddComponent<HSController>();
		hs.mainUrl = MainUrl;
		hs.fbStatusText = Text("fbStatus", "", menu.transform);
		menu.AddComponent<AndroidPopUpExamples>();
		menu.AddComponent<VideoAdsStandIn>();
		menu.AddComponent<SignInStandIn>();
		menu.AddComponent<StoreStandIn>();

		mc.admobGO = Obj("admob");
		mc.admobGO.AddComponent<AdsStandIn>();
		GameObject sound = Obj("MenuSoundController");
		sound.AddComponent<AudioSource>();
		mc.soundController = sound.AddComponent<MenuSoundControllerScript>();
		mc.soundController.popSounds = Clips("pop1", "pop2", "pop3", "pop4", "pop5");
		mc.soundController.magicSound = Clip("magic");
		mc.soundController.successSound = Clip("success");

		mc.levelHud = HudItem("levelHud");
		mc.statusLevelHud = Text("statusLevel", "1", mc.levelHud.transform);
		mc.XPBar = Obj("xpBar", mc.levelHud.transform, null, true, -147);
		mc.xpHud = Text("xpPercent", "0", mc.levelHud.transform);
		mc.myProfilePic = Obj("myProfilePic", mc.levelHud.transform);
		mc.pearlsHud = HudItem("pearlsHud");
		mc.pearlCount = Text("pearlCount", "0", mc.pearlsHud.transform);
		GameObject livesHud = HudItem("livesHud");
		mc.livesText = Text("livesText", "", livesHud.transform);
		// Five full and five empty life icons share positions, 40 units apart at y 300, so life3
		// and emptyLife3 both sit at (80, 300); only the full ones start active.
		mc.livesIcons = new GameObject[5];
		mc.livesIconsEmpty = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			mc.livesIcons[i] = Obj("life" + (i + 1), livesHud.transform, null, true, i * 40, 300);
			mc.livesIconsEmpty[i] = Obj("emptyLife" + (i + 1), livesHud.transform, null, false, i * 40, 300);
		}
		GameObject highScoreHud = HudItem("highScoreHud");
		mc.highScoreLabel = Text("highScore", "0", highScoreHud.transform);
		// These are the four HUD items, each with a SmallHudItemScript, whose Go plays
		// smallHudItemAnim.
		mc.animatedObjects = new[] { mc.levelHud, mc.pearlsHud, livesHud, highScoreHud };

		mc.shineGO = Obj("lifeShine", null, null, false);
		mc.expl = Obj("lifeExplosion", prefabs);
		mc.wifiIcon = Obj("wifiIcon", null, null, false);
		mc.wifi_ok = Obj("wifi_ok", mc.wifiIcon.transform, null, false);
		mc.wifi_fail = Obj("wifi_fail", mc.wifiIcon.transform, null, false);
		mc.wifi_loading = Obj("wifi_loading", mc.wifiIcon.transform, null, false);
		mc.facebookBtn = Obj("facebookButton", null, null, false);
		mc.blackWall = Obj("blackWall");

		mc.menuBG = Animated("menuBG");
		mc.powerupsBG = Animated("powerupsBG");
		mc.timeBonusLabel = Text("timeBonusLabel", "x 0", mc.powerupsBG.transform);
		mc.boltBonusLabel = Text("boltBonusLabel", "x 0", mc.powerupsBG.transform);
		mc.timePopUp = Obj("timePopUp", mc.powerupsBG.transform, null, false);
		mc.boltPopUp = Obj("boltPopUp", mc.powerupsBG.transform, null, false);
		mc.playBtn = Animated("playButton");
		mc.settingsBtn = Animated("settingsButton");
		mc.friendsBtn = Animated("friendsButton");
		mc.pearlShop = Animated("pearlShop");
		mc.livesShop = Animated("livesShop");
		mc.levelBoostShop = Animated("levelBoostShop");
		mc.settingsScreen = Animated("settingsScreen");
		mc.pauseScreen = Text("pauseScreen", "paused", null, false).gameObject;

		GameObject friends = Obj("friendsList", mc.menuBG.transform);
		mc.friendScoreEntries = new GameObject[10];
		for (int i = 0; i < 10; i++)
		{
			// Entries stack downward at y = -60 * i, so friend10 sits at -540; only friend1 starts
			// active.
			GameObject entry = Obj("friend" + (i + 1), friends.transform, null, i == 0, 0, -60 * i);
			MenuFriendScoreScript friend = entry.AddComponent<MenuFriendScoreScript>();
			friend.nameText = Text("name", "", entry.transform);
			friend.scoreText = Text("score", "", entry.transform);
			friend.pictureCube = Obj("picture", entry.transform);
			// The picture child gets a Renderer for the friend's picture.
			friend.pictureCube.AddComponent<Renderer>();
			mc.friendScoreEntries[i] = entry;
		}
		mc.scrollableArea = Obj("friendsScrollArea", mc.menuBG.transform).AddComponent<tk2dUIScrollableArea>();
		// The friends list, which is the parent of all ten entries, becomes the scroll area's
		// content.
		mc.scrollableArea.contentContainer = friends;
	}

	/// <summary>
	/// An animated HUD object with SmallHudItemScript, used for all four HUD items.
	/// </summary>
	static GameObject HudItem(string name)
	{
		GameObject go = Animated(name);
		go.AddComponent<SmallHudItemScript>();
		return go;
	}
}
