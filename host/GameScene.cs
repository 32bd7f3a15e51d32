/*
 * Builds gameScene in code. It makes the camera, MainPool and an inactive prefab folder holding
 * the shared explosion and shine effects, the nine pearls, the color diamond and the time and bomb
 * bonuses. Then it adds the tagged objects (active target array, sound controller, time bar, score
 * HUD, small pearl holder, diamond mode screen) and the intro, countdown, ads, pause and time-up
 * objects. Many of these are handed to the GameControllerScript as references. The controller is
 * added first because every tappable prefab takes its collider diameter from
 * controller.targetSize, read at that point.
 */
using UnityEngine;
using static SceneKit;

/// <summary>
/// The game scene (gameScene): the objects, tags and inspector values the game's scripts look up.
/// </summary>
static class GameScene
{
	/// <summary>
	/// The index is the pearl's color number: Pearl names the prefab from it and stores it as
	/// TargetScript.color, and the small pearls use this array as their sprite collection, so
	/// sprite id 4 and color 4 both mean pearlRed.
	/// </summary>
	public static readonly string[] PearlNames = { "pearlBlack", "pearlGold", "pearlSilver", "pearlBlue", "pearlRed", "pearlGreen", "pearlPurple", "pearlEvilBlack", "pearlEvilWhite" };

