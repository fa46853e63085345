/// <summary>
/// Crew role kinds, numbered explicitly from 0 so stored integers map to fixed roles.
/// </summary>
public enum CharacterType
{
  worker = 0,
  cameraman = 1,
  director = 2,
  actor = 3,
  producer = 4,
  scripter = 5,
  postProdWorker = 6,
  contracter = 7,
  designer = 8,
}
