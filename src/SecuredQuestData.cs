/*
 * Converts loaded QuestData into parallel Secured objects whose integer fields are ObscuredInt
 * values from the CodeStage anti-cheat library. CreateSecuredQuestData walks the quests once,
 * building new reward, requirement and job objects in source order. Each job's requirement is
 * rebuilt as the secured subclass that matches its JobType. The classes below are plain field
 * holders that QuestObserver and QuestMini read at run time.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Linq;

public class SecuredQuestData
{
    /// <summary>
    /// Holds one SecuredQuest per source quest, in source order.
    /// </summary>
    public List<SecuredQuest> Quests = new List<SecuredQuest>();

    /// <summary>
    /// Every quest, reward, requirement, job and id list in the result is newly created. Each
    /// source quest needs non-null Rewards, Requirements, JobList and CompletingQuestIds, because
    /// they are dereferenced without checks.
    /// </summary>
    public static SecuredQuestData CreateSecuredQuestData(QuestData questData)
    {
        SecuredQuestData securedQuestData = new SecuredQuestData();

        foreach (Quest quest in questData.Quests)
        {
            // A missing card reward stays null in the secured reward instead of becoming an empty
            // card.
            SecuredQuestRewardCard securedQuestRewardCard = null;
            if (quest.Rewards.RewardCard != null)
            {
                securedQuestRewardCard = new SecuredQuestRewardCard
                {
                    RewardCardId = quest.Rewards.RewardCard.RewardCardId,
                    RewardCardLevel = quest.Rewards.RewardCard.RewardCardLevel,
                    RewardCardType = quest.Rewards.RewardCard.RewardCardType,
                    RewardRandomCard = quest.Rewards.RewardCard.RewardRandomCard
                };
            }
            // Copies the reward values field by field; RewardCard gets the converted card or null.
            SecuredQuestReward securedQuestReward = new SecuredQuestReward
            {
                RewardDecoration = quest.Rewards.RewardDecoration,
                RewardMoney = quest.Rewards.RewardMoney,
                RewardMovieMagic = quest.Rewards.RewardMovieMagic,
                RewardPop = quest.Rewards.RewardPop,
                RewardRandomItem = quest.Rewards.RewardRandomItem,
                RewardItemFirstId = quest.Rewards.RewardItemFirstId,
                RewardItemFirstPartNumber = quest.Rewards.RewardItemFirstPartNumber,
                RewardItemSecondId = quest.Rewards.RewardItemSecondId,
                RewardItemSecondPartNumber = quest.Rewards.RewardItemSecondPartNumber,
                RewardXp = quest.Rewards.RewardXp,
                RewardCard = securedQuestRewardCard
            };

            // Follows the same pattern for the building requirement: a null source gives null
            // here.
            SecuredQuestBuildingRequirement securedQuestBuildingRequirement = null;
            if (quest.Requirements.Building != null)
            {
                securedQuestBuildingRequirement = new SecuredQuestBuildingRequirement
                {
                    BuildingLevel = quest.Requirements.Building.BuildingLevel,
                    BuildingType = quest.Requirements.Building.BuildingType
                };
            }

            // CompletingQuestIds starts as an empty list and is filled by the next statement,
            // because each id has to be converted first.
            SecuredQuestRequirement securedQuestRequirement = new SecuredQuestRequirement
            {
                CompletingQuestId = quest.Requirements.CompletingQuestId,
                CompletingQuestIds = new List<ObscuredInt>(),
                CompletingTutorialStepName = quest.Requirements.CompletingTutorialStepName,
                CompletingTutorialStepNumber = quest.Requirements.CompletingTutorialStepNumber,
                StudioLevel = quest.Requirements.StudioLevel,
                Building = securedQuestBuildingRequirement,
                CompletedTutorial = quest.Requirements.CompletedTutorial
            };
            // Casts each int id to ObscuredInt; an empty source list leaves the secured list
            // empty.
            securedQuestRequirement.CompletingQuestIds.AddRange(quest.Requirements.CompletingQuestIds.Select(t => (ObscuredInt)t));

            // Jobs keep their source order, which matters because QuestMini picks its icon from
            // the first job.
            List<SecuredQuestJob> securedQuestJobList = new List<SecuredQuestJob>();
            foreach (QuestJob questJob in quest.JobList)
            {
                // Starts as null, and only the job types handled below replace it. Any other type,
                // such as JoinGuild or OrderDelivery, stays null, and the job initializer below
                // assigns that null explicitly over the SecuredQuestJob default instance.
                SecuredQuestJobDescriptionRequirement securedQuestJobDescriptionRequirement = null;
                // Every check tests the same JobType, so at most one branch runs. Each branch's as
                // cast expects the source requirement to be the subclass that matches the type,
                // then copies its fields.
                if (questJob.JobType == QuestJobType.ActionWithCharacter)
                {
                    QuestJobDescriptionRequirementActionWithCharacter questJobDescriptionRequirementActionWithCharacter = questJob.JobDescriptionRequirement as QuestJobDescriptionRequirementActionWithCharacter;
                    securedQuestJobDescriptionRequirement = new SecuredQuestJobDescriptionRequirementActionWithCharacter
                    {
                        ActionType = questJobDescriptionRequirementActionWithCharacter.ActionType,
                        CharacterType = questJobDescriptionRequirementActionWithCharacter.CharacterType,
                        Level = questJobDescriptionRequirementActionWithCharacter.Level,
                        CharacterGenre = questJobDescriptionRequirementActionWithCharacter.CharacterGenre
                    };
                }
                if (questJob.JobType == QuestJobType.ActionWithTown)
                {
                    QuestJobDescriptionRequirementActionWithTown questJobDescriptionRequirementActionWithTown = questJob.JobDescriptionRequirement as QuestJobDescriptionRequirementActionWithTown;
                    securedQuestJobDescriptionRequirement = new SecuredQuestJobDescriptionRequirementActionWithTown
                    {
                        ActionType = questJobDescriptionRequirementActionWithTown.ActionType,
                        Level = questJobDescriptionRequirementActionWithTown.Level,
                        TownId = questJobDescriptionRequirementActionWithTown.TownId
                    };
                }
                if (questJob.JobType == QuestJobType.Building)
                {
                    QuestJobDescriptionRequirementBuilding questJobDescriptionRequirementBuilding = questJob.JobDescriptionRequirement as QuestJobDescriptionRequirementBuilding;
                    securedQuestJobDescriptionRequirement = new SecuredQuestJobDescriptionRequirementBuilding
                    {
                        BuildingLevel = questJobDescriptionRequirementBuilding.BuildingLevel,
                        BuildingType = questJobDescriptionRequirementBuilding.BuildingType
                    };
                }
                // BuildingContract keeps only the building type, unlike the Building branch, which
                // also carries a level.
                if (questJob.JobType == QuestJobType.BuildingContract)
                {
                    QuestJobDescriptionRequirementBuildingContract questJobDescriptionRequirementBuildingContract = questJob.JobDescriptionRequirement as QuestJobDescriptionRequirementBuildingContract;
                    securedQuestJobDescriptionRequirement = new SecuredQuestJobDescriptionRequirementBuildingContract
                    {
                        BuildingType = questJobDescriptionRequirementBuildingContract.BuildingType
                    };
                }
                if (questJob.JobType == QuestJobType.CreateDecoration)
                {
                    QuestJobDescriptionRequirementCreateDecoration questJobDescriptionRequirementCreateDecoration = questJob.JobDescriptionRequirement as QuestJobDescriptionRequirementCreateDecoration;
                    // CreateDecoration keeps both a fixed DecorationId and the RandomDecoration
                    // flag.
                    securedQuestJobDescriptionRequirement = new SecuredQuestJobDescriptionRequirementCreateDecoration
                    {
                        DecorationId = questJobDescriptionRequirementCreateDecoration.DecorationId,
                        RandomDecoration = questJobDescriptionRequirementCreateDecoration.RandomDecoration
                    };
                }
                if (questJob.JobType == QuestJobType.Film)
                {
                    QuestJobDescriptionRequirementFilm questJobDescriptionRequirementFilm = questJob.JobDescriptionRequirement as QuestJobDescriptionRequirementFilm;
                    securedQuestJobDescriptionRequirement = new SecuredQuestJobDescriptionRequirementFilm
                    {
                        Acting = questJobDescriptionRequirementFilm.Acting,
                        Direction = questJobDescriptionRequirementFilm.Direction,
                        Script = questJobDescriptionRequirementFilm.Script,
                        Visuals = questJobDescriptionRequirementFilm.Visuals,
                        Genre = questJobDescriptionRequirementFilm.Genre,
                        DecorationsIds = new List<ObscuredInt>()
                    };
                    ((SecuredQuestJobDescriptionRequirementFilm)securedQuestJobDescriptionRequirement).DecorationsIds.AddRange(questJobDescriptionRequirementFilm.DecorationsIds.Select(t => (ObscuredInt)t));
                }
                if (questJob.JobType == QuestJobType.OpenRegion)
                {
                    QuestJobDescriptionRequirementOpenRegion questJobDescriptionRequirementOpenRegion = questJob.JobDescriptionRequirement as QuestJobDescriptionRequirementOpenRegion;
                    securedQuestJobDescriptionRequirement = new SecuredQuestJobDescriptionRequirementOpenRegion
                    {
                        RegionId = questJobDescriptionRequirementOpenRegion.RegionId
                    };
                }
                if (questJob.JobType == QuestJobType.Research)
                {
                    QuestJobDescriptionRequirementResearch questJobDescriptionRequirementResearch = questJob.JobDescriptionRequirement as QuestJobDescriptionRequirementResearch;
                    securedQuestJobDescriptionRequirement = new SecuredQuestJobDescriptionRequirementResearch
                    {
                        ResearchId = questJobDescriptionRequirementResearch.ResearchId
                    };
                }
                // Copies the same fields as Film, plus MarketingCardId and Revenue, and fills its
                // decoration ids the same way.
                if (questJob.JobType == QuestJobType.RunFilm)
                {
                    QuestJobDescriptionRequirementRunFilm questJobDescriptionRequirementRunFilm = questJob.JobDescriptionRequirement as QuestJobDescriptionRequirementRunFilm;
                    securedQuestJobDescriptionRequirement = new SecuredQuestJobDescriptionRequirementRunFilm
                    {
                        Acting = questJobDescriptionRequirementRunFilm.Acting,
                        Direction = questJobDescriptionRequirementRunFilm.Direction,
                        Script = questJobDescriptionRequirementRunFilm.Script,
                        Visuals = questJobDescriptionRequirementRunFilm.Visuals,
                        Genre = questJobDescriptionRequirementRunFilm.Genre,
                        DecorationsIds = new List<ObscuredInt>(),
                        MarketingCardId = questJobDescriptionRequirementRunFilm.MarketingCardId,
                        Revenue = questJobDescriptionRequirementRunFilm.Revenue
                    };
                    ((SecuredQuestJobDescriptionRequirementRunFilm)securedQuestJobDescriptionRequirement).DecorationsIds.AddRange(questJobDescriptionRequirementRunFilm.DecorationsIds.Select(t => (ObscuredInt)t));
                }
                // Scenario and Vfx each pair a genre with a single value: a story for Scenario, an
                // effect id for Vfx.
                if (questJob.JobType == QuestJobType.Scenario)
                {
                    QuestJobDescriptionRequirementScenario questJobDescriptionRequirementScenario = questJob.JobDescriptionRequirement as QuestJobDescriptionRequirementScenario;
                    securedQuestJobDescriptionRequirement = new SecuredQuestJobDescriptionRequirementScenario
                    {
                        Story = questJobDescriptionRequirementScenario.Story,
                        Genre = questJobDescriptionRequirementScenario.Genre
                    };
                }
                if (questJob.JobType == QuestJobType.Vfx)
                {
                    QuestJobDescriptionRequirementVfx questJobDescriptionRequirementVfx = questJob.JobDescriptionRequirement as QuestJobDescriptionRequirementVfx;
                    securedQuestJobDescriptionRequirement = new SecuredQuestJobDescriptionRequirementVfx
                    {
                        Genre = questJobDescriptionRequirementVfx.Genre,
                        VfxId = questJobDescriptionRequirementVfx.VfxId
                    };
                }

                // Count and JobType are copied as they are; the requirement is the secured object
                // built above, or null.
                SecuredQuestJob securedQuestJob = new SecuredQuestJob
                {
                    Count = questJob.Count,
                    JobType = questJob.JobType,
                    JobDescriptionRequirement = securedQuestJobDescriptionRequirement
                };
                securedQuestJobList.Add(securedQuestJob);
            }

            // DialogWasShown is not copied, so every converted quest starts with it false.
            // HasNewStatus comes from the source rather than from the class default of true.
            SecuredQuest securedQuest = new SecuredQuest
            {
                QuestId = quest.QuestId,
                DescriptionCode = quest.DescriptionCode,
                CharacterId = quest.CharacterId,
                NeedBlockHangarRadialMenuAfter = quest.NeedBlockHangarRadialMenuAfter,
                StartTutorialWithCurrentNameAfter = quest.StartTutorialWithCurrentNameAfter,
                ShowThisQuestWhenStartTutorial = quest.ShowThisQuestWhenStartTutorial,
                CompleteTutorialStepNameWhenQuestDone = quest.CompleteTutorialStepNameWhenQuestDone,
                HasNewStatus = quest.HasNewStatus,
                Rewards = securedQuestReward,
                Requirements = securedQuestRequirement,
                JobList = securedQuestJobList
            };
            securedQuestData.Quests.Add(securedQuest);
        }

        return securedQuestData;
    }
}

/// <summary>
/// Secured quest record. QuestObserver reads its id, DescriptionCode, Rewards and
/// NeedBlockHangarRadialMenuAfter; QuestMini reads DialogWasShown and HasNewStatus.
/// </summary>
public sealed class SecuredQuest
{
    public ObscuredInt QuestId;
    public string DescriptionCode;
    public ObscuredInt CharacterId;
    public List<SecuredQuestJob> JobList = new List<SecuredQuestJob>();
    public SecuredQuestRequirement Requirements = new SecuredQuestRequirement();
    public SecuredQuestReward Rewards = new SecuredQuestReward();
    public bool NeedBlockHangarRadialMenuAfter;
    /// <summary>
    /// The tutorial-related strings default to empty rather than null when a quest is built
    /// directly.
    /// </summary>
    public string StartTutorialWithCurrentNameAfter = string.Empty;
    public string ShowThisQuestWhenStartTutorial = string.Empty;
    public string CompleteTutorialStepNameWhenQuestDone = string.Empty;
    /// <summary>
    /// QuestMini shows both new-quest background sprites only while this is true.
    /// </summary>
    public bool DialogWasShown;
    /// <summary>
    /// New quests start flagged; QuestMini clears the flag on a tap and on completion.
    /// </summary>
    public bool HasNewStatus = true;
}

/// <summary>
/// One job of a quest. JobDescriptionRequirement holds the subclass that matches JobType, or null,
/// as built by CreateSecuredQuestData.
/// </summary>
public sealed class SecuredQuestJob
{
    public QuestJobType JobType;
    public ObscuredInt Count;
    public SecuredQuestJobDescriptionRequirement JobDescriptionRequirement = new SecuredQuestJobDescriptionRequirement();
}

/// <summary>
/// Empty base type that lets any job keep its requirement in one field; readers cast it to the
/// subclass for the job type, as QuestMini does for ActionWithCharacter.
/// </summary>
public class SecuredQuestJobDescriptionRequirement
{
}

/// <summary>
/// Requirement for Film jobs: four ObscuredInt scores, a genre that defaults to None, and the
/// required decoration ids.
/// </summary>
public sealed class SecuredQuestJobDescriptionRequirementFilm : SecuredQuestJobDescriptionRequirement
{
    public ObscuredInt Acting;
    public ObscuredInt Direction;
    public ObscuredInt Visuals;
    public ObscuredInt Script;
    public FilmGenres Genre = FilmGenres.None;
    public List<ObscuredInt> DecorationsIds = new List<ObscuredInt>();
}

/// <summary>
/// Requirement for Scenario jobs: a story value and a genre.
/// </summary>
public sealed class SecuredQuestJobDescriptionRequirementScenario : SecuredQuestJobDescriptionRequirement
{
    public ObscuredInt Story;
    public FilmGenres Genre = FilmGenres.None;
}

/// <summary>
/// Requirement for Vfx jobs: an effect id and a genre.
/// </summary>
public sealed class SecuredQuestJobDescriptionRequirementVfx : SecuredQuestJobDescriptionRequirement
{
    public ObscuredInt VfxId;
    public FilmGenres Genre = FilmGenres.None;
}

/// <summary>
/// Requirement for Research jobs: a single research id.
/// </summary>
public sealed class SecuredQuestJobDescriptionRequirementResearch : SecuredQuestJobDescriptionRequirement
{
    public ObscuredInt ResearchId;
}

/// <summary>
/// Requirement for Building jobs: a building type and a level.
/// </summary>
public sealed class SecuredQuestJobDescriptionRequirementBuilding : SecuredQuestJobDescriptionRequirement
{
    public BuildingType BuildingType;
    public ObscuredInt BuildingLevel;
}

/// <summary>
/// Requirement for RunFilm jobs: the Film fields plus Revenue and a MarketingCardId.
/// </summary>
public sealed class SecuredQuestJobDescriptionRequirementRunFilm : SecuredQuestJobDescriptionRequirement
{
    public ObscuredInt Acting;
    public ObscuredInt Direction;
    public ObscuredInt Visuals;
    public ObscuredInt Script;
    public FilmGenres Genre = FilmGenres.None;
    public List<ObscuredInt> DecorationsIds = new List<ObscuredInt>();
    public ObscuredInt Revenue;
    public ObscuredInt MarketingCardId;
}
