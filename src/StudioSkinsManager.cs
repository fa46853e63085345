/*
 * Swaps the sprite collection of groups of studio scenery sprites (background, asphalt, fence,
 * sky) between the Start and Romantic skins. Awake puts the component in a static property so
 * other code can reach it. Each Change method maps the skin value to a collection and assigns it
 * to every sprite in its list.
 */
using System.Collections.Generic;
using UnityEngine;

internal class StudioSkinsManager : MonoBehaviour
{
    public List<tk2dSprite> BackgroundImagesList;
    public List<tk2dSprite> AsphaltImagesList;
    public List<tk2dSprite> FenceImagesList;
    public List<tk2dSprite> SkyImagesList;

    public tk2dSpriteCollectionData StartCollection;
    public tk2dSpriteCollectionData RomanticCollection;

    /// <summary>
    /// Set in Awake; if several instances wake, the last one is kept.
    /// </summary>
    public static StudioSkinsManager Instance { get; private set; }

    public void Awake()
    {
        Instance = this;
    }

    public void ChangeBackground(StudioSkinsView studioSkinsView)
    {
        ChangeSkins(BackgroundImagesList, GetCollectionByStudioSkinsView(studioSkinsView));
    }

    public void ChangeAsphalt(StudioSkinsView studioSkinsView)
    {
        ChangeSkins(AsphaltImagesList, GetCollectionByStudioSkinsView(studioSkinsView));
    }

    public void ChangeFence(StudioSkinsView studioSkinsView)
    {
        ChangeSkins(FenceImagesList, GetCollectionByStudioSkinsView(studioSkinsView));
    }

    public void ChangeSky(StudioSkinsView studioSkinsView)
    {
        ChangeSkins(SkyImagesList, GetCollectionByStudioSkinsView(studioSkinsView));
    }

    private tk2dSpriteCollectionData GetCollectionByStudioSkinsView(StudioSkinsView studioSkinsView)
    {
        switch (studioSkinsView)
        {
            case StudioSkinsView.Start:
                return StartCollection;

            case StudioSkinsView.Romantic:
                return RomanticCollection;

            default:
                // Any skin other than Start or Romantic throws, so a new skin value needs its own
                // collection and case here.
                throw new System.ArgumentOutOfRangeException("studioSkinsView");
        }
    }

    private void ChangeSkins(List<tk2dSprite> sprites, tk2dSpriteCollectionData collection)
    {
        foreach (var sprite in sprites)
        {
            // An empty list leaves nothing changed.
            sprite.Collection = collection;
        }
    }
}
