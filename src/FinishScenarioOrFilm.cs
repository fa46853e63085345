/*
 * Spawns the reward icons shown when a scenario, film, VFX job, building or research finishes, and
 * removes this component once they are all collected. Each Finish method clones prefabs under a
 * parent, places them at fixed local positions, subscribes its matching OnEnd handler to every
 * clone's OnEndWork and configures the clone with SetParams. Every handler bumps the one shared
 * _endWorkCount. When that count reaches the number of clones the method spawned (1, 2, or 3 or 4
 * for contracts depending on an item reward), the handler calls DestroyImmediate on this
 * component, not its GameObject.
 */
using UnityEngine;
using System;
using System.Linq;

class FinishScenarioOrFilm : MonoBehaviour
{
	/// <summary>
	/// Target counts for the three contract kinds: 4 with an item reward and 3 without. The other
	/// handlers compare against fixed literals.
	/// </summary>
	private int _scenarioContractEndWorkCount = 0;
	private int _vfxContractEndWorkCount = 0;
	private int _hangarContractEndWorkCount = 0;
	/// <summary>
	/// Shared by all handlers, so one instance should serve one Finish call; clones from two calls
	/// would add into the same count.
	/// </summary>
	private int _endWorkCount = 0;

	/// <summary>
	/// Spawns the scenario icon and an experience icon 200 units to its right, both feeding
	/// OnEndScenarioWork, which completes at 2.
	/// </summary>
	public void FinishScenario(GameObject scenarioGameObject, GameObject studioExpGameObject, GameObject parent, ScriptersOfficeStage scriptersOfficeStage, int exp)
	{
		GameObject scenario = GameObject.Instantiate(scenarioGameObject) as GameObject;
		// Parenting before setting local position and scale makes those values relative to parent.
		scenario.transform.parent = parent.transform;
		scenario.SetActive(true);
		scenario.name = scenarioGameObject.name;
		scenario.transform.localPosition = new Vector3(0, 50, -650);
		scenario.transform.localScale = new Vector3(1, 1, 1);
		FinishScenarioOrFilmMoveTargetAnimation scenarioFinish = scenario.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		scenarioFinish.OnEndWork += OnEndScenarioWork;
		scenarioFinish.SetParams(false, "scenario", false, 0);

		GameObject studioExp = GameObject.Instantiate(studioExpGameObject) as GameObject;
		studioExp.transform.parent = parent.transform;
		studioExp.SetActive(true);
		studioExp.name = studioExpGameObject.name;
		studioExp.transform.localPosition = new Vector3(200, 50, -650);
		studioExp.transform.localScale = new Vector3(1, 1, 1);
		FinishScenarioOrFilmMoveTargetAnimation expFinish = studioExp.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		expFinish.OnEndWork += OnEndScenarioWork;
		expFinish.SetParams(false, "studioExp", false, exp);
		
		// Hands the scriptwriters' office stage to the hire popup at spawn time, not when the
		// icons are collected.
		GlobalVars.Instance.popUpHireForScript.SetParamsForFinish(scriptersOfficeStage);
	}

