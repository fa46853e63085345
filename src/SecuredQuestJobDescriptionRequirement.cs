/// <summary>
/// Concrete quest job requirement kinds, each adding its own fields to the shared base: an action
/// on a character of a type, level and genre, an action on a town with a level, a building
/// contract, creating a decoration by id or at random, and opening a region. Numeric fields are
/// ObscuredInt.
/// </summary>
public sealed class SecuredQuestJobDescriptionRequirementActionWithCharacter : SecuredQuestJobDescriptionRequirement
{
    public ActionWithCharacterType ActionType;
    public CharacterType CharacterType;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt Level;
    public FilmGenres CharacterGenre;
}

public sealed class SecuredQuestJobDescriptionRequirementActionWithTown : SecuredQuestJobDescriptionRequirement
{
    public ActionWithTownType ActionType;
    public string TownId;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt Level;
}

public sealed class SecuredQuestJobDescriptionRequirementBuildingContract : SecuredQuestJobDescriptionRequirement
{
    public BuildingType BuildingType;
}

public sealed class SecuredQuestJobDescriptionRequirementCreateDecoration : SecuredQuestJobDescriptionRequirement
{
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt DecorationId;
    public bool RandomDecoration;
}

public sealed class SecuredQuestJobDescriptionRequirementOpenRegion : SecuredQuestJobDescriptionRequirement
{
    public string RegionId;
}
