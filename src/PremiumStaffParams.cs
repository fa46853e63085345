using System;

/// <summary>
/// A premium character: profession, level, two genre skills, look and names.
/// </summary>
[Serializable]
public class PremiumStaffParams
{
    public int id;
    public int gender;
    public CharacterType staffType;
    public int charLvl;
    public FilmGenres genre1;
    public int genre1Skill;
    public FilmGenres genre2;
    public int genre2Skill;
    public int visuals;
    public string nameRu;
    public string nameEng;
}
