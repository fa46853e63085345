/*
 * Fills one list entry for choosing a building. Each SetParams overload stores its building, sets
 * the name key on the GetTextFromFile component and refreshes it, writes a level caption and picks
 * the preview sprite. The hangar overload always shows level 1. GetBuildingTextCode maps a
 * BuildingType to a "menu_store_" text key, and SetIcon builds a sprite name from a type prefix,
 * the level and "_p".
 */
using System;
using UnityEngine;

public class SelectBuildingElement : MonoBehaviour
{
    public tk2dTextMesh officeNameMesh;
    public tk2dTextMesh levelMesh;
    public tk2dSprite previewIcon;
    public ScriptersOfficeStage scriptOffice;
    public PostProdOfficeStage vfxOffice;
    public FilmMaking hangar;

    public void SetParams(ScriptersOfficeStage inScriptOffice)
    {
        scriptOffice = inScriptOffice;
        // The name is set as a key and then resolved by UpdateText. Setting the caption without
        // the refresh would leave the old name shown.
        var textholder = officeNameMesh.GetComponent<GetTextFromFile>();
        textholder.caption = GetBuildingTextCode(BuildingType.scriptWrittersOffice);
        textholder.UpdateText();
        // The caption is the localized "menu_vfx_lvl" text, a space, then the level number.
        levelMesh.text = string.Concat(Utils.FindTextInLocKit("menu_vfx_lvl"), " ", scriptOffice.officeLvl);
        SetIcon(BuildingType.scriptWrittersOffice, inScriptOffice.officeLvl);
    }

    public void SetParams(FilmMaking inHangar)
    {
        hangar = inHangar;
        var textholder = officeNameMesh.GetComponent<GetTextFromFile>();
        textholder.caption = GetBuildingTextCode(BuildingType.hangar);
        textholder.UpdateText();
        levelMesh.text = string.Concat(Utils.FindTextInLocKit("menu_vfx_lvl"), " ", 1);
        SetIcon(BuildingType.hangar, 1);
    }

    public void SetParams(PostProdOfficeStage inVfxOffice)
    {
        vfxOffice = inVfxOffice;
        var textholder = officeNameMesh.GetComponent<GetTextFromFile>();
        textholder.caption = GetBuildingTextCode(BuildingType.postproduction);
        textholder.UpdateText();
        levelMesh.text = string.Concat(Utils.FindTextInLocKit("menu_vfx_lvl"), " ", vfxOffice.lvl);
        SetIcon(BuildingType.postproduction, inVfxOffice.lvl);
    }

    private void SetIcon(BuildingType type, int lvl)
    {
        string iconName = string.Empty;
        switch (type)
        {
            case BuildingType.postproduction:
                iconName = "vfx_";
                break;
            case BuildingType.scriptWrittersOffice:
                iconName = "sw_";
                break;
            case BuildingType.office:
                iconName = "mo_";
                break;
            case BuildingType.hangar:
                iconName = "h_";
                break;
            case BuildingType.researchLab:
                iconName = "l_";
                break;
        }
        // Example: postproduction at level 3 gives "vfx_3_p". A type with no case gives an empty
        // prefix, such as "3_p".
        iconName = string.Concat(iconName, lvl, "_p");
        previewIcon.SetSprite(iconName);
    }

    private string GetBuildingTextCode(BuildingType buildingType)
    {
        var prefix = "menu_store_";

        switch (buildingType)
        {
            case BuildingType.researchLab:
                return string.Concat(prefix, "researchlab");
            case BuildingType.hangar:
                return string.Concat(prefix, "pavilion");
            case BuildingType.trailer:
                return string.Concat(prefix, "trailer");
            case BuildingType.scriptWrittersOffice:
                return string.Concat(prefix, "scenariooffice");
            case BuildingType.postproduction:
                return string.Concat(prefix, "fxoffice");
            case BuildingType.office:
                return string.Concat(prefix, "mainoffice");
            default:
                // Any type outside the six listed throws. The three overloads above pass only
                // listed types.
                throw new Exception();
        }
    }
}
