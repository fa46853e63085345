/*
 * Serializable requirement holding a required studio level.
 */
using System;

[Serializable]
public class StudioLvlNeeds
{
	public int studioLvl;
}
