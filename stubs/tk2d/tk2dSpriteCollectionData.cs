// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: the art is missing, so a collection accepts any
// sprite name and gives it a stable id (ids are handed out in the order the names are first seen).
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    private static tk2dSpriteCollectionData placeholder;

    private List<tk2dSpriteDefinition> definitions = new List<tk2dSpriteDefinition>();
    private Dictionary<string, int> idsByName = new Dictionary<string, int>();

    // The collection of sprites that were given none (the scene would have set one).
    internal static tk2dSpriteCollectionData Placeholder
    {
        get
        {
            if (placeholder == null)
            {
                placeholder = new GameObject("tk2dSpriteCollectionData").AddComponent<tk2dSpriteCollectionData>();
            }
            return placeholder;
        }
    }

    public int GetSpriteIdByName(string name)
    {
        return GetSpriteIdByName(name, -1);
    }

    public int GetSpriteIdByName(string name, int defaultValue)
    {
        if (name == null)
        {
            return defaultValue;
        }
        int id;
        if (!idsByName.TryGetValue(name, out id))
        {
            id = definitions.Count;
            definitions.Add(new tk2dSpriteDefinition { name = name });
            idsByName[name] = id;
        }
        return id;
    }

    internal tk2dSpriteDefinition GetSpriteDefinition(int id)
    {
        return id >= 0 && id < definitions.Count ? definitions[id] : null;
    }

    public void ReloadTextures()
    {
    }
}
