/// <summary>Index of the gender in a character's looks (CharacterLooks.genders).</summary>
public enum SexType
{
    male,
    female
}
