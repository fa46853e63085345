// Stand-in for 2D Toolkit's tk2dBaseSprite: the common part of the sprites. A sprite keeps its
// collection, sprite id (and so its name), colour and scale; nothing is drawn.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    private tk2dSpriteCollectionData collection;
    private int _spriteId;
    private Color _color = Color.white;
    private Vector3 _scale = Vector3.one;

    // Setting another collection keeps the sprite's name: the skins' collections share their layout.
    public tk2dSpriteCollectionData Collection
    {
        get
        {
            if (collection == null)
            {
                collection = tk2dSpriteCollectionData.Placeholder;
            }
            return collection;
        }
        set
        {
            var current = collection != null ? collection.GetSpriteDefinition(_spriteId) : null;
            collection = value;
            if (current != null)
            {
                _spriteId = Collection.GetSpriteIdByName(current.name);
            }
        }
    }

    public int spriteId
    {
        get { return _spriteId; }
        set { _spriteId = value; }
    }

    // The sprite shown, or null when the id names no sprite of the collection.
    public tk2dSpriteDefinition CurrentSprite
    {
        get { return Collection.GetSpriteDefinition(_spriteId); }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public Vector3 scale
    {
        get { return _scale; }
        set { _scale = value; }
    }

    public bool SetSprite(string spriteName)
    {
        int id = Collection.GetSpriteIdByName(spriteName, -1);
        if (id == -1)
        {
            Debug.LogError("tk2dBaseSprite.SetSprite: no sprite name given on " + name);
            return false;
        }
        _spriteId = id;
        return true;
    }

    public void SetSprite(int newSpriteId)
    {
        _spriteId = newSpriteId;
    }

    public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        collection = newCollection;
        _spriteId = newSpriteId;
    }

    public int GetSpriteIdByName(string spriteName)
    {
        return Collection.GetSpriteIdByName(spriteName);
    }

    public int GetSpriteIdByName(string spriteName, int defaultValue)
    {
        return Collection.GetSpriteIdByName(spriteName, defaultValue);
    }
}
