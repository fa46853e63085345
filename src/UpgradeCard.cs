/*
 * Fills a preview card's sprite and captions for one of four cases: a building level, a VFX id, a
 * research id or a scripters level. Each SetParams method builds a sprite name and a localization
 * key from its arguments and writes them into the assigned tk2d sprite and text meshes. Only the
 * building variant also sets nameText and may hide the shadow. Callers pick one method per card,
 * and nothing is stored between calls.
 */
using System;
using UnityEngine;

public class UpgradeCard : MonoBehaviour
{
	public tk2dSprite previewIcon;

	public tk2dTextMesh previewCaption;

	public GameObject shadow;

	public tk2dTextMesh nameText;

	public void SetParamsForBuilding(BuildingType type, int lvl)
	{
		// Hangar matches no case here, so it keeps the empty prefix and its sprite name starts
		// with the level, e.g. level 2 gives "2_p".
		string strFile = string.Empty;
		switch (type)
		{
		case BuildingType.hangar:
			{
                break;
			}
		case BuildingType.trailer:
			{
				strFile = "t_";
				break;
			}
		case BuildingType.scriptWrittersOffice:
			{
				strFile = "sw_";
				break;
			}
		case BuildingType.postproduction:
			{
				strFile = "vfx_";
				break;
			}
		case BuildingType.office:
			{
				strFile = "mo_";
				break;
			}
		case BuildingType.craftOffice:
			{
				strFile = "b_";
				break;
			}
		case BuildingType.researchLab:
			{
				strFile = "l_";
				break;
			}
		case BuildingType.academy:
			{
				strFile = "a_";
				break;
			}
		case BuildingType.guildOffice:
			{
				strFile = "go_";
				break;
			}
		}
		// && binds tighter than ||, so researchLab hides the shadow at every level,
		// scriptWrittersOffice only below level 3 and postproduction only below 4; otherwise the
		// shadow is left as it was, since nothing here activates it.
		if ((type == BuildingType.scriptWrittersOffice && lvl < 3) || (type == BuildingType.researchLab || type == BuildingType.postproduction && lvl < 4))
		{
			shadow.SetActive(false);
		}
		// E.g. trailer at level 2 gives "t_2_p".
		strFile = strFile + lvl + "_p";
		previewIcon.SetSprite(strFile);
		previewCaption.text = Utils.FindTextInLocKit("global_charlevel") + " " + lvl;
		// GetBuildingTextCode throws for any type it does not list, so such a type fails here
		// after the sprite and caption are already set.
		nameText.text = Utils.FindTextInLocKit(this.GetBuildingTextCode(type));
	}

	public void SetParamsForVFX(int id)
	{
		previewIcon.SetSprite("vfx_" + id);
		previewCaption.text = Utils.FindTextInLocKit("menu_vfx_id" + id);
	}

	public void SetParamsForResearchLab(int id)
	{
		// The sprite name goes through ResourceInfoDefiner instead of being used directly as in
		// the VFX case.
		previewIcon.SetSprite(ResourceInfoDefiner.GetResourceName("researchCard" + id));
		previewCaption.text = Utils.FindTextInLocKit("menu_research_id" + id);
	}

	public void SetParamsForScripters(int scriptersLvl)
	{
		string strFile = string.Empty;
		string text = string.Empty;
		// Levels 2 to 6 each map to one genre; any other level leaves both strings empty, and they
		// are still passed to SetSprite and the localization lookup.
		if (scriptersLvl == 2)
		{
			strFile = "drama_icn";
			text = "global_genres_drama";
		}
		else if (scriptersLvl == 3)
		{
			strFile = "action_icn";
			text = "global_genres_action";
		}
		else if (scriptersLvl == 4)
		{
			strFile = "scifi_icn";
			text = "global_genres_scifi";
		}
		else if (scriptersLvl == 5)
		{
			strFile = "horror_icn";
			text = "global_genres_horror";
		}
		else if (scriptersLvl == 6)
		{
			strFile = "romance_icn";
			text = "global_genres_romance";
		}
		previewIcon.SetSprite(strFile);
		previewCaption.text = Utils.FindTextInLocKit(text);
	}

	/// <summary>
	/// Builds "menu_store_" plus a per-building suffix; an unlisted type throws a plain Exception.
	/// </summary>
	private string GetBuildingTextCode(BuildingType buildingType)
	{
		string text = "menu_store_";
		switch (buildingType)
		{
		case BuildingType.researchLab:
			{
				return text + "researchlab";
			}
		case BuildingType.hangar:
			{
				return text + "pavilion";
			}
		case BuildingType.trailer:
			{
				return text + "trailer";
			}
		case BuildingType.scriptWrittersOffice:
			{
				return text + "scenariooffice";
			}
		case BuildingType.postproduction:
			{
				return text + "fxoffice";
			}
		case BuildingType.office:
			{
				return text + "mainoffice";
			}
		case BuildingType.academy:
			{
				return text + "academy";
			}
		case BuildingType.guildOffice:
			{
				return text + "guild";
			}
		case BuildingType.craftOffice:
			{
				return text + "builder";
			}
		default:
			{
				throw new Exception();
			}
		}
	}
}