	/// <summary>
	/// Spawns dollar and movie magic icons side by side, an experience icon on a random side and,
	/// optionally, an item icon opposite it; all of them feed OnEndScenarioContractWork.
	/// </summary>
	public void FinishScenarioContract(GameObject dollarGameObject, GameObject movieMagicGameObject, GameObject itemGameObject, GameObject studioExpGameObject, GameObject parent, int dollars, int movieMagic, int exp, int itemId = 0, int partType = 0)
	{
		GameObject dollars1 = GameObject.Instantiate(dollarGameObject) as GameObject;
		dollars1.transform.parent = parent.transform;
		dollars1.SetActive(true);
		dollars1.name = dollarGameObject.name;
		dollars1.transform.localPosition = new Vector3(-50, 20, -250);
		dollars1.transform.localScale = new Vector3(1, 1, 1);
		FinishScenarioOrFilmMoveTargetAnimation dollar1Finish = dollars1.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		dollar1Finish.OnEndWork += OnEndScenarioContractWork;
		dollar1Finish.SetParams(true, "dollar", false, dollars);

		GameObject movieMagic1 = GameObject.Instantiate(movieMagicGameObject) as GameObject;
		movieMagic1.transform.parent = parent.transform;
		movieMagic1.SetActive(true);
		movieMagic1.name = movieMagicGameObject.name;
		movieMagic1.transform.localPosition = new Vector3(50, 20, -250);
		movieMagic1.transform.localScale = new Vector3(1, 1, 1);
		FinishScenarioOrFilmMoveTargetAnimation movieMagic1Finish = movieMagic1.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		movieMagic1Finish.OnEndWork += OnEndScenarioContractWork;
		movieMagic1Finish.SetParams(true, "mm", true, movieMagic);

		// A coin flip picks the layout: when true, experience sits at x = -180 and the item at x =
		// +180, and the reverse when false.
		bool isRight = Helper.Random.NextDouble() > 0.5;
		GameObject studioExp = GameObject.Instantiate(studioExpGameObject) as GameObject;
		studioExp.transform.parent = parent.transform;
		studioExp.SetActive(true);
		studioExp.name = studioExpGameObject.name;
		studioExp.transform.localPosition = new Vector3(isRight ? -180 : 180, 20, -650);
		studioExp.transform.localScale = new Vector3(1, 1, 1);
		FinishScenarioOrFilmMoveTargetAnimation expFinish = studioExp.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		expFinish.OnEndWork += OnEndScenarioContractWork;
		// This SetParams overload takes the amount before the flag. It gets !isRight while the
		// item gets isRight, so the two receive opposite flags.
		expFinish.SetParams(true, "studioExp", exp, !isRight);

		// An itemId of 0 means no item reward, leaving three icons to collect.
		if(itemId != 0)
		{
			GameObject itemImage = GameObject.Instantiate(itemGameObject) as GameObject;
			itemImage.transform.parent = parent.transform;
			itemImage.SetActive(true);
			itemImage.name = itemGameObject.name;
			itemImage.transform.localPosition = new Vector3(isRight ? 180 : -180, 20, -250);
			itemImage.transform.localScale = new Vector3(1, 1, 1);
			CreateItem(itemId, partType, itemImage);
			FinishScenarioOrFilmMoveTargetAnimation itemFinish = itemImage.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
			itemFinish.OnEndWork += OnEndScenarioContractWork;
			itemFinish.SetParams(true, "item", isRight, itemId, (PartType)partType);
			// Assigned after every OnEndWork subscription, so the handler relies on no icon
			// finishing before this method returns.
			_scenarioContractEndWorkCount = 4;
		}
		else
		{
			_scenarioContractEndWorkCount = 3;
		}
	}

	/// <summary>
	/// Same two-icon layout as FinishScenario, feeding OnEndFilmWork, and it passes the hangar to
	/// the finish-job popup at spawn time.
	/// </summary>
	public void FinishFilm(GameObject filmGameObject, GameObject expGameObject, GameObject parent, FilmMaking hangar, int exp)
	{
		GameObject film = GameObject.Instantiate(filmGameObject) as GameObject;
		film.transform.parent = parent.transform;
		film.SetActive(true);
		film.name = filmGameObject.name;
		film.transform.localPosition = new Vector3(0, 50, -650);
		film.transform.localScale = new Vector3(1, 1, 1);
		FinishScenarioOrFilmMoveTargetAnimation filmFinish = film.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		filmFinish.OnEndWork += OnEndFilmWork;
		filmFinish.SetParams(false, "film", false, 0);
		
		GameObject exp1 = GameObject.Instantiate(expGameObject) as GameObject;
		exp1.transform.parent = parent.transform;
		exp1.SetActive(true);
		exp1.name = expGameObject.name;
		exp1.transform.localPosition = new Vector3(200, 50, -650);
		exp1.transform.localScale = new Vector3(1, 1, 1);
		FinishScenarioOrFilmMoveTargetAnimation expFinish = exp1.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		expFinish.OnEndWork += OnEndFilmWork;
		expFinish.SetParams(false, "studioExp", exp, false);
		
		GlobalVars.Instance.popUpFinishAnyJob.Finish(hangar);
	}

