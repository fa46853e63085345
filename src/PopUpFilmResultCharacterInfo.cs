/*
 * Fills a popup panel with one film staff member and shows it. SetCharacter rebuilds the character
 * model under CharacterParent, sets the level text and star sprite, and turns on the matching
 * profession icon before activating the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopUpFilmResultCharacterInfo : MonoBehaviour 
{
    public GameObject CharacterParent;
    public tk2dTextMesh LevelText;
    public tk2dSprite LevelStar;
    public List<GameObject> PorfessionIcons;

    public void SetCharacter(FilmStaff currentCharacter)
    {
        CreateCharacter(currentCharacter);
        SetStarLvl(currentCharacter);
        SetStuffTypeIcon(currentCharacter.Type);
        gameObject.SetActive(true);
    }

    public void Hide ()
    {
        gameObject.SetActive(false);
    }

    void CreateCharacter(FilmStaff character) 
    {
        // Clears the previous model first so that repeated SetCharacter calls don't stack models.
        Utils.ClearChilds(CharacterParent.transform);
        HelperManager.CreateCharacter(character.pc, CharacterParent.transform);
    }

    void SetStarLvl(FilmStaff staff)
    {
        LevelText.text = staff.lvl.ToString();
        Utils.SetLevelStarSprite((int)staff.lvl, LevelStar);
    }

    void SetStuffTypeIcon(CharacterType characterType)
    {
        string name = characterType.ToString();
        foreach(GameObject icon in PorfessionIcons)
        {
            // Matches on the exact GameObject name, so only the icon named like the enum value
            // stays active. If no icon name matches, all icons are hidden.
            icon.SetActive(icon.name == name);
        }
    }
}
