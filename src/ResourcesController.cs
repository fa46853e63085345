/*
 * Animates the shown totals of three currencies: money, popcorn and movie magic. Each add or
 * remove call changes the GlobalVars total at once and queues a start-to-final entry; only the
 * call that finds the queue empty starts AddResSmooth, which eases the head entry over about one
 * second, then chains the next. Update rewrites each text mesh every frame from the head entry, or
 * from the real total when the queue is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResourcesController : MonoBehaviour
{
	/// <summary>
	/// One pending display change: total before the call, total after it, and the value now shown.
	/// </summary>
	[System.Serializable]
	class ResourcesQueue
	{
		public int startVal = 0;
		public int finVal = 0;
		public int currVal = 0;
	}

	private ResourcesQueue ResourcesQueueConstr(int startV, int finV, int currV)
	{
		return new ResourcesQueue
			{
				startVal = startV, 
				finVal = finV, 
				currVal = currV 
			};
	}
	
	/// <summary>
	/// Index 0 is the entry being animated and the only one displayed; hardCurrencyQueue tracks
	/// GlobalVars money.
	/// </summary>
	private List<ResourcesQueue> hardCurrencyQueue = new List<ResourcesQueue>();
	private List<ResourcesQueue> premCurrencyQueue = new List<ResourcesQueue>();
	private List<ResourcesQueue> movieMagicQueue = new List<ResourcesQueue>();

	public tk2dTextMesh hardCurrencyMesh;
	public tk2dTextMesh premCurrencyMesh;
	public tk2dTextMesh movieMagicMesh;

	public tk2dTextMesh splitRevenueText;

	// init
	public void Awake()
	{
		// Registers this instance globally so other code can reach these methods.
		GlobalVars.Instance.resourcesController = this;
	}

	public void AddSoftCurrency(int val)
	{
		// Since the total is updated right after, a second call starts where this entry ends:
		// money 100, add 50 then 30 queues 100→150 and 150→180.
		ResourcesQueue resUpd = ResourcesQueueConstr(GlobalVars.Instance.money, GlobalVars.Instance.money + val, GlobalVars.Instance.money);
		hardCurrencyQueue.Add(resUpd);

		GlobalVars.Instance.money += val;

		Messenger<int>.Broadcast ("gettingMoney", val);

		// A count above one means a coroutine is already running and will reach this entry later.
		if(hardCurrencyQueue.Count > 1)
			return;

		StartCoroutine(AddResSmooth (hardCurrencyQueue, hardCurrencyMesh.transform));
	}

	public void RemoveSoftCurrency(int val)
	{
		// val is added as given, so a decrease needs a negative val; no mesh is passed, so the
		// text does not pulse, and nothing is broadcast.
		ResourcesQueue resUpd = ResourcesQueueConstr(GlobalVars.Instance.money, GlobalVars.Instance.money + val, GlobalVars.Instance.money);
		hardCurrencyQueue.Add(resUpd);

		GlobalVars.Instance.money += val;

		if(hardCurrencyQueue.Count > 1)
			return;

		StartCoroutine(AddResSmooth (hardCurrencyQueue));
	}

	public void AddPremCurrency(int val)
	{
		ResourcesQueue resUpd = ResourcesQueueConstr(GlobalVars.Instance.popcorn, GlobalVars.Instance.popcorn + val, GlobalVars.Instance.popcorn);
		premCurrencyQueue.Add(resUpd);
		
		GlobalVars.Instance.popcorn += val;
		
		if(premCurrencyQueue.Count > 1)
			return;

		StartCoroutine(AddResSmooth (premCurrencyQueue, premCurrencyMesh.transform));
	}
	
	public void RemovePremCurrency(int val)
	{
		ResourcesQueue resUpd = ResourcesQueueConstr(GlobalVars.Instance.popcorn, GlobalVars.Instance.popcorn + val, GlobalVars.Instance.popcorn);
		premCurrencyQueue.Add(resUpd);
		
		GlobalVars.Instance.popcorn += val;
		
		if(premCurrencyQueue.Count > 1)
			return;
		
		StartCoroutine(AddResSmooth (premCurrencyQueue));
	}

	public void AddMovieMagicCurrency (int val)
	{
		ResourcesQueue resUpd = ResourcesQueueConstr(GlobalVars.Instance.movieMagic, GlobalVars.Instance.movieMagic + val, GlobalVars.Instance.movieMagic);
		movieMagicQueue.Add(resUpd);
		
		GlobalVars.Instance.movieMagic += val;

		Messenger<int>.Broadcast ("gettingMovieMagic", val);

		if(movieMagicQueue.Count > 1)
			return;
		
		StartCoroutine(AddResSmooth (movieMagicQueue, movieMagicMesh.transform));
	}

	public void RemoveMovieMagicCurrency(int val)
	{
		ResourcesQueue resUpd = ResourcesQueueConstr(GlobalVars.Instance.movieMagic, GlobalVars.Instance.movieMagic + val, GlobalVars.Instance.movieMagic);
		movieMagicQueue.Add(resUpd);
		
		GlobalVars.Instance.movieMagic += val;
		
		if(movieMagicQueue.Count > 1)
			return;
		
		StartCoroutine(AddResSmooth (movieMagicQueue));
	}

	IEnumerator AddResSmooth(List<ResourcesQueue> rQueue, Transform mesh = null, float time = 0)
	{
		while(true)
		{
			// After about one second of frame time the head is dropped and a new coroutine starts
			// at time 0 for the next, so one runs per queue.
			if(time >= 1)
			{
				rQueue.Remove(rQueue[0]);

				if(rQueue.Count > 0)
					StartCoroutine(AddResSmooth(rQueue, mesh));

				time = 0;
				yield break;
			}
			
			if(mesh != null)
			{
				// Shrinks the text from 1.2 times to normal size as time goes from 0 to 1.
				mesh.localScale = Vector3.Lerp(Vector3.one * 1.2f, Vector3.one, time);
			}

			// Rounded linear step: 100→150 at time 0.5 shows 125.
			rQueue[0].currVal = Mathf.RoundToInt(Mathf.Lerp(rQueue[0].startVal, rQueue[0].finVal, time));

			time += Time.deltaTime;
			yield return 0;
		}
	}

	IEnumerator AnimateTextMesh(Transform mesh, float time = 0)
	{
		while(true)
		{
			if(time >= 1)
			{
				yield break;
			}

			mesh.localScale = Vector3.Lerp(Vector3.one * 1.2f, Vector3.one, time);
			time += Time.deltaTime;
			yield return 0;
		}
	}

	void Update()
	{
		SetHardCurrPB();
		SetMovieMagicPB();
		SetPremCurrPB();
	}

	public void SetHardCurrPB(bool showReal = false)
	{
		// showReal or an empty queue shows the stored total, which is also the final value once
		// animation ends.
		if(showReal || hardCurrencyQueue.Count == 0)
		{
			hardCurrencyMesh.text = GlobalVars.Instance.money.ToString();
		}
		else
		{
			hardCurrencyMesh.text = hardCurrencyQueue[0].currVal.ToString ();
		}
	}

	public void SetPremCurrPB(bool showReal = false)
	{
		if(showReal || premCurrencyQueue.Count == 0)
		{
			premCurrencyMesh.text = GlobalVars.Instance.popcorn.ToString ();
		}
		else
		{
			premCurrencyMesh.text = premCurrencyQueue[0].currVal.ToString ();
		}
	}

	public void SetMovieMagicPB(bool showReal = false)
	{
		if(showReal || movieMagicQueue.Count == 0)
		{
			movieMagicMesh.text = GlobalVars.Instance.movieMagic.ToString();
		}
		else
		{
			movieMagicMesh.text = movieMagicQueue[0].currVal.ToString ();
		}
	}

	void OnApplicationQuit()
	{
		StopAllCoroutines();
	}
}