	/// <summary>
	/// Takes movieMagic before dollars, the reverse of the scenario and VFX contract methods, so
	/// callers must match this order. During the HangarContracts tutorial every icon gets a short
	/// auto-take time.
	/// </summary>
	public void FinishFilmContract(GameObject dollarGameObject, GameObject movieMagicGameObject, GameObject itemGameObject, GameObject studioExpGameObject, GameObject parent, int movieMagic, int dollars, int exp, int itemId = 0, int partType = 0)
	{
		GameObject dollar = GameObject.Instantiate(dollarGameObject) as GameObject;
		dollar.transform.parent = parent.transform;
		dollar.SetActive(true);
		dollar.name = dollarGameObject.name;
		dollar.transform.localPosition = new Vector3(-50, 20, -650);
		dollar.transform.localScale = new Vector3(1, 1, 1);
		FinishScenarioOrFilmMoveTargetAnimation dollarFilmFinish = dollar.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		dollarFilmFinish.OnEndWork += OnEndFilmContractWork;
		dollarFilmFinish.SetParams(true, "dollar", false, dollars);
		if(GameUIManager.tutorialController.currentTutorial == Tutorials.HangarContracts)
		{
			dollarFilmFinish.SetShortTimeToAutoTakeForTutorial();
		}
		
		GameObject movieMagic1 = GameObject.Instantiate(movieMagicGameObject) as GameObject;
		movieMagic1.transform.parent = parent.transform;
		movieMagic1.SetActive(true);
		movieMagic1.name = movieMagicGameObject.name;
		movieMagic1.transform.localPosition = new Vector3(50, 20, -650);
		movieMagic1.transform.localScale = new Vector3(1, 1, 1);
		FinishScenarioOrFilmMoveTargetAnimation movieMagicFilmFinish = movieMagic1.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		movieMagicFilmFinish.OnEndWork += OnEndFilmContractWork;
		movieMagicFilmFinish.SetParams(true, "mm", true, movieMagic);
		if(GameUIManager.tutorialController.currentTutorial == Tutorials.HangarContracts)
		{
			movieMagicFilmFinish.SetShortTimeToAutoTakeForTutorial();
		}

		bool isRight = Helper.Random.NextDouble() > 0.5;
		GameObject studioExp = GameObject.Instantiate(studioExpGameObject) as GameObject;
		studioExp.transform.parent = parent.transform;
		studioExp.SetActive(true);
		studioExp.name = studioExpGameObject.name;
		studioExp.transform.localPosition = new Vector3(isRight ? -180 : 180, 20, -650);
		studioExp.transform.localScale = new Vector3(1, 1, 1);
		FinishScenarioOrFilmMoveTargetAnimation expFinish = studioExp.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		if(GameUIManager.tutorialController.currentTutorial == Tutorials.HangarContracts)
		{
			// In that tutorial the experience reward is replaced by the gap to the level 1
			// threshold: a threshold of 100 with 30 exp held gives 70. First throws if no level 1
			// entry exists.
			exp =  (int)GlobalVars.Instance.studioExpBalanceParams.First(t => (int)t.StudioLevel == 1).Exp - (int)GlobalVars.Instance.exp;
			expFinish.SetShortTimeToAutoTakeForTutorial();
		}
		expFinish.OnEndWork += OnEndFilmContractWork;

		expFinish.SetParams(true, "studioExp", exp, !isRight);

		if(itemId != 0)
		{
			GameObject itemImage = GameObject.Instantiate(itemGameObject) as GameObject;
			itemImage.transform.parent = parent.transform;
			itemImage.SetActive(true);
			itemImage.name = itemGameObject.name;
			itemImage.transform.localPosition = new Vector3(isRight ? 180 : -180, 20, -250);
			itemImage.transform.localScale = new Vector3(1, 1, 1);
			CreateItem(itemId, partType, itemImage);
			FinishScenarioOrFilmMoveTargetAnimation itemFinish = itemImage.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
			itemFinish.OnEndWork += OnEndFilmContractWork;
			itemFinish.SetParams(true, "item", isRight, itemId, (PartType)partType);
			// Read by OnEndFilmContractWork, which also resumes the tutorial when all icons are
			// taken.
			_hangarContractEndWorkCount = 4;
		}
		else
		{
			_hangarContractEndWorkCount = 3;
		}
	}

