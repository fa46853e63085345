/// <summary>
/// Gacha draw kinds, normal or premium.
/// </summary>
public enum GachaType { Normal, Premium }
