/// <summary>
/// Character actions, town actions and crew search panel states for quest and popup logic.
/// </summary>
public enum ActionWithCharacterType { Hire, TakeLevel }
public enum ActionWithTownType { Open, UpgradeStore, UpgradeWorkshop, UpgradeFanClub }
internal enum SearchStaffPlaneState { readyForSearch, searchInProgress, resumesAreReady }
