/*
 * Shows a character's localized job title followed by their name, and replaces any previously
 * shown character model with one created for this character.
 */
using UnityEngine;

internal class StarringInfoComponent : MonoBehaviour
{
    #region Objects

    public tk2dTextMesh InfoText;
    public GameObject CharacterParent;

    #endregion
    #region Main methods

    public void SetParams(PersonController currentCharacter)
    {
        InfoText.text = Utils.FindTextInLocKit(GetCharactersJobTextCode(currentCharacter.type), 0) + ": " + currentCharacter.name;
        // Clearing before creating keeps only one character under the parent.
        Utils.ClearChilds(CharacterParent.transform);
        HelperManager.CreateCharacter(currentCharacter, CharacterParent.transform);
    }

    /// <summary>
    /// Maps a character type to its localization key; any other type yields an empty key, which is
    /// passed to the lookup as it is.
    /// </summary>
    private string GetCharactersJobTextCode(CharacterType characterType)
    {
        switch (characterType)
        {
            case CharacterType.actor:
                return "global_chartype_actor";
            case CharacterType.cameraman:
                return "global_chartype_camera";
            case CharacterType.director:
                return "global_chartype_dir";
            case CharacterType.postProdWorker:
                return "global_chartype_vfx";
            case CharacterType.scripter:
                return "global_chartype_script";
            default:
                return string.Empty;
        }
    }
    #endregion
}
