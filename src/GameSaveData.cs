using System;
using System.Collections.Generic;

/// <summary>
/// The player's save as plain data (NewSaveManager.SaveData): everything the game keeps between
/// runs. NewSaveManager fills it from the game and rebuilds the game from it; SaveDataJson writes
/// and reads it.
/// </summary>
[Serializable]
public class GameSaveData
{
    /// <summary>The last id handed out by NewSaveManager.GetId.</summary>
    public int LastId;
    /// <summary>When the save was made: UTC seconds since 1970.</summary>
    public long SavedAt;
    public StudioSaveInfo Studio = new StudioSaveInfo();
    public TutorialSaveInfo TutorialInfo = new TutorialSaveInfo();
    /// <summary>GlobalVars counters (ints) by field name.</summary>
    public Dictionary<string, int> Counters = new Dictionary<string, int>();
    /// <summary>GlobalVars flags by field name.</summary>
    public Dictionary<string, bool> Flags = new Dictionary<string, bool>();

    public List<BuildingSaveInfo> Buildings = new List<BuildingSaveInfo>();
    public List<StaffSaveInfo> Staff = new List<StaffSaveInfo>();
    public List<ScenarioSaveInfo> Scenarios = new List<ScenarioSaveInfo>();
    public List<FilmSaveInfo> Films = new List<FilmSaveInfo>();
    public List<DecorationsInfo> Decorations = new List<DecorationsInfo>();
    public List<CraftPartSaveInfo> CraftParts = new List<CraftPartSaveInfo>();

    public List<int> CompletedQuests = new List<int>();
    public List<AchievementUnlockedInfo> Achievements = new List<AchievementUnlockedInfo>();
    public List<int> UsedDecorations = new List<int>();
    public List<CompletedFit> CompletedFits = new List<CompletedFit>();
    public List<int> OpenVfxIds = new List<int>();
    /// <summary>The card deck's marketing and boost cards.</summary>
    public List<DeckCardSaveInfo> DeckCards = new List<DeckCardSaveInfo>();
    /// <summary>The boost cards in use (GlobalVars.boostCards), with their seconds left.</summary>
    public List<BoostCardEffect> Boosts = new List<BoostCardEffect>();
    /// <summary>Researched card id to its ResearchCardsType.</summary>
    public Dictionary<int, int> ResearchedCards = new Dictionary<int, int>();
    /// <summary>FilmGenres name to demand.</summary>
    public Dictionary<string, int> Demands = new Dictionary<string, int>();
    /// <summary>FilmGenres name to films released in it.</summary>
    public Dictionary<string, int> ReleasedFilmsInGenres = new Dictionary<string, int>();
    /// <summary>StudioDecorationType name to the decoration shown there.</summary>
    public Dictionary<string, int> ActiveStudioDecorations = new Dictionary<string, int>();
    public List<int> OpenedStudioDecorations = new List<int>();
    public List<int> VanityStudioDecorationIds = new List<int>();
    public List<int> StudioLevelsUp = new List<int>();
    public List<int> ReadedNews = new List<int>();
    public List<string> MutedChatPlayers = new List<string>();

    /// <summary>Null until the daily quests were rolled.</summary>
    public DailyQuestInfo DailyQuests;
    public ShopSaveInfo Shop = new ShopSaveInfo();
    public float PopcornManSpawnTime;
    public List<int> PopcornManFreeAttempts = new List<int>();
    public int Crowbars;
    public int PremiumCrowbars;
    public List<string> UnlockedRegions = new List<string>();
    public List<MapTownSaveInfo> Towns = new List<MapTownSaveInfo>();

    public List<string> UsedOrders = new List<string>();
    /// <summary>Gift codes to redeem at the next start (NewSaveManager.LoadedPromocodesList).</summary>
    public List<string> Promocodes = new List<string>();
    public List<string> UsedPromocodes = new List<string>();
}

[Serializable]
public class StudioSaveInfo
{
    public string Name = string.Empty;
    public int Money;
    public int Popcorn;
    public int MovieMagic;
    public int Level;
    public int Exp;
    public int NextLevelExp;
}

[Serializable]
public class TutorialSaveInfo
{
    public Tutorials CurrentTutorial = Tutorials.ShootFilm;
    /// <summary>Names of the finished tutorial quests.</summary>
    public List<string> FinishedParts = new List<string>();
    /// <summary>Names of the TutorialController "...Showed" flags that are set.</summary>
    public List<string> ShownTriggers = new List<string>();
}

[Serializable]
public class BuildingSaveInfo
{
    public int Id;
    public BuildingType Type;
    public int Level;
    public float X;
    public float Y;
    public float Z;
    /// <summary>Building the next level (Level + 1) is under way or waits to be collected.</summary>
    public bool UnderConstruction;
    public float TimeToBuild;
    public float FullTimeToBuild;
    /// <summary>Actor places of a trailer (bought with popcorn), 0 for other buildings.</summary>
    public int TrailerSlots;
    /// <summary>A script being written in the building, if any.</summary>
    public ScriptingJobSaveInfo Scripting;
    /// <summary>A film being shot in the building, if any.</summary>
    public ShootingJobSaveInfo Shooting;
    /// <summary>A research running in the lab or waiting to be collected, if any.</summary>
    public ResearchJobSaveInfo Research;
    /// <summary>A film's post-production running in the VFX office or waiting to be collected, if any.</summary>
    public PostProductionJobSaveInfo PostProduction;
}

