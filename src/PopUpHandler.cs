/*
 * Game-wide enums for popups, hubs, buildings, quests, tutorials, cards, map and UI anchors.
 * Almost all rely on default numbering, so each member's value is its position from 0. Any code
 * that stores, sends or casts these as integers depends on that order, and inserting or reordering
 * members shifts every later value.
 */
using UnityEngine;

public enum Position { leftTop, leftBottom, rightTop, rightBottom };
public enum RequestFormat { XML, JSON }
public enum ScenarioEventRandomType { Actor, Decor, RevenueBoost, MovieMagicBoost, FamePoints }
public enum UnlocksTypes { Building, Genre, Research, VFX };
public enum CharAnimationType { idle, idleSpecial, walk };
/// <summary>
/// clear is last, so it is 11 rather than the zero default; default(MovieHubStates) is
/// makingScript.
/// </summary>
public enum MovieHubStates { makingScript, finishScript, readytoCast, makingFilm, finishFilm, finishVfx, readyToRelease, makingVFX, finishingScript, finishingCast, finishingVFX, clear };
public enum CameraStates { normal, menu, learning, replaceBuilding };
public enum BuildingType { office, postproduction, scriptWrittersOffice, hangar, trailer, pavillion, craftOffice, researchLab, academy, guildOffice };
public enum EffectTypes { explosions, monsters, pc };
public enum MarketingCardType { Marketing, Boost, None };
public enum OtherActivities { Postproduction, Marketing };
public enum Gender { male, female };
public enum HireForScriptStates { selectGenre, selectStaff, selectSetting }
public enum LogLevel { DEBUG, INFO }
public enum QuestTypes { writeScriptGenres, shootFilmScenes, shootFilmGenres, releaseFilmBudget, releaseFilmGenres, vfxFilmGenres, none }
/// <summary>
/// None is 6, not 0, so an uninitialized FilmGenres field reads as Comedy.
/// </summary>
public enum FilmGenres { Comedy, Drama, Action, Scifi, Horror, Romance, None }
public enum CharInfoState { hide, showForHire, ShowForInfo, ShowForInstantiating, ShowForLvlUp, ShowForInventory }
/// <summary>
/// ": int" only restates the default underlying type; the values run main=0 through sales=4.
/// </summary>
public enum LocKits : int { main, tutorial, decorations, quests, sales }
/// <summary>
/// Bronze=0, Silver=1, Gold=2, None=3, so a zero-initialized field means Bronze, not None.
/// </summary>
public enum MarketingCardLevel : int { Bronze, Silver, Gold, None }
public enum BonusTypes : int { GoldenChain, Turtleneck, Book, TVRemote }
public enum CityUpgradeType { doubleLifeTime, smallRevenueUp, bigRevenueUp }
public enum TownGrade { small, usual, huge }
public enum MapBuildingType { Store, Workshop, FanClub, None }
/// <summary>
/// none is 3, so default(RarityLevel) is common; code that means "no rarity" has to set none
/// explicitly.
/// </summary>
public enum RarityLevel { common, rare, unique, none }

/// <summary>
/// none sits last at 6, so a zero value here is Adventure.
/// </summary>
public enum Setting { Adventure, War, Space, Historical, Fantasy, Modern, none };

public enum FilmOrCharacterTier { Short, Indie, BMovie, Mainstream, Blockbuster }

/// <summary>
/// exitDoor=0, floor1 to floor5 are 1 to 5, and ground is last at 6.
/// </summary>
public enum DoorsLocation
{
  exitDoor,
  floor1,
  floor2,
  floor3,
  floor4,
  floor5,
  ground
}

public enum TapElementTypes { button, checkBox }
public enum ItemType { script, questItem, decoration }
public enum Stages { first, second, third, four, five };
public enum PartType { firstPart, secondPart, thirdPart, general }
public enum ProgressBarType { build, makingScript, postProdProgress, cinemaUpgrade }
/// <summary>
/// none sits in the middle at 8, so contractWork through updateResumes are 9 to 14; moving none
/// would renumber them.
/// </summary>
public enum EventTypes
{
  makeScript,
  castFilm,
  doVfx,
  build,
  standartWorkshopOrder,
  research,
  upgradeBuilding,
  upgradeStaff,
  none,
  contractWork,
  chartMoving,
  hangarContract,
  miniGameCountdown,
  miniGameRelease,
  updateResumes
}

public enum TutorialStepTypes { justMessage, tapOnElement, placeBuild, getReward }
/// <summary>
/// TutorialCompleted is the last member, at 8.
/// </summary>
public enum Tutorials
{
  UpgradeOffice,
  Craft,
  Map,
  ShootFilm,
  BuildScriptwritersOffice,
  QuestAndHiring,
  HangarContracts,
  ScriptingScenario,
  TutorialCompleted
}

public enum NeedsTypes { building, mapTownOpen, filmStaff, studioLvl, quest, none }

public enum PersMovingStates { none, moveToBuilding, moveInsideBuilding, moveOutOfBuilding, stand }
public enum PopUpIncrStaffLvlStates { notActive, increaseLvl, showCharInfo }
/// <summary>
/// Internal, so this enum, like States below, is visible only inside this assembly.
/// </summary>
internal enum PopUpSelectDecorationState { notActive, selectSetting, selectRarity }
public enum PopUpShopStates { notActive, build, crew, money, cheatsMoney }
internal enum States { hire, speedUp, finish }
/// <summary>
/// The trailing comma after REQUIRE_LISTENER is allowed and adds no member.
/// </summary>
public enum MessengerMode { DONT_REQUIRE_LISTENER, REQUIRE_LISTENER, }
public enum BuyResourcesType { Money, MovieMagic }
public enum SaleActionType
{
  Undefined,
  Popcorn,
  Bundle,
  Subscription
}

public enum Anchors { topLeft, topRight, bottomLeft, bottomRight, left, right, top, bottom }
public enum BoostCardType { EnergyDrink }
/// <summary>
/// nothing (4) and none (7) are separate members with different values.
/// </summary>
public enum MarketingPlanes { incrA, incrXp, rndItem, incrPrem, nothing, retry, fail, none }
public enum StudioDecorationType { Background, Sky, Ground, Fence }
public enum StudioSkinsView { Start, Romantic }
