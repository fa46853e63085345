// Stand-in for 2D Toolkit's tk2dSpriteDefinition: one sprite of a collection; the art is missing,
// so only its name is kept.
public class tk2dSpriteDefinition
{
    public string name;
}
