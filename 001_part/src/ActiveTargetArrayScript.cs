/*
 * Tracks the pearls on the board in alltargetList and drives both board refills and the timed
 * diamond mode. Update clears the board when only one or two pearls remain. LateUpdate then asks
 * the game controller for new targets once the list is empty, the board is unpaused and no diamond
 * is active. While diamondAction is true, each SetNewDiamondActive click extends the timer and
 * lights pearls of one color. LateUpdate ends diamond mode by time or click count through
 * YieldDisableDiamondAction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

[System.Serializable]
public class ActiveTargetArrayScript : MonoBehaviour {
	
	public List<GameObject> alltargetList;
	public GameControllerScript gameController;

	public bool diamondActive;
	public bool selectNextColorPearl=true;
	
	public bool diamondAction;
	public float diamondActionCounter;
	public float maxdiamondActionCounter=5.0f;
	public float diamondActionAdditiveTime=0.5f;
	public int diamondClickCounter;
	
	/// <summary>
	/// Starts true so no refill happens until the countdown clears it.
	/// </summary>
	public bool paused=true;
	
	public void Awake()
	{
		alltargetList = new List<GameObject>();
		gameController=GameObject.FindGameObjectWithTag("gameController").GetComponent(typeof(GameControllerScript)) as GameControllerScript;
	}
	
	public void Update()
	{
		if(!gameController.bonusLevel)
		{
			// only a few pearls are left on the stage
			if(alltargetList.Count<=2 && alltargetList.Count>0 && !diamondActive && gameController.sameColorPopped==0)
			{			
				// Setting the flag first makes DiamondActive wait, and the emptied list lets
				// LateUpdate request new targets.
				gameController.changingPattern=true;
				EmptyArray();
			}
		}
	
	}
	
	public void LateUpdate()
	{	
		if(diamondAction)
		{
			diamondActionCounter+=Time.deltaTime;
			// The window is elapsed time against maxdiamondActionCounter, reduced by click
			// credits: with 5 s and 0.5 s per click, four clicks push the end to about 7 s, and
			// the twentieth click ends it at once.
			if(diamondActionCounter>=maxdiamondActionCounter || diamondClickCounter>=20)
			{
				StartCoroutine(YieldDisableDiamondAction());
			}
		}
	
		if(alltargetList.Count==0 && !diamondActive && !paused)
		{
	
			gameController.changingPattern=true;
			StartCoroutine(gameController.CreateNewTargets());
		}
	}
	
	public void AddTarget(GameObject newTarget)
	{
			this.alltargetList.Add(newTarget); 
	}
	
	public void RemoveTarget(GameObject deleteTarget)
	{
		for(int x = 0; x < alltargetList.Count; x++ ) 
		{
	
			// Matches by object name, so pooled pearls need distinct names to be told apart.
			if(alltargetList[x].transform.name==deleteTarget.transform.name)
			{
				alltargetList.RemoveAt(x);
			}
	    }	
	}
	
	public void EmptyArray()
	{	
		// Removes nothing itself; the loop ends only when despawning the first entry takes it out
		// of the list.
		while(alltargetList.Count>0)
		{
				PoolManager.Pools["MainPool"].Despawn(alltargetList[0].transform);	
		}
	}
	
	public IEnumerator DiamondActive()
	{
		yield return null;
		
		// Waits for any board refill to finish so the tag search sees the new pearls.
		while(gameController.changingPattern)
		{
			yield return null;
		}	
		
		GameObject[] allPearls = GameObject.FindGameObjectsWithTag("target");
		
		for(int i = 0; i < allPearls.Length; i++)
		{
			// The last object returned by the tag search sets the color, and every pearl of that
			// color, itself included, starts its particles.
			if(allPearls[i].GetComponent<TargetScript>().color==allPearls[allPearls.Length-1].GetComponent<TargetScript>().color)
			{
				allPearls[i].GetComponent<TargetScript>().ActivateParticles();
			}
		}
	
	}
	
	public void SetNewDiamondActive()
	{
		// Subtracting here extends the window that LateUpdate checks.
		diamondActionCounter-=diamondActionAdditiveTime;
		diamondClickCounter++;
		StartCoroutine("DiamondActive");
	}
	
	public void DisableDiamondAction()
	{
		if(!GameObject.FindGameObjectWithTag("timeBar").GetComponent<TimeBarScript>().gameOver)
		(GameObject.FindGameObjectWithTag("soundController").GetComponent(typeof(SoundControllerScript)) as SoundControllerScript).DiamondActionOver();
	
		diamondAction=false;
	
		gameController.chainKeeper=0;
	
		diamondClickCounter=0;

		GameObject[] allPearls = GameObject.FindGameObjectsWithTag("target");
		
		for(int i = 0; i < allPearls.Length; i++)
		{
			if(allPearls[i].GetComponent<TargetScript>().shining)
			{
				allPearls[i].GetComponent<TargetScript>().DeactivateParticles();
			}
		}
			
		(GameObject.FindGameObjectWithTag("diamondModeScreen").GetComponent(typeof(DiamondModeScript)) as DiamondModeScript).DiamondOver();

		// Any exception from this lookup is swallowed, so the rest of the shutdown is not
		// interrupted by it.
		try{(GameObject.FindGameObjectWithTag("smallPearlHolder").GetComponent(typeof(SmallPearlHolderScript)) as SmallPearlHolderScript).ResetSmallPearl();}catch(System.Exception) {};
	
	}
	
	public IEnumerator YieldDisableDiamondAction()
	{
		yield return null;
		
		DisableDiamondAction();
		
		// A second sweep after 0.3 s turns off pearls still shining by then, including any that
		// lit after the first sweep.
		yield return new WaitForSeconds(0.3f);
		
		GameObject[] allPearls = GameObject.FindGameObjectsWithTag("target");
		
		for(int i = 0; i < allPearls.Length; i++)
		{
			if(allPearls[i].GetComponent<TargetScript>().shining)
			{
				allPearls[i].GetComponent<TargetScript>().DeactivateParticles();
			}
		}
		
	}

}
