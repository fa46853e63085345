/*
 * Data model for quest definitions: QuestData holds quests, and each quest has jobs, start
 * requirements, rewards and tutorial hooks. Each job names its kind and required count, and its
 * parameters sit in a subclass of QuestJobDescriptionRequirement. The XmlInclude list lets
 * XmlSerializer write and read those subclasses through the base-typed field. Several subclasses
 * have no fields, so the type itself is the only information they carry. Collections and nested
 * objects set with initializers are never null on a new instance, while Building and RewardCard
 * start null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

/// <summary>
/// Root object of the quest data; the list starts empty rather than null.
/// </summary>
public class QuestData
{
    [DataMember] public List<Quest> Quests = new List<Quest>();
}

public sealed class Quest
{
    [DataMember]
    public int QuestId;

    [DataMember]
    public string DescriptionCode;

    [DataMember]
    public int CharacterId;
    [DataMember] 
    public bool NeedBlockHangarRadialMenuAfter;

    [DataMember]
    public List<QuestJob> JobList = new List<QuestJob>();

    [DataMember]
    public QuestRequirement Requirements = new QuestRequirement();

    [DataMember]
    public QuestReward Rewards = new QuestReward();

    /// <summary>
    /// These tutorial-hook strings start as string.Empty, so they are never null when the data
    /// omits them.
    /// </summary>
    [DataMember]
    public string StartTutorialWithCurrentNameAfter = string.Empty;

    [DataMember]
    public string ShowThisQuestWhenStartTutorial = string.Empty;

    [DataMember]
    public string CompleteTutorialStepNameWhenQuestDone = string.Empty;

    /// <summary>
    /// Starts true for every newly constructed quest.
    /// </summary>
    [DataMember]
    public bool HasNewStatus = true;
}

/// <summary>
/// Count is the required amount for the job kind given by JobType.
/// </summary>
public sealed class QuestJob
{
    [DataMember]
    public QuestJobType JobType;

    [DataMember]
    public int Count;

    /// <summary>
    /// A base instance by default; data can supply any of the included subclasses in its place.
    /// </summary>
    [DataMember]
    public QuestJobDescriptionRequirement JobDescriptionRequirement = new QuestJobDescriptionRequirement();
}

/// <summary>
/// XmlSerializer only reads and writes derived types that it knows about, so every subclass stored
/// in JobDescriptionRequirement has to be listed here.
/// </summary>
[XmlIncludeAttribute(typeof(QuestJobDescriptionRequirementCreateDecoration))]
[XmlIncludeAttribute(typeof(QuestJobDescriptionRequirementBuildingContract))]
[XmlIncludeAttribute(typeof(QuestJobDescriptionRequirementActionWithTown))]
[XmlIncludeAttribute(typeof(QuestJobDescriptionRequirementActionWithCharacter))]
[XmlIncludeAttribute(typeof(QuestJobDescriptionRequirementVfx))]
[XmlIncludeAttribute(typeof(QuestJobDescriptionRequirementResearch))]
[XmlIncludeAttribute(typeof(QuestJobDescriptionRequirementBuilding))]
[XmlIncludeAttribute(typeof(QuestJobDescriptionRequirementOpenRegion))]
[XmlIncludeAttribute(typeof(QuestJobDescriptionRequirementJoinGuild))]
[XmlIncludeAttribute(typeof(QuestJobDescriptionRequirementBuyNewTerritory))]
[XmlIncludeAttribute(typeof(QuestJobDescriptionRequirementOrderDelivery))]
[XmlIncludeAttribute(typeof(QuestJobDescriptionRequirementOpenResumeSlot))]
[XmlIncludeAttribute(typeof(QuestJobDescriptionRequirementGetAchievementReward))]
[XmlIncludeAttribute(typeof(QuestJobDescriptionRequirementOpenOfficeInTown))]
[XmlIncludeAttribute(typeof(QuestJobDescriptionRequirementScenario))]
[XmlIncludeAttribute(typeof(QuestJobDescriptionRequirementFilm))]
[XmlIncludeAttribute(typeof(QuestJobDescriptionRequirementRunFilm))]
public class QuestJobDescriptionRequirement
{
}

/// <summary>
/// Film parameters: four skill values, a genre that defaults to None, and decoration ids.
/// </summary>
public sealed class QuestJobDescriptionRequirementFilm : QuestJobDescriptionRequirement
{
    [DataMember]
    public int Acting;
    [DataMember]
    public int Direction;
    [DataMember]
    public int Visuals;
    [DataMember]
    public int Script;
    [DataMember]
    public FilmGenres Genre = FilmGenres.None;
    [DataMember]
    public List<int> DecorationsIds = new List<int>();
}

public sealed class QuestJobDescriptionRequirementScenario : QuestJobDescriptionRequirement
{
    [DataMember]
    public int Story;
    [DataMember]
    public FilmGenres Genre = FilmGenres.None;
}

public sealed class QuestJobDescriptionRequirementVfx : QuestJobDescriptionRequirement
{
    [DataMember]
    public int VfxId;
    [DataMember]
    public FilmGenres Genre = FilmGenres.None;
}

public sealed class QuestJobDescriptionRequirementResearch : QuestJobDescriptionRequirement
{
    [DataMember]
    public int ResearchId;
}

public sealed class QuestJobDescriptionRequirementBuilding : QuestJobDescriptionRequirement
{
    [DataMember]
    public BuildingType BuildingType;
    [DataMember]
    public int BuildingLevel;
}

/// <summary>
/// Same fields as the film requirement, plus Revenue and MarketingCardId.
/// </summary>
public sealed class QuestJobDescriptionRequirementRunFilm : QuestJobDescriptionRequirement
{
    [DataMember]
    public int Acting;
    [DataMember]
    public int Direction;
    [DataMember]
    public int Visuals;
    [DataMember]
    public int Script;
    [DataMember]
    public int Revenue;
    [DataMember]
    public int MarketingCardId;
    [DataMember]
    public FilmGenres Genre = FilmGenres.None;
    [DataMember]
    public List<int> DecorationsIds = new List<int>();
}

public sealed class QuestJobDescriptionRequirementActionWithCharacter : QuestJobDescriptionRequirement
{
    [DataMember]
    public ActionWithCharacterType ActionType;
    [DataMember]
    public CharacterType CharacterType;
    [DataMember]
    public int Level;
    [DataMember]
    public FilmGenres CharacterGenre;
}

public sealed class QuestJobDescriptionRequirementActionWithTown : QuestJobDescriptionRequirement
{
    [DataMember]
    public ActionWithTownType ActionType;
    [DataMember]
    public string TownId;
    [DataMember]
    public int Level;
}

public sealed class QuestJobDescriptionRequirementBuildingContract : QuestJobDescriptionRequirement
{
    [DataMember]
    public BuildingType BuildingType;
}

public sealed class QuestJobDescriptionRequirementCreateDecoration : QuestJobDescriptionRequirement
{
    [DataMember]
    public int DecorationId;
    [DataMember]
    public bool RandomDecoration;
}

public sealed class QuestJobDescriptionRequirementOpenRegion : QuestJobDescriptionRequirement
{
    [DataMember]
    public string RegionId;
}

/// <summary>
/// Empty subclasses: the job kind is told only by which type is present.
/// </summary>
public sealed class QuestJobDescriptionRequirementJoinGuild : QuestJobDescriptionRequirement
{
}

public sealed class QuestJobDescriptionRequirementBuyNewTerritory : QuestJobDescriptionRequirement
{
}

public sealed class QuestJobDescriptionRequirementOrderDelivery : QuestJobDescriptionRequirement
{
}

public sealed class QuestJobDescriptionRequirementOpenResumeSlot : QuestJobDescriptionRequirement
{
}

public sealed class QuestJobDescriptionRequirementGetAchievementReward : QuestJobDescriptionRequirement
{
}

public sealed class QuestJobDescriptionRequirementOpenOfficeInTown : QuestJobDescriptionRequirement
{
}

public sealed class QuestRequirement
{
    /// <summary>
    /// A single quest id alongside the list below.
    /// </summary>
    [DataMember]
    public int CompletingQuestId;

    //This is list from quests what player need completed before this quest ( all quest with this ID will be start )
    [DataMember]
    public List<int> CompletingQuestIds = new List<int>();

    [DataMember]
    public int StudioLevel;

    /// <summary>
    /// No initializer, so this is null unless the data provides it.
    /// </summary>
    [DataMember]
    public QuestBuildingRequirement Building;

    [DataMember]
    public int CompletingTutorialStepNumber;

    [DataMember]
    public string CompletingTutorialStepName = string.Empty;

    [DataMember]
    public bool CompletedTutorial;
}

public sealed class QuestBuildingRequirement
{
    [DataMember]
    public BuildingType BuildingType;
    [DataMember]
    public int BuildingLevel;
}

/// <summary>
/// Two item slots, each an item id with a part number, next to the money, movie magic, pop,
/// decoration and XP amounts.
/// </summary>
public sealed class QuestReward
{
    [DataMember]
    public int RewardMoney;
    [DataMember]
    public int RewardMovieMagic;
    [DataMember]
    public int RewardPop;

    [DataMember]
    public bool RewardRandomItem;

    [DataMember]
    public int RewardItemFirstId;
    [DataMember]
    public int RewardItemFirstPartNumber;

    [DataMember]
    public int RewardItemSecondId;
    [DataMember]
    public int RewardItemSecondPartNumber;

    /// <summary>
    /// Null unless the data provides a card.
    /// </summary>
    [DataMember]
    public QuestRewardCard RewardCard;

    [DataMember]
    public int RewardDecoration;

    [DataMember]
    public int RewardXp;
}

public sealed class QuestRewardCard
{
    [DataMember]
    public bool RewardRandomCard;

    [DataMember]
    public int RewardCardId;
    [DataMember]
    public MarketingCardLevel RewardCardLevel;
    [DataMember]
    public MarketingCardType RewardCardType;
}
