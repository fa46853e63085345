/*
 * Shows a popup for one film staff member in a trailer: a copy of their avatar, their name with
 * one word per line, their level, a level-up marker when skill points are free, and progress
 * toward the level's experience target. The delete button removes the member from the trailer and
 * saves, unless they are busy. A busy member instead brings up a notice that stays until tapped.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class PopUpStaffInTrailerMenu : PopUpBase {

    FilmStaff _flimStaff;

    public Transform AvatarPlace;
    public tk2dTextMesh NameMesh;
    public tk2dTextMesh LvlMesh;
    public GameObject LvlUpArrow;
    public tk2dTextMesh CharacterExp;
    public tk2dUIProgressBar ExpProgressbar;

    public GameObject ExitButton;
    public GameObject DeleteButton;
    public GameObject HolderActorIsBusy;
    /// <summary>
    /// Clears any previous avatar under AvatarPlace and hides that place's own mesh renderer. It
    /// then instantiates the member's avatar into it on AvatarPlace's layer.
    /// </summary>
    public void ShowMenu(FilmStaff fs) {

        gameObject.SetActive(true);
        var tList = new List<Transform>();
        for (int i = 0; i < AvatarPlace.childCount; i ++) {
            tList.Add(AvatarPlace.GetChild(i));
        }
        tList.ForEach(t => Destroy(t.gameObject));


        var r = AvatarPlace.GetComponent<MeshRenderer>();
        if (r != null) {
            r.enabled = false;
        }
        var newAvatar = Instantiate(fs.icon.GetComponent<CharInfo>().avatar.gameObject) as GameObject;
        Utils.SetLayer(newAvatar, AvatarPlace.gameObject.layer);
        newAvatar.transform.parent = AvatarPlace;
        newAvatar.transform.localPosition = Vector3.one;
        newAvatar.transform.localScale = Vector3.one;
		// Splits the name on spaces and puts each word on its own line. A two-word name becomes
		// word, newline, word, newline, keeping the trailing newline.
		var n = fs.name.Split(new char[]{' '}).ToList();
		string nameToShow = string.Empty;
		foreach (string str in n)
		{
			nameToShow = nameToShow + str + "\n";
		}
		
		NameMesh.text = nameToShow;
        LvlMesh.text = fs.lvl.ToString();
        if (fs.freeSkillPoints > 0) {
            LvlUpArrow.SetActive(true);
        }
        else {
            LvlUpArrow.SetActive(false);
        }
        ChangeProgress(fs.exp, fs.lvl);
        // Stored last; the delete path in CheckTap relies on this call having set it.
        _flimStaff = fs;
    }

    protected override void CheckTap(GameObject go) {
        if (go == ExitButton) {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Exit hides the popup directly and restores the normal camera state instead of going
            // through CloseMenu.
            gameObject.SetActive(false);
            GlobalVars.Instance.cameraStates = CameraStates.normal;
        }
        else if (go == DeleteButton) {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            if (!_flimStaff.IsCharacterBusy)
            {
                _flimStaff.RemoveFromTrailer();
                CloseMenu();
                NewSaveManager.SaveGameInfosByEvents();
            }
            else
            {
                HolderActorIsBusy.SetActive(true);
            }
        }
        else if (go == HolderActorIsBusy) {
            HolderActorIsBusy.SetActive(false);
        }
    }

    /// <summary>
    /// Shows current experience against the target stored for level l in the balance table, and
    /// scales the percentage down to the 0..1 progress bar range.
    /// </summary>
    void ChangeProgress(int e, int l) {
        CharacterExp.text = e + " / " + GlobalVars.Instance.CharacterLevelsBalanceParams[l].Exp;
        ExpProgressbar.Value = (ProgressInPercents(e, l) / 100);
    }

    /// <summary>
    /// Returns e as a percent of the level's experience target: 50 experience against a target of
    /// 200 gives 50 / 2 = 25, which ChangeProgress turns into 0.25.
    /// </summary>
    float ProgressInPercents(int e, int l) {
        var exp = (float)((float)e / ((float)GlobalVars.Instance.CharacterLevelsBalanceParams[l].Exp / 100f));
        return exp;
    }
}