	/// <summary>
	/// Mirrors FinishFilm one row lower (y = -50), using OnEndVfxWork; no popup is opened here.
	/// </summary>
	public void FinishVfx(GameObject filmGameObject, GameObject expGameObject, GameObject parent, int exp)
	{
		GameObject vfx = GameObject.Instantiate(filmGameObject) as GameObject;
		vfx.transform.parent = parent.transform;
		vfx.SetActive(true);
		vfx.name = filmGameObject.name;
		vfx.transform.localPosition = new Vector3(0, -50, -650);
		vfx.transform.localScale = new Vector3(1, 1, 1);
		FinishScenarioOrFilmMoveTargetAnimation finish = vfx.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		finish.OnEndWork += OnEndVfxWork;
		finish.SetParams(false, "vfx", false, 0);
		
		GameObject studioExp = GameObject.Instantiate(expGameObject) as GameObject;
		studioExp.transform.parent = parent.transform;
		studioExp.SetActive(true);
		studioExp.name = expGameObject.name;
		studioExp.transform.localPosition = new Vector3(200, -50, -650);
		studioExp.transform.localScale = new Vector3(1, 1, 1);
		FinishScenarioOrFilmMoveTargetAnimation expFinish = studioExp.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		expFinish.OnEndWork += OnEndVfxWork;
		expFinish.SetParams(false, "studioExp", exp, false);
	}
	
	/// <summary>
	/// Same layout and random side choice as FinishScenarioContract, shifted to y = -20, with
	/// OnEndVfxContractWork counting against _vfxContractEndWorkCount.
	/// </summary>
	public void FinishVfxContract(GameObject dollarGameObject, GameObject movieMagicGameObject, GameObject itemGameObject, GameObject studioExpGameObject, GameObject parent, int dollars, int movieMagic, int exp, int itemId = 0, int partType = 0)
	{
		GameObject dollars1 = GameObject.Instantiate(dollarGameObject) as GameObject;
		dollars1.transform.parent = parent.transform;
		dollars1.SetActive(true);
		dollars1.name = dollarGameObject.name;
		dollars1.transform.localPosition = new Vector3(-50, -20, -250);
		dollars1.transform.localScale = new Vector3(1, 1, 1);
		FinishScenarioOrFilmMoveTargetAnimation dollar1Finish = dollars1.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		dollar1Finish.OnEndWork += OnEndVfxContractWork;
		dollar1Finish.SetParams(true, "dollar", false, dollars);
		
		GameObject movieMagic1 = GameObject.Instantiate(movieMagicGameObject) as GameObject;
		movieMagic1.transform.parent = parent.transform;
		movieMagic1.SetActive(true);
		movieMagic1.name = movieMagicGameObject.name;
		movieMagic1.transform.localPosition = new Vector3(50, -20, -250);
		movieMagic1.transform.localScale = new Vector3(1, 1, 1);
		FinishScenarioOrFilmMoveTargetAnimation movieMagic1Finish = movieMagic1.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		movieMagic1Finish.OnEndWork += OnEndVfxContractWork;
		movieMagic1Finish.SetParams(true, "mm", true, movieMagic);
		
		bool isRight = Helper.Random.NextDouble() > 0.5;
		GameObject studioExp = GameObject.Instantiate(studioExpGameObject) as GameObject;
		studioExp.transform.parent = parent.transform;
		studioExp.SetActive(true);
		studioExp.name = studioExpGameObject.name;
		studioExp.transform.localPosition = new Vector3(isRight ? -180 : 180, -20, -650);
		studioExp.transform.localScale = new Vector3(1, 1, 1);
		FinishScenarioOrFilmMoveTargetAnimation expFinish = studioExp.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		expFinish.OnEndWork += OnEndVfxContractWork;
		expFinish.SetParams(true, "studioExp", exp, !isRight);
		
		if(itemId != 0)
		{
			GameObject itemImage = GameObject.Instantiate(itemGameObject) as GameObject;
			itemImage.transform.parent = parent.transform;
			itemImage.SetActive(true);
			itemImage.name = itemGameObject.name;
			itemImage.transform.localPosition = new Vector3(isRight ? 180 : -180, -20, -250);
			itemImage.transform.localScale = new Vector3(1, 1, 1);
			CreateItem(itemId, partType, itemImage);
			FinishScenarioOrFilmMoveTargetAnimation itemFinish = itemImage.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
			itemFinish.OnEndWork += OnEndVfxContractWork;
			itemFinish.SetParams(true, "item", isRight, itemId, (PartType)partType);
			_vfxContractEndWorkCount = 4;
		}
		else
		{
			_vfxContractEndWorkCount = 3;
		}
	}

