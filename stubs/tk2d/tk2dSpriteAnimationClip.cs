// Stand-in for 2D Toolkit's animation clip and frame: a named run of frames played at fps frames
// a second, looping or once.
public class tk2dSpriteAnimationClip
{
    public enum WrapMode
    {
        Loop,
        Once,
    }

    public string name;
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30.0f;
    public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimationFrame
{
    public tk2dSpriteCollectionData spriteCollection;
    public int spriteId;
}