[Serializable]
public class PostProductionJobSaveInfo
{
    public int FilmId;
    public List<int> WorkerIds = new List<int>();
    public List<CardEffect> Cards = new List<CardEffect>();
    public float TimeLeft;
    /// <summary>Minutes, as PostProdOfficeStage.fullTime.</summary>
    public int FullTime;
}

/// <summary>A card of the deck: a boost card's id is the one PopUpCardDeck.AddNewCard turns into its type.</summary>
[Serializable]
public class DeckCardSaveInfo
{
    public MarketingCardType Type;
    public int CardId;
    public List<FilmGenres> Genres = new List<FilmGenres>();
}

[Serializable]
public class ResearchJobSaveInfo
{
    public int CardId;
    public ResearchCardsType Type;
    public float TimeLeft;
    public float FullTime;
}

[Serializable]
public class ScriptingJobSaveInfo
{
    public string ScriptName;
    public FilmGenres Genre;
    public List<FilmGenres> Multigenres = new List<FilmGenres>();
    public float TimeLeft;
    public float FullTime;
    public int Price;
    public int CharacterExp;
    public List<int> ScripterIds = new List<int>();
}

[Serializable]
public class ShootingJobSaveInfo
{
    public int ScriptId;
    public int DirectorId;
    public int CameramanId;
    public List<int> ActorIds = new List<int>();
    public List<int> Sets = new List<int>();
    public List<DecorationsInfoAfterFilmMaking> Decorations = new List<DecorationsInfoAfterFilmMaking>();
    public int Budget;
    public float TimeLeft;
    public int FullTime;
    public int FamePointsBonus;
}

[Serializable]
public class StaffSaveInfo
{
    public StaffInfo Info = new StaffInfo();
    public int FreeSkillPoints;
    /// <summary>Id of the trailer the actor lives in, -1 for none.</summary>
    public int TrailerId = -1;
    /// <summary>Seconds left of a training, 0 when none runs.</summary>
    public int EducationTimeLeft;
}

[Serializable]
public class ScenarioSaveInfo
{
    public int Id;
    public string Name;
    public FilmGenres Genre;
    public List<FilmGenres> Multigenres = new List<FilmGenres>();
    public FilmOrCharacterTier FilmTier;
    public int Price;
    public int BudgetToTake;
    public int Story;
    public int NumberOfScenes;
    public int ActorsCount;
    public int NumberOfScriptWritters;
    public int ShootTimeInSeconds;
}

[Serializable]
public class FilmSaveInfo
{
    public int Id;
    public string Name;
    public FilmGenres Genre;
    public List<FilmGenres> Multigenres = new List<FilmGenres>();
    public FilmOrCharacterTier FilmTier;
    public int Story;
    public int Acting;
    public int Direction;
    public int Cinematography;
    public int ActorsCount;
    public string ActorName;
    public string DirectorName;
    public List<int> CharactersIds = new List<int>();
    public List<int> ExtraCharactersIds = new List<int>();
    public List<int> ScenesToCast = new List<int>();
    public int Budget;
    public int BudgetToTake;
    public int BudgetToTakeOnlyFromCrew;
    public float BudgetTaken;
    public int MovieMagicToTake;
    public float BudgetToTakeModificator;
    public float BudgetToTakeDecorationsModificator;
    public float BudgetToTakePrCardsModificator;
    public float BudgetToTakeVfxCardsModificator;
    public float MovieMagicToTakeModificator;
    public int FamePointsBonus;
    public int FamePointsBonusInPercents;
    public int StinkyRating;
    public int ScriptingDurationTimeInSeconds;
    public int FilmingDurationTimeInSeconds;
    public bool Released;
    public bool DoneMarketing;
    public bool DoneVfx;
    public bool GoodVfx;
    public bool CinemaMiniGameDone;
    public List<int> UsedMarketingCards = new List<int>();
    public List<int> UsedVfxCards = new List<int>();
    public int SplitRevenue;
    public int SplitRevenueTimeInSeconds;
    public float SplitRevenueTimeLeft;
}

[Serializable]
public class CraftPartSaveInfo
{
    public int Id;
    public int DecorationId;
    public PartType PartType;
    public int PageIndex;
    /// <summary>Cell in the craft grid; a negative X means a craft slot (see CraftDialog.SetItemFromLoad).</summary>
    public float CellX;
    public float CellY;
}

[Serializable]
public class ShopSaveInfo
{
    /// <summary>Seconds until the résumés refresh.</summary>
    public float ResumesTimeLeft;
    /// <summary>The candidate of each hire card, null for a card without one.</summary>
    public List<StaffInfo> Candidates = new List<StaffInfo>();
    public float SecondsUntillNewDeal;
    public List<DailyDealInfo> DailyDeals = new List<DailyDealInfo>();
}

[Serializable]
public class MapTownSaveInfo
{
    public string Name;
    public bool WasOfficeOpened;
    public MapBuildingType BuildingType = MapBuildingType.None;
    public int BuildingLevel;
    public bool OrderInProcess;
    public bool OrderReady;
    public int OrderTimeLeft;
    public bool OrderPremium;
    public List<int> OrderDecorations = new List<int>();
}