	/// <summary>
	/// Spawns a dollar icon at x = -200 and a movie magic icon at x = +200, counted by
	/// OnEndFilmWork, which completes at 2.
	/// </summary>
	public void FinishMakingFilm(GameObject dollarGameObject, GameObject movieMagicGameObject, GameObject parent, int dollars, int movieMagic)
	{
		GameObject dollar1 = GameObject.Instantiate(dollarGameObject) as GameObject;
		dollar1.transform.parent = parent.transform;
		dollar1.SetActive(true);
		dollar1.name = dollarGameObject.name;
		dollar1.transform.localPosition = new Vector3(-200, 50, -650);
		dollar1.transform.localScale = new Vector3(1, 1, 1);
		// Placed relative to parent first, then moved under the grandparent. Setting
		// Transform.parent keeps the world position, so the icon stays where parent's local
		// coordinates put it.
		dollar1.transform.parent = parent.transform.parent.transform;
		FinishScenarioOrFilmMoveTargetAnimation dollar1Finish = dollar1.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		dollar1Finish.OnEndWork += OnEndFilmWork;
		dollar1Finish.SetParams(true, "dollar", dollars, false);
		
		GameObject movieMagic1 = GameObject.Instantiate(movieMagicGameObject) as GameObject;
		movieMagic1.transform.parent = parent.transform;
		movieMagic1.SetActive(true);
		movieMagic1.name = movieMagicGameObject.name;
		movieMagic1.transform.localPosition = new Vector3(200, 50, -650);
		movieMagic1.transform.localScale = new Vector3(1, 1, 1);
		movieMagic1.transform.parent = parent.transform.parent.transform;
		FinishScenarioOrFilmMoveTargetAnimation movieMagic1Finish = movieMagic1.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		movieMagic1Finish.OnEndWork += OnEndFilmWork;
		movieMagic1Finish.SetParams(true, "mm", movieMagic, false);
	}

	/// <summary>
	/// Spawns a single experience icon handled by OnEndBuild, which completes at 1. During the
	/// BuildScriptwritersOffice tutorial the icon gets a short auto-take time.
	/// </summary>
	public void FinishBuilding(GameObject studioExpGameObject, GameObject parent, int exp)
	{
		GameObject studioExp = GameObject.Instantiate(studioExpGameObject) as GameObject;
		studioExp.transform.parent = parent.transform;
		studioExp.SetActive(true);
		studioExp.name = studioExpGameObject.name;
		studioExp.transform.localPosition = new Vector3(0, 50, -650);
		studioExp.transform.localScale = new Vector3(1, 1, 1);
		FinishScenarioOrFilmMoveTargetAnimation expFinish = studioExp.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		expFinish.OnEndWork += OnEndBuild;
		expFinish.SetParams(false, "studioExp", exp, false);
		if(GameUIManager.tutorialController.currentTutorial == Tutorials.BuildScriptwritersOffice)
		{
			expFinish.SetShortTimeToAutoTakeForTutorial();
		}
	}

	/// <summary>
	/// Single experience icon like FinishBuilding, completed by OnEndResearchWork at 1, with no
	/// tutorial shortcut.
	/// </summary>
	public void FinishResearch(GameObject studioExpGameObject, GameObject parent, int exp)
	{
		GameObject studioExp = GameObject.Instantiate(studioExpGameObject) as GameObject;
		studioExp.transform.parent = parent.transform;
		studioExp.SetActive(true);
		studioExp.name = studioExpGameObject.name;
		studioExp.transform.localPosition = new Vector3(0, 50, -650);
		studioExp.transform.localScale = new Vector3(1, 1, 1);
		FinishScenarioOrFilmMoveTargetAnimation expFinish = studioExp.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>();
		expFinish.OnEndWork += OnEndResearchWork;
		expFinish.SetParams(false, "studioExp", exp, false);
	}

