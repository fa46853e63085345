/// <summary>
/// Quest task kinds, numbered by declaration order from Scenario=0 to OpenOfficeInTown=17.
/// </summary>
public enum QuestJobType
{
  Scenario, Film, Vfx, Building, RunFilm,
  ActionWithCharacter,
  ActionWithTown,
  Contract, Research, BuildingContract,
  CreateDecoration,
  OpenRegion,
  JoinGuild,
  BuyNewTerritory,
  OrderDelivery,
  OpenResumeSlot,
  GetAchievementReward,
  OpenOfficeInTown
}
