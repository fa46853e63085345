/*
 * Serializable requirement that names a town on the map.
 */
using System;

[Serializable]
public class MapTownOpenNeeds
{
	public string townName;
}
