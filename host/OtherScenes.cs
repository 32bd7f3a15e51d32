/*
 * Builds splashScene, tutorialScene and the Analytics object, tagged Analytics, which the splash
 * scene includes. In the splash scene, popUp is an initScene set to go on to menuScene with the
 * bundle id and the latest-game URL. The logo under logoParent gets a logoScript that holds popUp.
 * The tutorial gets three explosion effects, six pearls, a diamond and six text slides.
 */
using UnityEngine;
using static SceneKit;

/// <summary>
/// The splash scene the player loads first (splashScene), the persistent analytics object, and
/// the tutorial scene (tutorialScene).
/// </summary>
public static class OtherScenes
{
	public const string BundleId = "com.example.pearlgame";
	/// <summary>
	/// Session sets this before scenes load; BuildSplash copies it into initScene.url.
	/// </summary>
	public static string LatestGameUrl = "";

	public static void BuildAnalytics()
	{
		Obj("Analytics", null, "Analytics").AddComponent<AnalyticsScript>();
	}

	public static void BuildSplash()
	{
		Camera();
		BuildAnalytics();
		initScene popUp = Obj("popUp").AddComponent<initScene>();
		popUp.nextSceneName = "menuScene";
		popUp.thisBundleID = BundleId;
		popUp.url = LatestGameUrl;
		GameObject logo = Animated("logo", Obj("logoParent").transform);
		logo.AddComponent<logoScript>().popUpGO = popUp.gameObject;
	}

	/// <summary>
	/// The tutorial's pearls keep their TargetScript, whose Awake looks up the game's controllers
	/// by tag: here those are empty tagged objects.
	/// </summary>
	public static void BuildTutorial()
	{
		Camera();
		Obj("ActiveTargetArray", null, "activeTargetArray");
		Obj("SoundController", null, "soundController");
		Obj("GameController", null, "gameController");
		Pool("MainPool");
		Transform prefabs = PrefabFolder();

		TutorialScript tutorial = Obj("Tutorial").AddComponent<TutorialScript>();
		tutorial.explosion1 = Effect("explosion1", prefabs);
		tutorial.explosion2 = Effect("explosion2", prefabs);
		tutorial.explosion3 = Effect("explosion3", prefabs);
		GameObject[] pearls = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			// Two rows of three: x = (i - 3) * 112 gives -336, -224 and -112 at y 100, then 0, 112
			// and 224 at y -100; the top row gets color 3 and the bottom row color 4.
			pearls[i] = Animated("pearl" + (i + 1), tutorial.transform, true, (i - 3) * 112, i < 3 ? 100 : -100);
			TargetScript pearl = pearls[i].AddComponent<TargetScript>();
			pearl.color = i < 3 ? 3 : 4;
			PearlParts(pearl, pearls[i]);
			pearls[i].AddComponent<TutorialTargetScript>().explosionGO = tutorial.explosion1;
		}
		tutorial.pearl1 = pearls[0];
		tutorial.pearl2 = pearls[1];
		tutorial.pearl3 = pearls[2];
		tutorial.pearl4 = pearls[3];
		tutorial.pearl5 = pearls[4];
		tutorial.pearl6 = pearls[5];
		tutorial.diamond = Obj("diamond", tutorial.transform, null, true, 0, 250);
		tutorial.diamondBG = Obj("diamondBG", tutorial.transform, null, false);
		tutorial.slides = new GameObject[6];
		for (int i = 0; i < 6; i++)
			tutorial.slides[i] = Text("slide" + (i + 1), "tutorial slide " + (i + 1), tutorial.transform, i == 0).gameObject;
	}
}
