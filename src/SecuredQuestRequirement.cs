/*
 * Plain data for what a quest needs: completed quests, studio level, a building at some level, and
 * tutorial progress. Numbers are held as ObscuredInt.
 */
using System.Collections.Generic;

public sealed class SecuredQuestRequirement
{
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt CompletingQuestId;
    /// <summary>
    /// Starts as an empty list, and the step name as an empty string, while Building starts null.
    /// </summary>
    public List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> CompletingQuestIds = new List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt>();
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt StudioLevel;
    public SecuredQuestBuildingRequirement Building;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt CompletingTutorialStepNumber;
    public bool CompletedTutorial;
    public string CompletingTutorialStepName = string.Empty;
}

public sealed class SecuredQuestBuildingRequirement
{
    public BuildingType BuildingType;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt BuildingLevel;
}
