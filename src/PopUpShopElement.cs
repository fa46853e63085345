using System.Linq;
using UnityEngine;

/// <summary>
/// One building card of the shop's build tab. CheckParams reads the first-level price and build
/// time of its building type and whether one more may be built now (main office level and the
/// number of such buildings the office level allows). The child "3. ButtonPrice" buys it.
/// </summary>
public class PopUpShopElement : MonoBehaviour
{
    public BuildingType buildingType;
    public BuildLvlParams shopParams = new BuildLvlParams();

    public tk2dTextMesh priceText;
    public tk2dTextMesh timeText;
    public tk2dTextMesh countText;
    public GameObject buyButton;
    public GameObject lockedPart;

    private bool _canBuild;

    public void CheckParams()
    {
        BuildingParams firstLevel = GlobalVars.Instance.buildingBalanceParams.FirstOrDefault(t => t.Type == buildingType && (int)t.Level == 1);
        if (firstLevel != null)
        {
            shopParams = new BuildLvlParams
            {
                type = buildingType,
                lvl = 1,
                buildersCount = 1,
                time = firstLevel.TimeInSeconds,
                cost = firstLevel.Price
            };
        }

        int built = GlobalVars.Instance.allConstructs.Count(t => t.type == buildingType);
        int allowed = AllowedCount();
        _canBuild = firstLevel != null && CheckAvailability.ToBuild(buildingType, 1) && built < allowed;

        priceText.text = Helper.GetCostView((int)shopParams.cost);
        timeText.text = Utils.FormatIntToUsualTimeString((int)shopParams.time, 2);
        countText.text = built + " / " + allowed;
        buyButton.SetActive(_canBuild);
        lockedPart.SetActive(!_canBuild);
    }

    public bool CanBuild()
    {
        return _canBuild;
    }

    /// <summary>
    /// How many buildings of this type the current main office level allows; types the balance
    /// does not count may be built once.
    /// </summary>
    private int AllowedCount()
    {
        BuildingCountParams counts = GlobalVars.Instance.buildingCountBalanceParams.FirstOrDefault(t => (int)t.MainOfficeLevel == GlobalVars.Instance.MainOfficeLevel);
        if (counts == null)
        {
            return 0;
        }
        switch (buildingType)
        {
            case BuildingType.hangar:
                return counts.HangarsCount;
            case BuildingType.postproduction:
                return counts.PostProductionsCount;
            case BuildingType.researchLab:
                return counts.ResearchLabsCount;
            case BuildingType.scriptWrittersOffice:
                return counts.ScriptWritersOfficesCount;
            case BuildingType.trailer:
                return counts.TrailersCount;
            case BuildingType.academy:
                return counts.AcademyCount;
            case BuildingType.guildOffice:
                return counts.GuildOfficeCount;
            default:
                return 1;
        }
    }
}
