// Stand-in for 2D Toolkit's tk2dSlicedSprite: a nine-sliced sprite that also keeps its dimensions.
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite
{
    private Vector2 _dimensions;

    public Vector2 dimensions
    {
        get { return _dimensions; }
        set { _dimensions = value; }
    }
}