	public static void Build()
	{
		Camera();
		Pool("MainPool");
		Transform prefabs = PrefabFolder();
		GameObject explosion = Effect("explosion", prefabs);
		GameObject shine = Effect("pearlShine", prefabs);

		var controller = Obj("GameController", null, "gameController").AddComponent<GameControllerScript>();
		GameObject[] pearls = new GameObject[9];
		for (int i = 0; i < 9; i++)
			pearls[i] = Pearl(prefabs, i, explosion, shine, controller.targetSize);
		// The array follows PearlNames, so pearls[0] is pearlBlack and pearls[8] is
		// pearlEvilWhite.
		controller.pearlBlack = pearls[0];
		controller.pearlGold = pearls[1];
		controller.pearlSilver = pearls[2];
		controller.pearlBlue = pearls[3];
		controller.pearlRed = pearls[4];
		controller.pearlGreen = pearls[5];
		controller.pearlPurple = pearls[6];
		controller.pearlEvilBlack = pearls[7];
		controller.pearlEvilWhite = pearls[8];
		// 1 << 8 gives 256, the one layer bit that Tappable puts every target on.
		controller.mask = 1 << TapLayer;
		controller.explosion = explosion;
		controller.shine = shine;

		// Prefab tags the root, here colorDiamond, and gives it a collider; the script's target is
		// an animated child, as for the bonuses below.
		GameObject diamond = Prefab("colorDiamond", prefabs, "colorDiamond", controller.targetSize);
		ColorDiamondScript diamondScript = diamond.AddComponent<ColorDiamondScript>();
		diamondScript.target = Animated("target", diamond.transform);
		diamondScript.explosion = explosion;
		diamondScript.isGameTarget = true;
		controller.colorDiamond = diamond;

		GameObject timeBonus = Prefab("timeBonus", prefabs, "timeBonus", controller.targetSize);
		TimeBonusScript timeBonusScript = timeBonus.AddComponent<TimeBonusScript>();
		timeBonusScript.target = Animated("target", timeBonus.transform);
		timeBonusScript.explosion = explosion;
		timeBonusScript.pearlShine = shine;
		controller.timeBonus = timeBonus;

		GameObject bomb = Prefab("bombBonus", prefabs, "bombBonus", controller.targetSize);
		BombBonusScript bombScript = bomb.AddComponent<BombBonusScript>();
		bombScript.target = Animated("target", bomb.transform);
		bombScript.explosion = explosion;
		controller.bombBonus = bomb;

		Obj("ActiveTargetArray", null, "activeTargetArray").AddComponent<ActiveTargetArrayScript>();

		GameObject sound = Obj("SoundController", null, "soundController");
		// The AudioSource goes on this same object because SoundControllerScript fetches it with
		// GetComponent on each play.
		sound.AddComponent<AudioSource>();
		SoundControllerScript soundScript = sound.AddComponent<SoundControllerScript>();
		soundScript.diamondActionOverSound = Clip("diamondActionOver");
		soundScript.explosionSound = Clip("explosion");
		soundScript.electricSound = Clip("electric");
		// Order matters: PlayCountDown indexes this array by step, 0 to 3.
		soundScript.countDownSounds = Clips("countDown3", "countDown2", "countDown1", "countDownGo");
		soundScript.gunSound = Clip("gun");
		soundScript.timeBonusSound = Clip("timeBonus");
		soundScript.targetLiftSound = Clip("targetLift");
		soundScript.wrongSound = Clip("wrong");
		soundScript.diamondUsedSound = Clip("diamondUsed");
		soundScript.diamondActiveSound = Clip("diamondActive");
		soundScript.tickTockSound = Clip("tickTock");
		// The chain clip gets its own child object and AudioSource, apart from the one-shot
		// source.
		GameObject chain = Obj("chainSound", sound.transform);
		chain.AddComponent<AudioSource>();
		soundScript.chainSound = chain.AddComponent<ChainSoundScript>();
		soundScript.chainSound.chainSound = Clip("chain");
		AudioSource outro = Obj("outroSound", sound.transform).AddComponent<AudioSource>();
		outro.clip = Clip("outro");
		outro.enabled = false;
		soundScript.outroSound = outro;

		GameObject timeBar = Obj("TimeBar", null, "timeBar", true, 0, 340);
		TimeBarScript timeBarScript = timeBar.AddComponent<TimeBarScript>();
		timeBarScript.timeBarFill = Obj("timeBarFill", timeBar.transform);
		timeBarScript.timeText = Text("timeText", "60", timeBar.transform);
		timeBarScript.gameOver = true;
		controller.timeBarGO = timeBar;

		GameObject scoreHud = Obj("ScoreHud", null, "scoreHud");
		scoreHud.AddComponent<ScoreHudScript>().scoreText = Text("score", "0", scoreHud.transform);
		controller.scoreHudGO = scoreHud;

		GameObject holder = Obj("SmallPearlHolder", null, "smallPearlHolder");
		SmallPearlHolderScript holderScript = holder.AddComponent<SmallPearlHolderScript>();
		// Three small pearls, all starting inactive; ShowSmallPearl switches on the first count of
		// them.
		holderScript.smallPearls = new tk2dSprite[3];
		for (int i = 0; i < 3; i++)
		{
			holderScript.smallPearls[i] = Obj("smallPearl" + (i + 1), holder.transform, null, false).AddComponent<tk2dSprite>();
			holderScript.smallPearls[i].collection = PearlNames;
		}
		holderScript.smallDiamond = Obj("smallDiamond", holder.transform, null, false);
		controller.smallPearlHolderGO = holder;

		GameObject diamondMode = Obj("DiamondModeScreen", null, "diamondModeScreen");
		DiamondModeScript diamondModeScript = diamondMode.AddComponent<DiamondModeScript>();
		diamondModeScript.bgPlane = Obj("bgPlane", diamondMode.transform);
		diamondModeScript.spinningShine = Obj("spinningShine", diamondMode.transform, null, false);
		diamondModeScript.spinningShine.AddComponent<colorDiamondShineScript>();
		diamondModeScript.diamondBG = Obj("diamondBG", diamondMode.transform, null, false);
		diamondModeScript.diamondBG.AddComponent<DiamondModeBGScript>();

		// Setting tag on the component sets the IntroScreen object's tag.
		Animated("IntroScreen").AddComponent<IntroScreenScript>().tag = "introScreen";

		CountDownScript countDown = Obj("CountDown").AddComponent<CountDownScript>();
		countDown.sprite = Animated("countDownSprite", countDown.transform, false);
		// The sprite names run in the same order as countDownSounds: 3, 2, 1, go.
		countDown.spriteNames = new[] { "3", "2", "1", "go" };
		countDown.sprite.AddComponent<tk2dSprite>().collection = countDown.spriteNames;

		controller.admobGO = Obj("admob");
		controller.admobGO.AddComponent<AdsStandIn>();
		controller.pauseScreen = Text("PauseScreen", "paused", null, false).gameObject;
		controller.pauseBtnGO = Obj("PauseButton");
		controller.timeUpText = Text("TimeUpText", "time up!", null, false).gameObject;
	}

	/// <summary>
	/// Puts the object under the inactive prefab folder, tags it and makes it tappable with a
	/// collider of diameter size.
	/// </summary>
	static GameObject Prefab(string name, Transform prefabs, string tag, int size)
	{
		GameObject go = Obj(name, prefabs, tag);
		Tappable(go, size);
		return go;
	}

	/// <summary>
	/// A pearl of one type: the root is the tappable target; its child "target" carries the
	/// color's tag, which diamond mode uses to find the pearls of one color.
	/// </summary>
	static GameObject Pearl(Transform prefabs, int type, GameObject explosion, GameObject shine, int size)
	{
		GameObject root = Prefab(PearlNames[type], prefabs, "target", size);
		TargetScript pearl = root.AddComponent<TargetScript>();
		pearl.color = type;
		pearl.isGameTarget = true;
		pearl.explosion = explosion;
		pearl.pearlShine = shine;
		PearlParts(pearl, Animated("target", root.transform));
		// For example, type 2 gives a prefab named pearlSilver, tagged target, whose child is
		// tagged pearl2.
		pearl.target.tag = "pearl" + type;
		return root;
	}
}
