/*
 * Serializable requirement naming a building type, how many are needed and an upgrade level.
 */
using System;

[Serializable]
public class BuildingNeeds
{
	public BuildingType buildingType;
	public int count;
	public int upgradeLvl;
}
