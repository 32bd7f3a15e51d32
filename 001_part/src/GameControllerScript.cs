/*
 * Drives one round of a tap-to-pop pearl game on a 7×5 grid of 35 cells. Update turns touches, or
 * mouse clicks when pcTest is set in the editor, into rays that Shoot dispatches by tag to each
 * hit object's Blast. Popped pearls report back through Chain, which tracks runs of three
 * same-coloured pops to raise the level, add score and drop a diamond. CreateNewTargets fills the
 * grid from random triples, fixed patterns or bomb patterns and records used cells in
 * blockedPositions. DropDiamond and DropTimeBonus read that array to find a free cell, and they
 * wait until changingPattern is cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using PathologicalGames;

[System.Serializable]
public class GameControllerScript : MonoBehaviour
{
	/// <summary>
	/// Number of completed triples (chainKeeper) that triggers a diamond drop, provided each triple
	/// comes within maxChainTime of the one before.
	/// </summary>
	public int howManyTillDiamond = 11;
	public bool pcTest;
	public bool timeBonusActive;
	public bool boltBonusActive;

	bool errorHappened;

	/// <summary>
	/// Set while DropDiamond is waiting to place a diamond, so CreateNewTargets will not pick a
	/// bomb pattern in that round.
	/// </summary>
	bool gonnaDropDiamond;

	public string[] targetPositions;
	/// <summary>
	/// One entry per grid cell, indexed row * 7 + column; 1 marks an occupied cell and 0 a free
	/// one. CreateNewTargets rebuilds it for every new set.
	/// </summary>
	public int[] blockedPositions;
	/// <summary>
	/// Comma-separated codes of 35 cells each, read by CreateTarget: "-" is an empty cell, "0" to
	/// "6" are the seven normal pearls, "7" and "8" the two evil pearls, and "11" a bomb bonus.
	/// </summary>
	public string[] patternArray;
	public string[] bombPatternArray;
	public GameObject bombBonus;

	public int level = 1;
	public int diamondsCollected;

	bool paused;

	public GameObject pearlGold;
	public GameObject pearlBlack;
	public GameObject pearlSilver;
	public GameObject pearlRed;
	public GameObject pearlBlue;
	public GameObject pearlGreen;
	public GameObject pearlPurple;
	public GameObject pearlEvilBlack;
	public GameObject pearlEvilWhite;

	public Transform[] pearlGoldArray;
	public Transform[] pearlBlackArray;
	public Transform[] pearlSilverArray;
	public Transform[] pearlRedArray;
	public Transform[] pearlBlueArray;
	public Transform[] pearlGreenArray;
	public Transform[] pearlPurpleArray;
	public Transform[] pearlEvilBlackArray;
	public Transform[] pearlEvilWhiteArray;
	public bool whichEvil;

	/// <summary>
	/// Cell size and gap used by CreateTarget to lay out the grid, so neighbouring cells sit
	/// targetSize + gap apart (102 + 10 = 112 by default).
	/// </summary>
	public int targetSize = 102;
	public int placeHolderY = 10;
	public int placeHolderX = 10;
	public GameObject ballShell;
	public GameObject explosion;
	public GameObject shotImpact;
	public GameObject scoreScreen;

	public Ray ray;
	public RaycastHit hit;

	/// <summary>
	/// 999 means no colour is in progress; normal colours are 0 to 6.
	/// </summary>
	public int lastColorPopped = 999;
	public int sameColorPopped;

	SmallPearlHolderScript smallPearlHolder;
	SoundControllerScript soundController;
	ActiveTargetArrayScript activeArray;

	/// <summary>
	/// Counts triples toward the next level and resets on each level-up. chainKeeper counts triples
	/// toward a diamond and resets when chainTimer runs out.
	/// </summary>
	public int chain = 0;
	public int chainKeeper;
	public float maxChainTime = 1f;
	public float chainTimer;

	public bool bonusLevel;
	public bool isPowerLevel;
	public float powerLevelTimer;
	public float maxPowerLevelTime = 5f;

	public GameObject colorDiamond;

	public int howManyPerPearl = 17;

	/// <summary>
	/// Base points per pop, multiplied by the current level.
	/// </summary>
	public int score = 5;

	ScoreHudScript scoreHud;

	public LayerMask mask;

	public bool changingPattern;

	public int timeBonusCounter;
	public int boltBonusCounter;

	public GameObject timeBonus;
	public GameObject timeUpText;

	public bool gameOver;

	public bool showingScore;

	public GameObject shine;

	public GameObject pauseScreen;

	public GameObject scoreHudGO;
	public GameObject timeBarGO;
	public GameObject smallPearlHolderGO;
	public GameObject pauseBtnGO;

	public GameObject admobGO;

	public void Awake()
	{
		// The arrays must exist before InitPatterns writes into them.
		patternArray = new string[10];
		bombPatternArray = new string[10];

		InitPatterns();
	}
	
	public void Start()
	{
		Application.targetFrameRate = 60;
		admobGO.SendMessage("RequestInterstitial");

		// Bonus types are switched on by stored flags, and any nonzero value counts as on.
		if(CryptoPlayerPrefs.GetInt("timeBonusActive", 0) != 0)
		{
			timeBonusActive = true;
		}

		if(CryptoPlayerPrefs.GetInt("boltBonusActive", 0) != 0)
		{
			boltBonusActive = true;
		}

		// FindGameObjectWithTag returns null when no object carries the tag, so each of these tags
		// must be present in the scene or Start throws.
		smallPearlHolder = (SmallPearlHolderScript)GameObject.FindGameObjectWithTag("smallPearlHolder").GetComponent(typeof(SmallPearlHolderScript));
		scoreHud = (ScoreHudScript)GameObject.FindGameObjectWithTag("scoreHud").GetComponent(typeof(ScoreHudScript));
		soundController = (SoundControllerScript)GameObject.FindGameObjectWithTag("soundController").GetComponent(typeof(SoundControllerScript));
		activeArray = (ActiveTargetArrayScript)GameObject.FindGameObjectWithTag("activeTargetArray").GetComponent(typeof(ActiveTargetArrayScript));

		GameObject.FindGameObjectWithTag("Analytics").SendMessage("ScreenHit", "GameScene");
	}
	
	public void Update()
	{
		//timers
		chainTimer += Time.deltaTime;
		// Resetting chainKeeper here means triples must come less than maxChainTime apart to build
		// toward a diamond.
		if(chainTimer >= maxChainTime)
		{
			chainKeeper = 0;
			chainTimer = 0;
		}

		// On Android, Escape toggles pause unless the score screen is up. Input is only read in
		// frames where Escape was not pressed.
		if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
			if(showingScore == false)
			{
				Pause();
			}
        }
		else
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				if(Input.touchCount > 0 && gameOver == false && !paused)
				{
					// Every touch that began this frame fires its own shot, so multi-finger taps
					// can hit several targets at once.
					for(int i = 0; i < Input.touchCount; i++)
					{
						if(Input.GetTouch(i).phase == TouchPhase.Began)
						{
							Vector2 touchPos;
							touchPos = Input.GetTouch(i).position;
							ray = Camera.main.ScreenPointToRay(touchPos);
							Shoot();
						}
					}
				}
			}

			if(pcTest)
			{
				if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
				{
					if(Input.GetMouseButtonDown(0) && gameOver == false && !paused)
					{
						ray = Camera.main.ScreenPointToRay(Input.mousePosition);
						Shoot();
					}
				}
			}
		}
	}

	//called if target is popped
	public void Chain(int color)
	{
		//color = from 0 - pearl count
		if(lastColorPopped == color) //lastcolor popped is the same as the color popped
		{
			// Counts pops of the current colour. Once it reaches 3 it goes back to 0 while
			// lastColorPopped stays the same, so the next pop of that colour starts a new triple.
			sameColorPopped++; //if color popped multiple times

			if(sameColorPopped >= 3)
			{
				sameColorPopped = 0;
				chain++;
				chainTimer = 0;

				chainKeeper++;

				if(!activeArray.diamondAction)
				{
					soundController.ChainSound(chainKeeper);
				}

				// Level goes up when the triples since the last level-up reach the level number.
				// At level 1 one triple gives level 2, and at level 2 two more triples give level
				// 3. The level stops at 11.
				if(chain >= level) 
				{
					if(level < 11)
					{
						level++;
					}
					chain = 0;
				}
			}

			if(!activeArray.diamondAction)
			{
				smallPearlHolder.ShowSmallPearl(sameColorPopped, color);
			}
		}
		else if(sameColorPopped >= 1 && !activeArray.diamondAction)//wrong color pressed
		{
			// A different colour after a run has started resets the run, the level and both bonus
			// counters, and empties the active array. The error flag stops bonuses in the next
			// set. During diamond action this branch is skipped, and a new colour just starts a
			// new run.
			errorHappened = true;
			timeBonusCounter = 0;
			boltBonusCounter = 0;
			if(!activeArray.diamondAction)
			{
				smallPearlHolder.ResetSmallPearl();
			}
			chain = 0;
			chainTimer = 0;
			chainKeeper = 0;
			level = 1;
			soundController.Wrong();
			activeArray.EmptyArray();
		}
		else //first time color is popped
		{
			// Reached on a new colour when no run is open, for example right after a triple, or
			// during diamond action.
			lastColorPopped = color;
			sameColorPopped = 1;
			if(!activeArray.diamondAction)
			{
				smallPearlHolder.ShowSmallPearl(sameColorPopped, color);
			}
		}

		// Runs after the branches, so an error pop scores at the reset level. A wrong pop made at
		// level 3 adds 5 × 1 = 5.
		scoreHud.newScore(score *level); //add score
		
		if(chainKeeper >= howManyTillDiamond && !activeArray.diamondAction)
		{
			StartCoroutine(DropDiamond());
			chainKeeper = 0;
		}
	}

	public void BombScore()
	{
		// Flat bomb reward of 5000, independent of level.
		scoreHud.newScore(500 * 10);
	}

	public void InitPatterns()
	{
		//target patterns
		patternArray[0] = "7,7,7,-,8,8,8," +
						"7,7,7,-,8,8,8," +
						"8,8,8,-,7,7,7," +
						"-,-,7,7,7,-,-," +
						"-,-,8,8,8,-,-";
		
		// The three fixed patterns use only the two evil pearl codes. Each string is 35 cells,
		// read row by row in 7-cell rows.
		patternArray[1] = "7,-,7,-,7,-,7," +
						"7,-,7,-,7,-,7," +
						"7,8,7,8,7,8,7," +
						"-,8,-,8,-,8,-," +
						"-,8,-,8,-,8,-";
		
		patternArray[2] = "-,-,7,7,7,-,-," +
						"8,8,7,8,7,8,8," +
						"8,8,7,8,7,8,8," +
						"8,8,7,8,7,8,8," +
						"-,-,7,7,7,-,-";
		
		//bomb patterns

		//random pearl color
		string zPos = UnityEngine.Random.Range(0, 7).ToString();
		// Each bomb pattern gets its own random colour from "0" to "6". The colour is chosen once
		// per Awake and keeps for the scene.
		string emptySpace = "-";

		// Bomb patterns place a bomb ("11") next to lines of one colour. Pattern 4 holds two
		// bombs.
		bombPatternArray[0] = "11" + "," + zPos + "," + zPos + "," + zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + 
							zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + 
							zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + 
							zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + 
							emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace;

		//random pearl color
		zPos = UnityEngine.Random.Range(0, 7).ToString();
		
		bombPatternArray[1] = emptySpace + "," + emptySpace + "," + zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," +
							zPos + "," + zPos + "," + "11" + "," + zPos + "," + zPos + "," + zPos + "," + emptySpace + "," + 
							emptySpace + "," + emptySpace + "," + zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + 
							emptySpace + "," + emptySpace + "," + zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + 
							emptySpace + "," + emptySpace + "," + zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace;

		//random pearl color
		zPos = UnityEngine.Random.Range(0, 7).ToString();
		
		bombPatternArray[2] = emptySpace + "," + emptySpace + "," + emptySpace + "," + zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + 
							emptySpace + "," + emptySpace + "," + emptySpace + "," + zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + 
							emptySpace + "," + zPos + "," + zPos + "," + "11" + "," + zPos + "," + zPos + "," + zPos + "," + 
							emptySpace + "," + emptySpace + "," + emptySpace + "," + zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + 
							emptySpace + "," + emptySpace + "," + emptySpace + "," + zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace;

		//random pearl color
		zPos = UnityEngine.Random.Range(0, 7).ToString();
		
		bombPatternArray[3] = zPos + "," + zPos + "," + zPos + "," + "11" + "," + zPos + "," + zPos + "," + zPos + "," +
							emptySpace + "," + emptySpace + "," + emptySpace + "," + zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + 
							emptySpace + "," + emptySpace + "," + emptySpace + "," + zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + 
							emptySpace + "," + emptySpace + "," + emptySpace + "," + zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + 
							emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace;

		//random pearl color
		zPos = UnityEngine.Random.Range(0, 7).ToString();
		
		bombPatternArray[4] = emptySpace + "," + emptySpace + "," + emptySpace + "," + zPos + "," + zPos + "," + zPos + "," + "11" + "," + 
							zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + zPos + "," + 
							zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + zPos + "," + 
							zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + zPos + "," + 
							"11" + "," + zPos + "," + zPos + "," + zPos + "," + emptySpace + "," + emptySpace + "," + emptySpace;

		//random pearl color
		zPos = UnityEngine.Random.Range(0, 7).ToString();
		
		// Only indices 0 to 5 are filled, which matches the Range(0,6) pick in CreateNewTargets.
		bombPatternArray[5] = 	emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + 
								emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + 
								emptySpace + "," + emptySpace + "," + zPos + "," + zPos + "," + zPos + "," + "11" + "," + zPos + "," + 
								emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + zPos + "," + emptySpace + "," + 
								emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + emptySpace + "," + zPos + "," + emptySpace;
	}

	public void Shoot()
	{
		soundController.PlayGunSound();

		// Only colliders in mask within 1000 units count. The gun sound plays even on a miss.
		if(Physics.Raycast(ray, out hit, 1000f, mask.value))
		{
			//target hit
			if(hit.transform.tag == "target")
			{
				soundController.ExplosionSound();

				// During diamond action, hitting a shining target makes it start a chain, while
				// hitting one that does not shine ends diamond action. The target is blasted
				// either way.
				if(activeArray.diamondAction)
				{
					if(((TargetScript)hit.transform.GetComponent(typeof(TargetScript))).shining)//if diamond mode and shining
					{
						((TargetScript)hit.transform.GetComponent(typeof(TargetScript))).chainStarter = true;
					}
					else if(activeArray.diamondAction && ((TargetScript)hit.transform.GetComponent(typeof(TargetScript))).shining == false)
					{
						activeArray.DisableDiamondAction();
					}
				}

				((TargetScript)hit.transform.GetComponent(typeof(TargetScript))).Blast();
			}
			//diamond hit
			else if(hit.transform.tag == "colorDiamond")
			{
				((ColorDiamondScript)hit.transform.GetComponent(typeof(ColorDiamondScript))).Blast();

			}
			//timeBonus hit
			else if(hit.transform.tag == "timeBonus")
			{
				soundController.TimeBonusSound();
				((TimeBonusScript)hit.transform.GetComponent(typeof(TimeBonusScript))).Blast();
			}
			//bombBonus hit
			else if(hit.transform.tag == "bombBonus")
			{
				((BombBonusScript)hit.transform.GetComponent(typeof(BombBonusScript))).Blast();
			}
		}
	}

	/// <summary>
	/// Converts a cell index from 0 to 34 into a grid position. Rows step down and columns step
	/// right, with column 3 centred at x = 0. Example with default sizes: number 10 is row 2,
	/// column 4, so x = 0 and y = 102 + 51 + 20 - 6 = 167.
	/// </summary>
	public void CreateTarget(int number, string pearlType)
	{
		//the position of the target
		Vector3 tmpPos = Vector3.zero;

		//add y value
		if(number >= 0 && number <= 6) //first row
		{
			// Integer division: 102 / 2 = 51, so row 1 gets y = 204 + 51 + 30 = 285 before the -6
			// offset.
			tmpPos.y = (targetSize * 2) + (targetSize / 2) + (placeHolderY * 3);
		}
		else if(number >= 7 && number <= 13) //second row
		{
			tmpPos.y = (targetSize) + (targetSize / 2) + (placeHolderY * 2);
		}
		else if(number >= 14 && number <= 20) //third row
		{
			tmpPos.y = (targetSize / 2) + placeHolderY;
		}
		else if(number >= 21 && number <= 27) //fourth row
		{
			tmpPos.y = -(targetSize / 2);
		}
		else if(number >= 28 && number <= 34) //fifth row
		{
			tmpPos.y = (-placeHolderY) - (targetSize / 2) - targetSize;
		}

		// Shifts all rows down by 6, giving y values of 279, 167, 55, -57 and -169.
		tmpPos.y = tmpPos.y - 6;

		//add x value based on positioning in
		//"number"
		if(number == 0 || number == 7 ||
			number == 14 || number == 21 ||
			number == 28) //first column
		{
			tmpPos.x = -(targetSize) * 3 - (placeHolderX * 3);
		}
		else if(number == 1 || number == 8 ||
			number == 15 || number == 22 ||
			number == 29) //second column
		{
			tmpPos.x = -(targetSize) * 2 - (placeHolderX * 2);
		}
		else if(number == 2 || number == 9 ||
			number == 16 || number == 23 ||
			number == 30) //third column
		{
			tmpPos.x = -(targetSize) - (placeHolderX);
		}
		else if(number == 3 || number == 10 ||
			number == 17 || number == 24 ||
			number == 31) //fourth column
		{
			tmpPos.x = 0;
		}
		else if(number == 4 || number == 11 ||
			number == 18 || number == 25 ||
			number == 32) //fifth column
		{
			tmpPos.x = (targetSize) + (placeHolderX);
		}
		else if(number == 5 || number == 12 ||
			number == 19 || number == 26 ||
			number == 33) //sixth column
		{
			tmpPos.x = (targetSize * 2) + (placeHolderX * 2);
		}
		else if(number == 6 || number == 13 ||
			number == 20 || number == 27 ||
			number == 34) //seventh column
		{
			tmpPos.x = (targetSize * 3) + (placeHolderX * 3);
		}

		// All targets share a fixed depth.
		tmpPos.z = 444;

		//pearl color "0" = Black

		switch(pearlType)
		{
		case "0":
			// Spawns from the "MainPool" pool rather than instantiating. Any code not listed in
			// the switch spawns nothing.
			PoolManager.Pools["MainPool"].Spawn(pearlBlack.transform, tmpPos, Quaternion.identity);
			break;
		case "1":
			PoolManager.Pools["MainPool"].Spawn(pearlGold.transform, tmpPos, Quaternion.identity);
			break;
		case "2":
			PoolManager.Pools["MainPool"].Spawn(pearlSilver.transform, tmpPos, Quaternion.identity);
			break;
		case "3":
			PoolManager.Pools["MainPool"].Spawn(pearlBlue.transform, tmpPos, Quaternion.identity);
			break;
		case "4":
			PoolManager.Pools["MainPool"].Spawn(pearlRed.transform, tmpPos, Quaternion.identity);
			break;
		case "5":
			PoolManager.Pools["MainPool"].Spawn(pearlGreen.transform, tmpPos, Quaternion.identity);
			break;
		case "6":
			PoolManager.Pools["MainPool"].Spawn(pearlPurple.transform, tmpPos, Quaternion.identity);
			break;
		case "7":
			PoolManager.Pools["MainPool"].Spawn(pearlEvilBlack.transform, tmpPos, Quaternion.identity);
			break;
		case "8":
			PoolManager.Pools["MainPool"].Spawn(pearlEvilWhite.transform, tmpPos, Quaternion.identity);
			break;
		case "9":
			PoolManager.Pools["MainPool"].Spawn(colorDiamond.transform, tmpPos, Quaternion.identity);
			break;
		case "10":
			PoolManager.Pools["MainPool"].Spawn(timeBonus.transform, tmpPos, Quaternion.identity);
			break;
		case "11":
			PoolManager.Pools["MainPool"].Spawn(bombBonus.transform, tmpPos, Quaternion.identity);
			break;
		}
	}

	public IEnumerator RandomTargets()
	{
		while(true)
		{
			yield return new WaitForSeconds(2);
		}
	}

	//creates a new set of targets
	public IEnumerator CreateNewTargets()
	{
		try
		{
			// Removes a leftover time bonus. FindGameObjectWithTag gives null when there is none,
			// and the resulting exception is caught and ignored.
			PoolManager.Pools["MainPool"].Despawn(GameObject.FindGameObjectWithTag("timeBonus").transform);
		}
		catch(Exception)
		{
		}

		bool droppedTimeBonus = false;
		bool droppedBoltBonus = false;

		sameColorPopped = 0;
		// The 999 sentinel makes the next pop start a fresh run.
		lastColorPopped = 999;
		soundController.TargetLiftSound();

		smallPearlHolder.ResetSmallPearl();

		//chance for bonus level
		if(UnityEngine.Random.Range(0, 20) == 0)
		{
			// There is a 1-in-20 chance of a pattern round, but only once the level is above 1.
			bonusLevel = true;
		}

		// Gives the player 0.3 s of extra chain time while the new set appears.
		chainTimer -= 0.3f;

		blockedPositions = new int[35];
		
		//bomb
		if((boltBonusActive && UnityEngine.Random.Range(0,2) == 0 && activeArray.diamondAction == false && gonnaDropDiamond == false && errorHappened == false) || (boltBonusCounter >= 5 && activeArray.diamondAction == false && gonnaDropDiamond == false && errorHappened == false && boltBonusActive == true))
		{
			droppedBoltBonus = true;
			//create target array from string array
			targetPositions = bombPatternArray[UnityEngine.Random.Range(0,6)].Split(","[0]);

			// Half the time the pattern is placed at 34 - i, which rotates it 180°: cell 0 (row 0,
			// column 0) moves to cell 34 (row 4, column 6).
			int tempNo = UnityEngine.Random.Range(0,2);

			for(int i = 0; i < 35; i++)
			{
				if(targetPositions[i] != "-") //pearl letter found
				{

					if(tempNo == 0)
					{
						blockedPositions[i] = 1;
						CreateTarget(i, targetPositions[i]);
					}
					else
					{
						blockedPositions[34-i] = 1;
						CreateTarget(34-i, targetPositions[i]);
					}
				}
			}
		}
		//normal
		else if(!bonusLevel || level == 1)
		{	
			// Places one triple of a random normal colour per level, each on a random free cell,
			// so level 11 fills 33 of the 35 cells. It yields one frame after each triple.
			for(int i = 1; i <= level; i++)
			{
				//randomize pearl
				int randomPearl = UnityEngine.Random.Range(0, 7);
				
				//create pearls
				for(int u = 0; u < 3; u++)
				{
					int tempPosNo = UnityEngine.Random.Range(0, 35);
					while(blockedPositions[tempPosNo] == 1)
					{
						tempPosNo = UnityEngine.Random.Range(0, 35);
					}
					
					CreateTarget(tempPosNo, randomPearl.ToString());
					blockedPositions[tempPosNo] = 1;
				}
				
				yield return null;
			}

			// A bonus round rolled at level 1 falls through to the normal branch and is dropped
			// here.
			if(bonusLevel == true) 
			{
				bonusLevel = false;
			}
		}
		//pattern
		else
		{
			targetPositions = patternArray[UnityEngine.Random.Range(0, 3)].Split(","[0]);

			for(int i = 0; i < 35; i++)
			{
				if(targetPositions[i] != "-") //pearl letter found
				{
					//pearl position in array is same as blockedPositions array
					blockedPositions[i] = 1;
					CreateTarget(i, targetPositions[i]);
				}
			}

			bonusLevel = false;
		}

		//tell the system that targets are created
		changingPattern = false;

		//chance to drop time bonus
		if(UnityEngine.Random.Range(0, 7) == 0 && timeBonusActive && !errorHappened || timeBonusCounter >= 6 && timeBonusActive && !errorHappened)
		{
			StartCoroutine(DropTimeBonus());
			droppedTimeBonus = true;
		}
		if(errorHappened)
		{
			// The error flag only blocks bonuses for the set that comes right after the mistake.
			errorHappened = false;
		}
		if(droppedTimeBonus == false)
		{
			// Counters go up for each round without their bonus and reset when it drops, which is
			// what forces a drop at 6 (time) or 5 (bolt).
			timeBonusCounter++;
		}
		else
		{
			timeBonusCounter = 0;
		}

		if(!droppedBoltBonus)
		{
			boltBonusCounter++;
		}
		else
		{
			boltBonusCounter = 0;
		}
	}

	public IEnumerator GameOver()
	{
		GameObject.FindGameObjectWithTag("introScreen").SendMessage("SlideInOut");
		gameOver = true;
		activeArray.EmptyArray();
		// Stores the score and sends an analytics event only when it beats the saved high score.
		if(scoreHud.score > CryptoPlayerPrefs.GetInt("highscore", 0))
		{
			CryptoPlayerPrefs.SetInt("highscore", scoreHud.score);
			GameObject.FindGameObjectWithTag("Analytics").SendMessage("EventHit", scoreHud.score);
		}
		soundController.outroSound.enabled = true;
		yield return new WaitForSeconds(0.5f);

		timeUpText.SetActive(true);
		yield return new WaitForSeconds(3);
	}

	public void Restart()
	{
		soundController.ExplosionSound();

		// Pause may have left timeScale at 0, so it is restored before the menu scene loads.
		Time.timeScale = 1;
		admobGO.SendMessage("DestroyBanner");
		Application.LoadLevel("menuScene");
	}

	public void ReducePowerModeTime()
	{
		powerLevelTimer -= 0.1f;
	}

	public IEnumerator UsedDiamond()
	{
		soundController.DiamondUsed();

		// Each diamond shortens the chain window by 0.15 s, so the first makes it 0.85 s.
		maxChainTime -= 0.15f;

		smallPearlHolder.ShowSmallDiamond();

		// Diamond reward: at level 4 this adds 5 × 25 × 4 = 500.
		scoreHud.newScore(score * 25 * level);
		diamondsCollected++;

		isPowerLevel = true;
		sameColorPopped = 0;

		activeArray.diamondActive = false;
		activeArray.diamondAction = true;
		// Switches the active array from "diamond on the board" to diamond action, then ends the
		// action after one second of scaled time.
		activeArray.diamondActionCounter = 0;

		StartCoroutine(activeArray.DiamondActive());

		DiamondModeScript diamondModeScreen = (DiamondModeScript)GameObject.FindGameObjectWithTag("diamondModeScreen").GetComponent(typeof(DiamondModeScript));
		diamondModeScreen.DiamondActive();
		
		yield return new WaitForSeconds(1);
		Debug.Log("diamond over");
		activeArray.DisableDiamondAction();
	}

	public IEnumerator DropDiamond()
	{
		// Set before the first yield so a CreateNewTargets running in the meantime skips its bomb
		// pattern.
		gonnaDropDiamond = true;
		yield return null;

		while(changingPattern)
		{
			yield return null;
		}

		soundController.DiamondActiveSound();

		activeArray.diamondActive = true;

		// Picks a random free cell by retrying, which depends on at least one cell being
		// unblocked.
		int tempPosNo = UnityEngine.Random.Range(0, 35);

		while(blockedPositions[tempPosNo] == 1)
		{
			tempPosNo = UnityEngine.Random.Range(0, 35);
		}
		
		CreateTarget(tempPosNo, "9");
		gonnaDropDiamond = false;
	}

	public IEnumerator DropTimeBonus()
	{
		// Waits one frame, then keeps waiting while a new set is being built, so the cell check
		// sees that set's blockedPositions.
		yield return null;

		while(changingPattern)
		{
			yield return null;
		}

		int tempPosNo = UnityEngine.Random.Range(0, 35);
		
		while(blockedPositions[tempPosNo] == 1)
		{
			tempPosNo = UnityEngine.Random.Range(0, 35);
		}

		// Marks the cell so later drops in the same set do not land on it.
		blockedPositions[tempPosNo] = 1;
		CreateTarget(tempPosNo, "10");
	}

	public void Pause()
	{
		soundController.ExplosionSound();

		// Toggles pause. Setting timeScale to 0 freezes Time.deltaTime and WaitForSeconds, so
		// chain timers and coroutines stop. Resuming restarts the time bar's countdown.
		if(!paused)
		{
			admobGO.SendMessage("CreateBanner");
			pauseScreen.SetActive(true);
			paused = true;
			scoreHudGO.SetActive(false);
			timeBarGO.SetActive(false);
			pauseBtnGO.SetActive(false);
			smallPearlHolderGO.SetActive(false);
			Time.timeScale = 0;
		}
		else
		{
			admobGO.SendMessage("DestroyBanner");
			pauseScreen.SetActive(false);
			paused = false;
			scoreHudGO.SetActive(true);
			timeBarGO.SetActive(true);
			((TimeBarScript)timeBarGO.GetComponent(typeof(TimeBarScript))).StartDecreaseTime();
			pauseBtnGO.SetActive(true);
			smallPearlHolderGO.SetActive(true);
			Time.timeScale = 1;
		}
	}
}
