/*
 * Holds a finite stock of food that workers collect in batches, instead of generating food over
 * time. Level works as a flag: 1 while stock remains and 0 once it is empty, kept up to date by
 * SetAmount and ResourceGet. When a worker arrives, ReturnAfterWork shows progress for the collect
 * time, and then WorkerFinished takes one batch, loads it onto the worker and sends the worker to
 * the main building. Start launches AnimFishing, which animates branches, foliage and a jumping
 * fish while the Worked object is active.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FishingPlace  : Building, IResourceStorage{
	private float timer = 0.0f;
	private int amount;
	
	//IResourceStorage ---------------------------
	public override int ResourceForGet()
	{
		if(Level == 0)
			return 0;
		else
			return Economics.fishingplace_generate;
		
	}
	
	public override int GetAmount ()
	{
		return amount;
	}
	
	public override void SetAmount (int value)
	{
		amount = value ;
		// Level follows the stock, so setting any nonzero amount makes the place usable again.
		Level = amount == 0 ? 0: 1; 
	}
	
	
	public override bool ResourceAvailable()
	{
		return amount > 0;
	}
	
	public virtual int ResourceGet()
	{
		int i;
		if(Level == 0)
		{
			i = 0;
		}
		else
		{	
			// This takes up to one batch: with a batch of 10 and 4 left, it returns 4, sets amount
			// to 0 and drops Level to 0.
			int need = Economics.fishingplace_generate;
			if(amount < need)
			{
				need = amount;
				amount = 0;
			}
			else
				amount -= need;
			
			if(amount == 0)
				Level = 0;
			
			i = need;
		}
		
		
		return i;
	}
	
	public override int Resource ()
	{
		return Economics.food();
	}
	
	public override  void Start ()
	{
		base.Start ();
		StartCoroutine (AnimFishing());
	}
	
	public override void Initialize ()
	{
		AccessLevels = new int[]{0,1};
		Transform i1 = transform.FindChild("Empty");
		Transform i2 = transform.FindChild("Worked");
		
		
		// The array has four slots although only Empty and Worked exist; slots 2 and 3 are null.
		ObjectLevels = new Transform[4]{i1,i2, null, null};
		amount  = Economics.fishingplace_start_amount;
		LevelMax = MaxAccessLevels;
		Level = 1;
		
	}

	public virtual IEnumerator AnimFishing()
	{
		Transform worked = transform.FindChild("Worked");
		
		Transform[] branches = new Transform[2];
		Transform[] foliages = new Transform[3];
		
		int j = 0;
		int k = 0;
		
		foreach (Transform c  in worked)
		{
			// A child matches only if its name contains the word after the first character,
			// because IndexOf > 0 rejects a match at index 0.
			if (c.name.IndexOf("branch") > 0)
			{
				branches[j] = c;
				j += 1;
			}
			else if (c.name.IndexOf("foliage") > 0)
			{
				foliages[k] = c;
				k += 1;
			}
		}
		
		tk2dSprite fish =  (tk2dSprite)worked.FindChild("fishing_place_fish").GetComponent(typeof(tk2dSprite));
		float fishanim = 0;
		float fishtime = 0;
		
		int i = 0;
		
		// The loop ends once the Worked object is deactivated.
		while(worked.gameObject.active)
		{
			i = 0;
			while(i < branches.Length)
			{
				Vector3 col = branches[i].localEulerAngles;
				// The i*10 phase offset keeps parts out of step; branches sway about 3 degrees.
				col.z = Mathf.Sin(0.4f * (Time.realtimeSinceStartup * Mathf.PI) + i*10) * 3f;
				branches[i].localEulerAngles = col;
				i ++;
			}
			i = 0;
			while(i < foliages.Length)
			{
				Vector3 col = foliages[i].GetChild(0).localPosition;
				col.y = Mathf.Sin((Time.realtimeSinceStartup * Mathf.PI) + i*10) * 1;
				foliages[i].GetChild(0).localPosition = col;
				
				
				col = foliages[i].GetChild(0).eulerAngles;
				col.z = Mathf.Sin(0.4f * (Time.realtimeSinceStartup * Mathf.PI) + i*10) * 4f;
				foliages[i].GetChild(0).eulerAngles = col;
				i ++;
			}
			
			// The fish waits 3 seconds, then jumps over 0.5 seconds (deltaTime*2); its alpha,
			// sin(pi*fishanim), rises to 1 mid-jump and returns to 0 while it turns from -90 to 90
			// degrees.
			if(fishtime < 3)
			{
				fishtime += Time.deltaTime;
				fishanim = 0;
			}
			else
			{
				if(fishanim < 1)
				{
					
					fishanim += Time.deltaTime*2;
				}
				else
				{
					// Resetting fishtime restarts the wait, and that branch also sets fishanim
					// back to 0.
					fishtime = 0;
				}
				
				float gg = Mathf.Sin(fishanim * Mathf.PI);
				Color col = fish.color;
				col.a = gg;
				fish.color = col;
				
				
				
				gg = Mathf.Lerp(-90, 90, fishanim);
				Vector3 dd = fish.transform.eulerAngles;
				dd.z = gg;
				fish.transform.eulerAngles = dd;
			}
			
			
			yield return null;
		}  
	}
	
	public override void WorkerReached(Worker worker)
	{
		base.WorkerReached (worker);
		worker.CurrentState = Worker.UnitState.WorkFood;
		StartCoroutine(ReturnAfterWork(worker));
	}
	
	public override IEnumerator ReturnAfterWork(Worker worker)
	{
		float tmr = 0;
		while(tmr < Economics.fishingplace_collect_time)
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr / Economics.fishingplace_collect_time);
			yield return null;
		}
		
		StartCoroutine(WorkerFinished(worker));
	}
	
	public override IEnumerator WorkerFinished(Worker worker)
	{
		StartCoroutine(base.WorkerFinished (worker));
		
		// The four slots are indexed by resource id, and only the food slot is filled.
		int[] i = new int[4];
		i[Resource()] = ResourceGet();

		worker.BringResourceAmount = i;
		worker.CurrentState = Worker.UnitState.GoBackWithItem;
		WaitingFor = null;
		worker.Run((Building)BuildingsController.instance.GetMainBuilding());
		
		Achievements.instance.IncResources(i);
		
		yield break;
	}
}
