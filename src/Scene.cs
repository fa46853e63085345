using System;

/// <summary>
/// One scene of a film being cast: the set picked for it (its decoration item, setting and rarity)
/// and the plane that shows it.
/// </summary>
[Serializable]
public class Scene
{
    public RarityLevel rarity;
    public Setting setting;
    public DecorationItem decor;
    public DecorationPlaneForFilmShooting plane;
}
