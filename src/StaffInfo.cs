using System;

/// <summary>
/// A crew member as data: who they are (id, name, profession, looks) and their level, experience and
/// skills. Used to rebuild a person, e.g. a shop candidate or hired staff from the save.
/// </summary>
[Serializable]
public class StaffInfo
{
    public int Id;
    public string Name;
    public CharacterType StaffType;
    public int Gender;
    public int HeadId;
    public int BodyId;
    public int LegsId;
    public bool IsPrem;
    public int Lvl;
    public int Expirience;
    public int Visuals;
    public FilmGenres FirstSkillGenre;
    public int FirstSkillValue;
    public FilmGenres SecondSkillGenre;
    public int SecondSkillValue;
}
