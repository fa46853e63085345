// Stand-in for 2D Toolkit's tk2dSprite: a plain sprite (all of its state is in tk2dBaseSprite).
public class tk2dSprite : tk2dBaseSprite
{
}
