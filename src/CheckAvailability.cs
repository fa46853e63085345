/*
 * Decides whether a building of a given type and level can be built, by checking the balance
 * tables against the studio level for offices and against the main office level for other building
 * types.
 */
using UnityEngine;
using System.Linq;

public static class CheckAvailability
{
	public static bool ToBuild(BuildingType type, int lvl)
	{
		if (type == BuildingType.office) {
			BuildingParams tempBuildingParam = GlobalVars.Instance.buildingBalanceParams.FirstOrDefault (t => 
			                                                                                             t.Type == BuildingType.office && t.Level == lvl);
			if (tempBuildingParam != null) {
				// First throws if no studio row unlocks this office level. Example: if the
				// matching row has StudioLevel 4, the office becomes buildable once studioLvl is 4
				// or more.
				int studioLvl = GlobalVars.Instance.studioExpBalanceParams.First (t => t.UnlockMainOfficeLvl == lvl).StudioLevel;
				if (studioLvl <= GlobalVars.Instance.studioLvl)
					return true;
				else
					return false;
			} else
				return false;
		} else {
			BuildingParams tempBuildingParam = GlobalVars.Instance.buildingBalanceParams.FirstOrDefault (t => 
			                                                                                             t.Type == type && t.Level == lvl);
			if (tempBuildingParam == null)
				return false;
			
			// Non-office buildings need a balance row, and the main office level stored on that
			// row must not exceed the current one.
			if (tempBuildingParam.MainOfficeLevel > GlobalVars.Instance.MainOfficeLevel)
				return false;
		}
		
		return true;
	}
}
