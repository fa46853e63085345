/*
 * Builds a scrollable popup that lists every actor in the global staff list and lets the player
 * move one of them into the trailer passed to ShowMenu. Each row is a clone of the StaffPlane
 * template showing the actor's avatar, name, level, experience and a trailer-status label.
 * ShowMenu clears the rows from the previous opening and stores the trailer and callback. CheckTap
 * later uses them when a row's button is tapped: it settles that actor, runs the callback, hides
 * the popup and saves. ShowMenu must run before CheckTap, because _trailer and _onSettle are only
 * set there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class PopUpSettleStaffToTrailer : PopUpBase 
{

	private TrailerController _trailer;
	private Action _onSettle;

	public GameObject ExitButton;
	public GameObject StaffPlaneParent;
	public UniversalMiniPlane StaffPlane;
	public tk2dUIScrollableArea Scroll;
	
	public void ShowMenu(TrailerController trailer, Action onSettle)
	{
		gameObject.SetActive(true);

		_onSettle = onSettle;

		// Rows from the previous opening are gathered first and destroyed afterwards, and any
		// child whose name contains "bricks" is kept.
		List<Transform> destroyChilds = new List<Transform>();
		for (int i = 0; i < StaffPlaneParent.transform.childCount; i++)
		{
			Transform t = StaffPlaneParent.transform.GetChild(i);
			if(t.name.Contains("bricks"))
				continue;
			destroyChilds.Add(StaffPlaneParent.transform.GetChild(i));
		}
		destroyChilds.ForEach(t =>
		                      {
			Destroy(t.gameObject);
		});

		int j = 0;
		IEnumerable<PersonController> releasedActors = GlobalVars.Instance.allStaff.Where(t => t.type == CharacterType.actor);
		foreach (PersonController p in releasedActors)
		{	
			FilmStaff staff = p.GetComponent<FilmStaff>();
			
			GameObject personPlane = Instantiate(StaffPlane.gameObject);
			personPlane.gameObject.SetActive(true);
			personPlane.transform.parent = StaffPlaneParent.transform;
			personPlane.name = j.ToString();
			// Rows stack downward 240 units apart, so row 0 sits at y = 8 and row 2 at y = -472.
			personPlane.transform.localPosition = new Vector3(0, -240 * j + 8, -1);
			personPlane.transform.localScale = new Vector3(1f, 1f, 1f);

			UniversalMiniPlane miniPlane = personPlane.GetComponent<UniversalMiniPlane>();
			
			// Add avatar
			GameObject myAvatarHolder = Instantiate(staff.icon.GetComponent<CharInfo>().avatar.gameObject);
			Utils.SetLayer(myAvatarHolder, miniPlane.avatarPlace.gameObject.layer);
			myAvatarHolder.transform.parent = miniPlane.avatarPlace;
			myAvatarHolder.transform.localPosition = Vector3.one;
			myAvatarHolder.transform.localScale = Vector3.one;


			tk2dTextMesh fineWithOutTrailer = personPlane.transform.FindChild("ForCasting").FindChild("Fine Without Trailer").GetComponent<tk2dTextMesh>();
			tk2dTextMesh requires = personPlane.transform.FindChild("ForCasting").FindChild("Requires").GetComponent<tk2dTextMesh>();
			tk2dTextMesh trailerRequireValue = personPlane.transform.FindChild("ForCasting").FindChild("Requires Trailer Name").GetComponent<tk2dTextMesh>();
			tk2dTextMesh trailerName = personPlane.transform.FindChild("ForCasting").FindChild("Trailer Name").GetComponent<tk2dTextMesh>();
			tk2dTextMesh trailerLowLevelName = personPlane.transform.FindChild("ForCasting").FindChild("Trailer Low Level Name").GetComponent<tk2dTextMesh>();

			// If the actor already has a trailer, the low-level label shows when that trailer's
			// level is below the actor's needed level, and the trailer-name label shows otherwise.
			// With no trailer, the actor shows either the fine-without-trailer label or the
			// requires label with the needed level.
			if (staff.trailer != null)
			{
				//if staff settles to trailer with lowerTier than he requires
				if (staff.NeededTrailerLevel() > (int) staff.trailer.buildingLvl)
				{
					trailerLowLevelName.gameObject.SetActive(true);
					trailerLowLevelName.text = Utils.FindTextInLocKit("menu_store_trailer", 0) + " " +
					                 staff.trailer.buildingLvl;
				}
				else
				{
					trailerName.gameObject.SetActive(true);
					trailerName.text = Utils.FindTextInLocKit("menu_store_trailer", 0) + " " +
					                 staff.trailer.buildingLvl;
				}
			}
			else
			{
				if (!staff.NeedGetTrailer())
				{
					fineWithOutTrailer.gameObject.SetActive(true);
				}
				else
				{
					requires.gameObject.SetActive(true);
					trailerRequireValue.gameObject.SetActive(true);
					trailerRequireValue.text = Utils.FindTextInLocKit("menu_store_trailer", 0) + " " + staff.NeededTrailerLevel();
				}
			}

			// Only the first row is handed to the tutorial, and only while the "Trigger Trailer"
			// quest is active.
			if (j == 0 && GameUIManager.tutorialController.gameObject.activeInHierarchy &&
			    GameUIManager.tutorialController.currentTutorialQuest.name == "Trigger Trailer")
			{
				GameUIManager.tutorialController.SetActorToTapForTrailerTutorial(personPlane.transform.FindChild("Move In Button").gameObject);
				
			}

			// Each space-separated word of the name goes on its own line, so "A B" becomes
			// "A\nB\n" with a trailing newline.
			var words = p.name.Split(' ').ToList();
			string characterName = string.Empty;
			foreach (var word in words)
			{
				characterName += word + "\n";
			}

			miniPlane.characterName.text = characterName;
			miniPlane.lvlMesh.text = staff.lvl.ToString();
			miniPlane.staff = staff;

			Utils.SetLevelStarSprite((int) staff.lvl, miniPlane.lvlParent.GetComponent<tk2dSprite>());
			miniPlane.SetTierImage();
			ChangeProgress(miniPlane.expValueMesh, miniPlane.expBar, staff.exp, ((int) staff.lvl));
			j++;
		}

		// Two rows fit without scrolling; each extra row adds 240, so four rows give 80 + 2 * 240
		// = 560.
		if (j > 2)
			Scroll.ContentLength = 80 + (j - 2) * 240;
		else
			Scroll.ContentLength = 81;
		_trailer = trailer;
	}

	protected override void CheckTap(GameObject go)
	{
		if (go == ExitButton)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			CloseMenu();
		}
		else if (go.transform.parent.GetComponent<UniversalMiniPlane>() != null)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			
			// The tapped object's parent is the row, and its staff is settled into the Construct
			// on the trailer's parent.
			UniversalMiniPlane mPlane = go.transform.parent.GetComponent<UniversalMiniPlane>();
			mPlane.staff.SettleToTrailer(_trailer.transform.parent.GetComponent<Construct>());

			// The callback runs before the popup hides and the game is saved.
			_onSettle();
			
			CloseMenu();
			NewSaveManager.SaveGameInfosByEvents(false);
		}
	}

	private void ChangeProgress(tk2dTextMesh expValueMesh, tk2dUIProgressBar expBar, int e, int l)
	{
		expValueMesh.text = e + " / " + GlobalVars.Instance.CharacterLevelsBalanceParams[l].Exp;
		expBar.Value = ProgressInPercents(e, l)/100;
	}
	
	private float ProgressInPercents(int e, int l)
	{
		// Experience is divided by one-hundredth of the level's required Exp (cast to int), so 50
		// exp against 200 gives 25 percent, which ChangeProgress turns into a bar value of 0.25.
		float progress = e/((int) GlobalVars.Instance.CharacterLevelsBalanceParams[l].Exp/100.0f);
		return progress;
	}
	
	public override void CloseMenu()
	{
		// Only hides the popup; its rows stay until the next ShowMenu rebuilds them.
		gameObject.SetActive(false);
	}
}