	/// <summary>
	/// Counts a collected scenario or experience icon; the second one removes this component.
	/// </summary>
	void OnEndScenarioWork()
	{
		_endWorkCount++;
		if(_endWorkCount == 2)
		{
			DestroyImmediate(this);
		}
	}

	/// <summary>
	/// Completes when the count matches the 3 or 4 stored by FinishScenarioContract.
	/// </summary>
	void OnEndScenarioContractWork()
	{
		_endWorkCount++;
		if(_endWorkCount == _scenarioContractEndWorkCount)
		{
			DestroyImmediate(this);
		}
	}
	
	/// <summary>
	/// FinishFilm and FinishMakingFilm both spawn two icons into this handler, so the second
	/// collected one completes.
	/// </summary>
	void OnEndFilmWork()
	{
		_endWorkCount++;
		if(_endWorkCount == 2)
		{
			DestroyImmediate(this);
		}
	}
	
	/// <summary>
	/// Completes when the count reaches _hangarContractEndWorkCount.
	/// </summary>
	void OnEndFilmContractWork()
	{
		_endWorkCount++;
		if(_endWorkCount == _hangarContractEndWorkCount)
		{
			// If the tutorial is waiting for the player to take this reward, it continues before
			// the component is destroyed.
			if(GameUIManager.tutorialController.NeedWaitUserTakeRewardAfterFirstScenarioContract)
			{
				GameUIManager.tutorialController.ContinueThirdTutorial();
			}
			DestroyImmediate(this);
		}
	}
	
	/// <summary>
	/// Completes at 2, matching the two icons from FinishVfx.
	/// </summary>
	void OnEndVfxWork()
	{
		_endWorkCount++;
		if(_endWorkCount == 2)
		{
			DestroyImmediate(this);
		}
	}
	
	/// <summary>
	/// Completes at the 3 or 4 stored by FinishVfxContract.
	/// </summary>
	void OnEndVfxContractWork()
	{
		_endWorkCount++;
		if(_endWorkCount == _vfxContractEndWorkCount)
		{
			DestroyImmediate(this);
		}
	}

	/// <summary>
	/// Fixed at 1 because FinishBuilding spawns only one icon.
	/// </summary>
	void OnEndBuild()
	{
		_endWorkCount++;
		if(_endWorkCount == 1)
		{
			DestroyImmediate(this);
		}
	}
	
	/// <summary>
	/// Completes at 1, matching the single icon from FinishResearch.
	/// </summary>
	void OnEndResearchWork()
	{
		_endWorkCount++;
		if(_endWorkCount == 1)
		{
			DestroyImmediate(this);
		}
	}

	/// <summary>
	/// Builds the item's part sprite as a child of the item icon; Utils supplies its sprite name,
	/// object name and size from the item id and part type.
	/// </summary>
	void CreateItem(int itemId, int partType, GameObject parent)
	{
		var partGameObject = GameObject.Instantiate(GlobalVars.Instance.craftPartSpritePrefab) as GameObject;
		partGameObject.SetActive(true);
		partGameObject.transform.parent = parent.transform;
		partGameObject.transform.localScale = Vector3.one;
		partGameObject.transform.localEulerAngles = Vector3.zero;
		Vector2 size = Utils.GetSizeOfDecorPartParams(partGameObject.GetComponent<tk2dSprite>(), itemId, (PartType)partType);
		string spriteName = Utils.GetSpriteNameForDecorPart(partGameObject.GetComponent<tk2dSprite>(), itemId, (PartType)partType);
		partGameObject.GetComponent<tk2dSprite>().SetSprite(spriteName);
		partGameObject.name = Utils.GetDecorationPartName(itemId, (PartType)partType);
		// Shifts the sprite by 22.5 units per extra size cell, left in x and up in y: size (2, 1)
		// gives (-22.5, 0), and size (1, 1) gives no shift; z is -3 relative to the icon.
		partGameObject.transform.localPosition = new Vector3(-22.5f*(size.x-1f), 22.5f*(size.y-1f), -3);
	}
}
